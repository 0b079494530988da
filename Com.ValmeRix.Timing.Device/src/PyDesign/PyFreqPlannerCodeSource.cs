/*
 * Names the kinds of source the planner engine's code can come from, and lets an engine report its
 * own source kind and its input variables.
 */
using A;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Misc;
using System.IO.Compression;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public enum PyFreqPlannerCodeSource
    {
        Installation,
        SourceOriginal,
        SourceObfuscated,
        SourceOriginalCopy,
        Custom,
        CustomCBProCopy,
        // Members that callers name, with values of their own.
        Crystal,
        Development,
        EmberZnet,
        Local,
        Released,
        USB

    }

    public partial interface IPyCBProEngine
        : A.IPlannerSourceDir
    {
        PyFreqPlannerCodeSource Source_Type { get; }
        /// <summary>
        /// Returns a PyVariableMap, the same map type that single-device designs expose as
        /// Py_Var_Map.
        /// </summary>
        PyVariableMap Get_Input_Vars();
    }
}
