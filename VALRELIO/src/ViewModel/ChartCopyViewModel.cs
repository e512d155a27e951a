using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of copying a chart.
    /// </summary>
    public class ChartCopyViewModel : ViewModelBase
    {
        public ChartCopyViewModel()
        {
        }
    }
}
