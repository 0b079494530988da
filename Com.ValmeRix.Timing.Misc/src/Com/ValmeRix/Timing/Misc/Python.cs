/*
 * Runs an embedded Python interpreter from a bundled installation under the repository's tools
 * folder and imports modules from it. Init builds the search path from that home folder, its zip
 * archive, its DLLs and Lib folders, and then AdditionalSitePackages. Entries must therefore be in
 * that list before the first Init, since later calls do nothing once the engine is running. Import
 * relies on the engine that Init starts and turns a null module into an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Python.Runtime;

namespace Com.ValmeRix.Timing.Misc
{
    public static class Python
    {
        /// <summary>
        /// Path pieces are appended to this value directly, so it must end with a backslash.
        /// </summary>
        public static string PythonHome = Package.Repo_Top_Dir + @"tools\Python\";
        public static readonly List<string> AdditionalSitePackages = new List<string>();

        public static dynamic Import(string name)
        {
            dynamic module = Py.Import(name);
            if (module == null)
                throw new Exception("Failed to import python module: " + name);
            return module;
        }

        /// <summary>
        /// Initializes the embedded Python engine once, using the bundled
        /// Python home and the additional site packages as search paths.
        /// </summary>
        public static void Init()
        {
            if (!PythonEngine.IsInitialized)
            {
                Stopwatch timer = new Stopwatch(true);
                List<string> paths = new List<string>() { PythonHome, PythonHome + @"python36.zip", PythonHome + @"DLLs", PythonHome + @"Lib" };
                // Extra site packages are searched after the bundled folders, in the order they
                // were added.
                paths.AddRange(AdditionalSitePackages);

                string dllpath = PythonHome;
                string pythonhome = PythonHome;
                string pythonpath = String.Join(";", paths);

                Environment.SetEnvironmentVariable("PYTHONPATH", dllpath, EnvironmentVariableTarget.Process);
                Environment.SetEnvironmentVariable("PYTHONHOME", pythonhome, EnvironmentVariableTarget.Process);
                Environment.SetEnvironmentVariable("PYTHONPATH", pythonpath, EnvironmentVariableTarget.Process);

                PythonEngine.PythonHome = pythonhome;
                PythonEngine.PythonPath = pythonpath;


                ULPLog.Debug("PYTHONPATH: {0}", dllpath);
                ULPLog.Debug("PYTHONHOME: {0}", pythonhome);
                ULPLog.Debug("PYTHONPATH: {0}", pythonpath);

                PythonEngine.Initialize();


                // Logs the milliseconds spent from before the path setup through Initialize.
                ULPLog.Debug("Python Startup Time: {0}", timer.ElapsedMilliseconds);
            }
        }
    }
}
