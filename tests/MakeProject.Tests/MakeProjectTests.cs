/*
 * Tests for the make-project wrapper that the factory loads for version "9.0". They cover loading,
 * creating and attaching projects, editing configurations, managing folders and files, and
 * querying files, build exclusions and referenced projects. Each test builds projects inside the
 * solution model held by the class. It reaches the underlying VCProject through the project's
 * Object chain to check what the wrapper wrote there. xUnit creates a new class instance for each
 * test, so every test starts with a fresh solution and factory.
 */
using System.IO;
using System.Linq;
using EnvDTE;
using MakeProjectWrapper;
using Microsoft.VisualStudio.VCProjectEngine;
using VisualStudioStandIn;
using Xunit;

namespace MakeProject.Tests
{
    public class MakeProjectTests
    {
        readonly SolutionModel _Solution = new SolutionModel();
        /// <summary>
        /// Only the exact string "9.0" yields a factory; the first test shows that "7.1", "9" and
        /// "10.0" all give null.
        /// </summary>
        readonly IMakeProjectFactory _Factory = MakeProjectCreator.CreateMakeProjectFactory("9.0");

        /// <summary>
        /// The project goes into "/work/&lt;name&gt;", so the default name gives the full path
        /// "/work/app/app.vcproj" checked below.
        /// </summary>
        IMakeProject NewProject(string name = "app")
        {
            return _Factory.CreateNewProject(_Solution.As<Solution>(), "/work/" + name, name, "/vs/Common7/IDE/", false);
        }

        static VCProject VC(IMakeProject project)
        {
            // The wrapper's Object is an EnvDTE Project, and that project's Object is the
            // VCProject; either cast throws if the chain holds other types.
            return (VCProject)((Project)project.Object).Object;
        }

        static VCFilter Filter(VCProject vc, string name)
        {
            // Looks up only top-level filters of the project; nested filters are reached through a
            // filter's own Filters collection, as the folder test does.
            return (VCFilter)((IVCCollection)vc.Filters).Item(name);
        }

        [Fact]
        public void LoaderFindsThePlugInForVisualStudio2008Only()
        {
            Assert.Equal("MakeProject2008.MakeProjectFactory", _Factory.GetType().FullName);
            Assert.Equal("vcproj", _Factory.ProjectExtension);
            Assert.Null(MakeProjectCreator.CreateMakeProjectFactory("7.1"));
            Assert.Null(MakeProjectCreator.CreateMakeProjectFactory("9"));
            Assert.Null(MakeProjectCreator.CreateMakeProjectFactory("10.0"));
        }

        [Fact]
        public void NewProjectIsAMakefileProjectWithThreeFilters()
        {
            IMakeProject project = NewProject();
            Assert.Equal("app", project.Name);
            Assert.Equal("/work/app/app.vcproj", project.FullPath);
            Assert.Equal("/work/app/app.vcproj", ((Project)project.Object).FullName);
            VCProject vc = VC(project);
            // A new project gets exactly these extension lists, and the wrapper's source and
            // header folders map to the first two filters.
            Assert.Equal("cpp;c;cc;cxx;def;odl;idl;hpj;bat;asm;asmx", Filter(vc, "Source files").Filter);
            Assert.Equal("h;hpp;hxx;hm;inl;inc;xsd", Filter(vc, "Header files").Filter);
            Assert.StartsWith("rc;ico", Filter(vc, "Resource files").Filter);
            Assert.Equal("Source files", project.SourceFilesFolder.Name);
            Assert.Equal("Header files", project.HeaderFilesFolder.Name);
            // The two configurations come back in this order, and both are already makefile
            // configurations.
            Assert.Equal(new[] { "Debug", "Release" }, project.Configurations.Select(c => c.Name));
            Assert.All(project.Configurations, c => Assert.True(c.IsMakefileConfiguration));
        }

