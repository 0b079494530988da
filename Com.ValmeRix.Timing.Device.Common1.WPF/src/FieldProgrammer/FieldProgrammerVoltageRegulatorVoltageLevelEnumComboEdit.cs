/*
 * Combo box for picking a field programmer regulator voltage. Its three choices are filled in the
 * constructor with fixed display captions, so it needs no binding before use.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    /// <summary>
    /// Summary description for FieldProgrammerVoltageRegulatorVoltageLevelEnumComboEdit.
    /// </summary>
    public class FieldProgrammerVoltageRegulatorVoltageLevelEnumComboEdit : EnumComboEditControl<FieldProgrammerRegulatorVoltageID>
    {
        #region Constructor



        public FieldProgrammerVoltageRegulatorVoltageLevelEnumComboEdit()
            : base()
        {
            Add(FieldProgrammerRegulatorVoltageID.V1P80, "1.8V");
            Add(FieldProgrammerRegulatorVoltageID.V3P30, "3.3V");
            // The caption, not the enum name, is what the user sees, so UP3 appears as "5.0V".
            Add(FieldProgrammerRegulatorVoltageID.UP3, "5.0V");
            Finished_Adding();
        }
        #endregion

    }
}
