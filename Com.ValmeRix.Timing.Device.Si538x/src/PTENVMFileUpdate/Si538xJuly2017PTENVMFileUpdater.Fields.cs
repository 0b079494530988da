using System;

namespace Com.ValmeRix.Timing.Device.Si538x.PTENVMFileUpdate
{
    /// <summary>
    /// The register-field names the July 2017 update sets, and the pieces it joins into the
    /// per-output names (a prefix, the output index, a suffix). They are chip data the code does
    /// not hold, so each ships as a blank placeholder (Has_Setting then finds no output).
    /// </summary>
    public partial class Si538xJuly2017PTENVMFileUpdater
    {
        static readonly string NL = Environment.NewLine;

        static readonly string JULY_2017_FIELD_NVM_RESET_PRIV_READ = string.Empty;
        static readonly string JULY_2017_FIELD_NVM_RESET_PRIV_WRITE = string.Empty;
        static readonly string JULY_2017_FIELD_SYSINCAL_INTOSCEN = string.Empty;
        static readonly string JULY_2017_FIELD_PTFE_INTOSCEN = string.Empty;
        static readonly string JULY_2017_PREFIX_OUT = string.Empty;
        static readonly string JULY_2017_SUFFIX_N = string.Empty;
        static readonly string JULY_2017_SUFFIX_D = string.Empty;
        static readonly string JULY_2017_PREFIX_IBUF = string.Empty;
        static readonly string JULY_2017_SUFFIX_EN = string.Empty;
    }
}