        [Fact]
        public void AttachFindsSourcesAndHeadersByExtensionsThenByName()
        {
            var solution = _Solution.As<Solution>();
            Project prj = solution.AddFromTemplate("default.vcproj", "/work/old", "old", false);
            var vc = (VCProject)prj.Object;
            ((VCFilter)vc.AddFilter("Misc")).Filter = "txt";
            ((VCFilter)vc.AddFilter("Code")).Filter = "c;cpp";
            vc.AddFilter("My Header Files");
            // No filter is named "Source files" or "Header files". The source folder is the filter
            // whose extensions include c and cpp, so "Code" wins over "Misc" with "txt". The
            // header filter, which has no extension list, is found by its name instead.
            IMakeProject attached = _Factory.Attach(solution, prj);
            Assert.Equal("Code", attached.SourceFilesFolder.Name);
            Assert.Equal("My Header Files", attached.HeaderFilesFolder.Name);

            Project bare = solution.AddFromTemplate("default.vcproj", "/work/bare", "bare", false);
            ((VCProject)bare.Object).AddFilter("Everything");
            // With a single filter that matches neither by extension nor by name, both folders
            // fall back to that one filter.
            attached = _Factory.Attach(solution, bare);
            Assert.Equal("Everything", attached.SourceFilesFolder.Name);
            Assert.Equal("Everything", attached.HeaderFilesFolder.Name);

            // A project that is not a VC project cannot be attached, so Attach returns null.
            Assert.Null(_Factory.Attach(solution, _Solution.AddOtherProject("/work/cs/cs.csproj").As<Project>()));
        }

        [Fact]
        public void ConfigurationsKeepTheirSettingsAndCopyThemFromABase()
        {
            IMakeProject project = NewProject();
            IMakeConfiguration debug = project.Configurations[0];
            debug.BuildCommand = "make";
            debug.CleanCommand = "make clean";
            debug.RebuildCommandLine = "make -B";
            debug.MainExecutable = "app.elf";
            debug.IncludePaths = "inc";
            debug.ForcedIncludes = "cfg.h";
            debug.PreprocessorDefinitions = null;
            // A null setting reads back as an empty string.
            Assert.Equal("", debug.PreprocessorDefinitions);
            Assert.Equal("cfg.h", debug.ForcedIncludes);
            debug.PreprocessorDefinitions = "DEBUG";

            IMakeConfiguration copy = project.AddConfiguration(debug, "Trace");
            Assert.Equal(new[] { "make", "make clean", "make -B", "app.elf", "inc", "DEBUG", "" },
                new[] { copy.BuildCommand, copy.CleanCommand, copy.RebuildCommandLine, copy.MainExecutable, copy.IncludePaths, copy.PreprocessorDefinitions, copy.ForcedIncludes });
            // A null base gives empty commands, but the new configuration is still a makefile
            // configuration.
            IMakeConfiguration plain = project.AddConfiguration(null, "Plain");
            Assert.Equal("", plain.BuildCommand);
            Assert.True(plain.IsMakefileConfiguration);

            copy.Name = "Trace2";
            // The platform suffix "|Win32" is added on read, and the setter at the next step
            // strips it off again to get the plain name.
            Assert.Equal("Trace2|Win32", copy.NameIncludingPlatform);
            copy.NameIncludingPlatform = "Trace3|Win32";
            Assert.Equal("Trace3", copy.Name);

            VCProject vc = VC(project);
            // A configuration added directly on the VCProject is not a makefile configuration
            // until ConvertToMakefileConfiguration runs; until then its IncludePaths reads as "".
            vc.AddConfiguration("Native");
            IMakeConfiguration native = project.Configurations.Single(c => c.Name == "Native");
            Assert.False(native.IsMakefileConfiguration);
            Assert.Equal("", native.IncludePaths);
            native.ConvertToMakefileConfiguration();
            Assert.True(native.IsMakefileConfiguration);
            native.BuildCommand = "nmake";
            // Looking the configuration up again proves the value was stored in the underlying
            // configuration, not only in the wrapper object.
            Assert.Equal("nmake", project.Configurations.Single(c => c.Name == "Native").BuildCommand);

            plain.Remove();
            // Removing "Plain" keeps the order of the rest, and the renamed "Trace3" stays in its
            // place.
            Assert.Equal(new[] { "Debug", "Release", "Trace3", "Native" }, project.Configurations.Select(c => c.Name));
        }

