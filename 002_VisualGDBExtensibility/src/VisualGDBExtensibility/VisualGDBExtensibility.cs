using System;
using System.Collections.Generic;
using System.IO;

namespace VisualGDBExtensibility
{
	/// <summary>
	/// Describes a command line that can be passed to IVisualGDBTarget.CreateAsynchronousProcess() or RunCommandSynchronously().
	/// </summary>
	public struct ProcessLaunchParameters
	{
		/// <summary>
		/// Name of the executable that needs to be launched on the target. For local runs, it can be a bare name rather 
		/// than a full path (it will be looked up in the PATH).
		/// </summary>
		public string Executable;

		/// <summary>
		/// Command line arguments that need to be passed to the executable.
		/// </summary>
		public string Arguments;

		/// <summary>
		/// Current directory that should be set before the process is started, or null to inherit the current one.
		/// </summary>
		public string WorkingDirectory;

		/// <summary>
		/// Custom environment object that should be passed to the target. It initially contains all environment variables 
		/// that currently exist on the target, but it can be adjusted. (e.g. to change PATH to point to the custom 
		/// cross compiler executables).
		/// 
		/// Set to null to inherit the environment from the calling process.
		/// </summary>
		public Dictionary<string, string> EnvironmentVariables;

		/// <summary>
		/// Creates a new ProcessLaunchParameters instance.
		/// </summary>
		/// <param name="executable">Executable name.</param>
		/// <param name="arguments">Extra command line arguments.</param>
		/// <param name="workingDirectory">Custom working directory.</param>
		/// <param name="environmentVariables">Custom environment variables.</param>
		public ProcessLaunchParameters(string executable, string arguments = null, string workingDirectory = null, Dictionary<string, string> environmentVariables = null)
		{
			// A struct constructor must assign every field before returning, so all four
			// assignments stay even when the argument is null.
			Executable = executable;
			// A null argument leaves Arguments null, and it is stored as given.
			Arguments = arguments;
			// Null keeps the documented meaning of inheriting the current directory.
			WorkingDirectory = workingDirectory;
			// Only the dictionary reference is stored. Copies of this struct share that same
			// dictionary, so editing it afterwards is visible through every copy.
			EnvironmentVariables = environmentVariables;
		}
	}

	/// <summary>
	/// Represents a handler function that gets 1 line of text as an argument.
	/// </summary>
	/// <param name="line"></param>
	public delegate void BasicLineHandler(string line);

	/// <summary>
	/// Enumerates standard VisualGDB build commands.
	/// </summary>
	public enum BuildMode
	{
		/// <summary>
		/// Build the project.
		/// </summary>
		Build,

		/// <summary>
		/// Perform a full clean rebuild of the project.
		/// </summary>
		Rebuild,

		/// <summary>
		/// Clean the project.
		/// </summary>
		Clean,
	}

	/// <summary>
	/// Describes the readily available output produced by running a synchronous command through IVisualGDBTarget.RunCommandSynchronously().
	/// </summary>
	public struct CommandOutput
	{
		/// <summary>
		/// Exit code of the procss.
		/// </summary>
		public int ExitCode;

		/// <summary>
		/// Output that was produced.
		/// </summary>
		public string[] Output;

		/// <summary>
		/// Error output that was produced.
		/// </summary>
		public string[] ErrorOutput;
	}

	/// <summary>
	/// Specifies the standard GDB debugging tools that are used for the the current project.
	/// </summary>
	public enum DebugTool
	{
		/// <summary>
		/// GDB.
		/// </summary>
		GDB,

		/// <summary>
		/// GDBServer.
		/// </summary>
		GDBServer,
	}

	/// <summary>
	/// Describes the output of of a synchronous GDB command.
	/// </summary>
	public struct GDBCommandResult
	{
		/// <summary>
		/// Main result line returned by the GDB command.
		/// </summary>
		public string MainStatus;

		/// <summary>
		/// Any additional lines that have been displayed with the result.
		/// </summary>
		public List<string> AdditionalOutput;
	}

	/// <summary>
	/// Represents an asynchronous process being run by VisualGDB.
	/// </summary>
	public interface IAsyncProcess : IDisposable
	{
		/// <summary>
		/// Begins executing the child process.
		/// </summary>
		void Start();

		/// <summary>
		/// Sends a break signal to the child process.
		/// </summary>
		void SendBreak();

		/// <summary>
		/// Sends a text line to the standard input of the child process.
		/// </summary>
		/// <param name="line">Text line to send.</param>
		void SendLine(string line);

