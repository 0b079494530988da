using Newtonsoft.Json;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Linq;
using Newtonsoft.Json;
using Com.ValmeRix.Timing.Misc;
using static System.FormattableString;
using static Com.ValmeRix.Timing.InvariantText;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// These strings are only headings for debug exports; the I() calls format them with the
    /// invariant culture.
    /// </summary>
    public static class PyDebugExplain
    {
#pragma warning disable
        public static string Pyin_Part = I($"The original data that comes straight from the database tables. Grading and PLL mode are not exposed.");
        public static string Pyin_User = I($"The original variables sent to the Py backend from the user, in the form they appear in the front-end project file");
        public static string Pyin_ZalvoLix = I($"The original settings sent to the Py backend, in the form they appear in the front-end project design file");
        public static string Pyout_Settings = I($"The output setting names, values from the database lookup tables (typically .csv files). Additional user information can be found in the front-end device dump.");
        public static string Pyout_Variables = I($"The output names, coded and supporting values needed to drive the programming user interface. Includes many additional column in output tables (typically from .csv file lookups). Information can also be found in the front-end device dump");
#pragma warning restore
    }

    /// <summary>
    /// The DFL value on each member is used as a default name and the IFL text as its description;
    /// keep the two attributes in step with the summary comment.
    /// </summary>
    public enum PyRAMFileType
    {
        /// <summary>
        /// Creates filess that can be used in the simulation environment: mcu_pram.data and environment_configuration.sv. The base firmware is by default prod_fw_sim.hex.
        /// </summary>
        [IFL(@"Creates filess that can be used in the simulation environment: mcu_pram.data and environment_configuration.sv. The base firmware is by default prod_fw_sim.hex.")]
        [DFL("sim_prod_fw_latest")]
        Sim_Firmware,
        /// <summary>
        /// Creates an image that can be used on a real part and is intended for use by PTE: mcu_pram.data. Does not include the valmerix NVM settings. The base firmware is a custom image.
        /// </summary>
        [IFL(@"Creates an image that can be used on a real part and is intended for use by PTE: mcu_pram.data. Does not include the valmerix NVM settings. The base firmware is a custom image.")]
        [DFL("pte")]
        PTE,
    }

    /// <summary>
    /// There are different file categories of programming files: essentially the boot are those which are performed
    /// on a true power cycle with a slave PC, and burn, which is performed on a custom chip on a production PC.<br />
    /// There are other formats, such as RAM block lists, used to fire into RAM in field situations for users
    /// who do not want a chip reset, but those are accessed via a different method.
    /// </summary>    
    public enum PyProgrammingFileCategory
    {
        /// <summary>
        /// Burn is zero and therefore the default category.
        /// </summary>
        Burn,
        Boot
    }

    /// <summary>
    /// There are four classes of variables: input, model (unused typicaly), output, and advanced,
    /// where most normal users would only see input variables.
    /// </summary>        
    [Serializable]
    public enum PyVariableClass
    {
        Input,
        Model,
        Output,
        Advanced,
    }

    [Serializable]
    public enum PyVariableType
    {
        Int,
        Bool,
        String,
        Float,
        Fraction,
    }

    /// <summary>
    /// A DUTSetting override targets a device setting, while PyVariable targets an engine variable,
    /// so the two names come from different namespaces.
    /// </summary>
    [Serializable]
    public enum PyOverrideCategory
    {
        DUTSetting,
        PyVariable,
    }

    /// <summary>
    /// Serializable, and User is zero, so an unset bank defaults to User.
    /// </summary>
    [Serializable]
    public enum PyBank
    {
        User,
        ZalvoLix,
        // Members that callers name, with values of their own.
        A,
        B,
        NONE,
        NVM,

    }
}
