/*
 * Instructions view model whose only addition is passing true to the InstructionsViewModel
 * constructor.
 */
namespace WMT.ViewModel
{
    public class ListPresentationInstructions2ViewModel : InstructionsViewModel
    {
        public ListPresentationInstructions2ViewModel()
            : base(true)
        {
        }
    }
}
