using System.Diagnostics.CodeAnalysis;

#pragma warning disable SA1402 // File contains multiple types

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    public static class Compiler
    {
        public static bool Is_NeverEx_Mode =>
            #if NEVER_EX_MODE
                true;
            #else
                false;
            #endif
    }
}
