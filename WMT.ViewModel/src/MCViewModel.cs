/*
 * Runs the multiple-choice subtest. Questions from the base list are shown one at a time, and the
 * chosen item and its reaction time are recorded for each. LoadedCommand writes the log headers
 * and calls LoadNextCommand to show the first question. Each LoadNextCommand restarts the
 * stopwatch that SaveResponseCommand stops. Both commands share _responses, which holds one answer
 * per question at position QNum - 1. After the last question, the MC and MCRT values are copied
 * into the shared result, the next subtest is set to PA and saved, and a navigation message is
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.RespLogs;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Resources;
using WMT.Helpers;

namespace WMT.ViewModel
{
    public class MCViewModel : SubtestViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Private Fields

        /// <summary>
        /// Replaced with a fresh manager each time LoadedCommand runs. ExecuteSetNextSubtestCommand
        /// uses it to check the score against the response logs.
        /// </summary>
        private MCRespLogManager _MCRespLogManager = new MCRespLogManager();
        private Color _feedbackColour = Colors.White;
        /// <summary>
        /// Measures reaction time: it is restarted when a question is shown and stopped when an
        /// item is chosen.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Working answers, one per question, at position QNum - 1. They are copied into
        /// WmtResult.Responses only when the subtest ends.
        /// </summary>
        private readonly List<WmtResponse> _responses = new List<WmtResponse>();
        /// <summary>
        /// The response most recently touched by SaveResponseCommand. It also appears inside the
        /// lambdas that name the MC and MCRT properties for CopyResponses.
        /// </summary>
        private WmtResponse _response;

        #endregion

        public MCViewModel()
            : base()
        {
            // Relative path under the language's folder. The helper resolves it against the common
            // images path and the app data images path.
            string path = Path.Combine(
                WmtResult.Language.Name,
                "Instructions\\",
                "MCTestInstructions.png");
            this.InstructionsImageUriString = StringConstants.GetPathFromPossibleBasePaths(path, new string[] { StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath });
        }

        #region Public Properties

        public const string SelectedQPropertyName = "SelectedQ";
        private WmtQ _selectedQ;
        public WmtQ SelectedQ
        {
            get
            {
                return _selectedQ;
            }

            set
            {
                // Skips Set when the value is unchanged; Set raises the change notification for
                // the view.
                if (_selectedQ == value)
                {
                    return;
                }

                Set<WmtQ>(() => this.SelectedQ, ref _selectedQ, value);
            }
        }

        public const string FeedbackColourPropertyName = "FeedbackColour";
        public Color FeedbackColour
        {
            get
            {
                return _feedbackColour;
            }

            set
            {
                if (_feedbackColour == value)
                {
                    return;
                }

                Set<Color>(() => this.FeedbackColour, ref _feedbackColour, value);
            }
        }

        public const string MCItemsPropertyName = "WmtQItems";
        private ObservableCollection<WmtQItem> _mcItems;
        public ObservableCollection<WmtQItem> MCItems
        {
            get
            {
                return _mcItems;
            }

            set
            {
                if (_mcItems == value)
                {
                    return;
                }

                Set(() => this.MCItems, ref _mcItems, value);
            }
        }

        #endregion

        #region Commands

        private RelayCommand _loadNextCommand;
        /// <summary>
        /// Gets the LoadNextCommand.
        /// </summary>
        public RelayCommand LoadNextCommand
        {
            get
            {
                return _loadNextCommand
                    ?? (_loadNextCommand = new RelayCommand(
                    () =>
                    {
                        // SelectedQIndex starts at -1 from the base constructor, so the first call
                        // from LoadedCommand moves it to 0. Once it reaches WmtQs.Count, the else
                        // branch ends the subtest.
                        SelectedQIndex++;

                        if (SelectedQIndex < WmtQs.Count)
                        {
                            SelectedQ = WmtQs[SelectedQIndex];

                            // Set the PromptItem's ImageUriString
                            SelectedQ.Prompt.SetCurrentImageUriString(WmtResult.Language.Name, "MC\\", SelectedQ.QNum);

                            // Set the MCItems ImageUriString
                            MCItems = SelectedQ.GetWmtQItems().OrderBy(i => i.MCIndex).ToObservableCollection<WmtQItem>();
                            // MCItems now holds the question's items sorted by MCIndex, which
                            // fixes their order. Each item then gets its image path for this
                            // language and question.
                            foreach (var item in this.MCItems)
                            {
                                item.SetCurrentImageUriString(WmtResult.Language.Name, "MC\\", SelectedQ.QNum);
                            }

                            // The screen log entry records the question number, the prompt id and
                            // the displayed items.
                            ScreenLog.WriteLog(new MCScreenLog(WmtResult, SelectedQ.QNum, _selectedQ.PromptId, _mcItems));

                            // Reset comes before Start so the elapsed time counts only from this
                            // question's display.
                            _stopwatch.Reset();
                            _stopwatch.Start();
                        }
                        else
                        {
                            try
                            {
                                // Copies only the MC and MCRT properties, named through the member
                                // lambdas, from each working answer into the shared result. A
                                // failure here is logged and the subtest still completes.
                                CopyResponses(_responses, new List<string> { GetMemberInfo.GetMemberName(() => _response.MC),
                                                                                         GetMemberInfo.GetMemberName(() => _response.MCRT) });
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Error", ex);
                            }

                            // Set before ExecuteSetNextSubtestCommand hands WmtResult to
                            // UpdateEntity.
                            WmtResult.IsMCCompleted = true;
                            Log.Info("Set IsMCCompleted = true");
                            this.ExecuteSetNextSubtestCommand();

                            Messenger.Default.Send<NavigateSubtestMessage>(new NavigateSubtestMessage(this));
                        }
                    }));
            }
        }

        private RelayCommand<WmtQItem> _saveResponseCommand;
        public RelayCommand<WmtQItem> SaveResponseCommand
        {
            get
            {
                return _saveResponseCommand
                    ?? (_saveResponseCommand = new RelayCommand<WmtQItem>(
                    (WmtQItem qItem) =>
                    {
                        // A null item is ignored, and the stopwatch keeps running.
                        if (qItem != null)
                        {
                            try
                            {
                                _stopwatch.Stop();
                                // The stopwatch stays stopped until the next question loads, so
                                // choosing again on the same question records the same time.
                                long rt = _stopwatch.ElapsedMilliseconds;

                                // Find-or-create by position. With QNum 3 and two stored answers,
                                // a third is appended; with three stored, index 2 is reused and
                                // overwritten. This relies on questions being visited in QNum
                                // order from 1.
                                if (_responses.Count() >= SelectedQ.QNum)
                                {
                                    _response = _responses[SelectedQ.QNum - 1];
                                }
                                else
                                {
                                    _response = new WmtResponse(SelectedQ);
                                    _responses.Add(_response);
                                }

                                // Feedback Sound
                                if (qItem.Equals(SelectedQ.Target))
                                {
                                    // Lime for the target item, red otherwise. PlaySound takes the
                                    // colour, so the colour must be set first.
                                    this.FeedbackColour = Colors.Lime;
                                }
                                else
                                {
                                    this.FeedbackColour = Colors.Red;
                                }

                                // Fast mode skips the sound but still sets the colour and records
                                // the answer.
                                if (!WmtService.FastMode)
                                {
                                    FeedbackSound.PlaySound(FeedbackColour);
                                }

                                // Responses
                                _response.MC = qItem;
                                _response.MCRT = rt;

                                // A record is written on each selection, so choosing twice on one
                                // question writes two records.
                                respLog = new MCRespLog("MC", SelectedQ.QNum, qItem.Id, rt, this.WmtResult);
                                Log.Info(respLog);
                                respLog.WriteRecord();
                            }
                            catch (Exception ex)
                            {
                                // Errors are logged and not rethrown, so the answer may be only
                                // partly recorded.
                                Log.Error("Error in SaveRespCmd", ex);
                            }
                        }
                    }));
            }
        }

        private RelayCommand _loadedCommand;
        /// <summary>
        /// Gets the LoadedCommand
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(
                    () =>
                    {
                        // Headers are written before the first question so that the first rows
                        // follow them.
                        ScreenLog.WriteHeader<MCScreenLog>();
                        ScreenLog.WriteLog(this.Name, ScreenActions.PageLoad, WmtResult);

                        // A new manager is created on each load, so its header precedes this
                        // visit's response records.
                        _MCRespLogManager = new MCRespLogManager();
                        _MCRespLogManager.WriteLogHeader<MCRespLog>();

                        // Shows the first question (index -1 to 0) and starts its timer.
                        this.LoadNextCommand.Execute(null);
                        this.KeyHookManager.AllowMouse(true);
                    }));
            }
        }

        #endregion

        #region Methods
        protected override void ExecuteSetNextSubtestCommand()
        {
            // NextSubtest is set before UpdateEntity receives WmtResult. The returned entity, not
            // the local one, goes to the score check along with all questions.
            WmtResult.NextSubtest = WmtSubtestNames.PA;
            Log.Info("Set NextSubtest to PA");

            WmtResult dbWmtResult = WmtService.UpdateEntity<WmtResult>(WmtResult);
            _MCRespLogManager.VerifySubtestScoreFromRespLogs(WmtQs.ToList(), dbWmtResult);

            Log.Info("Completed MC.  Saving to DB.  WmtResultId:" + WmtResult.Id);
        }

        #endregion
    }
}
