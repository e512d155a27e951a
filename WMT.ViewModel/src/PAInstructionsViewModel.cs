/*
 * Instructions screen whose set-next step records PA as the next subtest and saves the result.
 */
using VALRELIO.Contracts.Model;

namespace WMT.ViewModel
{
    public class PAInstructionsViewModel : InstructionsViewModel
    {
        public PAInstructionsViewModel() : base(false) { }

        protected override void ExecuteSetNextSubtestCommand()
        {
            WmtResult.NextSubtest = WmtSubtestNames.PA;
            WmtService.UpdateEntity<WmtResult>(WmtResult);
        }
    }
}
