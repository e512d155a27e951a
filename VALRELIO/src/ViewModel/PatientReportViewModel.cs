using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the patient report.
    /// </summary>
    public class PatientReportViewModel : ViewModelBase
    {
        public PatientReportViewModel()
        {
        }
    }
}
