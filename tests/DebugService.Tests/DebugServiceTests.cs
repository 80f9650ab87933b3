/*
 * Loads the debug launch provider through MEF from the debug service's own assembly and checks
 * that a prepared launch copies engine settings from the project's property dictionary.
 * Program.FindProvider looks providers up by name and yields null for an unknown name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.VisualStudio.Project.Contracts.VS2010ONLY;
using Xunit;

namespace DebugService.Tests
{
    public class DebugServiceTests
    {
        [Fact]
        public void PreparedLaunchCarriesTheProjectsEngineSettings()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(VisualGDBDebugService.VisualGDBDebugLauncher).Assembly));
            Assert.Null(Program.FindProvider(container, "OtherDebugger"));
            IDebugLaunchProvider provider = Program.FindProvider(container, "VisualGDBDebugger");
            var engine = Guid.NewGuid();
            var port = Guid.NewGuid();
            // The two Guids are written in different text formats, the default one and the braced
            // "B" one, and both must parse back to the same values.
            var properties = new Dictionary<string, string> { { "DebugEngineGuid", engine.ToString() }, { "PortSupplierGuid", port.ToString("B") }, { "EngineOptions", "-target remote" } };

            Assert.True(provider.CanLaunch(DebugLaunchOptions.NoDebug, properties));
            IDebugLaunchSettings launch = provider.PrepareLaunch(DebugLaunchOptions.NoDebug, properties).Single();
            Assert.Equal(engine, launch.LaunchDebugEngineGuid);
            Assert.Equal(port, launch.PortSupplierGuid);
            Assert.Equal("-target remote", launch.Options);
            Assert.Equal(DebugLaunchOperation.Custom, launch.LaunchOperation);
            Assert.Equal(DebugLaunchOptions.NoDebug, launch.LaunchOptions);
            Assert.Equal("$default", launch.PortName);

            // An empty dictionary still produces exactly one launch, with Guid.Empty for both ids
            // and empty options rather than an error.
            launch = provider.PrepareLaunch(DebugLaunchOptions.None, new Dictionary<string, string>()).Single();
            Assert.Equal(Guid.Empty, launch.LaunchDebugEngineGuid);
            Assert.Equal(Guid.Empty, launch.PortSupplierGuid);
            Assert.Equal("", launch.Options);
        }
    }
}
