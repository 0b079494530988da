/*
 * Lists the two I2C bus speeds as labelled choices in an enum combo box, adding each value with
 * its display text and then calling Finished_Adding.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    public class I2CSpeedEnumComboEdit : Com.ValmeRix.Timing.WPF.Controls.EnumComboEditControl< I2CSpeed >
    {
        public I2CSpeedEnumComboEdit() : base()
        {
            this.Add(I2CSpeed.Speed100k, "Normal - 100khz");
            this.Add(I2CSpeed.Speed400k,   "Fast - 400khz");

            this.Finished_Adding();
        }
    }
}
