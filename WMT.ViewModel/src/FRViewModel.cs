/*
 * Drives a free-recall scoring screen in two phases chosen by WmtResult.IsFRCompleted: while it is
 * false the screen fills the FR counts, and once it is set the same screen fills the LDFR counts.
 * LoadedCommand writes the phase's log headers and builds a scratch TempResult with one
 * WmtResponse per question. Mouse clicks on prompts, targets and intrusions, or a word typed in
 * and sent through AddCommand, raise or lower counts through RecordResponse or the intrusion
 * counters, and each change writes a response log record. DoneCommand copies the scratch counts
 * and intrusions into WmtResult, marks the phase complete, scores and saves the result, then sends
 * a navigation message.
 */
using log4net;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.RespLogs;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Resources;
using WMT.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace WMT.ViewModel
{
    public class FRViewModel : SubtestViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region <Properties>
        public WmtResponse SelectedTargetResponse { get; set; }
        public WmtResponse SelectedPromptResponse { get; set; }

        public string DoneButtonImageUriString { get; set; }

        /// <summary>
        /// The <see cref="IntrusionToAdd" /> property's name.
        /// </summary>
        public const string IntrusionToAddPropertyName = "IntrusionToAdd";

        /// <summary>
        /// Backing field for the word typed into the add box; AddCommand can run only while this is
        /// non-empty, and every path through AddCommand that records something sets it back to
        /// empty.
        /// </summary>
        private string _intrusionToAdd;

        /// <summary>
        /// Sets and gets the IntrusionToAdd property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string IntrusionToAdd
        {
            get
            {
                return _intrusionToAdd;
            }

            set
            {
                // MvvmLight's Set raises PropertyChanged only when the value actually changes, so
                // the debug line below runs on every assignment even when nothing is raised.
                Set(() => IntrusionToAdd, ref _intrusionToAdd, value);
                Log.Debug("FRVM: setting _intrusionToAdd to: " + _intrusionToAdd);
            }
        }

        /// <summary>
        /// The <see cref="TempResult" /> property's name.
        /// </summary>
        public const string TempResultPropertyName = "TempResult";

        /// <summary>
        /// Scratch result for the phase in progress; counts and intrusions gathered here reach
        /// WmtResult only when DoneCommand copies them, and Reset replaces it with an empty one.
        /// </summary>
        private WmtResult _tempResult;

        /// <summary>
        /// Sets and gets the TempResult property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public WmtResult TempResult
        {
            get
            {
                return _tempResult;
            }

            set
            {
                Set(() => TempResult, ref _tempResult, value);
                Log.Debug("FRVM: setting _tempResult to: " + _tempResult);
            }
        }
        #endregion
        #region <Commands>
        /// <summary>
        /// Each command below is created on its first read and cached in these fields, so bindings
        /// that read the property again get the same instance.
        /// </summary>
        private RelayCommand _loadedCommand;
        private RelayCommand<MouseButtonEventArgs> _promptMouseUpCommand;
        private RelayCommand<MouseButtonEventArgs> _targetMouseUpCommand;
        private RelayCommand<MouseButtonEventArgs> _intrusionMouseUpCommand;
        private RelayCommand _addCommand;
        private RelayCommand _doneCommand;

        /// <summary>
        /// Gets the LoadedCommand.
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(() =>
                    {
                        Log.Debug("FRVM: LoadedCommand");
                        KeyHookManager.AllowAll();
                        ScreenLog.WriteLog(Name, ScreenActions.Loaded, WmtResult);
                        // The headers must be written before any record of the phase, so they are
                        // chosen here by the same flag that RecordResponse and the intrusion
                        // handlers check when they write records.
                        if (!WmtResult.IsFRCompleted)
                        {
                            ScreenLog.WriteHeader<FRScreenLog>();
                            _FRRespLogManager.WriteLogHeader<FRRespLog>();
                            _FRIntrusionRespLogManager.WriteLogHeader<FRIntrusionRespLog>();
                        }
                        else
                        {
                            ScreenLog.WriteHeader<LDFRScreenLog>();
                            _LDFRRespLogManager.WriteLogHeader<LDFRRespLog>();
                            _LDFRIntrusionRespLogManager.WriteLogHeader<LDFRIntrusionRespLog>();
                        }

                        // A fresh TempResult is needed first because its Responses collection is
                        // replaced and filled in the loop that follows.
                        Reset();
                        TempResult.Responses = new ObservableCollection<WmtResponse>();
                        if (WmtQs == null || WmtQs.Count == 0)
                            Log.Error("FRVM: WmtQs is null or count is 0 in LoadedCommand");

                        // Builds one WmtResponse per question in WmtQs order, after pointing the
                        // prompt and target images at the language's FR folder for that question
                        // number and logging the pair shown.
                        foreach (var q in WmtQs)
                        {
                            q.Prompt.SetCurrentImageUriString(WmtResult.Language.Name, "FR\\", q.QNum);
                            q.Target.SetCurrentImageUriString(WmtResult.Language.Name, "FR\\", q.QNum);

                            if (!WmtResult.IsFRCompleted)
                                ScreenLog.WriteLog(new FRScreenLog(WmtResult, q.QNum, q.PromptId, q.TargetId));
                            else
                                ScreenLog.WriteLog(new LDFRScreenLog(WmtResult, q.QNum, q.PromptId, q.TargetId));
                            TempResult.Responses.Add(new WmtResponse(q));
                        }
                    }));
            }
        }

        /// <summary>
        /// Gets the PromptMouseUpCommand.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> PromptMouseUpCommand
        {
            get
            {
                return _promptMouseUpCommand
                    ?? (_promptMouseUpCommand = new RelayCommand<MouseButtonEventArgs>(e =>
                    {
                        Log.Debug("FRVM: PromptMouseUpCommand");
                        // The clicked element's DataContext is the response bound to that row; a
                        // click on an element bound to anything else yields null and is only
                        // logged.
                        var resp = ((FrameworkElement)e.OriginalSource).DataContext as WmtResponse;
                        var mouseButton = e.ChangedButton;
                        Log.Debug("FRVM: PromptMouseUpCommand Button: " + mouseButton);
                        
                        if (resp != null)
                        {
                            // The count updated follows the phase: FRPrompt before the FR phase is
                            // completed, LDFRPrompt after, and RecordResponse's return value
                            // replaces the stored count.
                            if (!WmtResult.IsFRCompleted)
                                resp.FRPrompt = RecordResponse(mouseButton, resp, resp.FRPrompt, true);
                            else
                                resp.LDFRPrompt = RecordResponse(mouseButton, resp, resp.LDFRPrompt, true);
                        }
                        else
                            Log.Error("FRVM: resp is null in PromptMouseUpCommand");
                    }));
            }
        }

        /// <summary>
        /// Applies one click to a nullable count and returns the new value: a left click treats
        /// null as 0 and adds one, a right click subtracts one only when the count is above zero,
        /// and any other button or a null resp returns the count unchanged. A record is written
        /// only when the count moves. Example: null with a left click becomes 1 and logs "FR
        /// Prompt" Up 1; 1 with a right click becomes 0 and logs Down 0; 0 or null with a right
        /// click stays as it was and logs nothing.
        /// </summary>
        public int? RecordResponse(MouseButton mouseButton, WmtResponse resp, int? respCount, bool isPrompt)
        {
            Log.Debug("FRVM: RecordResponse");

            if (resp != null)
            {
                // These two strings form the log label, such as "LDFR Target", so a record names
                // both the phase and which word of the pair was clicked.
                var testType = WmtResult.IsFRCompleted ? "LDFR" : "FR";
                var promptOrTarget = isPrompt ? "Prompt" : "Target";
                if (mouseButton == MouseButton.Left)
                {
                    if (respCount == null)
                        respCount = 0;
                    string direction = "Up";
                    respCount = respCount + 1;
                    if (!WmtResult.IsFRCompleted)
                        respLog = new FRRespLog(testType + " " + promptOrTarget, resp.WmtQ.QNum, direction, (int)respCount, WmtResult);
                    else
                        respLog = new LDFRRespLog(testType + " " + promptOrTarget, resp.WmtQ.QNum, direction, (int)respCount, WmtResult);
                    Log.Info(respLog);
                    respLog.WriteRecord();

                    return respCount;
                }
                else if (mouseButton == MouseButton.Right)
                {
                    // The null test comes second, but a null count already fails the greater-than
                    // test, so null and 0 both fall through to the final return without a record.
                    if (respCount > 0 && respCount != null)
                    {
                        var direction = "Down";
                        respCount = respCount - 1;
                        if (!WmtResult.IsFRCompleted)
                            respLog = new FRRespLog(testType + " " + promptOrTarget, resp.WmtQ.QNum, direction, (int)respCount, WmtResult);
                        else
                            respLog = new LDFRRespLog(testType + " " + promptOrTarget, resp.WmtQ.QNum, direction, (int)respCount, WmtResult);
                        Log.Info(respLog);
                        respLog.WriteRecord();

                        return respCount;
                    }
                }
            }
            else
            {
                Log.Error("FRVM: resp is null in RecordResponse");
            }

            return respCount;
        }

        /// <summary>
        /// One log manager per phase and per kind of record; LoadedCommand writes headers through
        /// all four, and the two non-intrusion managers also check the saved score in
        /// ExecuteSetNextSubtestCommand.
        /// </summary>
        private FRRespLogManager _FRRespLogManager = new FRRespLogManager();
        private LDFRRespLogManager _LDFRRespLogManager = new LDFRRespLogManager();
        private FRIntrusionRespLogManager _FRIntrusionRespLogManager = new FRIntrusionRespLogManager();
        private LDFRIntrusionRespLogManager _LDFRIntrusionRespLogManager = new LDFRIntrusionRespLogManager();

        /// <summary>
        /// Gets the TargetMouseUpCommand.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> TargetMouseUpCommand
        {
            get
            {
                return _targetMouseUpCommand
                    ?? (_targetMouseUpCommand = new RelayCommand<MouseButtonEventArgs>(e =>
                    {
                        Log.Debug("FRVM: TargetMouseUpCommand");
                        var resp = ((FrameworkElement)e.OriginalSource).DataContext as WmtResponse;
                        var mouseButton = e.ChangedButton;
                        Log.Debug("FRVM: TargetMouseUpCommand Button: " + mouseButton);

                        if (resp != null)
                        {
                            // Same phase split as the prompt handler, but on the target counts and
                            // with isPrompt false so the record is labelled as a target.
                            if (!WmtResult.IsFRCompleted)
                                resp.FRTarget = RecordResponse(mouseButton, resp, resp.FRTarget, false);
                            else
                                resp.LDFRTarget = RecordResponse(mouseButton, resp, resp.LDFRTarget, false);
                        }
                        else
                            Log.Error("FRVM: resp is null in PromptMouseUpCommand");
                    }));
            }
        }

        /// <summary>
        /// Gets the IntrusionMouseUpCommand.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> IntrusionMouseUpCommand
        {
            get
            {
                return _intrusionMouseUpCommand
                    ?? (_intrusionMouseUpCommand = new RelayCommand<MouseButtonEventArgs>(e =>
                    {
                        Log.Debug("FRVM: IntrusionMouseUpCommand");
                        WmtIntrusion intrusion;
                        string direction = string.Empty;
                        // The DataContext is cast to the intrusion type of the current phase, so
                        // an intrusion of the other phase yields null and is only logged.
                        if (!WmtResult.IsFRCompleted)
                            intrusion = ((FrameworkElement)e.OriginalSource).DataContext as WmtFRIntrusion;
                        else
                            intrusion = ((FrameworkElement)e.OriginalSource).DataContext as WmtLDFRIntrusion;
                        if (intrusion != null)
                        {
                            Log.Debug("FRVM: IntrusionMouseUpCommand changedButton = " + e.ChangedButton);
                            // Left adds one; right takes one away but never below zero; any other
                            // button leaves the count as it is and the record below is still
                            // written with an empty direction.
                            if (e.ChangedButton == MouseButton.Left)
                            {
                                intrusion.Count++;
                                direction = "Up";
                            }
                            else if (e.ChangedButton == MouseButton.Right)
                            {
                                direction = "Down";
                                if (intrusion.Count > 0)
                                    intrusion.Count--;
                            }

                            // Unlike RecordResponse, a record is written on every click, including
                            // a right click on a count that is already zero, which logs Down with
                            // 0.
                            if (!WmtResult.IsFRCompleted)
                                respLog = new FRIntrusionRespLog(intrusion.Word, direction, intrusion.Count, WmtResult);
                            else
                                respLog = new LDFRIntrusionRespLog(intrusion.Word, direction, intrusion.Count, WmtResult);

                            Log.Info(respLog);
                            respLog.WriteRecord();
                        }
                        else
                            Log.Error("FRVM: intrusion is null in IntrusionMouseUpCommand");
                    }));
            }
        }

        /// <summary>
        /// Gets the AddCommand.
        /// </summary>
        public RelayCommand AddCommand
        {
            get
            {
                return _addCommand
                    ?? (_addCommand = new RelayCommand(() =>
                    {
                        Log.Debug("FRVM: AddCommand");
                        // The typed word is compared without regard to case against every prompt
                        // and every target; only the first match of each is kept, and a prompt
                        // match wins over a target match when both exist. Example: typing "dog"
                        // when a prompt is "Dog" with FRPrompt 2 sets it to 3 as if the prompt had
                        // been left-clicked.
                        var promptResp = TempResult.Responses.Where(r => string.Equals(r.WmtQ.Prompt.Item, IntrusionToAdd, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                        var targetResp = TempResult.Responses.Where(r => string.Equals(r.WmtQ.Target.Item, IntrusionToAdd, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (!WmtResult.IsFRCompleted)
                        {
                            if (promptResp != null)
                            {
                                Log.Debug("FRVM: AddCommand promptResp = " + promptResp);
                                promptResp.FRPrompt = RecordResponse(MouseButton.Left, promptResp, promptResp.FRPrompt, true);
                                IntrusionToAdd = string.Empty;
                                return;
                            }
                            else if (targetResp != null)
                            {
                                Log.Debug("FRVM: AddCommand targetResp = " + targetResp);
                                targetResp.FRTarget = RecordResponse(MouseButton.Left, targetResp, targetResp.FRTarget, false);
                                IntrusionToAdd = string.Empty;
                                return;
                            }
                            else
                            {
                                // Existing intrusions are matched with ordinal, case-sensitive
                                // equality, so "Cat" and "cat" become separate entries; a new word
                                // starts at 1, a known one goes up by one.
                                var currIntrusion = TempResult.FRIntrusions.Where(i => i.Word == IntrusionToAdd).SingleOrDefault();
                                if (currIntrusion == null)
                                {
                                    Log.Debug("FRVM: Adding new intrusion: " + IntrusionToAdd);
                                    currIntrusion = new WmtFRIntrusion { Word = IntrusionToAdd, Count = 1 };
                                    TempResult.FRIntrusions.Add(currIntrusion);
                                }
                                else
                                {
                                    currIntrusion.Count++;
                                    Log.Debug("FRVM: incremented currIntrusion to: " + currIntrusion.Count);
                                }

                                // A typed intrusion is always logged as Up because adding can only
                                // raise a count.
                                respLog = new FRIntrusionRespLog(currIntrusion.Word, "Up", currIntrusion.Count, WmtResult);
                                Log.Info(respLog);
                                respLog.WriteRecord();
                            }
                        }
                        else
                        {
                            // Same flow as the FR branch, but on the LDFR counts and the LDFR
                            // intrusion list.
                            if (promptResp != null)
                            {
                                Log.Debug("FRVM: AddCommand promptResp = " + promptResp);
                                promptResp.LDFRPrompt = RecordResponse(MouseButton.Left, promptResp, promptResp.LDFRPrompt, true);
                                IntrusionToAdd = string.Empty;
                                return;
                            }
                            else if (targetResp != null)
                            {
                                Log.Debug("FRVM: AddCommand targetResp = " + targetResp);
                                targetResp.LDFRTarget = RecordResponse(MouseButton.Left, targetResp, targetResp.LDFRTarget, false);
                                IntrusionToAdd = string.Empty;
                                return;
                            }
                            else
                            {
                                var currIntrusion = TempResult.LDFRIntrusions.Where(i => i.Word == IntrusionToAdd).SingleOrDefault();
                                if (currIntrusion == null)
                                {
                                    Log.Debug("FRVM: Adding new intrusion: " + IntrusionToAdd);
                                    currIntrusion = new WmtLDFRIntrusion { Word = IntrusionToAdd, Count = 1 };
                                    TempResult.LDFRIntrusions.Add(currIntrusion);
                                }
                                else
                                {
                                    currIntrusion.Count++;
                                    Log.Debug("FRVM: incremented currIntrusion to: " + currIntrusion.Count);
                                }

                                respLog = new LDFRIntrusionRespLog(currIntrusion.Word, "Up", currIntrusion.Count, WmtResult);
                                Log.Info(respLog);
                                respLog.WriteRecord();
                            }
                        }
                        // Only the intrusion branches reach this line, since the prompt and target
                        // branches clear the word and return early.
                        IntrusionToAdd = string.Empty;
                    },
                    () =>
                    {
                        // Keeps the command disabled until a word has been typed.
                        return !string.IsNullOrEmpty(IntrusionToAdd);
                    }));
            }
        }

        /// <summary>
        /// Gets the DoneCommand.
        /// </summary>
        public RelayCommand DoneCommand
        {
            get
            {
                return _doneCommand
                    ?? (_doneCommand = new RelayCommand(() =>
                    {
                        Log.Debug("FRVM: DoneCommand");

                        if (!WmtResult.IsFRCompleted)
                        {
                            // The list names the response properties to copy for this phase, so
                            // only the FR counts leave the scratch responses.
                            CopyResponses(TempResult.Responses.ToList(), new List<string> { "FRPrompt", "FRTarget" });

                            foreach (var intrusion in TempResult.FRIntrusions)
                            {
                                WmtResult.FRIntrusions.Add(intrusion);
                            }
                            // The flag is set before ExecuteSetNextSubtestCommand so that the
                            // saved result already marks the phase complete, and it is what sends
                            // the next load of this screen down the LDFR branches.
                            WmtResult.IsFRCompleted = true;
                            ExecuteSetNextSubtestCommand();
                            // Reset comes after the copy and the save, since it throws away the
                            // scratch counts.
                            Reset();
                            
                            // In fast mode the view moves straight to the next subtest; otherwise
                            // control leaves test administration with the result.
                            if (WmtService.FastMode)
                            {
                                Log.Debug("FRVM: Sending NavigateSubtestMessage");
                                Messenger.Default.Send<NavigateSubtestMessage>(new NavigateSubtestMessage(this));
                            }
                            else
                            {
                                Log.Debug("FRVM: Sending LeaveTestAdminMessage");
                                Messenger.Default.Send<LeaveTestAdminMessage>(new LeaveTestAdminMessage(WmtResult));
                            }
                        }
                        else
                        {
                            CopyResponses(TempResult.Responses.ToList(), new List<string> { "LDFRPrompt", "LDFRTarget" });

                            foreach (var intrusion in TempResult.LDFRIntrusions)
                            {
                                WmtResult.LDFRIntrusions.Add(intrusion);
                            }
                            // The LDFR phase always ends with LeaveTestAdminMessage, whatever the
                            // fast-mode setting.
                            WmtResult.IsLDFRCompleted = true;
                            ExecuteSetNextSubtestCommand();
                            Reset();
                            
                            Log.Debug("FRVM: Sending LeaveTestAdminMessage");
                            Messenger.Default.Send<LeaveTestAdminMessage>(new LeaveTestAdminMessage(WmtResult));
                        }
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Uses WmtResult and its Language as soon as base() returns; when the language has no
        /// translated sub-instructions, DoneButtonImageUriString stays null.
        /// </summary>
        public FRViewModel()
            : base()
        {
            if (WmtResult.Language.IsTranslatedSubInstructions)
            {
                // Builds a path under the language's PA instructions folder that
                // GetPathFromPossibleBasePaths then resolves against the common and app-data image
                // folders.
                string path = Path.Combine(WmtResult.Language.Name, "Instructions\\", "PA\\", "Done.png");
                DoneButtonImageUriString = StringConstants.GetPathFromPossibleBasePaths(path, StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath);
            }
        }

        private void Reset()
        {
            // Keeps the patient and language but starts with no counts or intrusions, which
            // discards anything not yet copied by DoneCommand.
            TempResult = new WmtResult(WmtResult.Patient, WmtResult.Language);
        }

        private void SaveResponse()
        {

        }

        /// <summary>
        /// Chooses the next subtest from the current one: FR leads to Intrusions and anything else
        /// leads to Faces. In both cases the score is computed, the result is saved, and the stored
        /// score is checked against that phase's response logs using the entity UpdateEntity
        /// returns.
        /// </summary>
        protected override void ExecuteSetNextSubtestCommand()
        {
            if (WmtResult.NextSubtest == WmtSubtestNames.FR)
            {
                WmtResult.NextSubtest = WmtSubtestNames.Intrusions;
                WmtResult.CalculateScore();
                var actualWmtResult = WmtService.UpdateEntity<WmtResult>(WmtResult);
                _FRRespLogManager.VerifySubtestScoreFromRespLogs(WmtQs.ToList(), actualWmtResult);
            }
            else
            {
                WmtResult.NextSubtest = WmtSubtestNames.Faces;
                WmtResult.CalculateScore();
                var actualWmtResult = WmtService.UpdateEntity<WmtResult>(WmtResult);
                _LDFRRespLogManager.VerifySubtestScoreFromRespLogs(WmtQs.ToList(), actualWmtResult);
            }
        }
    }
}
