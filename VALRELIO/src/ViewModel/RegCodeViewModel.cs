using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Licensing.Model;
using Licensing.Services;
using log4net;
using VALRELIO.Contracts.Interfaces;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the registration window: takes the psychologist's name, the session id, the
    /// registration code and its key, saves the licence and closes the window once it is active.
    /// </summary>
    public class RegCodeViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ICheckRegistration _checkRegistration;
        private RelayCommand<ICloseable> _saveCommand;
        private LicenseStatus _status = LicenseStatus.Invalid;

        public RegCodeViewModel()
        {
            _checkRegistration = new CheckRegistration();
        }

        // Untouched text fields are empty, so they are refused like emptied ones.
        public string PsychName { get; set; } = string.Empty;

        public int SessionId { get; set; }

        public string RegCode { get; set; } = string.Empty;

        public int Key { get; set; }

        public LicenseStatus Status
        {
            get { return _status; }
            private set { Set(() => Status, ref _status, value); }
        }

        /// <summary>
        /// Gets the command that saves the licence and closes the given window when it is active
        /// </summary>
        public RelayCommand<ICloseable> SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand<ICloseable>(view =>
                {
                    Status = _checkRegistration.SaveLicense(PsychName, SessionId, RegCode, Key);
                    Log.Info("Licence status: " + Status);
                    if (Status == LicenseStatus.Active && view != null)
                        view.Close();
                }));
            }
        }
    }
}
