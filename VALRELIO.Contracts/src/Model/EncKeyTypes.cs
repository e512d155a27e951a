namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// How a licence file key is made and kept.
    /// </summary>
    public enum EncKeyTypes
    {
        /// <summary>From the machine's hardware (old licences)</summary>
        MachineCode,
        /// <summary>From the user (old licences)</summary>
        UserCode,
        /// <summary>Salted machine key that is also kept in two files and the registry</summary>
        StaticMultipleLocations
    }
}
