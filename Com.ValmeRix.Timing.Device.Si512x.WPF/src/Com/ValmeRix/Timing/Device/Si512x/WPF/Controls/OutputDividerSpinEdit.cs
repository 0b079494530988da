/*
 * Spin editor for output divider values that accepts only integers, and for Si5178_I parts only
 * dividers that Si512xUtils.Get_Closest_Ideal_Divider maps back to themselves. The design comes
 * from Bind_OutputFrequencyDpEdits or the Design property; until it is set, only the integer rule
 * applies.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si512x.Data;
    using Com.ValmeRix.Timing.Device.Si512x.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using DevExpress.Xpf.Editors;

    public class OutputDividerSpinEdit : SpinEditControl
    {
        private Si512xDesign _design;

        public OutputDividerSpinEdit()
        {
        }

        public Si512xDesign Design
        {
            get { return _design; }
            set { _design = value; }
        }

        public void Bind_OutputFrequencyDpEdits(Si512xDesign design, Si512xIOPin pin)
        {
            // Only the design is kept; the part check in Custom_Validate reads it.
            this.Design = design;
        }

        protected override void Custom_Validate(double last_validation_input, ValidationEventArgs e)
        {
            base.Custom_Validate(last_validation_input, e);

            // x % 1 gives the fractional part of a double: 100 % 1 is 0 and passes, while 100.5 %
            // 1 is 0.5 and is rejected before the part check.
            if (last_validation_input%1 != 0)
            {
                e.IsValid = false;
                e.ErrorContent = "Must be an integer.";
                return;
            }

            if (this.Design != null && this.Design.Part_ID == PartID.Si5178_I)
            {
                // The divider is valid only when the closest ideal divider has exactly this total;
                // any other total means no ideal divider matches the input.
                if (Si512xUtils.Get_Closest_Ideal_Divider((int) last_validation_input).Total_Divider !=
                    (int) last_validation_input)
                {
                    e.IsValid = false;
                    e.ErrorContent = "4-6 MHz outputs are only available with certain output divider values. Enter ratios of 64, 70, 80, 84, 96, 100, 112, 120, 128, 140, 144, 160, 168, 192, 200, 224, 240, 256, 280, 288, 320, 336, 384, 400, 448, 480, 512, 560, 576, 640, 672, 768, 800, 896, 960, 1024, 1120, 1152, 1280, 1344, 1536, 1600, 1792, 1920, 2048, 2176, 2240, 2304, 2560, 3072, 3200, 3584, 3840, 4096, 4352, 4480, 5120, 6144, 6400, 7168, 7680, 8192, 8960, 30720, 55040, 65536, 3969, 2115, 1440, 536, 480, 500 and 375 to achieve this range.";
                }
            }
        }
    }
}
