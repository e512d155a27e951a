/*
 * Instructions view model that sets ImageUriString to the language-specific
 * ListPresentationInstructions.png, resolved against the common and app-data image base paths.
 */
namespace WMT.ViewModel
{
    using VALRELIO.Contracts.Resources;
    using System.IO;
    public class ListPresentationInstructionsViewModel : InstructionsViewModel
    {
        public ListPresentationInstructionsViewModel()
        {
            ImageUriString = StringConstants.GetPathFromPossibleBasePaths(Path.Combine(WmtResult.Language.Name, "Instructions\\", "ListPresentationInstructions.png"), StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath);
        }
    }
}
