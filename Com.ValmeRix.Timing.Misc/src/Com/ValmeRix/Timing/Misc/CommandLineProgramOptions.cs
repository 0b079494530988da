using System;
using A;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Base class for command line options: holds the processed and original arguments, the standard help and
    /// version switches, and the option descriptions.
    /// </summary>
    [Serializable]
    [VM]
    public abstract class CommandLineProgramOptions
    {
        [CP("""
            Print detailed usage to the console and exit.
            """)]
        [QP]
        public bool help;

        [QP]
        [CP("""
            Print this program's version number and exit.
            """)]
        public bool version;

        public string[] Args;

        public string[] Original_Args;
        /// <summary>
        /// Initialised here, so Descriptions is never null after construction.
        /// </summary>
        public FO<string,string> Descriptions = new FO<string, string>();
    }
}
