/*
 * Builds a separate AppDomain whose base is the test output folder and whose configuration file is
 * the BootstrapperCore.config found there. It creates BootstrapperApplicationFactory inside that
 * domain and checks that Create returns CustomBootstrapperApplication. The finally block unloads
 * the domain whether or not the assertion passes.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.IO;
using Xunit;

namespace FenroTor.UI.Tests
{
    /// <summary>
    /// Loads the UI as Burn's managed host does: an AppDomain configured by the output folder's
    /// BootstrapperCore.config, and BootstrapperCore's factory inside it.
    /// </summary>
    public class BootstrapperHostTests
    {
        [Fact]
        public void Factory_CreatesCustomBootstrapperApplication()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            var setup = new AppDomainSetup { ApplicationBase = folder, ConfigurationFile = Path.Combine(folder, "BootstrapperCore.config") };
            AppDomain domain = AppDomain.CreateDomain("BurnHost", null, setup);
            try
            {
                Type factoryType = typeof(BootstrapperApplicationFactory);
                // The factory is created inside the new domain from its assembly name and type
                // name, not with new in the current domain.
                var factory = (BootstrapperApplicationFactory)domain.CreateInstanceAndUnwrap(factoryType.Assembly.FullName, factoryType.FullName);
                var command = new Command();

                // A null engine and a default Command are passed in, and only the type of the
                // returned object is checked.
                IBootstrapperApplication application = factory.Create(null, ref command);

                Assert.IsType<CustomBootstrapperApplication>(application);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
