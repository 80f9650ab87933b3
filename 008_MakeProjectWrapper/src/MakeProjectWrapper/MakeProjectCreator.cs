/*
 * Loads the version-specific implementation of IMakeProjectFactory. The major version number is
 * mapped to a release year, the DLL named after that year is loaded from this assembly's folder,
 * and the first type implementing the interface is constructed. During loading, a temporary
 * AssemblyResolve handler returns this assembly, so the loaded DLL binds to the same interface
 * type. Any failure yields null.
 */
using System;
using System.IO;
using System.Reflection;
using EnvDTE;
using MakeProjectWrapper;
using VisualGDBVersion;

namespace MakeProjectWrapper
{
    public static class MakeProjectCreator
    {
        /// <summary>
        /// Takes the digits before the first dot, so "11.0" gives 11 and then 2012. A string
        /// without a dot makes Substring throw, and an unlisted major number throws
        /// ArgumentException.
        /// </summary>
        private static int VersionToYear(string ver)
        {
            var major = int.Parse(ver.Substring(0, ver.IndexOf(".")));
            switch (major)
            {
                case 8: return 2005;
                case 9: return 2008;
                case 10: return 2010;
                case 11: return 2012;
                case 12: return 2013;
                default: throw new ArgumentException();
            }
        }
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("MakeProjectWrapper,"))
                return Assembly.GetExecutingAssembly();
            return null;
        }

        public static IMakeProjectFactory CreateMakeProjectFactory(String ver)
        {
            ResolveEventHandler handler = CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += handler;
            try
            {
                int year = VersionToYear(ver);
                string loaderDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string MakeProjectFile = Path.Combine(loaderDir, "MakeProject" + year + ".dll");
                var asm = Assembly.LoadFile(MakeProjectFile);
                foreach (Type type in asm.GetTypes())
                {
                    foreach (var iface in type.GetInterfaces())
                    {
                        // This identity comparison only matches because the resolve handler made
                        // the loaded DLL reference this very assembly.
                        if (iface == typeof(IMakeProjectFactory))
                        {

                            // The type needs a public parameterless constructor. Without one,
                            // GetConstructor returns null and the resulting exception is caught,
                            // so the method returns null.
                            return (IMakeProjectFactory)(type.GetConstructor(new Type[0]).Invoke(null));
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= handler;
            }
        }
    }
}