		/// <summary>
		/// Terminates the child process and all of its descendants.
		/// </summary>
		void Kill();

		/// <summary>
		/// Event that is raised when the child process prints a text line to either its standard output or its standard error.
		/// </summary>
		event LineReceivedHandler LineReceived;

		/// <summary>
		/// Event that is raised when the child process exits.
		/// </summary>
		event ProcessExitedHandler ProcessExited;

		/// <summary>
		/// Retrieves whether the child process has exited.
		/// </summary>
		bool HasExited { get; }

		/// <summary>
		/// Waits for the child process to exit.
		/// </summary>
		/// <param name="timeoutInMilliseconds">Timeout in milliseconds. Specifies -1 to wait indefinitely.</param>
		/// <returns>true if the process has terminated within the specified timeout period.</returns>
		bool WaitForExit(int timeoutInMilliseconds = -1);

		/// <summary>
		/// Returns the child process exit code, when it has exited.
		/// </summary>
		int ExitCode { get; }
	}

	/// <summary>
	/// Represents a GDB session for debugging executables in VisualGDB.
	/// </summary>
	public interface IGDBSession
	{
		/// <summary>
		/// Executes a GDB command synchronously.
		/// </summary>
		/// <param name="command">GDB command</param>
		/// <returns>Command execution result.</returns>
		GDBCommandResult ExecuteCommand(string command);

		/// <summary>
		/// Executes a GDB command synchronously.
		/// </summary>
		/// <param name="format">Format string for the GDB command.</param>
		/// <param name="arguments">Placeholder arguments.</param>
		/// <returns>Command execution result.</returns>
		GDBCommandResult ExecuteCommand(string format, params object[] arguments);

		/// <summary>
		/// Executes a GDB command that resumes the execution.
		/// </summary>
		/// <param name="command">Command to execute.</param>
		/// <returns>True if the execution has resumed as expected; false if it stopped due to an error.</returns>
		bool ExecuteResumingCommand(string command);
	}

	/// <summary>
	/// Represents an object that is able to automatically add CDT source files when they have been added through the Eclipse interface
	/// (e.g. in the Project Explorer).
	/// </summary>
	public interface IMakeFileUpdater
	{
		/// <summary>
		/// Retrieves the full name of the dravidor.make file (e.g. .cproject/dravidor.make).
		/// </summary>
		string MakeFileName { get; }

		/// <summary>
		/// Returns whether the specified make file is supported.
		/// </summary>
		/// <param name="fullPath">Full path to the make file to test.</param>
		/// <returns></returns>
		bool IsSupportedMakeFile(string fullPath);

		/// <summary>
		/// Starts updating the specified makefile.
		/// </summary>
		/// <param name="vcProjectName">Visual C++ equivalent of the current Eclipse project.</param>
		/// <param name="makeFile">Full path to dravidor.make.</param>
		/// <param name="vcConfigName">Visual C++ equivalent of the current Eclipse build configuration.</param>
		/// <returns>Interface that represents the open makefile in memory (or null).</returns>
		IUpdateableMakeFile BeginUpdating(string vcProjectName, string makeFile, string vcConfigName);

		/// <summary>
		/// Returns whether the make file can replace the VS++ %(ProjectDir) variable. If it returns true, Eclipse 
		/// will align the variables in makefile.local accordingly.
		/// </summary>
		bool PerformsPathSubstitution { get; }

		/// <summary>
		/// Performs the Eclipse <-> VS++ path substitution.
		/// </summary>
		/// <param name="path">Original path (that might contain Eclipse variables).</param>
		/// <returns>Path with Eclipse variable substitutions performed.</returns>
		string PerformPathSubstitution(string path);
	}

	/// <summary>
	/// Represents a makefile that is open for modifications.
	/// </summary>
	public interface IUpdateableMakeFile : IDisposable
	{
		/// <summary>
		/// Returns whether the current build system supports project references. If it returns false, VisualGDB will
		/// be forced to add them as library references when projects are linked together.
		/// </summary>
		bool SupportsProjectReferences { get; }

		/// <summary>
		/// Returns whether the current build system supports excluded sources. If it returns false, Eclipse might
		/// have trouble parsing files that are expected to be excluded from the build.
		/// </summary>
		bool SupportsExcludedSources { get; }

