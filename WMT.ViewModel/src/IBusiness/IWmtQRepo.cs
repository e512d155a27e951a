using VALRELIO.Contracts.Model;

namespace WMT.IBusiness
{
    /// <summary>
    /// The questions of the word memory test.
    /// </summary>
    public interface IWmtQRepo : IQService<WmtQ>
    {
    }
}
