using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of modifying the dummy names.
    /// </summary>
    public class ModifyDummyNamesViewModel : ViewModelBase
    {
        public ModifyDummyNamesViewModel()
        {
        }
    }
}