		/// <summary>
		/// Sets the list of the source files/folders and the list of the referenced libraries. Writes out the makefile 
		/// if needed. The change also propagates back to Eclipse and forces Eclipse to update the content of the 
		/// Eclipse Project Explorer.
		/// </summary>
		/// <param name="allSources">List of all source files and folders. Should be recursive for folders. Replaces old makefiles (if any).</param>
		/// <param name="excludedSources">List of source files and folders, that should be excluded from the specified (recursive) source folders.</param>
		/// <param name="referencedLibs">List of availible references. If it is a string it's treated as a file name. If it is a Htable (as returned by GetXMLUpdateable) it is treated as a reference to another VisualGDB project.</param>
		/// <returns>true if the file has been updated.</returns>
		bool UpdateIfNeeded(List<string> allSources, List<string> excludedSources, List<object> referencedLibs);

		/// <summary>
		/// Determines whether the specified extension belongs to the source file.
		/// </summary>
		/// <param name="ext">File extension with a leading period.</param>
		/// <returns></returns>
		bool IsSourceExtension(string ext);

		/// <summary>
		/// Determines whether other makefile updaters should be tried if the current makefile does not contain
		/// the specified file. If the makefile updater has returned false, it's fine to return false here, otherwise 
		/// other updaters will try to take over modifying the same makefile, which might break the situation.
		/// </summary>
		bool ShouldTryOtherUpdaters { get; }

		/// <summary>
		/// Extracts a library reference from a referenced project. This might need to modify the referenced makefile,
		/// e.g. by adding a new standalone target for the library.
		/// </summary>
		/// <param name="referencedProjectFile">.sproj file for the referenced project that should be extracted as a library.</param>
		/// <param name="referencedMakeFile">dravidor.make file for the referenced project that should be extracted as a library.</param>
		/// <returns>Library file that should be referenced.</returns>
		object ExtractLibFromReferencedProject(string referencedProjectFile, string referencedMakeFile);

		/// <summary>
		/// Event raised to allow the makefile updater to print errors in the log.
		/// </summary>
		event BasicLineHandler DiagnosticLineReceived;
	}

	/// <summary>
	/// This interface should be implemented when a build system needs to participate in the build process.
	/// </summary>
	public interface IVisualGDBBuildExtension : IDisposable
	{
		/// <summary>
		/// Triggers right before a build command needs to be invoked. Is only triggered for the local target.
		/// </summary>
		/// <param name="buildMode">Command that is about to be executed.</param>
		/// <param name="bypassNormalBuildCommands">Initially set to false. Set to true if you would like to disable the 
		/// standard build command for the project (i.e. VisualGDB should not invoke Make/Ninja/whatever was configured). In
		/// this case you can build the whole project directly from the plugin or via the associated IVisualGDBProjectContext.
		/// </param>
		void OnProjectBuildStarting(BuildMode buildMode, ref bool bypassNormalBuildCommands);

		/// <summary>
		/// Triggers right after the build command has finished executing. Is only triggered for the local target.
		/// </summary>
		/// <param name="buildMode">Build command that has finished executing.</param>
		/// <param name="successful">true if the build has completed successfully.</param>
		void OnProjectBuildDone(BuildMode buildMode, bool successful);

		/// <summary>
		/// Allows the build extension to take responsibility for updating .make files.
		/// </summary>
		/// <param name="prjFileFullPath">Full path to the .sproj path of the project.</param>
		/// <returns>Null or the IMakeFileUpdater instance that handles the project.</returns>
		IMakeFileUpdater TryCreateMakefileUpdaterIfSupported(string prjFileFullPath);
	}

	/// <summary>
	/// This interface should be implemented when a debugger implementation needs to participate in a debugging session.
	/// </summary>
	public interface IVisualGDBDebugExtension : IDisposable
	{
		/// <summary>
		/// Triggers right before VisualGDB  actually builds GDB or GDBServer command.
		/// </summary>
		/// <param name="debugTool">Debug tool that is being executed.</param>
		/// <param name="executable">Original executable name. The value you assign here will be executed instead.</param>
		/// <param name="arguments">Original command line arguments. The value you assign here will be passed to the executable instead.</param>
		/// <param name="workingDirectory">Original working directory. </param>
		void AdjustToolCommandLine(DebugTool debugTool, ref string executable, ref string arguments, ref string workingDirectory);

		/// <summary>
		/// Triggers right before VisualGDB actually starts a GDB session.
		/// </summary>
		/// <param name="gdbSession">VisualGDB GDB session object. It can be used to execute commands and wait until they
		/// return. When breakpoints and signal actions are set, this class allows to resume debugging automatically.</param>
		/// <param name="bypassNormalStartupCommands">Set to true if you would like VisualGDB to skip loading an executable in GDB. This
		/// might be needed if you would like to start a non-standard debug program (e.g. a Windows executable).</param>
		void OnGDBSessionStarting(IGDBSession gdbSession, ref bool bypassNormalStartupCommands);
	}

