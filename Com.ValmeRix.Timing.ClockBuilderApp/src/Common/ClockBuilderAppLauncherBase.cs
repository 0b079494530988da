using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Single-instance launcher base. The first process publishes its launcher under a per-user name;
    /// a later process gets a proxy to it, so its Run (and the Launch event) is carried out in the
    /// first process, which opens the windows for the forwarded arguments.
    /// </summary>
    [Serializable]
    public abstract class ClockBuilderAppLauncher<T> : MarshalByRefObject where T : ClockBuilderAppLauncher<T>, new()
    {
        const string Object_Name = "Launcher";
        static Mutex _instance_mutex;

        /// <summary>
        /// The launcher of the first running instance: a new local one when this is the first process
        /// (is_first is true), else a proxy to the running one.
        /// </summary>
        public static T Get(string app_name, out bool is_first)
        {
            string name = app_name.Replace(" ", "") + "_" + Environment.UserName;
            _instance_mutex = new Mutex(true, name, out is_first);
            if (is_first)
            {
                ChannelServices.RegisterChannel(new IpcServerChannel(name), false);
                var launcher = new T();
                RemotingServices.Marshal(launcher, Object_Name, typeof(T));
                return launcher;
            }

            ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            return (T)Activator.GetObject(typeof(T), "ipc://" + name + "/" + Object_Name);
        }

        /// <summary>
        /// The published launcher lives as long as the process.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
