// Stand-in of Visual Studio's solution and VC++ project objects (EnvDTE, VCProjectEngine): a small
// in-memory model with only the members the make-project plug-in calls. Not a part of the product.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.VCProjectEngine;

namespace VisualStudioStandIn
{
    /// <summary>
    /// IVCCollection and DTE's collections: Item takes a 1-based index or a name (null when unknown).
    /// </summary>
    public class CollectionModel : Model
    {
        public readonly List<Model> Items = new List<Model>();

        public CollectionModel(params Type[] interfaces) : base(interfaces.Concat(new[] { typeof(IEnumerable) }).ToArray())
        {
        }

        public CollectionModel(IEnumerable<Model> items) : this(typeof(IVCCollection))
        {
            Items.AddRange(items);
        }

        public object Item(object index)
        {
            if (index is int)
                return Items[(int)index - 1];
            return Items.FirstOrDefault(m => m.Name == (string)index);
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return Items.Select(m => m.Proxy).ToList().GetEnumerator();
        }
    }

    public class SolutionModel : Model
    {
        public CollectionModel Projects { get; } = new CollectionModel(typeof(Projects));
        public SolutionBuildModel SolutionBuild { get; }

        public SolutionModel() : base(typeof(Solution))
        {
            SolutionBuild = new SolutionBuildModel(this);
        }

        /// <summary>
        /// Makes a VC++ project named after fileName in destination, with a Debug and a Release
        /// application configuration; exclusive closes the projects open before.
        /// </summary>
        public Model AddFromTemplate(string template, string destination, string fileName, bool exclusive)
        {
            if (exclusive)
                Projects.Items.Clear();
            string name = Path.GetFileNameWithoutExtension(fileName);
            // The template is never opened, unlike Visual Studio, which builds the project from
            // it: here only its extension is used, for the project file's name, and every project
            // gets the same two configurations.
            var project = new ProjectModel(Path.Combine(destination, name + Path.GetExtension(template)));
            var vc = new VCProjectModel(project, name);
            project.Object = vc.Proxy;
            vc.AddConfiguration("Debug");
            vc.AddConfiguration("Release");
            Projects.Items.Add(project);
            return project;
        }

        /// <summary>
        /// Adds a project of another kind: its Object is not a VCProject.
        /// </summary>
        public ProjectModel AddOtherProject(string fullName)
        {
            var project = new ProjectModel(fullName) { Object = new object() };
            Projects.Items.Add(project);
            return project;
        }
    }

    public class SolutionBuildModel : Model
    {
        readonly SolutionModel _Solution;

        public SolutionBuildModel(SolutionModel solution) : base(typeof(SolutionBuild))
        {
            _Solution = solution;
        }

        /// <summary>
        /// For each project, the projects it requires.
        /// </summary>
        public CollectionModel BuildDependencies
        {
            get
            {
                var result = new CollectionModel(typeof(BuildDependencies));
                foreach (ProjectModel project in _Solution.Projects.Items)
                    result.Items.Add(new BuildDependencyModel { Project = project.Proxy, RequiredProjects = project.RequiredProjects.Select(p => p.Proxy).ToArray() });
                return result;
            }
        }
    }

    public class BuildDependencyModel : Model
    {
        public BuildDependencyModel() : base(typeof(BuildDependency))
        {
        }

        public object Project { get; set; }
        public object RequiredProjects { get; set; }
    }

    public class ProjectModel : Model
    {
        public readonly List<ProjectModel> RequiredProjects = new List<ProjectModel>();

        public ProjectModel(string fullName) : base(typeof(Project))
        {
            FullName = fullName;
            Name = Path.GetFileNameWithoutExtension(fullName);
        }

        public string FullName { get; set; }
        public string FileName { get { return FullName; } }
        public object Object { get; set; }
    }

    /// <summary>What a VC++ project and its filters share: their files and sub-filters.</summary>
    public abstract class FolderModel : Model
    {
        protected readonly List<VCFileModel> _Files = new List<VCFileModel>();
        public CollectionModel Filters { get; } = new CollectionModel(typeof(IVCCollection));

        protected FolderModel(Type face) : base(face)
        {
        }

        protected abstract VCProjectModel Project { get; }

        internal IEnumerable<VCFileModel> AllFiles()
        {
            return _Files.Concat(Filters.Items.Cast<VCFilterModel>().SelectMany(f => f.AllFiles()));
        }

        public object AddFilter(string name)
        {
            var filter = new VCFilterModel(Project) { Name = name };
            Filters.Items.Add(filter);
            return filter;
        }

        public object AddFile(string path)
        {
            var file = Project.NewFile(path);
            _Files.Add(file);
            return file;
        }
    }

    public class VCProjectModel : FolderModel
    {
        readonly ProjectModel _Project;
        public CollectionModel Configurations { get; } = new CollectionModel(typeof(IVCCollection));

