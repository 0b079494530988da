using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    /// <summary>
    /// The yes/no question that the configuration asks before it overwrites a value. The library has
    /// no window of its own: a user interface sets Prompt_Yes_No_Handler to its dialog; without one
    /// the answer is no, and the value stays.
    /// </summary>
    public static class UIUtils
    {
        public static Func<string, bool> Prompt_Yes_No_Handler;

        public static bool Prompt_Yes_No(string msg)
        {
            return Prompt_Yes_No_Handler != null && Prompt_Yes_No_Handler(msg);
        }
    }
}
