using GalaSoft.MvvmLight;

namespace VALRELIO.Contracts.ViewModel
{
    /// <summary>
    /// Base of the program's view models.
    /// </summary>
    public abstract class ValrelioViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Gets the screen's name: the type name without "ViewModel", as written to the screen logs
        /// </summary>
        public string Name
        {
            get { return GetType().Name.Replace("ViewModel", string.Empty); }
        }
    }
}
