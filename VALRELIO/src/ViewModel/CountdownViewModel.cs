using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the countdown before a delayed subtest.
    /// </summary>
    public class CountdownViewModel : ViewModelBase
    {
        public CountdownViewModel()
        {
        }
    }
}
