/*
 * Declares a frequency plan that also passes design checks and exposes its Py calculation result,
 * single named values and the settings as a table.
 */
using Com.ValmeRix.Timing.Device.PyDesign;
using System;
using System.Numerics;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Free.Misc;
using static System.FormattableString;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public interface IPyFreqPlan
        : IFreqPlan, IDesignCheck
    {
        PyCalcPlanResult Py { get; }
        /// <summary>
        /// The result is typed as object, so callers must cast it to the type they expect for that
        /// variable or setting.
        /// </summary>
        object Value(string var_or_setting_name);
        SiTable Settings_As_Table();
    }
}
