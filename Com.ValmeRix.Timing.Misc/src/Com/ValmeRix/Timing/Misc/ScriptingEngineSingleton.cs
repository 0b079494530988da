/*
 * Configures and starts the embedded Python runtime from Python.Runtime at most once per process,
 * and imports modules into it. Initialize builds the module search path from PythonHome, its DLLs,
 * lib and site-packages folders and then ScriptingPaths, so both must be set before the first
 * call; after that, calls do nothing.
 */
namespace Com.ValmeRix.Timing.Misc
{
    using System;
    using System.Collections.Generic;
    using Microsoft.CSharp;
    using Python.Runtime;

    using SYS = System.Environment;

    public static class ScriptingEngineSingleton
    {
        /// <summary>
        /// Read only by Initialize, so changing it after the engine has started has no effect.
        /// </summary>
        public static string PythonHome = Jet.Repo_Top_Dir + "tools\\WPy64\\python-3.7.4.amd64";

        /// <summary>
        /// Appended after the four standard folders, in list order.
        /// </summary>
        public static readonly List<string> ScriptingPaths = new List<string>();

        /// <summary>
        /// Imports a Python module by name.
        /// </summary>
        public static object Import(string name)
        {
            dynamic pythonClient = Py.Import(name);
            // A null import result becomes an exception naming the module.
            if (pythonClient == null)
            {
                throw new Exception("can't initialize '" + name + "'");
            }

            return pythonClient;
        }

        public static void Initialize()
        {
            if (PythonEngine.IsInitialized == false)
            {
                var sw = new HiResStopWatch(true);

                var searchpathList = new List<string> { PythonHome, PythonHome + "\\DLLs", PythonHome + "\\lib", PythonHome + "\\Lib\\site-packages" };
                searchpathList.AddRange(ScriptingPaths);
                string pythonPath = searchpathList.JoinStrings(@";");
                // Set for this process only, and before PythonEngine.Initialize, so the starting
                // runtime and any child processes see the same home and search path.
                Environment.SetEnvironmentVariable("DYLD_LIBRARY_PATH", PythonHome, EnvironmentVariableTarget.Process);
                Environment.SetEnvironmentVariable("PYTHONHOME", PythonHome, EnvironmentVariableTarget.Process);
                Environment.SetEnvironmentVariable("PYTHONPATH", pythonPath, EnvironmentVariableTarget.Process);

                PythonEngine.PythonHome = PythonHome;
                PythonEngine.PythonPath = pythonPath;

                TXT.Info($"DYLD_LIBRARY_PATH = {PythonHome}");
                TXT.Info($"PYTHONHOME = {PythonHome}");
                TXT.Info($"PYTHONPATH = {pythonPath}");
                PythonEngine.Initialize();
                // Logs the time measured from before the search path was built until the engine
                // finished starting.
                TXT.Info($"Scripting Engine Initialized in {sw.ElapsedMilliseconds}ms");
            }
        }
    }
}
