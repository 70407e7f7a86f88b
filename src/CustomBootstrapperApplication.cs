/*
 * Entry point that Burn loads as the bootstrapper UI. Run reads the bundle data, builds the model,
 * view model and window, starts detection, and blocks until DetectComplete has evaluated the
 * bundle condition. When the condition holds, NAME=value command-line arguments become Burn
 * variables. The window then runs on this thread's dispatcher or, without a full or passive
 * display, the install command runs directly. Either way the engine quits with
 * BurnUIModel.FinalResult, while a failed condition quits with an install-failure code.
 */
using FenroTor.UI.Models;
using FenroTor.UI.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

[assembly: BootstrapperApplication(typeof(FenroTor.UI.CustomBootstrapperApplication))]

namespace FenroTor.UI
{
    public class CustomBootstrapperApplication : BootstrapperApplication
    {
        /// <summary>
        /// Set by the DetectComplete handler once the bundle condition passes or is absent; Run
        /// reads it after the wait.
        /// </summary>
        private bool conditionMet = false;
        private bool conditionEvaluated = false;
        /// <summary>
        /// Dispatcher of the thread that runs Run; the window and the cancel command call
        /// InvokeShutdown on it to end Dispatcher.Run.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }
        public static MainViewModel ViewModel { get; set; }
        protected override void Run()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
            // Adding Packages from XML To list
            BootstrapperApplicationData bootstrapperApplicationData = BootstrapperApplicationData.Deserialize();

            BurnUIModel burnUIModel = new BurnUIModel(this, bootstrapperApplicationData);     

            // WPF needs an Application object for Application.Current.Resources, which the view
            // model's language switch uses, and for Shutdown below.
            if (Application.Current == null)
            {
                new Application();
            }
            // Points WPF resource lookup at this assembly instead of the process's entry assembly.
            if (Application.ResourceAssembly == null)
            {
                Application.ResourceAssembly = typeof(CustomBootstrapperApplication).Assembly;
            }
            // ViewModel must be assigned before Detect, because the DetectComplete handler reads
            // it.
            ViewModel = new MainViewModel(burnUIModel);
            var view = new MainWindow();
            view.DataContext = ViewModel;
            burnUIModel.BootstrapperApplication.DetectComplete += BootstrapperApplication_DetectComplete;

            // Detect returns before detection ends; the loop polls once a second until the handler
            // sets the flag.
            Engine.Detect();
            while (!conditionEvaluated)
            {
                Thread.Sleep(1000);
            }
            if (conditionMet)
            {
                var commandLineArgs = this.Command.GetCommandLineArgs();
                foreach (var commandLineArg in commandLineArgs)
                {
                    if (commandLineArg.Contains("="))
                    {
                        // Split at the first '=' only, so in "A=b=c" the variable A gets "b=c".
                        string argumentVariableName = commandLineArg.Split(new[] { '=' }, 2)[0];
                        string argumentVariableValue = commandLineArg.Split(new[] { '=' }, 2)[1];
                        burnUIModel.SetBurnVariable(argumentVariableName, argumentVariableValue);
                    }


                }
                // Dispatcher.Run blocks until InvokeShutdown is called from the window's close or
                // from the cancel command.
                if (this.Command.Display == Display.Full || this.Command.Display == Display.Passive)
                {
                    burnUIModel.SetWindowHandle(view);
                    view.Show();
                    Dispatcher.Run();
                }
                else
                {
                    //Install or Repair or Uninstall the bundle silently
                    Dispatcher.Invoke(new Action(() => { ViewModel.InstallCommand.Execute(null); }));
                }
                // Reached after the dispatcher stops or the silent command starts; the exit code
                // is the status of the last ExecuteComplete, or 0 when none came yet.
                Engine.Quit(burnUIModel.FinalResult);
            }
            else
            {
                Application.Current.Shutdown();
                // A false bundle condition is a failed install for the caller:
                // ERROR_INSTALL_FAILURE, as a failed launch condition gives.
                Engine.Quit(1603);
            }

        }

        /// <summary>
        /// Runs when detection ends. A missing WixBalCondition counts as met, while a false one
        /// shows its message and leaves conditionMet false, so Run takes the failure branch.
        /// </summary>
        private void BootstrapperApplication_DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            if (ViewModel.BurnUIModel.BootstrapperApplicationData.WixBalCondtion != null)
            {
                if (!Engine.EvaluateCondition(ViewModel.BurnUIModel.BootstrapperApplicationData.WixBalCondtion.Condition))
                {
                    MessageBox.Show(ViewModel.BurnUIModel.BootstrapperApplicationData.WixBalCondtion.Message, "Condition", MessageBoxButton.OK, MessageBoxImage.Hand);
                    conditionEvaluated = true;
                }
                else
                    conditionMet = true;
            }
            else
                conditionMet = true;
            conditionEvaluated = true;
        }

        public static bool IsAdministrator =>
          (new WindowsPrincipal(WindowsIdentity.GetCurrent()))
            .IsInRole(WindowsBuiltInRole.Administrator);

        /// <summary>
        /// Matches any claim, whatever its type, whose value is the Administrators group SID
        /// string.
        /// </summary>
        public static bool IsCurrentUserInAdminGroup()
        {
            var userClaims = (new WindowsPrincipal(WindowsIdentity.GetCurrent())).Claims;
            var adminClaimID = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Value;
            return userClaims.Any(c => c.Value == adminClaimID);
        }
    }
}
