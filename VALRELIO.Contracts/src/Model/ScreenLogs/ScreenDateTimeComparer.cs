using System.Collections.Generic;

namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// Orders screen logs by when they were entered.
    /// </summary>
    public class ScreenDateTimeComparer : IComparer<ScreenLog>
    {
        public int Compare(ScreenLog x, ScreenLog y)
        {
            return x.EntryDateTime.CompareTo(y.EntryDateTime);
        }
    }
}
