/*
 * Composes the MEF parts of the assembly holding VisualGDBDebugLauncher, picks the
 * IDebugLaunchProvider whose DebuggerScope metadata is "VisualGDBDebugger", and turns NAME=VALUE
 * arguments into the project properties. It prints whether the provider can launch and every
 * setting of each launch PrepareLaunch returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.VisualStudio.Project.Contracts.VS2010ONLY;

namespace DebugService
{
    /// <summary>
    /// Plays the project system: composes the debug service with MEF, picks the launch provider of
    /// "VisualGDBDebugger" and prints the launch it prepares from the project properties given.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Returns null when no export matches; exports without DebuggerScope metadata are skipped.
        /// </summary>
        public static IDebugLaunchProvider FindProvider(CompositionContainer container, string debugger)
        {
            // The query is lazy, so only the first matching export's Value, which creates the
            // part, is evaluated.
            return container.GetExports<IDebugLaunchProvider, IDictionary<string, object>>()
                .Where(e => e.Metadata.ContainsKey("DebuggerScope") && (string)e.Metadata["DebuggerScope"] == debugger)
                .Select(e => e.Value).FirstOrDefault();
        }

        static int Main(string[] args)
        {
            var catalog = new AssemblyCatalog(typeof(VisualGDBDebugService.VisualGDBDebugLauncher).Assembly);
            // The container is disposed only after all launches have been printed.
            using (var container = new CompositionContainer(catalog))
            {
                IDebugLaunchProvider provider = FindProvider(container, "VisualGDBDebugger");
                // Splits at the first '=' only: "A=b=c" gives key A with "b=c", "A" gives A with
                // "". A repeated key makes ToDictionary throw ArgumentException.
                var properties = args.Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");

                Console.WriteLine("CanLaunch: {0}", provider.CanLaunch(DebugLaunchOptions.None, properties));
                foreach (IDebugLaunchSettings launch in provider.PrepareLaunch(DebugLaunchOptions.None, properties))
                {
                    Console.WriteLine("Engine:        {0}", launch.LaunchDebugEngineGuid);
                    Console.WriteLine("Port supplier: {0}", launch.PortSupplierGuid);
                    Console.WriteLine("Options:       {0}", launch.Options);
                    Console.WriteLine("Operation:     {0}", launch.LaunchOperation);
                    Console.WriteLine("Executable:    {0}", launch.Executable);
                    Console.WriteLine("Port name:     {0}", launch.PortName);
                }
            }
            return 0;
        }
    }
}
