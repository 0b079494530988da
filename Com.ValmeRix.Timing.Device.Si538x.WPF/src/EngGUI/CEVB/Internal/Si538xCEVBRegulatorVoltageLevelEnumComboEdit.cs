using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal
{
    /// <summary>
    /// An EnumComboEditControl for all the Si538xCEVB.RegulatorVoltageID values.
    /// </summary>
    public class Si538xCEVBRegulatorVoltageLevelEnumComboEdit : EnumComboEditControl<Si538xCEVB.RegulatorVoltageID?>
    {
        /// <summary>
        /// Null until Bind is called; Selection_Info dereferences it whenever Selection is
        /// non-null.
        /// </summary>
        private Si538xCEVB EVB;

        public Si538xCEVBRegulatorVoltageLevelEnumComboEdit() : base()
        {
            Loaded += Handle_Loaded;
        }

        /// <summary>
        /// The selected level, null for none (the regulator controls read and set it as the item).
        /// </summary>
        public new Si538xCEVB.RegulatorVoltageID? Selection
        {
            get { return base.Selection.Has_Selection ? base.Selection.Item : null; }
            set { base.Selection = value; }
        }

        /// <summary>
        /// Info about the currently selected Selection.
        /// </summary>
        public Si538xCEVB.RegulatorVoltageInfo Selection_Info => Selection == null ? null : EVB.Tables.Regulator_Voltages[Selection.Value];

        /// <summary>
        /// Initialize to say what EVB to work with.
        /// </summary>
        public void Bind(Si538xCEVB eevb)
        {
            EVB = eevb;
            // A null entry labelled "None" comes first, so no regulator level is a valid choice.
            Add_None(null, "None");

            foreach (Si538xCEVB.RegulatorVoltageInfo rvi in EVB.Tables.Regulator_Voltages.Values)
                Add(rvi.ID, rvi.Description);

            // Call only after every entry has been added.
            Finished_Adding();
        }

        private void Handle_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer no EVB is bound, so one sample entry is added and selected to give
            // the control something to show.
            if (UIUtils.Is_Design_Time(this))
            {
                Add(Si538xCEVB.RegulatorVoltageID.V3P30, "3.3 V");
                Selection = Si538xCEVB.RegulatorVoltageID.V3P30;
            }
        }
    }
}
