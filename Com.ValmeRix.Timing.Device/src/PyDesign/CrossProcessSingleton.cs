using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.PyDesign {
    /// <summary>
    /// Shared state of the planner servers: the lock under which engines are created, and whether
    /// the process is shutting down (then the servers are not asked to shut down themselves).
    /// </summary>
    public static class CrossProcessSingleton {
        public static readonly object Sync_Root = new object();

        public static bool Is_Shutting_Down { get; private set; }

        static CrossProcessSingleton() {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Is_Shutting_Down = true;
        }
    }

    /// <summary>
    /// One planner server per code folder, shared by every engine of the family: the first engine
    /// that asks for a folder creates the server (TChild), which then loads the planner
    /// (Bootstrapped); later engines get the same server. The server runs in this process and is
    /// reached through CrossProcessSingletonInstance; DRun runs one planner call, logging it and
    /// naming it in any failure.
    /// </summary>
    public abstract class CrossProcessSingleton<TChild> : MarshalByRefObject, IDisposable where TChild : MarshalByRefObject, new() {
        static readonly Dictionary<string, TChild> servers = new Dictionary<string, TChild>(StringComparer.OrdinalIgnoreCase);

        protected CrossProcessSingleton() { }

        protected TChild CrossProcessSingletonInstance { get; private set; }

        /// <summary>
        /// The code folder this server loaded the planner from.
        /// </summary>
        public string Code_Dir { get; private set; }

        protected void Initialize(string code_dir, Action server_created_callback) {
            lock (CrossProcessSingleton.Sync_Root) {
                TChild server;
                if (!servers.TryGetValue(code_dir ?? "", out server)) {
                    server = new TChild();
                    var s = server as CrossProcessSingleton<TChild>;
                    if (s != null) {
                        s.Code_Dir = code_dir;
                        s.Bootstrapped();
                    }
                    servers[code_dir ?? ""] = server;
                    if (server_created_callback != null) server_created_callback();
                }
                CrossProcessSingletonInstance = server;
            }
        }

        /// <summary>
        /// Runs once in a new server: the place to load the planner.
        /// </summary>
        protected virtual void Bootstrapped() { }

        protected readonly ServerLog Logger = new ServerLog();

        public sealed class ServerLog {
            public void Info(string message) { Log.Info("{0}", message); }
        }

        protected void DRun(string call, Action action) {
            DRun(call, () => { action(); return null; });
        }

        protected dynamic DRun(string call, Func<dynamic> func) {
            try {
                return func();
            }
            catch (Exception ex) {
                throw new InvalidOperationException("Planner call " + call + " failed: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs one planner call on the server: py_code names it in the log and in any failure.
        /// </summary>
        protected void Invoke_Py_Func(string py_code, Action func) {
            Log.Debug("{0}", py_code);
            DRun(py_code, func);
        }

        protected T Invoke_Py_Func<T>(string py_code, Func<T> func) {
            Log.Debug("{0}", py_code);
            return (T)DRun(py_code, () => (dynamic)func());
        }

        /// <summary>
        /// The server lives as long as the process.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

        public virtual void Dispose() { }
    }
}
