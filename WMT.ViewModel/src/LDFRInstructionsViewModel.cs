/*
 * Instructions view model that passes false to the base constructor and, on moving on, sets the
 * next subtest to LDFR and saves the result through WmtService.
 */
namespace WMT.ViewModel
{
    using VALRELIO.Contracts.Model;
    using VALRELIO.Contracts.Model.RespLogs;
    public class LDFRInstructionsViewModel : InstructionsViewModel
    {
        public LDFRInstructionsViewModel()
            : base(false)
        {
        }

        protected override void ExecuteSetNextSubtestCommand()
        {
            WmtResult.NextSubtest = WmtSubtestNames.LDFR;
            WmtService.UpdateEntity(WmtResult);
        }
    }
}
