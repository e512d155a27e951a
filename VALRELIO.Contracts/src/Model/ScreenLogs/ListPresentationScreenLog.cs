using VALRELIO.Contracts.ViewModel;

namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A prompt and target pair shown in the list presentation.
    /// </summary>
    public class ListPresentationScreenLog : ScreenLog
    {
        public ListPresentationScreenLog()
        {
        }

        public ListPresentationScreenLog(ValrelioViewModelBase viewModel, WmtResult wmtResult, int qNum, int promptId, int targetId)
            : base(viewModel.Name, ScreenActions.Shown, wmtResult, qNum, promptId, targetId)
        {
        }
    }
}
