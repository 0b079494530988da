/*
 * Combo bound to an output format's Mode, offering the LVCMOS, LVPECL, LVDS and CML driver modes.
 * Item captions come from one of two mapping methods, picked by the PrimaryDevice flag. The
 * non-primary mapping also covers Disabled and Normal and falls back to the enum name, while the
 * primary mapping accepts only the four driver modes.
 */
using System;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;

namespace Si5332_PSU_GUI.WPF {
    class OutputModeCombo : ComboEditControl<OutputModeID> {
        private int Orig_Height;
        private int Format_Height;
        private bool PrimaryDevice;

        public OutputModeCombo() {
        }

        /// <summary>
        /// Binds the combo to the output format's mode, offering the driver modes.
        /// </summary>
        public void Init(Si5332ClockOutputConfig outConfig) {
            Bind(outConfig.Format, ClockOutputFormat.Mode_Key, new[] { OutputModeID.LVCMOS, OutputModeID.LVPECL, OutputModeID.LVDS, OutputModeID.CML });
        }

        /// <summary>
        /// Caption_Fixed calls this for each item. When PrimaryDevice is set, any mode outside the
        /// four driver modes throws.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, OutputModeID item) {
            if (PrimaryDevice) {
                return Get_Output_Mode_String_Master(item);
            } else {
                return Get_Output_Mode_String(item);
            }
        }

        private string Get_Output_Mode_String(OutputModeID type) {
            switch (type) {
                case OutputModeID.LVCMOS:
                    return "LVCMOS";
                case OutputModeID.LVPECL:
                    return "LVPECL";
                case OutputModeID.LVDS:
                    return "LVDS";
                case OutputModeID.CML:
                    return "CML";
                // Disabled and Normal get UI strings; any other value outside the listed cases
                // shows its enum name, for example a value named HCSL would appear as "HCSL".
                case OutputModeID.Disabled:
                    return UI_SPECIFIC.OUTPUT_MODE_DISABLED;
                case OutputModeID.Normal:
                    return UI_SPECIFIC.OUTPUT_MODE_NORMAL;
                default:
                    return type.ToString();
            }
        }

        private string Get_Output_Mode_String_Master(OutputModeID type) {
            switch (type) {
                case OutputModeID.LVCMOS:
                    return "LVCMOS";
                case OutputModeID.LVPECL:
                    return "LVPECL";
                case OutputModeID.LVDS:
                    return "LVDS";
                case OutputModeID.CML:
                    return "CML";
                // Any mode other than the four driver modes throws InvalidOperationException here,
                // which then propagates out of the caption request.
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
