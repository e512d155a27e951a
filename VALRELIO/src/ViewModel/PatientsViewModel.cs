using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the patients page.
    /// </summary>
    public class PatientsViewModel : ViewModelBase
    {
        public PatientsViewModel()
        {
        }
    }
}
