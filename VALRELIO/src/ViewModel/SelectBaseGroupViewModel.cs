using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of selecting the base group of a chart.
    /// </summary>
    public class SelectBaseGroupViewModel : ViewModelBase
    {
        public SelectBaseGroupViewModel()
        {
        }
    }
}
