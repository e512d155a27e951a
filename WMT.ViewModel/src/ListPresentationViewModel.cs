/*
 * Runs a timed list presentation of Qs loaded from the repository once, at construction. On load
 * it resets its state, orders the prompt and target columns by the language's text direction and
 * selects the Q at index 1. Each time the view reports that its combined animation has finished,
 * the current Q is written to the screen log, the index advances, and the next Q is set unless the
 * presentation is paused. Once the index passes 20 the presentation is marked complete, and
 * outside fast mode a navigation message is sent. In fast mode the skip command sends that message
 * instead, and HasNavigated lets it go out only once per load.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VALRELIO.Contracts;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Services;
using VALRELIO.Contracts.ViewModel;
using log4net;
using WMT.Helpers;
using WMT.IBusiness;

namespace WMT.ViewModel
{
    public class ListPresentationViewModel : TestViewModel
    {
        #region Fields (4) 

        private static readonly ILog Log = LogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IQService<WmtQ> _qService;
        private readonly IFrameNavigationService _navigationService;
        bool _isListPresentationCurrentViewModel = false;
        /// <summary>
        /// Stays true after the navigation message is sent, so ExecuteSetNextSubtestCommand does
        /// nothing more until LoadedCommand resets it.
        /// </summary>
        private bool HasNavigated;
        /// <summary>
        /// Index into WmtQs of the Q on screen; it starts at 1, so index 0 is never selected.
        /// </summary>
        private int _currIndex = 1;

        /// <summary>
        /// Whether the presentation is paused (during audio playback) 
        /// and so not allowed to set a new Q.
        /// </summary>
        private bool _pausedPresentation = true;
        private int _promptColumn = 1;
        private int _targetColumn = 2;
        private string _testImageUriString = String.Empty;
        /// <summary>
        /// Reset to false on load and set to true once the index passes 20.
        /// </summary>
        public bool PresentationCompleted = false;

        #endregion Fields 

        #region Constructors (1) 

        public ListPresentationViewModel(IWmtQRepo dataRepo, IFrameNavigationService navigationService)
        {
            _navigationService = navigationService;
            _qService = dataRepo;
            // Indexes 1 through 20 are read later, so the list needs at least 21 entries, or the
            // collection indexer throws ArgumentOutOfRangeException.
            WmtQs = _qService.GetQsByQNum();
        }

        #endregion Constructors 

        #region Properties (9) 

        public ObservableCollection<WmtQ> WmtQs { get; private set; }
        public double DisplayDuration
        {
            get
            {
                return 2d;
            }
        }

        /// <summary>
        /// Q to be displayed in the prompt and target cells.
        /// </summary>
        public WmtQ SelectedQ
        {
            get
            {
                return _selectedQ;
            }

            set
            {
                Set(() => SelectedQ, ref _selectedQ, value);
                // Runs on every assignment, even when Set finds the value unchanged and raises no
                // notification, so each assignment gives one screen log entry.
                ScreenLog.WriteLog(Name, ScreenActions.New, WmtResult, _selectedQ.QNum);
                Log.Info("SelectedQ: " + _selectedQ);
            }
        }

        public const string SelectedQPropertyName = "SelectedQ";
        private WmtQ _selectedQ;

        public bool PausedPresentation
        {
            get
            {
                return _pausedPresentation;
            }

            set
            {
                // A plain assignment with no change notification; SetNextQIfNotPaused reads the
                // backing field directly.
                _pausedPresentation = value;
            }
        }

        public const string PausedPresentationPropertyName = "PausedPresentation";

        /// <summary>
        /// 1 or 2 for LTR, 2 or 1 for RTL.
        /// Good for XAML layout that requires ints.
        /// </summary>
        public int PromptColumn
        {
            get
            {
                return _promptColumn;
            }

            set
            {
                Set(() => PromptColumn, ref _promptColumn, value);
            }
        }

        /// <summary>
        /// 1 or 2 for LTR, 2 or 1 for RTL.
        /// Good for XAML layout that requires ints.
        /// </summary>
        public int TargetColumn
        {
            get
            {
                return _targetColumn;
            }

            set
            {
                Set(() => TargetColumn, ref _targetColumn, value);
            }
        }

        public const string TestImageUriStringPropertyName = "TestImageUriString";

        public string TestImageUriString
        {
            get
            {
                return _testImageUriString;
            }

            set
            {
                Set(() => TestImageUriString, ref _testImageUriString, value);
            }
        }

        #endregion Properties 

        #region Commands (3) 

        RelayCommand _loadedCommand;
        /// <summary>
        /// Gets the LoadedCommand.
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new RelayCommand(() =>
                    {
                        Log.Debug("LoadedCommand of ListPresentationVM");

                        PresentationCompleted = false;
                        _isListPresentationCurrentViewModel = true;
                        ScreenLog.WriteHeader<ListPresentationScreenLog>();
                        ScreenLog.WriteLog(Name, ScreenActions.Start, WmtResult);
                        // Must run before SelectedQ is set, because it fills in WmtResult and its
                        // Language when they are null, and the SelectedQ setter logs WmtResult.
                        ChangeColumnsIfRTL();
                        // Reset before the first Q is set, so that a screen that is loaded again
                        // can navigate and present from the first pair.
                        HasNavigated = false;
                        _currIndex = 1;
                        PausedPresentation = false;
                        // Selecting the first Q is what starts the view's animation cycle, which
                        // then drives CombinedAnimationCompletedCommand.
                        SelectedQ = WmtQs[_currIndex];

                        KeyHookManager.AllowMouse(true);
                    }));
            }
        }

        private void ChangeColumnsIfRTL()
        {
            if (WmtResult == null)
            {
                // Falls back to the shared singleton result when none was assigned to this view
                // model.
                WmtResult = WmtResultInstance.Instance.WmtResult;
            }

            if (WmtResult.Language == null)
                WmtResult.Language = WmtService.GetDefaultLanguage();
            // For a right-to-left language the prompt goes to column 2 and the target to column 1;
            // otherwise the prompt is in column 1 and the target in column 2.
            PromptColumn = WmtResult.Language.IsRightToLeft ? 2 : 1;
            TargetColumn = WmtResult.Language.IsRightToLeft ? 1 : 2;
            Log.Info("PromptColumn: " + _promptColumn);
            Log.Info("TargetColumn: " + _targetColumn);
        }

        RelayCommand _combinedAnimationCompletedCommand;
        /// <summary>
        /// Gets the CombinedAnimationCompletedCommand.
        /// </summary>
        public RelayCommand CombinedAnimationCompletedCommand
        {
            get
            {
                return _combinedAnimationCompletedCommand
                    ?? (_combinedAnimationCompletedCommand = new RelayCommand(() =>
                    {
                        Log.Debug("CombinedAnimationCompletedCommand");

                        // Logs the item only when a Q has already been selected.
                        if (_selectedQ != null)
                        {
                            // Log presented item
                            ScreenLog.WriteLog(new ListPresentationScreenLog(this,
                                WmtResult, _selectedQ.QNum, _selectedQ.PromptId,
                                _selectedQ.TargetId));
                        }

                        // The index advances before the next Q is chosen, so after the Q at index
                        // 20 is logged the index becomes 21 and SetNextQIfNotPaused ends the
                        // presentation.
                        _currIndex++;
                        Log.Debug("_currIndex: " + _currIndex);
                        SetNextQIfNotPaused();
                    }));
            }
        }

        public void SetNextQIfNotPaused()
        {
            // Indexes 1 through 20 are presented, so 20 items in all; at 21 the else branch runs.
            if (_currIndex <= 20)
            {
                // The caller has already advanced the index, so a later call after unpausing sets
                // the Q at that new index.
                if (_pausedPresentation)
                {
                    Log.Debug("PausedPresentation = true, so did not set SelectedQ");
                    return;
                }

                // Skips the assignment when nothing is selected yet, or when the entry at the new
                // index has the same QNum as the current Q.
                if (_selectedQ != null && _selectedQ.QNum != WmtQs[_currIndex].QNum)
                {
                    SelectedQ = WmtQs[_currIndex];
                }
            }
            else
            {
                // In normal mode completion navigates at once; in fast mode it only sets the flag
                // and leaves navigation to SkipListPresentationCommand.
                if (!WmtService.FastMode)
                {
                    PresentationCompleted = true;
                    ExecuteSetNextSubtestCommand();
                    return;
                }
                PresentationCompleted = true;
            }
        }

        RelayCommand _skipListPresentationCommand;
        /// <summary>
        /// Gets the SkipListPresentationCommand.
        /// </summary>
        public RelayCommand SkipListPresentationCommand
        {
            get
            {
                return _skipListPresentationCommand
                    ?? (_skipListPresentationCommand = new RelayCommand(() =>
                    {
                        // Outside fast mode the command does nothing, and the presentation runs to
                        // its end.
                        if (WmtService.FastMode)
                        {
                            ExecuteSetNextSubtestCommand();
                        }
                    }));
            }
        }

        protected override void ExecuteSetNextSubtestCommand()
        {
            Log.Debug("ExecuteSetNextSubtestCommand in ListPresVM");

            // Guards against a second NavigateSubtestMessage if both completion and the skip
            // command reach this method.
            if (!HasNavigated)
            {
                _isListPresentationCurrentViewModel = false;
                HasNavigated = true;
                Log.Debug("Sending NavigateSubtestMessage from ListPresVM");
                Messenger.Default.Send(new NavigateSubtestMessage(this));
            }
        }
        #endregion Commands 
    }
}
