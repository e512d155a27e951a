using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of adding a patient.
    /// </summary>
    public class NewPatientViewModel : ViewModelBase
    {
        public NewPatientViewModel()
        {
        }
    }
}
