/*
 * Adapts a Visual C++ project, loaded through the IDE automation model, to the MakeProjectWrapper
 * interfaces so callers can edit makefile projects without touching the project engine directly.
 * MakeProjectFactory is the entry point: it either creates a project from the default VC template
 * or wraps an existing one, locating its source and header filters. MakeProject exposes files,
 * filters, configurations and solution build dependencies, and hands out Folder, ProjectFile and
 * MakeConfiguration wrappers. Each wrapper holds a live engine object, so changes go straight into
 * the project. Collections are returned as fresh arrays of new wrappers on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio.VCProjectEngine;
using MakeProjectWrapper;

namespace MakeProject2008
{
	/// <summary>
	/// Wraps one project configuration and forwards most of its string properties to the
	/// configuration's NMake tool, replacing null with an empty string before each write.
	/// </summary>
	class MakeConfiguration: IMakeConfiguration
	{
		VCConfiguration _Configuration;
		VCNMakeTool		_Tool;

		public MakeConfiguration(VCConfiguration cfg)
		{
			_Configuration = cfg;
			// The tool is looked up by name and cast with "as", so _Tool is null when the
			// collection item is not an NMake tool.
			_Tool = (cfg.Tools as IVCCollection).Item("VCNMakeTool") as VCNMakeTool;
		}

		/// <summary>
		/// Runs the single-argument constructor first so that _Tool is set before the base
		/// configuration's values are written through it; a null baseConfig leaves the new
		/// configuration's values as they are.
		/// </summary>
		public MakeConfiguration(VCConfiguration cfg, IMakeConfiguration baseConfig) : this(cfg)
		{
			if (baseConfig != null)
			{
				BuildCommand = baseConfig.BuildCommand;
				RebuildCommandLine = baseConfig.RebuildCommandLine;
				CleanCommand = baseConfig.CleanCommand;
				MainExecutable = baseConfig.MainExecutable;
				IncludePaths = baseConfig.IncludePaths;
				PreprocessorDefinitions = baseConfig.PreprocessorDefinitions;
			}
		}

		/// <summary>
		/// Detaches the configuration from its project and clears the reference, so this wrapper
		/// must not be used after Remove returns.
		/// </summary>
		public void Remove()
		{
			(_Configuration.project as VCProject).RemoveConfiguration(_Configuration);
			_Configuration = null;
		}

		public string Name
		{
			get { return _Configuration.ConfigurationName; }
			set { if(value == null) value = ""; _Configuration.ConfigurationName = value; }
		}

		/// <summary>
		/// Unlike Name, this reads and writes the configuration's full Name rather than its
		/// ConfigurationName.
		/// </summary>
		public string NameIncludingPlatform
		{
			get { return _Configuration.Name; }
			set { if (value == null) value = ""; _Configuration.Name = value; }
		}

		public string BuildCommand
		{
			get { return _Tool.BuildCommandLine; }
			set { if (value == null) value = ""; _Tool.BuildCommandLine = value; }
		}

		public string CleanCommand
		{
			get { return _Tool.CleanCommandLine; }
			set { if (value == null) value = ""; _Tool.CleanCommandLine = value; }
		}

		public string MainExecutable
		{
			get { return _Tool.Output; }
			set { if (value == null) value = ""; _Tool.Output = value; }
		}

		public string RebuildCommandLine
		{
			get { return _Tool.ReBuildCommandLine; }
			set { if (value == null) value = ""; _Tool.ReBuildCommandLine = value; }
		}

		public string IncludePaths
		{
			get
			{
				// Returns an empty string instead of dereferencing a missing tool.
				if (_Tool != null)
					return _Tool.IncludeSearchPath;
				else
					return "";
			}

			set 
			{ 
				if (value == null) 
					value = "";
			
				_Tool.IncludeSearchPath = value; 
			}
		}

		public string ForcedIncludes
		{
			get { return _Tool.ForcedIncludes; }
			set { if (value == null) value = ""; _Tool.ForcedIncludes = value; }
		}

		public string PreprocessorDefinitions
		{
			get { return _Tool.PreprocessorDefinitions; }
			set { if (value == null) value = ""; _Tool.PreprocessorDefinitions = value; }
		}


		//--Make configuration type conversion
		public bool IsMakefileConfiguration
		{
			// Code in this file treats ConfigurationTypes.typeUnknown as the marker of a makefile
			// configuration, and that is the type it assigns when converting.
			get { return _Configuration.ConfigurationType == ConfigurationTypes.typeUnknown; }
		}

		public void ConvertToMakefileConfiguration()
		{
			_Configuration.ConfigurationType = ConfigurationTypes.typeUnknown;
			// The tool is fetched again after the type change, so the properties that go through
			// _Tool reach the tool of the converted configuration.
			_Tool = (_Configuration.Tools as IVCCollection).Item("VCNMakeTool") as VCNMakeTool;
		}

		public string PlatformAndConfigSuffix
		{
			// The macros stay unexpanded here and are meant to be appended to a command line, each
			// quoted switch preceded by a space.
			get { return " \"/config:$(ConfigurationName)\" \"/platform:$(PlatformName)\""; }
		}
		public void DisableDefaultIncludeDirs()
		{
		}
	}

	class ProjectFile : IProjectFile
	{
		private VCFile _File;
		public ProjectFile(VCFile file)
		{
			_File = file;
		}

		public string FullPath
		{
			get { return _File.FullPath; }
		}
	}

	/// <summary>
	/// Wraps a project filter, a virtual folder, and creates new wrappers for its child filters and
	/// files on every access.
	/// </summary>
	class Folder : IProjectFolder
	{
		VCFilter _Filter;

		public Folder(VCFilter filter)
		{
			_Filter = filter;
		}

		public IProjectFolder[] Subfolders
		{
			get
			{
				List<IProjectFolder> Folders = new List<IProjectFolder>();

				foreach (VCFilter Filter in (IVCCollection)_Filter.Filters)
					Folders.Add(new Folder(Filter));

				return Folders.ToArray();
			}
		}

		public IProjectFolder AddFolder(string name, string filter)
		{
			VCFilter Filter = (VCFilter)_Filter.AddFilter(name);

			//If a filter is specified, set it, otherwise use the default
			if (filter != null)
				Filter.Filter = filter;

			return new Folder(Filter);
		}

		public IProjectFile[] Files
		{
			get
			{
				List<IProjectFile> Files = new List<IProjectFile>();

				foreach (VCFile File in (IVCCollection)_Filter.Files)
					Files.Add(new ProjectFile(File));

				return Files.ToArray();
			}
		}

		public IProjectFile AddFile(string relativePath)
		{
			VCFile File = (VCFile)_Filter.AddFile(relativePath);
			return new ProjectFile(File);
		}

		public bool RemoveFileByName(string relativePath)
		{
			// Matches are gathered first and removed in a second loop, so the filter's file
			// collection is not changed while it is being enumerated.
			List<VCFile> toBeRemoved = new List<VCFile>();

			foreach (VCFile File in (IVCCollection)_Filter.Files)
			{
				//Note: the stored path might differ from the requested one
				//      in upper/ lower cases of one or more chars
				if (StringComparer.InvariantCultureIgnoreCase.Compare(File.RelativePath, relativePath) == 0)
					toBeRemoved.Add(File);
			}

            foreach (VCFile file in toBeRemoved)            
			    _Filter.RemoveFile(file);

            // Every case-insensitive match is removed, e.g. asking for "src\main.cpp" also removes
            // "Src\Main.CPP", and the result is true when at least one file was removed.
            return (toBeRemoved.Count != 0);
		}


		public string Name
		{
			get { return _Filter.Name; }
		}

		public void RemoveAllFiles()
		{
			List<VCFile> toBeRemoved = new List<VCFile>();
			foreach (VCFile File in (IVCCollection)_Filter.Files)
			{
				toBeRemoved.Add(File);
			}

			foreach (VCFile file in toBeRemoved)
				_Filter.RemoveFile(file);
		}
	}

	/// <summary>
	/// Holds the VC project together with its chosen source and header filters and the project's
	/// full file name, which is used to find its build dependencies.
	/// </summary>
	class MakeProject : IMakeProject
	{
		//Keeping track of the EnvDTE.Solution allows to enumerate the solution projects
		//and their build dependencies.
		Solution _Solution;
		VCProject _Project;
		VCFilter _Sources;
		VCFilter _Headers;

		private string _ProjectFile;

		public MakeProject(Solution solution, VCProject prj, VCFilter vfSources, VCFilter vfHeaders, string prjFile)
		{
			_Solution = solution;
			_Project = prj;
			_Sources = vfSources;
			_Headers = vfHeaders;
			_ProjectFile = prjFile;
		}

		public void ReattachToReloadedProject(Project prj)
		{
			// prj must be a VC++ project, because WrapProject returns null otherwise and the
			// fields of New are read without a check.
			MakeProject New = MakeProjectFactory.WrapProject(_Solution, prj);

			_Solution = New._Solution;
			_Project = New._Project;
			_Sources = New._Sources;
			_Headers = New._Headers;
			_ProjectFile = New._ProjectFile;			
		}

		public string Name
		{
			get { return _Project.Name; }
		}

		public string FullPath
		{
			get { return _Project.ProjectFile; }
		}

		public IMakeConfiguration[] Configurations
		{
			get 
			{
				List<IMakeConfiguration> cfgs = new List<IMakeConfiguration>();

				foreach (VCConfiguration cfg in (IVCCollection)_Project.Configurations)
				{
					cfgs.Add(new MakeConfiguration(cfg));
				}

				return cfgs.ToArray();
			}
		}

		public IMakeConfiguration AddConfiguration(IMakeConfiguration baseConfig, string newName)
		{
			// The new configuration is then found by its ConfigurationName; when none matches,
			// null is returned.
			_Project.AddConfiguration(newName);

			IMakeConfiguration retVal = null;

			foreach (VCConfiguration cfg in (IVCCollection)_Project.Configurations)
			{
				if (cfg.ConfigurationName == newName)
				{
					// The type is switched before the wrapper is built, so the constructor fetches
					// the NMake tool and copies the base values into it.
					cfg.ConfigurationType = ConfigurationTypes.typeUnknown;
					retVal = new MakeConfiguration(cfg, baseConfig);
					break;
				}
			}

			return retVal;
		}

		public IProjectFolder SourceFilesFolder
		{
			get { return new Folder(_Sources); }
		}

		public IProjectFolder HeaderFilesFolder
		{
			get { return new Folder(_Headers);  }
		}

		public void AddFile(string fullPath)
		{
			_Project.AddFile(fullPath);
		}

		public string[] AllFiles
		{
			get 
			{
				List<string> Files = new List<string>();

				foreach (VCFile File in (IVCCollection)_Project.Files)
					Files.Add(File.FullPath);

				return Files.ToArray();
			}
		}

		public string[] GetExcludedFilesForConfiguration(string cfgName, ExtensionFilter filter)
		{
			List<string> toBeExcluded = new List<string>();

			foreach (VCFile File in (IVCCollection)_Project.Files)
			{
				// A file is skipped only when one of the checks below reaches continue; if any
				// step throws, the catch lets execution fall through and the file is added, so
				// files that cannot be inspected count as excluded.
				try
				{
					// The extension passed to the filter is lower-cased and includes the dot, e.g.
					// ".cpp" for "Main.CPP".
					string ext = Path.GetExtension(File.FullPath).ToLower();
					if (filter != null && !filter(ext))
						continue;

					IVCCollection FileConfigurations = File.FileConfigurations as IVCCollection;
					if (FileConfigurations == null)
						continue;

					VCFileConfiguration cfg = FileConfigurations.Item(cfgName) as VCFileConfiguration;
					if (cfg == null)
						continue;

					if (!cfg.ExcludedFromBuild)
						continue;
				}
				catch
				{
					//Ignore errors (e.g. those related to AssemblyInfo.cpp)
				}

				toBeExcluded.Add(File.FullPath);
			}

			return toBeExcluded.ToArray();
		}

		public string[] ReferencedProjectFullPaths
		{
			get
			{
				List<string> refs = new List<string>();

				BuildDependencies prjDeps = _Solution.SolutionBuild.BuildDependencies;
				foreach (BuildDependency dep in prjDeps)
				{
					// _ProjectFile holds the project's full name, so this matches only the
					// dependency entry whose FileName equals it exactly.
					if (dep.Project != null && dep.Project.FileName == _ProjectFile)
					{
						foreach (System.Object itm in (object[])dep.RequiredProjects)
						{
							Project sub = (Project)itm;
							refs.Add(sub.FileName);							
						}
					}
				}

				return refs.ToArray();
			}
		}

		public object Object
		{
			get { return (EnvDTE.Project)_Project.Object; }
		}

		public IProjectFolder CreateVirtualFolder(string name, string filter)
		{
			IVCCollection filters = (IVCCollection)_Project.Filters;
			// An existing filter of the same name is reused and keeps its current extension list;
			// the filter argument applies only to a newly created folder.
			VCFilter vFilter = (VCFilter)filters.Item(name);
			if (vFilter == null)
			{
				vFilter = (VCFilter)_Project.AddFilter(name);
				if (filter != null)
				{
					vFilter.Filter = filter;
				}
			}

			return new Folder(vFilter);
		}

		public List<IMakeProject> AllSolutionProjects
		{
			get 
			{
				List<IMakeProject> toReturn = new List<IMakeProject>();

				foreach (EnvDTE.Project prj in _Solution.Projects)
				{
					// WrapProject returns null for projects that are not VC++ projects, so the
					// list can contain null entries.
					toReturn.Add(MakeProjectFactory.WrapProject(_Solution, prj));
				}

				return toReturn;
			}
		}

		public bool ReplaceFile(string oldRelativePath, string newRelativePath)
		{
			// Only the first file whose relative path matches case-insensitively is renamed; the
			// result is false when none matches.
			foreach (VCFile File in (IVCCollection)_Project.Files)
			{
				if (StringComparer.InvariantCultureIgnoreCase.Compare(File.RelativePath, oldRelativePath) == 0)
				{
					File.RelativePath = newRelativePath;
					return true;
				}
			}

			return false;
		}
	}

	public class MakeProjectFactory : IMakeProjectFactory
	{
		public string ProjectExtension
		{ get { return "vcproj"; } }

		public IMakeProject CreateNewProject(EnvDTE.Solution solution, string destination, string fileName, string VSBase, bool exclusive)
		{
            // VSBase is joined to the relative template path without a separator, so it has to end
            // with a backslash.
            EnvDTE.Project Prj = solution.AddFromTemplate(VSBase + @"..\..\VC\VCWizards\default." + ProjectExtension, destination, fileName, exclusive);

			if (Prj == null)
				return null;

			VCProject Project = (VCProject)Prj.Object;
			if (Project == null)
				return null;

            //Our projects require these filters for easier configuration.
			VCFilter Sources = (VCFilter)Project.AddFilter("Source files");
			VCFilter Headers = (VCFilter)Project.AddFilter("Header files");
            VCFilter Resources = (VCFilter)Project.AddFilter("Resource files");

            Resources.Filter = "rc;ico;cur;bmp;dlg;rc2;rct;bin;rgs;gif;jpg;jpeg;jpe;resx;tiff;tif;png;wav";
			Sources.Filter = "cpp;c;cc;cxx;def;odl;idl;hpj;bat;asm;asmx";
			Headers.Filter = "h;hpp;hxx;hm;inl;inc;xsd";

			// Every configuration of the new project is switched to the makefile type.
			foreach (VCConfiguration cfg in (IVCCollection)Project.Configurations)
			{
				cfg.ConfigurationType = ConfigurationTypes.typeUnknown;
			}

			return new MakeProject(solution, Project, Sources, Headers, Prj.FullName);
		}

        /// <summary>
		/// Locates the source and header filters of an existing VC++ project,
		/// falling back to the first filter if they cannot be found
		/// </summary>
		internal static MakeProject WrapProject(Solution solution, Project prj)
		{
			VCProject vcPrj = prj.Object as VCProject;

			if (vcPrj == null)
				return null;

			VCFilter Glob = null;
			VCFilter Sources = null;
			VCFilter Headers = null;

			// A filter whose extension list contains "cpp" becomes Sources and one containing
			// "hpp" becomes Headers; a later match replaces an earlier one, and a single filter
			// listing both can fill both roles.
			foreach (VCFilter Filter in (IVCCollection)vcPrj.Filters)
			{
				if (Glob == null)
					Glob = Filter;

				if (Filter.Filter != null)
				{
					if (Filter.Filter.Contains("cpp"))
						Sources = Filter;

					if (Filter.Filter.Contains("hpp"))
						Headers = Filter;
				}
			}
			// The name search runs only if a role is still empty, and there the first filter whose
			// lower-cased name contains "source files" or "header files" is taken.
			if (Sources == null || Headers == null)
			{
				foreach (VCFilter Filter in (IVCCollection)vcPrj.Filters)
				{
					if (Glob == null)
						Glob = Filter;

					if (Filter.Name != null)
					{
						if (Sources == null)
						{
							if (Filter.Name.ToLower().Contains("source files"))
								Sources = Filter;
						}
						if (Headers == null)
						{
							if (Filter.Name.ToLower().Contains("header files"))
								Headers = Filter;
						}
					}
				}
			}

			// Any role still missing falls back to the project's first filter; a project without
			// filters leaves both null.
			if (Sources == null)
				Sources = Glob;
			if (Headers == null)
				Headers = Glob;

			return new MakeProject(solution, vcPrj, Sources, Headers, prj.FullName);
		}

        /// <summary>
        /// Returns null when prj is not a VC++ project.
        /// </summary>
        public IMakeProject Attach(EnvDTE.Solution solution, EnvDTE.Project prj)
        {
            return WrapProject(solution, prj);
        }
    }
}
