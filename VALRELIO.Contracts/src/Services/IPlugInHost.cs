using GalaSoft.MvvmLight;

namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Holds the test plug-ins placed in the test window.
    /// </summary>
    public interface IPlugInHost
    {
        void Clear();
        void PlacePlugIn(IPlugIn plugIn, ViewModelBase hostViewModel);
    }
}
