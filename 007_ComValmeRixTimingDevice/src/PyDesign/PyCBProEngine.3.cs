using A;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Misc;
using System.IO.Compression;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// The numeric values can be stored, so add new sources at the end.
    /// </summary>
    public enum PyFreqPlannerCodeSource
    {
        Installation,
        SourceOriginal,
        SourceObfuscated,
        SourceOriginalCopy,
        Custom,
    }

    public interface IPyCBProEngine
        : A.TNK
    {
        PyFreqPlannerCodeSource Source_Type { get; }
        /// <summary>
        /// The bank selects which variable set, User or ZalvoLix, the plan is computed for.
        /// </summary>
        PyCalcPlanResult Calc_Plan(PyVariableMap varmap, IO.IDUTRegisterMap regmap, PyBank bank);
        /// <summary>
        /// Clears only the plan of the given bank.
        /// </summary>
        void Clear_Plan(PyBank bank);
        PyVariableMap Get_Input_Vars();
    }
}
