/*
 * Holds the installer screen state and drives Burn through it. The constructor loads the language
 * list, picks a language and resource dictionary, reads WixBundleInstalled to choose between
 * install and uninstall options, and subscribes to engine events. Install or Uninstall plans an
 * action, and PlanComplete then applies it or shows the error screen. RegisterBegin switches to
 * the progress view, which ExecuteProgress and ExecuteMsiMessage update. ExecuteComplete stores
 * the status in BurnUIModel.FinalResult and shows a done or error screen, and Cancel stops the
 * dispatcher that Run waits on.
 */
using FenroTor.UI.Commands;
using FenroTor.UI.Commands.Threading;
using FenroTor.UI.Models;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace FenroTor.UI.ViewModels
{
    public class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Shared with Run, which reads FinalResult from it, and with the DetectComplete handler,
        /// which reads the bundle data through it.
        /// </summary>
        public BurnUIModel BurnUIModel;
        private List<Language> _languageList { get; set; }
        private Language _selectedLanguageCB { get; set; }
        /// <summary>
        /// IsProgressVisible and IsSellectionVisible switch together: selection is shown first,
        /// progress after RegisterBegin.
        /// </summary>
        private bool _isProgressVisible { get; set; }
        private bool _isSellectionVisible { get; set; }
        private bool _isInstalled { get; set; }
        private bool _isNotInstalled { get; set; }
        private string _progressMessage;
        private int _progress;
        public bool IsPreviousVersionInstalled = false;
        /// <summary>
        /// These three screen flags gate ExecuteCancelCommand: when any is true, cancel closes
        /// without a prompt.
        /// </summary>
        private bool _showError = false;
        private bool _showDoneInstall = false;
        private bool _showDoneUninstall = false;
        public MainViewModel(BurnUIModel burnUIModel)
        {
            BurnUIModel = burnUIModel;
            // All three can-execute delegates return true, so a command is refused only while its
            // own previous run is still in progress.
            InstallCommand = new AsyncCommand(ExecuteInstallCommand, CanExecuteInstallCommand);
            UninstallCommand = new AsyncCommand(ExecuteUninstallCommand, CanExecuteUninstallCommand);
            CancelCommand = new AsyncCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
            string dirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Read from beside this assembly; a missing or malformed file throws out of the
            // constructor and so out of Run.
            LanguageConfiguration languageConfiguration = LanguageConfiguration.Deserialize(new FileInfo(Path.Combine(dirPath, "LanguagesConfig.json")));
            IsSellectionVisible = true;
            IsProgressVisible = false;
            // LanguageList must be filled before SetLanguageDictionary, whose lookups use First
            // and throw InvalidOperationException when no entry matches.
            LanguageList = new List<Language>(languageConfiguration.Languages);
            // With no argument the current thread's culture name picks the language: for example,
            // "fr-FR" gives the French dictionary, and any unlisted culture falls to the entry
            // named Deutsch.
            SetLanguageDictionary();
            // Only the exact string "1" counts as installed; the two flags are kept opposite so
            // the view can show install or uninstall options.
            if (BurnUIModel.BootstrapperApplication.Engine.StringVariables["WixBundleInstalled"] == "1")
            {
                IsInstalled = true;
                IsNotInstalled = false;
            }
            else
            {
                IsInstalled = false;
                IsNotInstalled = true;

            }
            // Subscribed before Run calls Detect, so DetectRelatedMsiPackage from that detection
            // reaches this view model.
            burnUIModel.BootstrapperApplication.PlanComplete += BootstrapperApplication_PlanComplete;
            burnUIModel.BootstrapperApplication.DetectRelatedMsiPackage += BootstrapperApplication_DetectRelatedMsiPackage;
            burnUIModel.BootstrapperApplication.RegisterBegin += BootstrapperApplication_RegisterBegin;
            burnUIModel.BootstrapperApplication.ExecuteProgress += BootstrapperApplication_ExecuteProgress;
            burnUIModel.BootstrapperApplication.ExecuteComplete += BootstrapperApplication_ExecuteComplete;
            burnUIModel.BootstrapperApplication.ExecuteMsiMessage += BootstrapperApplication_ExecuteMsiMessage;
        }
        public Language SelectedLanguageCB
        {
            get
            {
                return _selectedLanguageCB;
            }
            set
            {
                // The nested SetLanguageDictionary call assigns SelectedLanguageCB again with an
                // entry from LanguageList; when that entry is the same object as value, this check
                // stops the recursion.
                if (value != _selectedLanguageCB)
                {
                    _selectedLanguageCB = value;
                    // Code "1033" clears LANGUAGETRANSFORM; any other code is stored with a
                    // leading colon, so Code "1031" becomes ":1031".
                    if (_selectedLanguageCB.Code != "1033")
                        BurnUIModel.SetBurnVariable("LANGUAGETRANSFORM", ":" + _selectedLanguageCB.Code);
                    else
                        BurnUIModel.SetBurnVariable("LANGUAGETRANSFORM", "");

                    SetLanguageDictionary(value.ShortCode);
                    OnPropertyChanged("SelectedLanguageCB");
                }
            }
        }
        public List<Language> LanguageList
        {
            get
            {
                return _languageList;
            }
            set
            {
                _languageList = value;
                OnPropertyChanged("LanguageList");
            }
        }



        public bool IsProgressVisible
        {
            get
            {
                return _isProgressVisible;
            }
            set
            {
                _isProgressVisible = value;
                OnPropertyChanged("IsProgressVisible");
            }
        }
        public bool IsSellectionVisible
        {
            get
            {
                return _isSellectionVisible;
            }
            set
            {
                _isSellectionVisible = value;
                OnPropertyChanged("IsSellectionVisible");
            }
        }
        public bool ShowError
        {
            get
            {
                return _showError;
            }
            set
            {
                _showError = value;
                OnPropertyChanged("ShowError");
            }
        }
        public bool ShowDoneInstall
        {
            get
            {
                return _showDoneInstall;
            }
            set
            {
                _showDoneInstall = value;
                OnPropertyChanged("ShowDoneInstall");
            }
        }
        public bool ShowDoneUninstall
        {
            get
            {
                return _showDoneUninstall;
            }
            set
            {
                _showDoneUninstall = value;
                OnPropertyChanged("ShowDoneUninstall");
            }
        }

        public bool IsInstalled
        {
            get
            {
                return _isInstalled;
            }
            set
            {
                _isInstalled = value;
                OnPropertyChanged("IsInstalled");
            }
        }


        public bool IsNotInstalled
        {
            get
            {
                return _isNotInstalled;
            }
            set
            {
                _isNotInstalled = value;
                OnPropertyChanged("IsNotInstalled");
            }
        }
        public ICommand CancelCommand { get; private set; }

        private async Task ExecuteCancelCommand()
        {
            // Once an error or done screen is up there is nothing to cancel, so the window closes
            // without asking.
            if (ShowError || ShowDoneInstall || ShowDoneUninstall)
            {
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
                return;
            }
            MessageBoxResult Result = MessageBox.Show("Cancel?", "Cancel", MessageBoxButton.YesNo);
            if (Result == MessageBoxResult.Yes)
            {
                BurnUIModel.LogMessage("Cancelling...");
                // Stopping the dispatcher returns Run from Dispatcher.Run, which then quits the
                // engine with FinalResult.
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
            }
        }
        private bool CanExecuteCancelCommand()
        {
            return true;
        }
        public ICommand InstallCommand { get; private set; }

        private async Task ExecuteInstallCommand()
        {
            // Plans the action Burn was launched with, so this command installs, repairs or
            // uninstalls according to the command line. With no await it returns on the calling
            // thread, and the plan itself finishes later in PlanComplete.
            BurnUIModel.PlanAction(BurnUIModel.BootstrapperApplication.Command.Action);

        }


        private bool CanExecuteInstallCommand()
        {
            return true;
        }

        public ICommand UninstallCommand { get; private set; }

        private async Task ExecuteUninstallCommand()
        {
            // Always plans an uninstall, whatever action Burn was launched with.
            BurnUIModel.PlanAction(LaunchAction.Uninstall);
        }

        private bool CanExecuteUninstallCommand() => true;
        private void BootstrapperApplication_DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            // Set when detection finds a related MSI package; nothing here resets it.
            IsPreviousVersionInstalled = true;
        }

        /// <summary>
        /// Apply starts straight after a successful plan, without any further user step; a failed
        /// plan shows the error screen instead.
        /// </summary>
        private void BootstrapperApplication_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // A nonzero status is kept as the exit code that Run passes to Engine.Quit.
            if (e.Status != 0)
            {
                BurnUIModel.FinalResult = e.Status;
                IsSellectionVisible = false;
                ShowError = true;
            }
            else
                BurnUIModel.ApplyAction();
        }

        private void BootstrapperApplication_RegisterBegin(object sender, RegisterBeginEventArgs e)
        {
            CustomBootstrapperApplication.IsCurrentUserInAdminGroup();
            // Registration marks the start of changes, so the selection and the install/uninstall
            // options give way to the progress view.
            IsProgressVisible = true;
            IsSellectionVisible = false;
            IsInstalled = false;
            IsNotInstalled = false;
        }
        private void BootstrapperApplication_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            // Shows only the latest MSI message; each new one replaces the last.
            ProgressMessage = e.Message;
        }

        private void BootstrapperApplication_ExecuteComplete(object sender, ExecuteCompleteEventArgs e)
        {
            IsProgressVisible = false;
            // The status of the last ExecuteComplete becomes the exit code; a nonzero status shows
            // the error screen.
            BurnUIModel.FinalResult = e.Status;
            BurnUIModel.LogMessage($"WixBundleInstalled = {BurnUIModel.BootstrapperApplication.Engine.StringVariables["WixBundleInstalled"]} Status = {e.Status}");
            if (e.Status != 0)
            {
                ShowError = true;
            }
            else
            {
                // WixBundleInstalled "0" picks the install-done screen; any other value, "1"
                // included, picks the uninstall-done screen. The line logged above records the
                // value and status used.
                if (BurnUIModel.BootstrapperApplication.Engine.StringVariables["WixBundleInstalled"] == "0")
                    ShowDoneInstall = true;
                else
                    ShowDoneUninstall = true;

            }

        }

        private void BootstrapperApplication_ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            // Progress takes the percentage the engine reports with each execute progress event.
            Progress = e.ProgressPercentage;
        }
        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }
            set
            {
                _progressMessage = value;
                OnPropertyChanged("ProgressMessage");
            }
        }
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }
        /// <summary>
        /// Each call adds another merged dictionary without removing the old ones; WPF looks keys
        /// up from the last one added, so the newest language wins.
        /// </summary>
        public void SetLanguageDictionary(string language = null)
        {
            if (language == null)
                language = Thread.CurrentThread.CurrentCulture.ToString();
            ResourceDictionary resources = new ResourceDictionary();
            // Known culture names pick the matching list entry by ShortCode together with their
            // string file. "de-DE" and the default share StringResources.xaml, and the default
            // picks the entry named Deutsch.
            switch (language)
            {
                case "en-US":
                    SelectedLanguageCB = LanguageList.Where(l => l.ShortCode == language).First();
                    resources.Source = new Uri("..\\Resources\\StringResources.en.xaml", UriKind.Relative);
                    break;
                case "de-DE":
                    SelectedLanguageCB = LanguageList.Where(l => l.ShortCode == language).First();
                    resources.Source = new Uri("..\\Resources\\StringResources.xaml", UriKind.Relative);
                    break;
                case "fr-FR":
                    SelectedLanguageCB = LanguageList.Where(l => l.ShortCode == language).First();
                    resources.Source = new Uri("..\\Resources\\StringResources.fr.xaml", UriKind.Relative);
                    break;
                default:
                    SelectedLanguageCB = LanguageList.Where(l => l.Name.Equals("Deutsch")).First();
                    resources.Source = new Uri("..\\Resources\\StringResources.xaml", UriKind.Relative);
                    break;
            };

            Application.Current.Resources.MergedDictionaries.Add(resources);
        }
    }
}
