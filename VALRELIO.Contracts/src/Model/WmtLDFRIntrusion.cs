namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// An intrusion of the LDFR subtest.
    /// </summary>
    public class WmtLDFRIntrusion : WmtIntrusion
    {
    }
}
