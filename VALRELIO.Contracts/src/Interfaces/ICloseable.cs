namespace VALRELIO.Contracts.Interfaces
{
    /// <summary>
    /// A view that its view model may close.
    /// </summary>
    public interface ICloseable
    {
        void Close();
    }
}
