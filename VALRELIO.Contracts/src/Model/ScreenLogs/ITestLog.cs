namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A log of a test that writes itself to the database and its CSV file.
    /// </summary>
    public interface ITestLog
    {
        bool WriteRecord();
    }
}
