/*
 * Base for subtests. It loads the questions sorted by question number and tracks the position in
 * them. SelectedQIndex starts at -1, so a subtest's first forward step shows the first question.
 * CopyResponses moves the named properties from a subtest's working answers into the shared
 * result's Responses. respLog holds the response log record most recently built by a subclass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using log4net;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.RespLogs;
using VALRELIO.Contracts.Resources;

namespace WMT.ViewModel
{
    public class SubtestViewModel : TestViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Protected Fields
        /// <summary>
        /// Set by subclasses to the record they have just written.
        /// </summary>
        protected RespLog respLog;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Matches by QNum. Each working answer finds its question in WmtQs and its response in
        /// WmtResult.Responses, creating and adding the response when absent. Each named property
        /// is then read and written by reflection.
        /// </summary>
        protected void CopyResponses(List<WmtResponse> tempResps, List<string> propNames)
        {
            Log.Debug("In SubtestVM.CopyResponses method");
            try
            {
                foreach (var tempResp in tempResps)
                {
                    var qNum = tempResp.WmtQ.QNum;
                    Log.Debug("SubtestVM: qNum is: " + qNum);

                    // SingleOrDefault throws if two entries share the QNum. The catch below then
                    // ends the loop, leaving later answers uncopied.
                    var currWmtQ = this.WmtQs.Where(q => q.QNum == qNum).SingleOrDefault();
                    var currWmtResp = this.WmtResult.Responses.Where(r => r.WmtQ.QNum == qNum).SingleOrDefault();
                    if (currWmtQ != null)
                    {
                        if (currWmtResp == null)
                        {
                            Log.Debug("SubtestVM: creating a response in CopyResponses");
                            currWmtResp = new WmtResponse(currWmtQ);
                            this.WmtResult.Responses.Add(currWmtResp);
                        }

                        foreach (var propName in propNames)
                        {
                            // GetProperty returns null for an unknown name, so a wrong name throws
                            // here and ends the copy.
                            var tempVal = tempResp.GetType().GetProperty(propName).GetValue(tempResp, null);
                            if (tempVal != null)
                            {
                                Log.Debug("SubtestVM: tempVal in CopyResponses is: " + tempVal);
                            }
                            else
                            {
                                Log.Error("SubtestVM: tempVal is null in CopyResponses");
                            }

                            // Null values are copied too, overwriting any stored value.
                            currWmtResp.GetType().GetProperty(propName).SetValue(currWmtResp, tempVal, null);
                            if (currWmtResp != null)
                            {
                                Log.Info("SubtestVM: dbResp in CopyResponses is: " + tempVal);
                            }
                            else
                            {
                                Log.Error("SubtestVM: dbResp is null in CopyResponses");
                            }
                        }
                    }
                    else
                    {
                        // Answers whose question is not in WmtQs are skipped.
                        Log.Error("SubtestVM: currWmtQ is null in CopyResponses");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error in CopyResponses", ex);
            }
        }
        #endregion

        public SubtestViewModel()
            : base()
        {
            this.WmtQs = WmtService.GetQsSortedByQNum();

            // -1 means no question is shown yet.
            this.SelectedQIndex = -1;
        }
        #region Public Properties

        public ObservableCollection<WmtQ> WmtQs { get; private set; }

        public const string SelectedQIndexPropertyName = "SelectedQIndex";
        private int _selectedQIndex;
        public int SelectedQIndex
        {
            get
            {
                return _selectedQIndex;
            }

            set
            {
                Set<int>(() => this.SelectedQIndex, ref _selectedQIndex, value);
                Log.Debug("SubtestVM: SET SelectedQIndex: " + _selectedQIndex);
            }
        }

        public const string InstructionsImageUriStringPropertyName = "InstructionsImageUriString";
        private string _instructionsImageUriString = string.Empty;
        public string InstructionsImageUriString
        {
            get
            {
                return _instructionsImageUriString;
            }

            set
            {
                if (_instructionsImageUriString == value)
                {
                    return;
                }

                Set<string>(() => this.InstructionsImageUriString, ref _instructionsImageUriString, value);
            }
        }

        #endregion
    }
}
