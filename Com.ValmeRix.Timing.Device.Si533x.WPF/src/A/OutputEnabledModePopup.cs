/*
 * Offers a popup of radio choices for which of an output driver's two clock pins are enabled, and
 * edits the output's Mode property. A clock name is looked up through the design's metadata. The
 * control hides itself when no input or output matches, and otherwise binds to that output. The
 * pin numbers in labels and captions come from the driver index, with each driver owning an
 * adjacent pair of numbers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A
{
    internal class OutputEnabledModePopup : EnumRadioPopupEditControl2<Si533xClockOutputEnabledMode>, IBindClock
    {
        public OutputEnabledModePopup()
        {
            Popup_Width = 300;
        }

        public ISingleDeviceDesign Design { get; private set; }
        /// <summary>
        /// Pin number for the A side, twice the driver index; Index_B is the next number up. For
        /// Driver_Index 1 these are 2 and 3, giving the captions CKA2 and CKB3.
        /// </summary>
        private int Index_A { get; set; }
        private int Index_B { get; set; }

        #region IBindClock implementation

        /// <summary>
        /// Visibility is set on every call, so rebinding to an unmatched clock name hides a control
        /// that was shown before. A non-null match must be an Si533xClockOutputConfig, or the cast
        /// throws.
        /// </summary>
        public void Bind(ISingleDeviceDesign design, string clock_name)
        {
            Design = design;
            var output = Design.Meta.Input_Or_Output(clock_name);
            this.SetVisible(output != null);
            if (output != null)
            {
                Bind((Si533xClockOutputConfig)output);
            }
        }

        #endregion

        /// <summary>
        /// The indices are assigned before the Mode property is bound, because every label and
        /// caption method below reads them.
        /// </summary>
        public virtual void Bind(Si533xClockOutputConfig output)
        {
            Index_A = 2 * output.Driver_Index;
            Index_B = 2 * output.Driver_Index + 1;
            Bind(output, "Mode");
        }

        /// <summary>
        /// Yields exactly the four modes that the label and caption methods handle; any other mode
        /// would make them throw NotSupportedException.
        /// </summary>
        protected override IEnumerable<Si533xClockOutputEnabledMode> Values()
        {
            yield return Si533xClockOutputEnabledMode.Enable_AB;
            yield return Si533xClockOutputEnabledMode.Enable_A;
            yield return Si533xClockOutputEnabledMode.Enable_B;
            yield return Si533xClockOutputEnabledMode.Unused;
        }

        /// <summary>
        /// Gives a short bracketed pin list for each mode; for Driver_Index 0, Enable_AB gives
        /// (CKA0,CKB1).
        /// </summary>
        protected override string Value_Label1(Si533xClockOutputEnabledMode mode)
        {
            switch (mode)
            {
                case Si533xClockOutputEnabledMode.Enable_AB: return "(CKA" + Index_A + ",CKB" + Index_B + ")";
                case Si533xClockOutputEnabledMode.Enable_A: return "(CKB" + Index_A + ")";
                case Si533xClockOutputEnabledMode.Enable_B: return "(CKB" + Index_B + ")";
                case Si533xClockOutputEnabledMode.Unused: return "(All Off)";
                default: throw new NotSupportedException();
            }
        }

        protected override string Value_Label2(Si533xClockOutputEnabledMode mode)
        {
            switch (mode)
            {
                case Si533xClockOutputEnabledMode.Enable_AB: return "Output clocks on both CKA and CKB.";
                case Si533xClockOutputEnabledMode.Enable_A: return "Output clocks on CKA" + Index_A + " only.";
                case Si533xClockOutputEnabledMode.Enable_B: return "Output clocks on CKB" + Index_B + " only.";
                case Si533xClockOutputEnabledMode.Unused: return "Turn off both CKA and CKB.";
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Caption for the selected mode: On, Off, or the single enabled pin, such as CKA2.
        /// </summary>
        protected override string Value_Caption(Si533xClockOutputEnabledMode mode)
        {
            switch (mode)
            {
                case Si533xClockOutputEnabledMode.Enable_AB: return "On";
                case Si533xClockOutputEnabledMode.Enable_A: return "CKA" + Index_A;
                case Si533xClockOutputEnabledMode.Enable_B: return "CKB" + Index_B;
                case Si533xClockOutputEnabledMode.Unused: return "Off";
                default: throw new NotSupportedException();
            }
        }
    }
}
