/*
 * Combo box editor for three DUTSettingOverrideTarget values, each paired with its display text;
 * Require_CBPro_Starting_Design is shown as a load design filename.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class DUTSettingOverrideTargetComboEdit : EnumComboEditControl<DUTSettingOverrideTarget>
    {
        #region Construction Methods

        public DUTSettingOverrideTargetComboEdit()
            : base()
        {
            this.Add(DUTSettingOverrideTarget.Device_Part_Select, "Device Part Select");
            this.Add(DUTSettingOverrideTarget.Output_Overrides, "Output Overrides");
            this.Add(DUTSettingOverrideTarget.Require_CBPro_Starting_Design, "CBPro Load Design Filename");
        }

        #endregion
    }
}
