namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Keeps which keyboard and mouse input a test screen lets through.
    /// </summary>
    public interface IKeyMouseHookManager
    {
        void AllowAll();
        void AllowMouse(bool allow);
        void AllowMouseAndSomePasswordKeys();
    }
}
