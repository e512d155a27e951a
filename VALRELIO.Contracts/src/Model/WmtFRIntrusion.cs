namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// An intrusion of the FR subtest.
    /// </summary>
    public class WmtFRIntrusion : WmtIntrusion
    {
    }
}
