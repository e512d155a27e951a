/*
 * Runs the PA subtest. The examiner marks each spoken answer as correct or types the actual
 * response, and may step back to earlier questions. LoadedCommand writes the log headers and calls
 * LoadNext to show the first question. CorrectCommand, NextCommand and PreviousCommand each save
 * through SaveResponse and then call LoadNext. _responses holds one working answer per question at
 * position QNum - 1, and CurrentResponse points at the entry for the shown question. Moving
 * forward past the last question copies the PA values into the shared result, sets PG as the next
 * subtest, saves, and sends the navigation message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Model.RespLogs;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Resources;
using WMT.Helpers;

namespace WMT.ViewModel
{
    public class PAViewModel : SubtestViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Private Fields
        /// <summary>
        /// Recreated in LoadedCommand. Used at the end to check the score against the response
        /// logs.
        /// </summary>
        private PARespLogManager _PARespLogManager = new PARespLogManager();
        /// <summary>
        /// Working answers indexed by QNum - 1, reused when returning to a question. They are
        /// copied to WmtResult.Responses only at the end.
        /// </summary>
        private List<WmtResponse> _responses = new List<WmtResponse>();
        /// <summary>
        /// Only named in the lambda that gives CopyResponses the PA property name; answers
        /// themselves go through CurrentResponse.
        /// </summary>
        private WmtResponse _response;
        #endregion

        public PAViewModel()
            : base()
        {
            string path = Path.Combine(
                WmtResult.Language.Name,
                "Instructions\\",
                "PAInstructions.png");
            this.InstructionsImageUriString = StringConstants.GetPathFromPossibleBasePaths(path, new string[] { StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath });

            // Sub-instruction images are built only when the language has translated ones.
            // Otherwise SubInstructionsImageUriStrings stays null.
            if (WmtResult.Language.IsTranslatedSubInstructions)
            {
                string subInstructionsRelativePath = Path.Combine(
                    WmtResult.Language.Name,
                    "Instructions\\",
                    "PA\\");
                // The resulting list keeps this order, with one resolved path per name.
                string[] subInstructions = {
                    "SayThisWord.png",
                    "CorrectResponse.png",
                    "Correct.png",
                    "Incorrect.png",
                    "ActualResponse.png",
                    "Previous.png",
                    "Next.png"};

                this.SubInstructionsImageUriStrings = new List<string>();
                foreach (var subInstruction in subInstructions)
                {
                    string subpath = Path.Combine(subInstructionsRelativePath, subInstruction);
                    this.SubInstructionsImageUriStrings.Add(
                        StringConstants.GetPathFromPossibleBasePaths(subpath, new string[] { StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath }));
                }
            }
        }

        #region Public Properties

        /// <summary>
        /// Null unless the language has translated sub-instructions.
        /// </summary>
        public List<string> SubInstructionsImageUriStrings { get; set; }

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
                if (_selectedQ == value)
                {
                    return;
                }

                Set<WmtQ>(() => this.SelectedQ, ref _selectedQ, value);
            }
        }

        public const string CurrentResponsePropertyName = "CurrentResponse";
        /// <summary>
        /// The working answer for the shown question. LoadNext and SaveResponse point it at the
        /// matching entry in _responses.
        /// </summary>
        private WmtResponse _currentResponse;
        public WmtResponse CurrentResponse
        {
            get
            {
                return _currentResponse;
            }

            set
            {
                if (_currentResponse == value)
                {
                    return;
                }

                Set<WmtResponse>(() => this.CurrentResponse, ref _currentResponse, value);
            }
        }

        public const string EnableActualResponsePropertyName = "EnableActualResponse";
        /// <summary>
        /// Reset to false on each question load. IncorrectCommand sets it so the actual response
        /// can be entered.
        /// </summary>
        private bool _enableActualResponse;
        public bool EnableActualResponse
        {
            get
            {
                return _enableActualResponse;
            }

            set
            {
                if (_enableActualResponse == value)
                {
                    return;
                }

                Set<bool>(() => this.EnableActualResponse, ref _enableActualResponse, value);
            }
        }

        #endregion

        #region Commands

        private RelayCommand _correctCommand;
        /// <summary>
        /// Gets the CorrectCommand.
        /// </summary>
        public RelayCommand CorrectCommand
        {
            get
            {
                return _correctCommand
                    ?? (_correctCommand = new RelayCommand(
                    () =>
                    {
                        // Records the target item's text as the answer, flagged correct so the log
                        // shows Correct, then moves forward.
                        SaveResponse(SelectedQ.Target.Item, true);
                        this.LoadNext(false);
                    }));
            }
        }

        private RelayCommand _incorrectCommand;
        /// <summary>
        /// Gets the IncorrectCommand.
        /// </summary>
        public RelayCommand IncorrectCommand
        {
            get
            {
                return _incorrectCommand
                    ?? (_incorrectCommand = new RelayCommand(
                    () =>
                    {
                        // Saves nothing. The answer is saved by NextCommand once the actual
                        // response is entered.
                        this.EnableActualResponse = true;
                    }));
            }
        }

        private RelayCommand<string> _nextCommand;
        /// <summary>
        /// Gets the NextCommand.
        /// </summary>
        public RelayCommand<string> NextCommand
        {
            get
            {
                // Enabled only while SelectedQIndex is below the question count and a non-empty
                // response is given.
                return _nextCommand
                    ?? (_nextCommand = new RelayCommand<string>(
                      (string resp) =>
                    {
                        // Saves the typed answer and moves forward. Moving past the last question
                        // ends the subtest.
                        SaveResponse(resp, false);
                        LoadNext(false);
                    },
                    (string resp) => this.SelectedQIndex < WmtQs.Count && !String.IsNullOrEmpty(resp)));
            }
        }

        private RelayCommand<string> _previousCommand;
        /// <summary>
        /// Gets the PreviousCommand.
        /// </summary>
        public RelayCommand<string> PreviousCommand
        {
            get
            {
                // Enabled only above the first question, which keeps LoadNext(true) in its
                // decrement branch.
                return _previousCommand
                    ?? (_previousCommand = new RelayCommand<string>(
                    (string resp) =>
                    {
                        // An empty response is not saved, so going back without typing keeps the
                        // stored answer.
                        if (!String.IsNullOrEmpty(resp))
                        {
                            SaveResponse(resp, false);
                        }
                        LoadNext(true);
                    },
                    (string resp) => this.SelectedQIndex > 0));
            }
        }

        private RelayCommand _loadedCommand;
        /// <summary>
        /// Gets the LoadedCommand.
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(
                    () =>
                    {
                        KeyHookManager.AllowAll();
                        ScreenLog.WriteHeader<PAScreenLog>();
                        ScreenLog.WriteLog(this.Name, ScreenActions.PageLoad, WmtResult);
                        _PARespLogManager = new PARespLogManager();
                        _PARespLogManager.WriteLogHeader<PARespLog>();

                        // Moves SelectedQIndex from -1 to 0 and shows the first question.
                        this.LoadNext(false);
                        // Null fails this command's own predicate, which requires a non-empty
                        // response.
                        this.NextCommand.Execute(null);
                    }));
            }
        }
    #endregion

        #region Methods
        private void LoadNext(bool loadPrevious)
        {
            try
            {
                // Back steps happen only above index 0 and forward steps only below Count - 1;
                // anything else falls to the end branch. With 10 questions, moving forward from
                // index 9 ends the subtest, and so would a backward call at index 0.
                if (loadPrevious && SelectedQIndex > 0)
                {
                    SelectedQIndex--;
                }
                else if (!loadPrevious && SelectedQIndex < WmtQs.Count - 1)
                {
                    SelectedQIndex++;
                }
                else
                {
                    // All Qs are done, SaveResp & move on to next subtest
                    CopyResponses(_responses, new List<string> { GetMemberInfo.GetMemberName(() => _response.PA) });
                    // Only the PA property is copied from each working answer into the shared
                    // result before it is flagged complete and saved.
                    WmtResult.IsPACompleted = true;
                    this.ExecuteSetNextSubtestCommand();
                    // Sent after ExecuteSetNextSubtestCommand has saved the result.
                    Messenger.Default.Send<NavigateSubtestMessage>(new NavigateSubtestMessage(this));

                    // Returns before the loading steps, so SelectedQIndex stays on the last
                    // question.
                    return;
                }

                // LoadNext
                SelectedQ = WmtQs[SelectedQIndex];

                // Set the PromptItem's ImageUriString
                SelectedQ.Prompt.SetCurrentImageUriString(WmtResult.Language.Name, "PA\\", SelectedQ.QNum);

                // Set the TargetItem's ImageUriString
                SelectedQ.Target.SetCurrentImageUriString(WmtResult.Language.Name, "PA\\", SelectedQ.QNum);

                // The screen log records the question number, prompt id and target id.
                ScreenLog.WriteLog(new PAScreenLog(WmtResult, SelectedQ.QNum, _selectedQ.PromptId, _selectedQ.TargetId));

                // If previous response(s) exists in the list, reuse them
                if (_responses.Count() >= SelectedQ.QNum)
                {
                    // Reuses the stored answer when returning to a question. With QNum 4 and four
                    // stored answers, index 3 is shown again; with three stored, a new answer is
                    // appended.
                    CurrentResponse = _responses[SelectedQ.QNum - 1];
                }
                else
                {
                    CurrentResponse = new WmtResponse(SelectedQ);
                    _responses.Add(CurrentResponse);
                }

                // Each shown question starts with actual response entry off, even when returning
                // to one that was marked incorrect.
                EnableActualResponse = false;
            }
            catch (Exception ex)
            {
                Log.Error("Error in LoadNext", ex);
                // Rethrown after logging, so the calling command fails too.
                throw;
            }
        }

        protected override void ExecuteSetNextSubtestCommand()
        {
            // The next subtest after PA is PG. The entity returned by UpdateEntity goes to the
            // score check.
            WmtResult.NextSubtest = WmtSubtestNames.PG;

            WmtResult dbWmtResult = WmtService.UpdateEntity<WmtResult>(WmtResult);
            _PARespLogManager.VerifySubtestScoreFromRespLogs(WmtQs.ToList(), dbWmtResult);
        }

        private void SaveResponse(string response, bool isCorrect)
        {
            // A null or empty response is ignored entirely.
            if (!String.IsNullOrEmpty(response))
            {
                try
                {
                    if (_responses.Count() >= SelectedQ.QNum)
                    {
                        CurrentResponse = _responses[SelectedQ.QNum - 1];
                    }
                    else
                    {
                        CurrentResponse = new WmtResponse(SelectedQ);
                        _responses.Add(CurrentResponse);
                    }

                    CurrentResponse.PA = response;

                    // Logs Correct when the caller flags the answer or the stored PACorrect is
                    // true; otherwise it logs the typed text. For example, isCorrect false,
                    // response cat and PACorrect null logs cat.
                    String loggedResponse = isCorrect ? "Correct" : response;
                    if (CurrentResponse.PACorrect != null)
                    {
                        if (CurrentResponse.PACorrect.Value == true)
                        {
                            loggedResponse = "Correct";
                        }
                    }

                    // Each save writes a new record, so revisiting a question and saving again
                    // logs it twice.
                    respLog = new PARespLog(SelectedQ.QNum, loggedResponse, this.WmtResult);
                    Log.Info(respLog);
                    respLog.WriteRecord();
                }
                catch (Exception ex)
                {
                    Log.Error("Error in SaveResp", ex);
                    // Rethrown after logging, so the command that called SaveResponse stops before
                    // LoadNext.
                    throw;
                }
            }
            return;
        }

        #endregion
    }
}
