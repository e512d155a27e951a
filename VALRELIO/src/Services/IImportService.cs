namespace VALRELIO.Services
{
    /// <summary>
    /// Holds the CSV backup chosen for import.
    /// </summary>
    public interface IImportService
    {
        string CsvFile { get; set; }
    }
}