        [Fact]
        public void FoldersAddListAndRemoveFiles()
        {
            IMakeProject project = NewProject();
            IProjectFolder sources = project.SourceFilesFolder;
            // A relative name is resolved against the project directory "/work/app".
            Assert.Equal("/work/app/main.c", sources.AddFile("main.c").FullPath);
            sources.AddFile("Util.c");
            sources.AddFile("other.c");
            // The name match ignores case, and the method returns false when no file matches.
            Assert.True(sources.RemoveFileByName("util.C"));
            Assert.False(sources.RemoveFileByName("missing.c"));
            Assert.Equal(new[] { "/work/app/main.c", "/work/app/other.c" }, sources.Files.Select(f => f.FullPath));
            sources.RemoveAllFiles();
            Assert.Empty(sources.Files);

            // Each subfolder becomes a nested filter whose extension list is the second argument;
            // a null list is stored as "".
            IProjectFolder sub = sources.AddFolder("drivers", "c");
            sources.AddFolder("plain", null);
            Assert.Equal(new[] { "drivers", "plain" }, sources.Subfolders.Select(f => f.Name));
            VCFilter source = Filter(VC(project), "Source files");
            Assert.Equal("c", ((VCFilter)((IVCCollection)source.Filters).Item("drivers")).Filter);
            Assert.Equal("", ((VCFilter)((IVCCollection)source.Filters).Item("plain")).Filter);
            sub.AddFile("drivers/uart.c");
            // AllFiles holds only uart.c, because the earlier files were all removed.
            Assert.Equal(new[] { "/work/app/drivers/uart.c" }, project.AllFiles);

            IProjectFolder virtualFolder = project.CreateVirtualFolder("Linker scripts", "ld");
            virtualFolder.AddFile("app.ld");
            Assert.Equal("ld", Filter(VC(project), "Linker scripts").Filter);
            // Asking for an existing virtual folder returns that folder with its files and keeps
            // its "ld" list; the new list "x" is ignored.
            IProjectFolder again = project.CreateVirtualFolder("Linker scripts", "x");
            Assert.Equal("/work/app/app.ld", again.Files.Single().FullPath);
            Assert.Equal("ld", Filter(VC(project), "Linker scripts").Filter);

            // The old name matches regardless of case. The second call fails because app.ld has
            // already been renamed to flash.ld.
            Assert.True(project.ReplaceFile("APP.ld", "flash.ld"));
            Assert.False(project.ReplaceFile("app.ld", "x.ld"));
            Assert.Equal("/work/app/flash.ld", again.Files.Single().FullPath);
        }

        [Fact]
        public void QueriesListFilesExclusionsAndProjects()
        {
            IMakeProject project = NewProject();
            // An absolute path is kept as given, not moved under the project directory.
            project.AddFile("/src/main.c");
            project.SourceFilesFolder.AddFile("a.c");
            project.HeaderFilesFolder.AddFile("a.h");
            project.AddConfiguration(project.Configurations[0], "Trace");
            Assert.Equal(new[] { "/src/main.c", "/work/app/a.c", "/work/app/a.h" }, project.AllFiles);

            // Through the VC API, every file except main.c is excluded from the build in
            // "Trace|Win32".
            foreach (VCFile file in (IVCCollection)VC(project).Files)
                if (file.RelativePath != "/src/main.c")
                    ((VCFileConfiguration)((IVCCollection)file.FileConfigurations).Item("Trace|Win32")).ExcludedFromBuild = true;
            Assert.Equal(new[] { "/work/app/a.c", "/work/app/a.h" }, project.GetExcludedFilesForConfiguration("Trace|Win32", null));
            // The predicate receives the extension with its leading dot; a null predicate keeps
            // every excluded file.
            Assert.Equal(new[] { "/work/app/a.h" }, project.GetExcludedFilesForConfiguration("Trace|Win32", ext => ext == ".h"));
            Assert.Empty(project.GetExcludedFilesForConfiguration("Debug|Win32", null));

            IMakeProject lib = NewProject("lib");
            ProjectModel app = (ProjectModel)Model.Of(project.Object);
            app.RequiredProjects.Add((ProjectModel)Model.Of(lib.Object));
            _Solution.AddOtherProject("/work/cs/cs.csproj");
            // References come from the project's RequiredProjects, so the C# project added to the
            // solution does not appear.
            Assert.Equal(new[] { "/work/lib/lib.vcproj" }, project.ReferencedProjectFullPaths);
            Assert.Empty(lib.ReferencedProjectFullPaths);

            var all = project.AllSolutionProjects;
            Assert.Equal(new[] { "app", "lib" }, all.Take(2).Select(p => p.Name));
            // The third solution project is the C# one, which cannot be wrapped, so its entry is
            // null.
            Assert.Null(all[2]);

            // After reattaching, the wrapper reports lib's name and lib's references, which are
            // empty.
            project.ReattachToReloadedProject((Project)lib.Object);
            Assert.Equal("lib", project.Name);
            Assert.Equal(new string[0], project.ReferencedProjectFullPaths);
        }
    }
}
