/*
 * Runs the IR and DR parts of a paired-choice subtest in one view model, reusing it for both runs
 * and telling them apart by WmtResult.IsIRCompleted. LoadedCommand writes the log headers and
 * calls LoadNext. LoadNext steps PresentationIndex so each question shows a prompt screen and then
 * a target screen, fills LeftWord and RightWord, and starts a stopwatch. SaveResponseCommand stops
 * that stopwatch, stores the chosen item and its time in a WmtResponse, and sets Lime or Red
 * feedback. After the last question, LoadNext copies the responses, marks the run completed, saves
 * through ExecuteSetNextSubtestCommand, resets the indexes and sends NavigateSubtestMessage.
 */
namespace WMT.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using VALRELIO.Contracts.Helpers;
    using VALRELIO.Contracts.Model;
    using VALRELIO.Contracts.Model.RespLogs;
    using VALRELIO.Contracts.Resources;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Media;
    using System.Collections.Generic;
    using log4net;
    using VALRELIO.Contracts.Model.ScreenLogs;
    using WMT.Helpers;

    public class IRDRViewModel : SubtestViewModel
    {
        public IRDRViewModel()
        {
            // The instructions image path is built from the result's language name, the
            // Instructions folder and IRDRInstructions.png, then resolved against the common and
            // app-data image base paths, so WmtResult must already be available when this
            // constructor runs.
            InstructionsImageUriString = StringConstants.GetPathFromPossibleBasePaths(Path.Combine(WmtResult.Language.Name, "Instructions\\", "IRDRInstructions.png"), StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath);

            foreach (var q in WmtQs)
            {
            }
            IsFinished = false;
        }

        /// <summary>
        /// One logger for the class, named after the declaring type found through reflection.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool IsFinished
        {
            get;
            private set;
        }

        public const string FeedbackColourPropertyName = "FeedbackColour";
        /// <summary>
        /// Starts white; SaveResponseCommand sets Lime for a correct pick and Red otherwise, and
        /// the same colour is handed to FeedbackSound.
        /// </summary>
        private Color _feedbackColour = Colors.White;
        public Color FeedbackColour
        {
            get
            {
                return _feedbackColour;
            }
            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
                // from the current one.
                Set(() => FeedbackColour, ref _feedbackColour, value);
                Log.Debug("FeedbackColour: " + _feedbackColour);
            }
        }

        public const string SelectedQPropertyName = "SelectedQ";
        /// <summary>
        /// The question on screen; LoadNext reassigns it from WmtQs[SelectedQIndex] on every
        /// presentation, so the prompt and target screens of one question see the same item.
        /// </summary>
        private WmtQ _selectedQ;
        public WmtQ SelectedQ
        {
            get
            {
                return _selectedQ;
            }
            set
            {
                Set(() => SelectedQ, ref _selectedQ, value);
                // The log line reads QNum from the stored value, so this setter expects a non-null
                // question.
                Log.Info("Set _selectedQ: " + _selectedQ.QNum);
            }
        }

        public const string WmtResultPropertyName = "WmtResult";
        public const string WmtResultTestAdminServicePropertyName = "WmtResultTestAdminService";

        private WmtResult _wmtResultTestAdminService;
        public WmtResult WmtResultFromTestAdminService
        {
            get
            {
                return _wmtResultTestAdminService;
            }

            set
            {
                Set(() => WmtResultFromTestAdminService, ref _wmtResultTestAdminService, value);
            }
        }

        /// <summary>
        /// -1 means nothing has been shown yet; LoadNext increments before use, so the first screen
        /// gets 0. Each question takes two indexes, even for the prompt screen and odd for the
        /// target screen: index 5 is the target screen of the third question (SelectedQIndex 2).
        /// </summary>
        private int _presentationIndex = -1;
        public const string PresentationIndexPropertyName = "PresentationIndex";
        public int PresentationIndex
        {
            get
            {
                return _presentationIndex;
            }
            set
            {
                Set(() => PresentationIndex, ref _presentationIndex, value);
                Log.Info("Set _presentationIndex to: " + _presentationIndex);
            }
        }

        public const string LeftWordPropertyName = "LeftWord";
        /// <summary>
        /// The item shown on the left; LoadNext picks it from the correct item or its foil, and its
        /// Id goes into the screen log.
        /// </summary>
        private WmtQItem _leftWord;
        public WmtQItem LeftWord
        {
            get
            {
                return _leftWord;
            }
            set
            {
                Set(() => LeftWord, ref _leftWord, value);
                Log.Info("Set _leftWord to Id:: " + _leftWord.Id);
            }
        }
        
        public const string LeftImageUriStringPropertyName = "LeftImageUriString";
        private string _leftImageUriString = string.Empty;
        public string LeftImageUriString
        {
            get
            {
                return _leftImageUriString;
            }
            set
            {
                Set(() => LeftImageUriString, ref _leftImageUriString, value);
                Log.Info("Set _leftImageUriString to: " + _leftImageUriString);
            }
        }

        public const string RightImageUriStringPropertyName = "RightImageUriString";
        private string _rightImageUriString = string.Empty;
        public string RightImageUriString
        {
            get
            {
                return _rightImageUriString;
            }
            set
            {
                Set(() => RightImageUriString, ref _rightImageUriString, value);
                Log.Info("Set _rightImageUriString to: " + _rightImageUriString);
            }
        }
        
        public const string RightWordPropertyName = "RightWord";
        /// <summary>
        /// Mirror of LeftWord; across the two sides LoadNext always places one correct item and one
        /// foil.
        /// </summary>
        private WmtQItem _rightWord;
        public WmtQItem RightWord
        {
            get
            {
                return _rightWord;
            }
            set
            {
                Set(() => RightWord, ref _rightWord, value);
                Log.Info("Set _rightWord to: " + _rightWord.Id);
            }
        }

        /// <summary>
        /// LoadNext resets and starts this after a screen is filled, and SaveResponseCommand stops
        /// it and reads ElapsedMilliseconds, so the time excludes building the screen.
        /// </summary>
        private Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Replaced by new instances in LoadedCommand; ExecuteSetNextSubtestCommand uses the
        /// manager for the finished run to verify the score from its response logs.
        /// </summary>
        private IRRespLogManager _IRRespLogManager = new IRRespLogManager();
        private DRRespLogManager _DRRespLogManager = new DRRespLogManager();
        /// <summary>
        /// One WmtResponse per question, looked up at position QNum - 1, which holds while
        /// questions are answered in order with QNum starting at 1; Reset clears it between the IR
        /// and DR runs.
        /// </summary>
        private List<WmtResponse> _responses = new List<WmtResponse>();
        /// <summary>
        /// Response for the current question; a target save writes into whatever the preceding
        /// prompt save left here.
        /// </summary>
        private WmtResponse _response;

        /// <summary>
        /// Even PresentationIndex values are prompt screens and odd ones target screens; before the
        /// first LoadNext the index is -1, and -1 % 2 is -1 in C#, so this reports false.
        /// </summary>
        private bool IsPrompt
        {
            get
            {
                if (PresentationIndex % 2 == 0)
                {
                    return true;
                }

                return false;
            }
        }

        private RelayCommand _loadNextCommand;
        public RelayCommand LoadNextCommand
        {
            get
            {
                if (_loadNextCommand == null)
                {
                    // Created once and cached so bindings keep getting the same command instance.
                    _loadNextCommand = new RelayCommand(LoadNext);
                }

                return _loadNextCommand;
            }
        }

        private RelayCommand<WmtQItem> _saveResponseCommand;
        public RelayCommand<WmtQItem> SaveResponseCommand
        {
            get
            {
                if (_saveResponseCommand == null)
                {
                    // The parameter is the chosen item, compared by Equals with the correct item
                    // for the current screen.
                    _saveResponseCommand = new RelayCommand<WmtQItem>((qItem) =>
                        {
                            Log.Debug("SaveResponseCommand");

                            if (qItem == null)
                            {
                                Log.Error("qItem parameter is null in IRDR SaveResponseCommand");
                            }
                            if (_selectedQ == null)
                            {
                                Log.Error("_selectedQ is null in IRDR SaveResponseCommand");
                            }
                            try
                            {
                                // Stopping first fixes the reaction time before logging and record
                                // writing add to it.
                                _stopwatch.Stop();
                                long thisPartRt = _stopwatch.ElapsedMilliseconds;

                                if (this.IsPrompt == true)
                                {
                                    // Reuses the response already stored at QNum - 1 when the list
                                    // reaches that far; otherwise a new one is appended. With QNum
                                    // 3 and two stored responses, the new response becomes element
                                    // 2.
                                    if (_responses.Count >= _selectedQ.QNum)
                                    {
                                        _response = _responses[_selectedQ.QNum - 1];
                                    }
                                    else
                                    {
                                        _response = new WmtResponse(_selectedQ);
                                        _responses.Add(_response);
                                    }

                                    // Until IR is marked completed, the choice goes to the IR
                                    // fields and IR log; in the DR run it goes to the DR fields
                                    // and DR log.
                                    if (WmtResult.IsIRCompleted == false)
                                    {
                                        _response.IRPrompt = qItem;
                                        _response.IRPromptRT = thisPartRt;
                                        // Each choice is logged and written as its own record with
                                        // its label, question number, item Id and time.
                                        respLog = new IRRespLog("IR Prompt", _selectedQ.QNum, qItem.Id, thisPartRt, WmtResult);
                                        Log.Info(respLog);
                                        respLog.WriteRecord();
                                    }
                                    else
                                    {
                                        _response.DRPrompt = qItem;
                                        _response.DRPromptRT = thisPartRt;
                                        respLog = new DRRespLog("DR Prompt", _selectedQ.QNum, qItem.Id, thisPartRt, WmtResult);
                                        Log.Info(respLog);
                                        respLog.WriteRecord();
                                    }

                                    // Correctness is judged against SelectedQ.Prompt, and setting
                                    // the colour notifies the view.
                                    if (qItem.Equals(SelectedQ.Prompt))
                                    {
                                        FeedbackColour = Colors.Lime;
                                    }
                                    else
                                    {
                                        FeedbackColour = Colors.Red;
                                    }
                                }
                                else // target
                                {
                                    // A target save does no lookup; it writes into the _response
                                    // set by the prompt save of the same question, so a target
                                    // must follow its prompt.
                                    if (WmtResult.IsIRCompleted == false)
                                    {
                                        _response.IRTarget = qItem;
                                        _response.IRTargetRT = thisPartRt;
                                        respLog = new IRRespLog("IR Target", _selectedQ.QNum, qItem.Id, thisPartRt, WmtResult);
                                        Log.Info(respLog);
                                        respLog.WriteRecord();
                                    }
                                    else
                                    {
                                        _response.DRTarget = qItem;
                                        _response.DRTargetRT = thisPartRt;
                                        respLog = new DRRespLog("DR Target", _selectedQ.QNum, qItem.Id, thisPartRt, WmtResult);
                                        Log.Info(respLog);
                                        respLog.WriteRecord();
                                    }

                                    if (qItem.Equals(SelectedQ.Target))
                                    {
                                        FeedbackColour = Colors.Lime;
                                    }
                                    else
                                    {
                                        FeedbackColour = Colors.Red;
                                    }
                                }

                                // FastMode skips only the sound; the colour is still set above.
                                if (WmtService.FastMode == false)
                                {
                                    FeedbackSound.PlaySound(FeedbackColour);
                                }
                            }
                            catch (Exception e)
                            {
                                // Exceptions are logged and swallowed, so the command never throws
                                // into the view.
                                Log.Error("Error in SaveResponseCmd", e);
                            }
                        });
                }

                return _saveResponseCommand;
            }
        }

        private RelayCommand _loadedCommand;
        public RelayCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new RelayCommand(
                        () =>
                        {
                            // New managers on every load, so each run gets its own manager and log
                            // header.
                            _IRRespLogManager = new IRRespLogManager();
                            _DRRespLogManager = new DRRespLogManager();

                            // The same IsIRCompleted flag that routes saved choices picks which
                            // response header, screen header and Shown entry are written.
                            if (!WmtResult.IsIRCompleted)
                            {
                                _IRRespLogManager.WriteLogHeader<IRRespLog>();
                                ScreenLog.WriteHeader<IRScreenLog>();
                                ScreenLog.WriteLog("IR", ScreenActions.Shown, WmtResult);
                            }
                            else
                            {
                                _DRRespLogManager.WriteLogHeader<DRRespLog>();
                                ScreenLog.WriteHeader<DRScreenLog>();
                                ScreenLog.WriteLog("DR", ScreenActions.Shown, WmtResult);
                            }

                            // Shows the first screen and starts its stopwatch before mouse input
                            // is enabled.
                            LoadNext();

                            KeyHookManager.AllowMouse(true);
                        });
                }

                return _loadedCommand;
            }
        }

        private void LoadNext()
        {
            try
            {
                // The index is -1 only before the first screen of a run, so the start message is
                // logged once per run.
                if (_presentationIndex < 0)
                {
                    Log.Info("===IR/DR STARTED===");
                }
                PresentationIndex++;
                // A new question begins only on a prompt screen; the target screen keeps the same
                // SelectedQIndex.
                if (IsPrompt)
                {
                    SelectedQIndex++;
                    Log.Info("SelectedQIndex: " + SelectedQIndex);
                }

                if (WmtQs != null && WmtQs.Count > 0)
                {
                    // A larger index is only logged; it matches neither branch below, so nothing
                    // is shown.
                    if (SelectedQIndex > WmtQs.Count)
                    {
                        Log.Error("SelectedQIndex should not be > than 20");
                    }

                    // Below Count a screen is shown; exactly Count means every question is done.
                    if (SelectedQIndex < WmtQs.Count)
                    {
                        SelectedQ = WmtQs[SelectedQIndex];
                        if (_selectedQ == null)
                        {
                            Log.Error("SelectedQ is null in IR/DR LoadNext");
                        }
                        else
                        {
                            Log.Info("SelectedQ: " + _selectedQ);
                        }
                        // Image paths for all six items are set from the language, the IRDR folder
                        // and the question number on each presentation.
                        SelectedQ.Prompt.SetCurrentImageUriString(WmtResult.Language.Name, "IRDR\\", _selectedQ.QNum);
                        SelectedQ.Target.SetCurrentImageUriString(WmtResult.Language.Name, "IRDR\\", _selectedQ.QNum);
                        SelectedQ.Foil.SetCurrentImageUriString(WmtResult.Language.Name, "IRDR\\", _selectedQ.QNum);
                        SelectedQ.DFoil.SetCurrentImageUriString(WmtResult.Language.Name, "IRDR\\", _selectedQ.QNum);
                        SelectedQ.TFoil.SetCurrentImageUriString(WmtResult.Language.Name, "IRDR\\", _selectedQ.QNum);
                        SelectedQ.DTFoil.SetCurrentImageUriString(WmtResult.Language.Name, "IRDR\\", _selectedQ.QNum);

                        // Prompt screens pair the prompt with Foil in IR and with DFoil in DR, and
                        // IsPromptLeft picks the prompt's side: with IsPromptLeft false during DR,
                        // left is DFoil and right is Prompt.
                        if (IsPrompt)
                        {
                            if (SelectedQ.IsPromptLeft == true)
                            {
                                LeftWord = SelectedQ.Prompt;
                                if (!WmtResult.IsIRCompleted)
                                {
                                    RightWord = SelectedQ.Foil;
                                }
                                else
                                {
                                    RightWord = SelectedQ.DFoil;
                                }
                            }
                            else
                            {
                                if (!WmtResult.IsIRCompleted)
                                {
                                    LeftWord = SelectedQ.Foil;
                                }
                                else
                                {
                                    LeftWord = SelectedQ.DFoil;
                                }
                                RightWord = SelectedQ.Prompt;
                            }
                        }
                        else // Target
                        {
                            // Target screens do the same with Target and TFoil in IR or DTFoil in
                            // DR, sided by IsTargetLeft.
                            if (SelectedQ.IsTargetLeft == true)
                            {
                                LeftWord = SelectedQ.Target;
                                if (!WmtResult.IsIRCompleted)
                                {
                                    RightWord = SelectedQ.TFoil;
                                }
                                else
                                {
                                    RightWord = SelectedQ.DTFoil;
                                }
                            }
                            else
                            {
                                if (!WmtResult.IsIRCompleted)
                                {
                                    LeftWord = SelectedQ.TFoil;
                                }
                                else
                                {
                                    LeftWord = SelectedQ.DTFoil;
                                }
                                RightWord = SelectedQ.Target;
                            }
                        }

                        // The screen log records the question, the screen type and both item Ids,
                        // so it must come after LeftWord and RightWord are set.
                        if (!WmtResult.IsIRCompleted)
                        {
                            ScreenLog.WriteLog(new IRScreenLog(WmtResult, _selectedQ.QNum, IsPrompt, _leftWord.Id, _rightWord.Id));
                        }
                        else
                        {
                            ScreenLog.WriteLog(new DRScreenLog(WmtResult, _selectedQ.QNum, IsPrompt, _leftWord.Id, _rightWord.Id));
                        }

                        if (_leftWord == null)
                        {
                            Log.Error("LeftWord is null");
                        }
                        if (_leftWord.CurrentImageUriString != null)
                        {
                            Log.Info("LeftWord: " + _leftWord.CurrentImageUriString);
                        }
                        if (_rightWord == null)
                        {
                            Log.Error("RightWord is null");
                        }
                        if (_rightWord.CurrentImageUriString != null)
                        {
                            Log.Info("RightWord: " + _rightWord.CurrentImageUriString);
                        }

                        // Reset followed by Start times each screen from zero.
                        _stopwatch.Reset();
                        _stopwatch.Start();
                    }
                    else if (SelectedQIndex == WmtQs.Count)
                    {
                        try
                        {
                            if (WmtResult.IsIRCompleted == false)
                            {
                                // Passes _responses with the four IR property names, read from the
                                // lambdas through GetMemberInfo.GetMemberName; the DR branch
                                // passes the four DR names.
                                CopyResponses(_responses,
                                    new List<string>() { GetMemberInfo.GetMemberName(() => _response.IRPrompt), GetMemberInfo.GetMemberName(() => _response.IRPromptRT), GetMemberInfo.GetMemberName(() => _response.IRTarget), GetMemberInfo.GetMemberName(() => _response.IRTargetRT) });
                            }
                            else
                            {
                                CopyResponses(_responses,
                                    new List<string>() { GetMemberInfo.GetMemberName(() => _response.DRPrompt), GetMemberInfo.GetMemberName(() => _response.DRPromptRT), GetMemberInfo.GetMemberName(() => _response.DRTarget), GetMemberInfo.GetMemberName(() => _response.DRTargetRT) });
                            }
                        }
                        catch (Exception exc)
                        {
                            // A copy failure is only logged; the run is still marked completed and
                            // saved.
                            Log.Error("Error", exc);
                        }

                        // This must run before ExecuteSetNextSubtestCommand, which saves the
                        // result with this flag.
                        if (WmtResult.IsIRCompleted == false)
                        {
                            WmtResult.IsIRCompleted = true;
                        }
                        else
                        {
                            WmtResult.IsDRCompleted = true;
                        }
                        this.ExecuteSetNextSubtestCommand();
                        // Reset restores both indexes to -1 and empties the responses so the DR run
                        // starts clean. It is called after saving, because the copy above reads
                        // _responses.
                        this.Reset();

                        Log.Info("IRDRVM: sending NavigateSubtestMessage");
                        // Sent last, after the result has been saved and the state reset.
                        Messenger.Default.Send(new NavigateSubtestMessage(this));
                        Log.Info("IR/DR completed");
                    }
                }
                else
                {
                    Log.Error("WmtQ's is null or has 0 count");
                }
            }
            catch (Exception exc)
            {
                Log.Error("Error in LoadNext of IRDRVM", exc);
            }
        }

        private void Reset()
        {
            Log.Info("In Reset method of IRDRVM");
            // The field is set directly, so no PresentationIndex change notification is raised
            // here.
            this._presentationIndex = -1;
            this.SelectedQIndex = -1;
            this._responses.Clear();
        }

        /// <summary>
        /// Decides the part from NextSubtest, not from IsIRCompleted: IR or NotStarted means IR has
        /// just finished and the next subtest becomes DR; anything else means DR has finished and
        /// it becomes MC.
        /// </summary>
        protected override void ExecuteSetNextSubtestCommand()
        {
            var isIRPart = WmtResult.NextSubtest == WmtSubtestNames.IR || WmtResult.NextSubtest == WmtSubtestNames.NotStarted;
            Log.Info("Completed " + (isIRPart ? "IR" : "DR") + ".  Saving to DB.  WmtResultId:" + WmtResult.Id);
            try
            {
                // If IR was completed, set the next subtest to DR
                if (isIRPart)
                {
                    WmtResult.NextSubtest = WmtSubtestNames.DR;
                    Log.Info("Set NextSubtest to DR");
                    // The result is saved first, and the returned database entity goes to the IR
                    // log manager to check the score against its response logs; WmtResult is then
                    // saved again.
                    var dbWmtResult = WmtService.UpdateEntity(WmtResult);
                    _IRRespLogManager.VerifySubtestScoreFromRespLogs(WmtQs.ToList(), dbWmtResult);
                    WmtService.UpdateEntity(WmtResult);
                }
                else
                {
                    WmtResult.NextSubtest = WmtSubtestNames.MC;
                    Log.Info("Set NextSubtest to MC");
                    var dbWmtResult = WmtService.UpdateEntity(WmtResult);
                    // For DR the score check uses the saved entity, and no further save follows
                    // here.
                    _DRRespLogManager.VerifySubtestScoreFromRespLogs(WmtQs.ToList(), dbWmtResult);
                }
            }
            catch (Exception exc)
            {
                // Save and score errors are logged and swallowed, so LoadNext goes on to Reset and
                // navigation.
                Log.Error("Error", exc);
            }
        }
    }
}
