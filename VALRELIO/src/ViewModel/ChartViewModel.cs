using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of a chart of results.
    /// </summary>
    public class ChartViewModel : ViewModelBase
    {
        public ChartViewModel()
        {
        }
    }
}
