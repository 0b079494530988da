/*
 * Fills an enum combo box with regulator voltage choices taken from an evaluation board's voltage
 * table, and maps the current selection back to its table entry. Set_EVB must be called before
 * Populate or Selection_Info, since both read the stored board. Set_EVB also stores whether the
 * None voltage may be listed, then populates. At design time the Loaded handler adds one sample
 * entry instead.
 */
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Collections.Generic;
using static Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB;

namespace A
{
    internal class Voltage_Combobox : Com.ValmeRix.Timing.WPF.Controls.EnumComboEditControl<Si5332CEVB.RegulatorVoltageID?>
    {
        private Si5332CEVB _evb;

        /// <summary>
        /// When false, Populate skips the table entry whose ID is None, but the null item from
        /// Add_None is still added.
        /// </summary>
        private bool _show_None;

        public Voltage_Combobox()
        {
            Loaded += Handle_Loaded;
        }

        /// <summary>
        /// Null when no selection has a value; otherwise the selected ID is looked up in the
        /// board's voltage table, so an ID missing from that table throws KeyNotFoundException.
        /// </summary>
        public Si5332CEVB.RegulatorVoltageInfo Selection_Info
        {
            get
            {
                if (!base.Selection.HasValue)
                {
                    return null;
                }
                return _evb.Tables.Regulator_Voltages[base.Selection.Value];
            }
        }

        public void Set_EVB(Si5332CEVB evb, bool show_None)
        {
            _evb = evb;
            _show_None = show_None;
            Populate();
        }

        public void Clear_List()
        {
            base.Clear_Items();
        }

        private void Handle_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (UIUtils.Is_Design_Time(this))
            {
                Add(RegulatorVoltageID.V3_3, SIA.ZZ(4362));
                base.Selection = RegulatorVoltageID.V3_3;
            }
        }

        public void Populate()
        {
            base.Add_None(null, SIA.ZZ(4373));
            // Disposed in the finally block, as a foreach loop would do.
            Dictionary<RegulatorVoltageID, Si5332CEVB.RegulatorVoltageInfo>.ValueCollection.Enumerator enumerator = _evb.Tables.Regulator_Voltages.Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Si5332CEVB.RegulatorVoltageInfo current = enumerator.Current;
                    if ((current.ID == RegulatorVoltageID.None) && !_show_None)
                    {
                        continue;
                    }
                    Add(current.ID, current.Description);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            base.Finished_Adding();
        }
    }
}
