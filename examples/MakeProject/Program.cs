using System;
using System.IO;
using EnvDTE;
using MakeProjectWrapper;
using Microsoft.VisualStudio.VCProjectEngine;
using VisualStudioStandIn;

namespace MakeProject
{
    /// <summary>
    /// Plays Visual Studio 2008 on the stand-in: loads the make-project plug-in, makes a makefile
    /// project from the files given and prints what the project holds.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: MakeProject.exe <project folder> <name> <file> ...");
                return 1;
            }
            var solution = new SolutionModel();
            IMakeProjectFactory factory = MakeProjectCreator.CreateMakeProjectFactory("9.0");
            if (factory == null)
            {
                Console.WriteLine("MakeProject2008.dll was not found beside MakeProjectWrapper.dll");
                return 1;
            }
            IMakeProject project = factory.CreateNewProject(solution.As<Solution>(), Path.GetFullPath(args[0]), args[1], @"C:\VS9\Common7\IDE\", true);

            for (int i = 2; i < args.Length; i++)
            {
                // The extension is lowercased, so "Util.HPP" goes to the header folder, while
                // "main.c", a ".txt" file or a name with no extension goes to the source folder.
                string ext = Path.GetExtension(args[i]).ToLower();
                bool header = ext == ".h" || ext == ".hpp" || ext == ".hxx" || ext == ".inl";
                (header ? project.HeaderFilesFolder : project.SourceFilesFolder).AddFile(args[i]);
            }

            foreach (IMakeConfiguration cfg in project.Configurations)
            {
                // For Debug this gives "make CONFIG=Debug", "make clean CONFIG=Debug" and "Debug/"
                // plus the project name; Profile is added after this loop and is not set here.
                cfg.BuildCommand = "make CONFIG=" + cfg.Name;
                cfg.CleanCommand = "make clean CONFIG=" + cfg.Name;
                cfg.MainExecutable = cfg.Name + "/" + project.Name;
            }
            project.AddConfiguration(project.Configurations[0], "Profile");

            // The user excludes the last file from the Release build, as in the IDE's file properties.
            if (args.Length > 2)
            {
                var vc = (VCProject)((Project)project.Object).Object;
                IVCCollection files = (IVCCollection)vc.Files;
                // IVCCollection.Item is 1-based, so Count picks the last file in the collection's
                // own order, which need not be the last argument; its configuration is then looked
                // up by the full name "Release|Win32".
                var file = (VCFile)files.Item(files.Count);
                ((VCFileConfiguration)((IVCCollection)file.FileConfigurations).Item("Release|Win32")).ExcludedFromBuild = true;
            }

            Console.WriteLine("Project {0}: {1}", project.Name, project.FullPath);
            foreach (IMakeConfiguration cfg in project.Configurations)
            {
                Console.WriteLine("Configuration {0} ({1}), makefile: {2}", cfg.Name, cfg.NameIncludingPlatform, cfg.IsMakefileConfiguration);
                Console.WriteLine("  build: {0}\n  clean: {1}\n  output: {2}", cfg.BuildCommand, cfg.CleanCommand, cfg.MainExecutable);
                foreach (string excluded in project.GetExcludedFilesForConfiguration(cfg.NameIncludingPlatform, null))
                    Console.WriteLine("  excluded: {0}", excluded);
            }
            foreach (IProjectFolder folder in new[] { project.SourceFilesFolder, project.HeaderFilesFolder })
            {
                Console.WriteLine("Folder {0}", folder.Name);
                foreach (IProjectFile file in folder.Files)
                    Console.WriteLine("  {0}", file.FullPath);
            }
            Console.WriteLine("All files:");
            foreach (string file in project.AllFiles)
                Console.WriteLine("  {0}", file);
            return 0;
        }
    }
}
