/*
 * A view model with an empty constructor and no state of its own.
 */
using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    public class TimingInfoViewModel : ViewModelBase
    {
        public TimingInfoViewModel()
        {
        }
    }
}
