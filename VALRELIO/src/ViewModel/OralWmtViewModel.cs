using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of entering an oral test.
    /// </summary>
    public class OralWmtViewModel : ViewModelBase
    {
        public OralWmtViewModel()
        {
        }
    }
}