        public VCProjectModel(ProjectModel project, string name) : base(typeof(VCProject))
        {
            _Project = project;
            Name = name;
        }

        protected override VCProjectModel Project { get { return this; } }
        public string ProjectFile { get { return _Project.FullName; } }
        public object Object { get { return _Project.Proxy; } }

        /// <summary>Every file of the project, also those in filters.</summary>
        public CollectionModel Files
        {
            get { return new CollectionModel(AllFiles()); }
        }

        public void AddConfiguration(string name)
        {
            var cfg = new VCConfigurationModel(this) { Name = name + "|Win32" };
            Configurations.Items.Add(cfg);
            foreach (VCFileModel file in AllFiles())
                file.Configurations.Items.Add(new VCFileConfigurationModel { Name = cfg.Name });
        }

        public void RemoveConfiguration(object config)
        {
            var cfg = (VCConfigurationModel)config;
            Configurations.Items.Remove(cfg);
            foreach (VCFileModel file in AllFiles())
                file.Configurations.Items.RemoveAll(c => c.Name == cfg.Name);
        }

        internal VCFileModel NewFile(string path)
        {
            var file = new VCFileModel(Path.GetDirectoryName(ProjectFile)) { RelativePath = path };
            foreach (VCConfigurationModel cfg in Configurations.Items)
                file.Configurations.Items.Add(new VCFileConfigurationModel { Name = cfg.Name });
            return file;
        }
    }

    public class VCConfigurationModel : Model
    {
        readonly VCProjectModel _Project;
        readonly VCNMakeToolModel _Tool = new VCNMakeToolModel();

        public VCConfigurationModel(VCProjectModel project) : base(typeof(VCConfiguration))
        {
            _Project = project;
            ConfigurationType = ConfigurationTypes.typeApplication;
        }

        /// <summary>"Debug|Win32": ConfigurationName, a bar, the platform.</summary>
        public override string Name { get; set; }

        public string ConfigurationName
        {
            get { return Name.Split('|')[0]; }
            set { Name = value + "|" + Name.Split('|')[1]; }
        }

        public ConfigurationTypes ConfigurationType { get; set; }

        /// <summary>The make tool is there only while the configuration is a makefile one.</summary>
        public CollectionModel Tools
        {
            // An application configuration lists no tools here, unlike Visual Studio, whose
            // configurations carry their compiler, linker and other tools.
            get { return new CollectionModel(ConfigurationType == ConfigurationTypes.typeUnknown ? new Model[] { _Tool } : new Model[0]); }
        }

        public object project { get { return _Project.Proxy; } }
    }

    public class VCNMakeToolModel : Model
    {
        public VCNMakeToolModel() : base(typeof(VCNMakeTool))
        {
            Name = "VCNMakeTool";
            BuildCommandLine = CleanCommandLine = ReBuildCommandLine = Output = IncludeSearchPath = ForcedIncludes = PreprocessorDefinitions = "";
        }

        public string BuildCommandLine { get; set; }
        public string CleanCommandLine { get; set; }
        public string ReBuildCommandLine { get; set; }
        public string Output { get; set; }
        public string IncludeSearchPath { get; set; }
        public string ForcedIncludes { get; set; }
        public string PreprocessorDefinitions { get; set; }
    }

    public class VCFilterModel : FolderModel
    {
        readonly VCProjectModel _Project;

        public VCFilterModel(VCProjectModel project) : base(typeof(VCFilter))
        {
            _Project = project;
            Filter = "";
        }

        /// <summary>The extension list, e.g. "cpp;c".</summary>
        public string Filter { get; set; }

        public CollectionModel Files
        {
            get { return new CollectionModel(_Files); }
        }

        protected override VCProjectModel Project { get { return _Project; } }

        public void RemoveFile(object file)
        {
            _Files.Remove((VCFileModel)file);
        }
    }

    public class VCFileModel : Model
    {
        readonly string _ProjectDirectory;
        string _RelativePath;
        public CollectionModel Configurations { get; } = new CollectionModel(typeof(IVCCollection));

        public VCFileModel(string projectDirectory) : base(typeof(VCFile))
        {
            _ProjectDirectory = projectDirectory;
        }

        public string RelativePath
        {
            get { return _RelativePath; }
            set { _RelativePath = value; Name = Path.GetFileName(value); }
        }

        public string FullPath
        {
            get { return Path.GetFullPath(Path.Combine(_ProjectDirectory, _RelativePath)); }
        }

        public object FileConfigurations
        {
            get { return Configurations.Proxy; }
        }
    }

    public class VCFileConfigurationModel : Model
    {
        public VCFileConfigurationModel() : base(typeof(VCFileConfiguration))
        {
        }

        public bool ExcludedFromBuild { get; set; }
    }
}
