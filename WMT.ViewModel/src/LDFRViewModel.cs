/*
 * LDFR view model that adds nothing to FRViewModel and calls its parameterless constructor.
 */
namespace WMT.ViewModel
{
    public class LDFRViewModel : FRViewModel
    {
        public LDFRViewModel()
            : base()
        {
        }
    }
}
