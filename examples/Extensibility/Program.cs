/*
 * Builds ProcessLaunchParameters from the command line (executable, optional arguments and working
 * directory, then NAME=VALUE environment variables) and prints each field, showing null ones as
 * none or inherited.
 */
using System;
using System.Collections.Generic;
using VisualGDBExtensibility;

namespace Extensibility
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Extensibility.exe <executable> [arguments] [working directory] [NAME=VALUE ...]");
                return 1;
            }
            // Stays null when fewer than four arguments are given.
            Dictionary<string, string> environment = null;
            for (int i = 3; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                if (environment == null)
                    environment = new Dictionary<string, string>();
                // Splits at the first '=': "PATH=a=b" gives PATH with "a=b"; a repeated name keeps
                // its last value.
                environment[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
            }
            // Positions are fixed, so arguments and working directory must both be given before
            // any variable.
            var launch = new ProcessLaunchParameters(args[0], args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null, environment);

            Console.WriteLine("Executable:       {0}", launch.Executable);
            Console.WriteLine("Arguments:        {0}", launch.Arguments ?? "(none)");
            Console.WriteLine("WorkingDirectory: {0}", launch.WorkingDirectory ?? "(inherited)");
            if (launch.EnvironmentVariables == null)
                Console.WriteLine("Environment:      (inherited)");
            else
                foreach (var kv in launch.EnvironmentVariables)
                    Console.WriteLine("Environment:      {0}={1}", kv.Key, kv.Value);
            return 0;
        }
    }
}
