/*
 * Supplies the shared behaviour of the instruction screens: the constructor builds the instruction
 * image path from the concrete class name and the result's language, and it also sets a Begin
 * button image when the language has translated sub-instructions. LoadedCommand logs the screen
 * and then calls KeyHookManager.AllowMouse. IRInstructionsViewModel passes true for the screen-log
 * flag and sets the next subtest to IR.
 */
using GalaSoft.MvvmLight.Command;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Resources;
using WMT.Helpers;
using System;
using System.IO;

namespace WMT.ViewModel
{
    public abstract class InstructionsViewModel : TestViewModel
    {
        /// <summary>
        /// The <see cref="ImageUriString" /> property's name.
        /// </summary>
        public const string ImageUriStringPropertyName = "ImageUriString";

        private string _imageUriString = string.Empty;

        private RelayCommand _loadedCommand;

        public string BeginButtonImageUriString { get; set; }

        /// <summary>
        /// Sets and gets the ImageUriString property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ImageUriString
        {
            get
            {
                return _imageUriString;
            }

            set
            {
                Set(() => ImageUriString, ref _imageUriString, value);
            }
        }

        public bool IsScreenLogVerified { get; set; }

        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(() =>
                    {
                        ScreenLog.WriteLog(Name, ScreenActions.Loaded, WmtResult);
                        KeyHookManager.AllowMouse(true);
                    }));
            }
        }

        public InstructionsViewModel() 
        {
            // The image name is the runtime type's name with "ViewModel" removed, so
            // IRInstructionsViewModel looks for IRInstructions.png in the language's Instructions
            // folder.
            string path = Path.Combine(WmtResult.Language.Name, "Instructions\\", GetType().Name.Replace("ViewModel", string.Empty) + ".png");
            ImageUriString = StringConstants.GetPathFromPossibleBasePaths(path, StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath);
            
            if (WmtResult.Language.IsTranslatedSubInstructions)
            {
                path = Path.Combine(WmtResult.Language.Name, "Instructions\\", "PA\\", "Begin.png");
                BeginButtonImageUriString = StringConstants.GetPathFromPossibleBasePaths(path, StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the image paths are set before the flag.
        /// </summary>
        public InstructionsViewModel(bool isScreenLogVerified)
            : this()
        {
            IsScreenLogVerified = isScreenLogVerified;
        }
    }

    public class IRInstructionsViewModel : InstructionsViewModel
    {
        public IRInstructionsViewModel()
            : base(true)
            { 
            }
        
        /// <summary>
        /// Sets only the next subtest; no score is computed and nothing is saved here.
        /// </summary>
        protected override void ExecuteSetNextSubtestCommand()
        {
            WmtResult.NextSubtest = WmtSubtestNames.IR;
        }
    }
}