	/// <summary>
	/// Exposes the base functionality of VisualGDB extensions.
	/// </summary>
	public interface IVisualGDBExtensionFactory
	{
		/// <summary>
		/// Creates a build extension for the specified project context (or null).
		/// </summary>
		/// <param name="project">VisualGDB project being processed</param>
		/// <returns>Plugin object that implements required functionality.</returns>
		IVisualGDBBuildExtension CreateBuildExtension(IVisualGDBProjectContext project);

		/// <summary>
		/// Creates a debug extension for the specified project context (or null).
		/// </summary>
		/// <param name="project">VisualGDB project being processed</param>
		/// <returns>Plugin object that implements required functionality.</returns>
		IVisualGDBDebugExtension CreateDebugExtension(IVisualGDBProjectContext project);
	}

	/// <summary>
	/// This interface allows you to write messages to the VisualGDB log. The interface is bound to the current project and target, 
	/// so you don't have to specify any context explicitly.
	/// </summary>
	public interface IVisualGDBOutput
	{
		/// <summary>
		/// Writes a line of text.
		/// </summary>
		/// <param name="line">Line to write</param>
		void OutputLine(string line);

		/// <summary>
		/// Writes a formatted line of text.
		/// </summary>
		/// <param name="format">Format string</param>
		/// <param name="arguments">Format arguments</param>
		void OutputLine(string format, params object[] arguments);

		/// <summary>
		/// Determines whether Verbose Build command is enabled. Verbose mode can be activated by right-clicking on the
		/// Build button and selecting Verbose Build. Some extensions might choose to display additional diagnostics when
		/// this flag is enabled. 
		/// </summary>
		bool VerboseMode { get; }
	}

	/// <summary>
	/// Represents an opened Visual GDB project.
	/// </summary>
	public interface IVisualGDBProjectContext : IVisualGDBVariables, IVisualGDBOutput
	{
		/// <summary>
		/// Full path to the .vgdbsettings file (or null if the project has not been saved yet).
		/// </summary>
		string ProjectSettingsFile { get; }

		/// <summary>
		/// Retrieves an object that allows to execute commands on the local machine.
		/// </summary>
		IVisualGDBTarget LocalTarget { get; }

		/// <summary>
		/// Retrieves an object that allows to execute commands on the build target.
		/// </summary>
		IVisualGDBTarget BuildTarget { get; }

		/// <summary>
		/// Retrieves an object that allows to execute commands on the deployment target.
		/// </summary>
		IVisualGDBTarget DeploymentTarget { get; }

		/// <summary>
		/// Connects to the targjet using the specified SSH connection string. If there is already an active connection to the same destination,
		/// it will be reused. Set password in VisualGDB Connection Manager (use Ctrl-Shift-X) to avoid tedious connection prompts.
		/// </summary>
		/// <param name="hostName">Host name or IP address of the target system.</param>
		/// <param name="userName">SSH user name on the target system. An SSH password will be requested interactively (unless you set it up in advance).</param>
		/// <returns>An IVisualGDBTarget object that enables running commands on the target system. If the connection could not be established, an exception is thrown.</returns>
		IVisualGDBTarget ConnectToTarget(string hostName, string userName);
	}

	/// <summary>
	/// Describes a VisualGDB data source (local or remote).
	/// </summary>
	public interface IVisualGDBTarget
	{
		/// <summary>
		/// Retrieves the host name or IP address of the specific target. (0.0.0.0 for the local target).
		/// </summary>
		string HostName { get; }

		/// <summary>
		/// Executes a command on the specified environment and returns its result.
		/// </summary>
		/// <param name="executable">Name of the executable that needs to be launched on the target. For local runs, it can be a 
		/// bare name rather than a full path (it will be looked up in the PATH).</param>
		/// <param name="arguments">Arguments.</param>
		/// <param name="workingDirectory">Working directory.</param>
		/// <param name="environment">Custom environment variables.</param>
		/// <returns>Command output (with all standard output collected in a simple structure).</returns>
		CommandOutput RunCommandSynchronously(string executable, string arguments = null, string workingDirectory = null, Dictionary<string, string> environment = null);

		/// <summary>
		/// Executes a command on the specified environment and returns its result.
		/// </summary>
		/// <param name="launchParameters">Parameters for the command.</param>
		/// <param name="timeout">Timeout in milliseconds (-1 for waiting indefinitely).</param>
		/// <returns>Command output (with all standard output collected in a simple structure).</returns>
		CommandOutput RunCommandSynchronously(ProcessLaunchParameters launchParameters, int timeout = -1);

