using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of building a chart.
    /// </summary>
    public class ChartBuilderViewModel : ViewModelBase
    {
        public ChartBuilderViewModel()
        {
        }
    }
}
