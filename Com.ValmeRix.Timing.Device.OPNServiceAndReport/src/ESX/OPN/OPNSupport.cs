using System;
using System.Reflection;
using System.Threading.Tasks;

namespace ESX.OPN
{
    public static class TaskUtil
    {
        /// <summary>
        /// Runs the work on a worker thread; its exception reaches the awaiting caller.
        /// </summary>
        public static Task Run(Action work)
        {
            return Task.Run(work);
        }
    }
}

namespace ESX.OPN.Mgt
{
    public class UpdateUtilities
    {
        /// <summary>
        /// The version of the running program, as the OPN requests report it.
        /// </summary>
        public Version LocalVersion
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version; }
        }
    }
}
