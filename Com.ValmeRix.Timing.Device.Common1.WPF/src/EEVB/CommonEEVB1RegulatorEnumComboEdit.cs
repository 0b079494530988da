using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    /// <summary>
    /// Offers a drop-down of a board's regulators, headed by a "none" entry. Bind caches the board
    /// and fills the list from the board's regulator table. Selection_Info later uses that cached
    /// board to map the chosen ID back to its table entry, so Bind must run before Selection_Info
    /// is read while an item with a value is selected. The new Selection hides the base one and
    /// reports the none entry as null. When the control loads at design time, a single sample entry
    /// is added.
    /// </summary>
    public class CommonEEVB1RegulatorEnumComboEdit : EnumComboEditControl<CommonEEVB1.RegulatorID?> {
        // Cache the EEVB
        private ICommonEEVB1 __COMMON_EEVB1;

        public CommonEEVB1RegulatorEnumComboEdit() : base() {
            this.Loaded += Handle_Loaded;
        }

        #region ---------- properties ----------
        public CommonEEVB1.RegulatorInfo Selection_Info {
            get {
                // If nothing with a value is selected, the result is null and the cached board is
                // never touched.
                if(!base.Selection.Item.HasValue) {
                    return null;
                }
                return  __COMMON_EEVB1.Tables.Regulators[base.Selection.Item.Value];
            }
        }

        /// <summary>Null when nothing or the "none" entry is selected.</summary>
        public new CommonEEVB1.RegulatorID? Selection {
            // Is_None is checked first, so the none entry reads as null whatever item it carries.
            get => base.Selection.Is_None ? null : base.Selection.Item;
            set => Select(value);
        }
        #endregion ---------- properties ----------

        #region ---------- private/public methods ----------
        public void Bind(ICommonEEVB1 eevb) {
            __COMMON_EEVB1 = eevb;

            // The none entry goes first, followed by one entry per regulator labelled with its
            // enum name; for example, VDD_1 appears as "VDD_1". Finished_Adding then closes the
            // list.
            Add_None(EquationValue: null);
            foreach(CommonEEVB1.RegulatorInfo info in eevb.Tables.Regulators.Values) {
                this.Add(info.ID, info.ID.ToString());
            }
            Finished_Adding();
        } // Bind()

		private void Handle_Loaded(object sender, RoutedEventArgs e) {
            // This runs only in the designer and adds one sample entry labelled "VDD1", unlike the
            // runtime label "VDD_1".
            if (UIUtils.Is_Design_Time(this)) {
                this.Add(CommonEEVB1.RegulatorID.VDD_1, "VDD1");
            }
        }
        #endregion ---------- private/public methods ----------
    } // class
}
