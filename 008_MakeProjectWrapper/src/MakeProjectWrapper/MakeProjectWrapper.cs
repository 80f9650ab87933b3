/*
 * Declares the contract through which callers edit a Visual Studio project as a makefile project.
 * An IMakeProjectFactory, located and constructed by MakeProjectCreator, creates an IMakeProject
 * or attaches one to EnvDTE Solution and Project objects. The project exposes its build
 * configurations as IMakeConfiguration and its file tree as IProjectFolder entries holding
 * IProjectFile items, so callers never depend on a specific release's project object model.
 */
using System.Collections.Generic;
using EnvDTE;
using VisualGDBVersion;

namespace MakeProjectWrapper
{
    /// <summary>
    /// Predicate over a file extension that is passed to GetExcludedFilesForConfiguration. Going by
    /// its parameter name, it receives the extension already in lower case.
    /// </summary>
    public delegate bool ExtensionFilter(string lowercaseExtension);
    public interface IMakeConfiguration
    {
        void Remove();

        string Name { get; set; }
        string NameIncludingPlatform { get; set; }
        string BuildCommand { get; set; }
        string CleanCommand { get; set; }
        string MainExecutable { get; set; }
        string RebuildCommandLine { get; set; }
        string IncludePaths { get; set; }
        string ForcedIncludes { get; set; }
        string PreprocessorDefinitions { get; set; }
        bool IsMakefileConfiguration { get; }
        void ConvertToMakefileConfiguration();
        string PlatformAndConfigSuffix { get; }
        void DisableDefaultIncludeDirs();
    }

    public interface IMakeProject
    {
        string Name { get; }
        string FullPath { get; }
        IProjectFolder SourceFilesFolder { get; }
        IProjectFolder HeaderFilesFolder { get; }
        IProjectFolder CreateVirtualFolder(string name, string filter);
        IMakeConfiguration[] Configurations { get; }
        /// <summary>
        /// The new configuration named newName is derived from baseConfig, which must be one of
        /// this project's existing configurations.
        /// </summary>
        IMakeConfiguration AddConfiguration(IMakeConfiguration baseConfig, string newName);
        string[] AllFiles { get; }
        string[] GetExcludedFilesForConfiguration(string cfgName, ExtensionFilter filter);
        /// <summary>
        /// Project-level AddFile takes a full path, whereas IProjectFolder.AddFile,
        /// RemoveFileByName and ReplaceFile take relative paths.
        /// </summary>
        void AddFile(string fullPath);
        string[] ReferencedProjectFullPaths { get; }
        object Object { get; }
        List<IMakeProject> AllSolutionProjects { get; }
        bool ReplaceFile(string oldRelativePath, string newRelativePath);
        /// <summary>
        /// Binds the wrapper again to an EnvDTE Project after that project has been reloaded.
        /// </summary>
        void ReattachToReloadedProject(Project prj);
    }

    public interface IMakeProjectFactory
    {
        string ProjectExtension { get; }
        IMakeProject CreateNewProject(Solution solution, string destination, string fileName, string VSBase, bool exclusive);
        IMakeProject Attach(Solution solution, Project prj);
    }

    public interface IProjectFile
    {
        string FullPath { get; }
    }

    public interface IProjectFolder
    {
        IProjectFolder[] Subfolders { get; }
        IProjectFolder AddFolder(string name, string filter);
        IProjectFile[] Files { get; }
        IProjectFile AddFile(string relativePath);
        string Name { get; }
        void RemoveAllFiles();
        bool RemoveFileByName(string relativePath);
    }
}