		/// <summary>
		/// Create a process that can be incrementally adjusted.
		/// </summary>
		/// <param name="executable">Name of the executable that needs to be launched on the target. For local runs, it can be a 
		/// bare name rather than a full path (it will be looked up in the PATH).</param>
		/// <param name="arguments">Arguments.</param>
		/// <param name="workingDirectory">Working directory.</param>
		/// <param name="environment">Custom environment.</param>
		/// <returns>Interface that allows to incrementally adjust the process and start it.</returns>
		IAsyncProcess CreateAsynchronousProcess(string executable, string arguments = null, string workingDirectory = null, Dictionary<string, string> environment = null);

		/// <summary>
		/// Create a process that can be incrementally adjusted.
		/// </summary>
		/// <param name="launchParameters">Parameters for the process.</param>
		/// <returns>Interface that allows to incrementally adjust the process and start it.</returns>
		IAsyncProcess CreateAsynchronousProcess(ProcessLaunchParameters launchParameters);

		/// <summary>
		/// Shows a dialog that downloads all files from a remote directory to the local one.
		/// </summary>
		/// <param name="remoteSourceDirectory">Directory on the remote system.</param>
		/// <param name="localDestinationDirectory">Directory on the localsystem.</param>
		/// <param name="title">Title for the window. If not specified a default title will be shown.</param>
		/// <param name="informationText">Text above progress bar. If not specified a default text will be shown.</param>
		void DownloadDirectoryWithGUI(string remoteSourceDirectory, string localDestinationDirectory, string title = null, string informationText = null);

		/// <summary>
		/// Shows a dialog that uploads all files from a local directory to the remote system.
		/// </summary>
		/// <param name="localSourceDirectory">Directory on the local system.</param>
		/// <param name="remoteDestinationDirectory">Directory on the remote system.</param>
		/// <param name="title">Title for the window. If not specified a default title will be shown.</param>
		/// <param name="informationText">Text above progress bar. If not specified a default text will be shown.</param>
		void UploadDirectoryWithGUI(string localSourceDirectory, string remoteDestinationDirectory, string title = null, string informationText = null);

		/// <summary>
		/// Downloads a file from the remote target to the local computer.
		/// </summary>
		/// <param name="remoteFileName">Name of the remote file.</param>
		/// <param name="localFileName">Name of the local file.</param>
		void DownloadFile(string remoteFileName, string localFileName);

		/// <summary>
		/// Uploads a file from the local computer to the remote system.
		/// </summary>
		/// <param name="localFileName">Name of the local file.</param>
		/// <param name="remoteFileName">Name of the remote file.</param>
		void UploadFile(string localFileName, string remoteFileName);
	}

	/// <summary>
	/// Generic interface that allows implementing variable substitution.
	/// </summary>
	public interface IVisualGDBVariables
	{
		/// <summary>
		/// Replaces all occurences of existing variables with their substituted values.
		/// </summary>
		/// <param name="expression">Expression tp examine.</param>
		/// <returns>Expression with all variables replaced.</returns>
		string ExpandVariables(string expression);

		/// <summary>
		/// Returns the value of specified variable.
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <returns>Variable value.</returns>
		string GetVariableValue(string variableName);

		/// <summary>
		/// Adds a temporary variable. This variable will be used when Build/Debug commands are launched via the extension.
		/// </summary>
		/// <param name="name">Variable name.</param>
		/// <param name="value">Value to assign.</param>
		void AddVariable(string name, string value);
	}

	/// <summary>
	/// Represents a generic handler for text lines produced by an asynchronous process.
	/// </summary>
	/// <param name="process">Source process.</param>
	/// <param name="streamType">Stream that the text line came from.</param>
	/// <param name="line">Line that was received.</param>
	public delegate void LineReceivedHandler(IAsyncProcess process, StandardStreamType streamType, string line);

	/// <summary>
	/// Represents a handler that is called when a process exits.
	/// </summary>
	/// <param name="process">Process that has exited.</param>
	/// <param name="exitCode">Exit code or null on error.</param>
	public delegate void ProcessExitedHandler(IAsyncProcess process, int? exitCode);

	/// <summary>
	/// Represents a standard output/standard error stream that belongs to an asynchronous process.
	/// </summary>
	public enum StandardStreamType
	{
		/// <summary>
		/// Standard output stream.
		/// </summary>
		Stdout,

		/// <summary>
		/// Standard error stream.
		/// </summary>
		Stderr,
	}
}
