// Replacement of the Visual Studio 2010 project system's debug-launch contracts, which no package
// serves: only the members the debug-launch provider calls or implements. Not a part of the product.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Microsoft.VisualStudio.Project.Contracts.VS2010ONLY
{
    [Flags]
    public enum DebugLaunchOptions
    {
        None = 0,
        NoDebug = 1,
    }

    public enum DebugLaunchOperation
    {
        Custom,
    }

    /// <summary>
    /// One launch the debugger starts; a Custom operation leaves the launch to the engine.
    /// </summary>
    public interface IDebugLaunchSettings
    {
        IList<Guid> AdditionalDebugEngines { get; }
        string Arguments { get; }
        string CurrentDirectory { get; }
        IDictionary<string, string> Environment { get; }
        string Executable { get; }
        Guid LaunchDebugEngineGuid { get; }
        DebugLaunchOperation LaunchOperation { get; }
        DebugLaunchOptions LaunchOptions { get; }
        string Options { get; }
        string PortName { get; }
        Guid PortSupplierGuid { get; }
        int ProcessId { get; }
        Guid ProcessLanguageGuid { get; }
        string RemoteMachine { get; }
        bool SendToOutputWindow { get; }
        IntPtr StandardErrorHandle { get; }
        IntPtr StandardInputHandle { get; }
        IntPtr StandardOutputHandle { get; }
        object Unknown { get; }
    }

    /// <summary>
    /// Exported through MEF; the project system picks the one whose DebuggerScope names the
    /// project's debugger.
    /// </summary>
    public interface IDebugLaunchProvider
    {
        bool CanLaunch(DebugLaunchOptions launchOptions, IDictionary<string, string> projectProperties);
        IEnumerable<IDebugLaunchSettings> PrepareLaunch(DebugLaunchOptions launchOptions, IDictionary<string, string> projectProperties);
    }
}

namespace Microsoft.VisualStudio.Project.Framework
{
    public enum ProjectScopeRequired
    {
        IfOpened,
    }

    /// <summary>MEF metadata "ProjectScope".</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class ProjectScopeAttribute : Attribute
    {
        public ProjectScopeAttribute(ProjectScopeRequired scope)
        {
            ProjectScope = scope;
        }

        public ProjectScopeRequired ProjectScope { get; private set; }
    }

    /// <summary>MEF metadata "DebuggerScope": the debugger a provider serves.</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class DebuggerScopeAttribute : Attribute
    {
        public DebuggerScopeAttribute(string debugger)
        {
            DebuggerScope = debugger;
        }

        public string DebuggerScope { get; private set; }
    }
}
