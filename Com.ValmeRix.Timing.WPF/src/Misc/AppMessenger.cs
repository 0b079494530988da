using System;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Messages of type T between running copies of the program, through a shared file.
    /// </summary>
    public class AppMessenger<T> where T : EventArgs
    {
        public readonly String File_Path;

        public AppMessenger(String file_path)
        {
            File_Path = file_path;
        }
    }
}
