using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the example page.
    /// </summary>
    public class ExampleViewModel : ViewModelBase
    {
        public ExampleViewModel()
        {
        }
    }
}
