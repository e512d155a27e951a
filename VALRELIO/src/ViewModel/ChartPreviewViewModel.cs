using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the chart preview.
    /// </summary>
    public class ChartPreviewViewModel : ViewModelBase
    {
        public ChartPreviewViewModel()
        {
        }
    }
}
