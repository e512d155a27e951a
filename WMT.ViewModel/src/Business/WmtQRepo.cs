using System.Collections.ObjectModel;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;
using WMT.IBusiness;

namespace WMT.Business
{
    /// <summary>
    /// The questions of the word memory test, read through the program's IWmtService.
    /// </summary>
    public class WmtQRepo : IWmtQRepo
    {
        private readonly IWmtService _wmtService;

        public WmtQRepo(IWmtService wmtService)
        {
            _wmtService = wmtService;
        }

        public ObservableCollection<WmtQ> GetQsByQNum()
        {
            var qs = new ObservableCollection<WmtQ> { null };
            foreach (var q in _wmtService.GetQsSortedByQNum())
            {
                qs.Add(q);
            }
            return qs;
        }
    }
}
