using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.ViewModel
{
    /// <summary>
    /// The result of the test being given, shared by all its screens.
    /// </summary>
    public class WmtResultInstance
    {
        private static readonly WmtResultInstance _instance = new WmtResultInstance();

        public static WmtResultInstance Instance
        {
            get { return _instance; }
        }

        public WmtResult WmtResult { get; set; }

        /// <summary>
        /// Gets or sets whether the abort view keeps the focus
        /// </summary>
        public bool HoldAbortViewFocus { get; set; }
    }
}
