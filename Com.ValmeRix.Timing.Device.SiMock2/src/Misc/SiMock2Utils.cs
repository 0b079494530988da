/*
 * Static SiMock2 helpers for recognizing USB devices and for working out output frequency ranges.
 */
using System;

using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan;
using Com.ValmeRix.Timing.USBXp;
using A;
using Com.ValmeRix.Timing.Device.SiMock2.Data;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    public static class SiMock2Utils
    {
        /// <summary>
        /// Returns false for every device, so no USB device is recognized as an EVB here.
        /// </summary>
        public static Boolean Is_EVB(USBXpressDevice usb_device)
        {
            return false;
        }

        public static FrequencyRangeList Calc_Output_Freq_Ranges(SiMock2Design design)
        {
            // The solver is built from the design and then queried with that same design.
            var solver = SiMock2FreqPlanSolver.Create_Solver(design);
            return solver.Calc_Output_Freq_Ranges(design);
        }
    }
}
