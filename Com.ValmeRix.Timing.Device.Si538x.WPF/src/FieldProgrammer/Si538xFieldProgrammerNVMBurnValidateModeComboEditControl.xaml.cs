/*
 * Fills a combo box for the NVMValidateMode enum with its three values and their labels, one Add
 * call per value. Normal is shown as "Default", and Complete carries a note comparing it to
 * RefDesigner.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Controls;

using Com.ValmeRix.Timing.Device.Si538x.IO;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer
{
    public class Si538xFieldProgrammerNVMBurnValidateModeComboEditControl
        : EnumComboEditControl<Si538xFieldProgrammerDebugOptions.NVMValidateMode>
    {

        public Si538xFieldProgrammerNVMBurnValidateModeComboEditControl()
        {
            Add(Si538xFieldProgrammerDebugOptions.NVMValidateMode.Normal, "Default" );
            Add(Si538xFieldProgrammerDebugOptions.NVMValidateMode.Skip, "Skip" );
            Add(Si538xFieldProgrammerDebugOptions.NVMValidateMode.Complete, "Complete (like RefDesigner)" );
        }

    }
}
