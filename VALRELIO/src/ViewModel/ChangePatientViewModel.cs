using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of changing the current patient.
    /// </summary>
    public class ChangePatientViewModel : ViewModelBase
    {
        public ChangePatientViewModel()
        {
        }
    }
}
