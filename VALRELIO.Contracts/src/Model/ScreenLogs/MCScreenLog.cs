using System.Collections.ObjectModel;
using System.Linq;

namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A multiple-choice question shown, with the ids of its items in the order shown.
    /// </summary>
    public class MCScreenLog : ScreenLog
    {
        public string MCItemIds { get; set; }

        public MCScreenLog()
        {
        }

        public MCScreenLog(WmtResult wmtResult, int qNum, int promptId, ObservableCollection<WmtQItem> mcItems)
            : base("MC", ScreenActions.Shown, wmtResult, qNum, promptId, null)
        {
            MCItemIds = string.Join(";", mcItems.Select(i => i.Id));
        }
    }
}
