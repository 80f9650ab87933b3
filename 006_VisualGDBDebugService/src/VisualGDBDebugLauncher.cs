/*
 * Supplies Visual Studio's debugger with launch settings for projects under the VisualGDBDebugger
 * debugger scope. PrepareLaunch asks DebugServiceHelper for an engine options string, and the
 * helper also fills in the debug engine and port supplier GUIDs. Those three values and the
 * caller's launch options go into one DebugLaunchSettings object. That object reports a custom
 * launch operation and returns fixed values for its other process fields.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;

using Microsoft.VisualStudio.Project.Framework;
using Microsoft.VisualStudio.Project.Contracts.VS2010ONLY;

using VisualGDB.VSPackage;

namespace VisualGDBDebugService
{
	[Export(typeof(IDebugLaunchProvider))]
	[ProjectScope(ProjectScopeRequired.IfOpened)]
	[DebuggerScope("VisualGDBDebugger")]
	public class VisualGDBDebugLauncher : IDebugLaunchProvider
	{
		/// <summary>
		/// Returns true whatever the options or properties, so every launch request routed to this
		/// provider is accepted.
		/// </summary>
		public bool CanLaunch(DebugLaunchOptions launchOptions, IDictionary<string, string> projectProperties)
		{
			return true;
		}

		public IEnumerable<IDebugLaunchSettings> PrepareLaunch(DebugLaunchOptions options, IDictionary<string, string> projectProperties)
		{
			// Both GUIDs are passed by ref so the helper can set them as well as return the
			// options string.
			Guid debugEngineGuid = new Guid();
			Guid portSupplierGuid = new Guid();
			string engineOptions = DebugServiceHelper.GetEngineOptionsForProject(projectProperties, ref debugEngineGuid, ref portSupplierGuid);

			// A single settings entry means each request starts exactly one debug launch.
			return new IDebugLaunchSettings[] {
				new DebugLaunchSettings(debugEngineGuid, portSupplierGuid, engineOptions, options),
			};
		}

		/// <summary>
		/// Holds the values captured at construction, which never change afterwards.
		/// </summary>
		class DebugLaunchSettings : IDebugLaunchSettings
		{
			private Guid debugEngineGuid;
			private string engineOptions;
			private Guid portSupplierGuid;
			private DebugLaunchOptions _LaunchOptions;

			public DebugLaunchSettings(Guid debugEngineGuid, Guid portSupplierGuid, string engineOptions, DebugLaunchOptions launchOptions)
			{
				this.debugEngineGuid = debugEngineGuid;
				this.portSupplierGuid = portSupplierGuid;
				this.engineOptions = engineOptions;
				_LaunchOptions = launchOptions;
			}

			/// <summary>
			/// Only LaunchDebugEngineGuid, LaunchOptions, Options and PortSupplierGuid return
			/// stored values; every other property returns a constant.
			/// </summary>
			public IList<Guid> AdditionalDebugEngines { get { return null; } }
			public string Arguments { get { return ""; } }
			public string CurrentDirectory { get { return ""; } }
			public IDictionary<string, string> Environment { get { return null; } }
			public string Executable { get { return "unused.exe"; } }
			public Guid LaunchDebugEngineGuid { get { return debugEngineGuid; } }
			public DebugLaunchOperation LaunchOperation { get { return DebugLaunchOperation.Custom; } }
			public DebugLaunchOptions LaunchOptions { get { return _LaunchOptions; } }
			public string Options { get { return engineOptions; } }
			public string PortName { get { return "$default"; } }
			public Guid PortSupplierGuid { get { return portSupplierGuid; } }
			public int ProcessId { get { return 0; } }
			public Guid ProcessLanguageGuid { get { return Guid.Empty; } }
			public string RemoteMachine { get { return null; } }
			public bool SendToOutputWindow { get { return false; } }
			public IntPtr StandardErrorHandle { get { return IntPtr.Zero; } }
			public IntPtr StandardInputHandle { get { return IntPtr.Zero; } }
			public IntPtr StandardOutputHandle { get { return IntPtr.Zero; } }
			public object Unknown { get { return null; } }
		}
	}
}
