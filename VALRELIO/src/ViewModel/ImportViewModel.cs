using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of importing a CSV backup.
    /// </summary>
    public class ImportViewModel : ViewModelBase
    {
        public ImportViewModel()
        {
        }
    }
}
