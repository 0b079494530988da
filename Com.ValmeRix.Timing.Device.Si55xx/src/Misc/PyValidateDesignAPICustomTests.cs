/*
 * Two custom design-validation tests, each rendering one table from a Python-planned design in FPB
 * output format: the design's variable state, or the DUT settings of its plan.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.DiffPlex;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// This class holds static methods defining custom tests
    /// when validating designs
    /// </summary>
    public static class PyValidateDesignAPICustomTests
    {
        public static string FPB_Variables(ISingleDeviceDesignWithPlan idesign)
        {
            // Casts to the Python design interface, so a design that does not implement it throws
            // InvalidCastException instead of returning text.
            return ((IPySingleDeviceDesignWithPlan)idesign).Export_Variable_State().To_String(A.SiTable.OutputFormat.FPB);
        }

        public static string FPB_DUT_Settings(ISingleDeviceDesignWithPlan idesign)
        {
            return ((IPySingleDeviceDesignWithPlan)idesign).Plan.Settings_As_Table().To_String(A.SiTable.OutputFormat.FPB);
        }
    }
}
