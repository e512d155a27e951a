namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// A test that the program loads from the assemblies beside it.
    /// </summary>
    public interface IPlugIn
    {
        string Name { get; }

        /// <summary>
        /// Registers the test's services and view models with the program's container
        /// </summary>
        void Register();
    }
}
