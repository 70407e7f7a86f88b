/*
 * Thin wrapper over the Burn engine, used by the bootstrapper and the view model. It plans and
 * applies actions, logs, reads and writes string variables, and carries FinalResult, the exit code
 * that Run passes to Engine.Quit.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Windows;
using System.Windows.Interop;

namespace FenroTor.UI.Models
{
    public class BurnUIModel
    {
        /// <summary>
        /// Parent window handle for Apply; it is zero until SetWindowHandle runs, and it stays zero
        /// in silent runs.
        /// </summary>
        private IntPtr _handle;
        public int FinalResult { get; set; }
        public BootstrapperApplication BootstrapperApplication { get; private set; }
        public BootstrapperApplicationData BootstrapperApplicationData { get; private set; }
        public BurnUIModel(BootstrapperApplication bootstrapperApplication, BootstrapperApplicationData bootstrapperApplicationData)
        {
            this.BootstrapperApplication = bootstrapperApplication;
            this.BootstrapperApplicationData = bootstrapperApplicationData;
            _handle = IntPtr.Zero;
        }

        public void SetWindowHandle(Window view)
        {
            // Takes the handle the window has at the moment of the call.
            this._handle = new WindowInteropHelper(view).Handle;
        }

        public void PlanAction(LaunchAction action)
        {
            BootstrapperApplication.Engine.Plan(action);
        }

        public void ApplyAction()
        {
            BootstrapperApplication.Engine.Apply(this._handle);
        }

        public void LogMessage(string message)
        {
            BootstrapperApplication.Engine.Log(LogLevel.Standard, message);
        }
        public void SetBurnVariable(string variableName, string value)
        {
            // Writes through the engine's string variable table; Run uses this for each NAME=value
            // command-line argument.
            BootstrapperApplication.Engine.StringVariables[variableName] = value;
        }
        public string GetBurnVariable(string variableName)
        {
            return BootstrapperApplication.Engine.StringVariables[variableName];
        }
    }
}
