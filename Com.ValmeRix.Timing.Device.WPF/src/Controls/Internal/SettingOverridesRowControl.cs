/*
 * One editable row in a list of setting overrides, with an engineering-name combo, a customer-name
 * combo, a value editor and a target combo. Bind must run first, because every other member
 * reaches the register map and part through the parent it stores. The two name combos keep each
 * other in step through their validation handlers, and a nesting counter stops the programmatic
 * text changes from re-entering those handlers. Validity comes from two name-error flags plus
 * whether the value fits the setting's bit width. It is reported through IsValidChanged only when
 * it flips, and clicking the delete image asks the parent to remove the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Dbg = Com.ValmeRix.Timing.Misc.Dbg;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for SettingOverridesRowControl.xaml
    /// </summary>
    public partial class SettingOverridesRowControl : UserControl
    {
        public event EventHandler OverrideDeleteRequested;
        public event EventHandler IsValidChanged; // fires when validity changes (fields bound to a controller will not receive property changed events)

        private SettingOverridesControl parent;
        /// <summary>
        /// A counter rather than a bool, so nested suppression (Bind calling
        /// Setup_Dependent_Fields, or a handler calling a sync helper) unwinds correctly; both
        /// validate handlers return at once while it is above zero.
        /// </summary>
        private int _supress_events;
        /// <summary>
        /// Each flag is set only by its own combo's validate handler and cleared at the start of
        /// that handler.
        /// </summary>
        private bool Validation_Error_Customer_Name;
        private bool Validation_Error_Eng_Name;
        /// <summary>
        /// Last validity reported, compared in Fire_IsValidChanged_As_Needed so the event fires on
        /// transitions only.
        /// </summary>
        private bool is_valid_last;

        public DUTSettingOverride Override
        {
            get; private set;
        }
        /// <summary>
        /// False on any name error, on a blank or unresolved name, or when Value exceeds the
        /// maximum for the setting's bit width.
        /// </summary>
        public bool Is_Valid
        {
            get
            {
                if (Validation_Error_Customer_Name || Validation_Error_Eng_Name)
                {
                    return false;
                }
                IRegmapSetting setting = Find_This_Setting();
                if (setting == null) return false;
                return Override.Value <= setting.Num_Bits.Max_Legal_Value();
            }
        }
        private PartID Part_ID
        {
            get { return parent.Design.Part_ID; }
        }
        private IDUTRegisterMap Reg_Map
        {
            get { return parent.Design.Reg_Map; }
        }

        public SettingOverridesRowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the parent reference first, because Part_ID and Reg_Map dereference it.
        /// </summary>
        public void Bind(SettingOverridesControl parent, DUTSettingOverride overr)
        {
            this.parent = parent;
            Override = overr;
            // Recording the starting validity means the first later check raises an event only on
            // a real change.
            is_valid_last = Is_Valid; // no point in firing initial value

            if (parent.Show_Cust_Names)
            {
                combo_cust_names.ItemsSource = parent.List_Of_Customer_Names;
            }
            // A hidden name column is collapsed by giving its grid column zero width.
            if (!parent.Show_Cust_Names)
            {
                UIUtils.Set_Grid_Col_Width(grid_root, 1, "0");
            }
            if (!parent.Show_Eng_Names)
            {
                UIUtils.Set_Grid_Col_Width(grid_root, 2, "0");
            }
            // Without suppression, setting Text below would run the validate handlers; the
            // customer handler could rewrite Override.Name and reset Value to 0.
            _supress_events++;
            combo_eng_name.ItemsSource = parent.List_Of_Firmware_Names;
            combo_eng_name.Text = overr.Name;
            // A name not in the register map gets an empty customer name.
            if (!Reg_Map.Has_Setting(overr.Name))
            {
                combo_cust_names.Text = "";
            }
            else
            {
                combo_cust_names.Text = Reg_Map.Customer_Display_Name(Part_ID, overr.Name);
            }
            Setup_Dependent_Fields();
            target_combo.Bind(overr, DUTSettingOverride.Target_Key);
            _supress_events--;
            // Rows are read-only, and the delete image is hidden, for users who cannot edit the
            // production line.
            IsEnabled = Ops.Current_User.Can_Edit_Prodline();
            if (!Ops.Current_User.Can_Edit_Prodline()) { image_delete.Visibility = System.Windows.Visibility.Hidden; }
        }

        private void Image_Delete_MouseUp(object sender, MouseButtonEventArgs e)
        {
            OnOverrideDeleted();
        }

        private void Combo_Customer_Name_Validate(Object sender, ValidationEventArgs e)
        {
            Dbg.WriteLine("Customer name master combo validate: {0}", e.Value);
            if (_supress_events > 0) return;
            // With the customer column hidden, its validation is ignored and its error flag is
            // left as it was.
            if (!parent.Show_Cust_Names) return;
            Validation_Error_Customer_Name = false;
            string value_str = e.Value == null ? "" : e.Value.ToString();
            try
            {
                if (string.IsNullOrWhiteSpace(value_str))
                {
                    Eng_Name_Changed_By_Cust_Name("");
                }
                else if (value_str.StartsWith("Debug"))           // Special hack, before bulk of firmware changes...
                {
                    string eng_name = value_str.Substring("Debug".Length);
                    if (!((List<string>)parent.List_Of_Firmware_Names).Contains(eng_name)) throw new Exception("Not a valid setting name");
                    Eng_Name_Changed_By_Cust_Name(eng_name);
                }
                else
                {
                    if (!((List<string>)parent.List_Of_Customer_Names).Contains(value_str)) throw new Exception("Customer name not recognized");
                    Eng_Name_Changed_By_Cust_Name(Reg_Map.Engineering_Name(Part_ID, value_str));
                }
            }
            catch (Exception ex)
            {
                Validation_Error_Customer_Name = true;
                Eng_Name_Changed_By_Cust_Name("");
                e.IsValid = false;
                e.ErrorContent = ex.Message;
            }
            Fire_IsValidChanged_As_Needed();
        }

        private void Combo_Eng_Name_Validate(Object sender, ValidationEventArgs e)
        {
            Dbg.WriteLine("Engineering name master combo validate: {0}", e.Value);
            if (_supress_events > 0) return;
            Validation_Error_Eng_Name = false;
            string value_str = e.Value == null ? "" : e.Value.ToString();
            // The typed name is stored on the override before it is checked, and the dependent
            // fields are refreshed for it.
            Override.Name = value_str;
            Setup_Dependent_Fields();
            if (string.IsNullOrWhiteSpace(value_str))
            {
                Customer_Name_Changed_By_Eng_Name("");
            }
            else if (!((List<string>)parent.List_Of_Firmware_Names).Contains(value_str))
            {
                e.IsValid = false;
                e.ErrorContent = "Setting not recognized";
                Validation_Error_Eng_Name = true;
                Customer_Name_Changed_By_Eng_Name("");
            }
            else if (Reg_Map.Has_Customer_Name_Map(Part_ID))
            {
                Customer_Name_Changed_By_Eng_Name(Reg_Map.Customer_Display_Name(Part_ID, value_str));
            }
            Fire_IsValidChanged_As_Needed();
        }

        protected virtual void OnOverrideDeleted()
        {

            // Copying the handler to a local guards against it being unsubscribed between the null
            // check and the call.
            var eh = OverrideDeleteRequested;
            if (eh != null) eh(this, new EventArgs());
        }

        /// <summary>
        /// Value drops to 0 only when the name actually changes, so a value meant for the previous
        /// setting is not carried over.
        /// </summary>
        private void Eng_Name_Changed_By_Cust_Name(string eng_name)
        {
            _supress_events++;
            if (Override.Name != eng_name) Override.Value = 0;
            // Suppression keeps this Text change from running Combo_Eng_Name_Validate.
            combo_eng_name.Text = Override.Name = eng_name;
            Setup_Dependent_Fields();
            _supress_events--;
        }

        private void Customer_Name_Changed_By_Eng_Name(string cust_name)
        {
            _supress_events++;
            combo_cust_names.Text = cust_name;
            _supress_events--;
        }

        protected virtual void Fire_IsValidChanged_As_Needed()
        {
            bool now = Is_Valid;
            Dbg.WriteLine("Fire_IsValidChanged_As_Needed: now = {0}", now);
            if (now == is_valid_last) return;   // no change
            is_valid_last = now;  // save for next time
            var handler = IsValidChanged;
            if (handler != null) handler(this, new EventArgs());
        }

        /// <summary>
        /// Returns null when there is no override or its name is blank, which makes Is_Valid false
        /// and disables the value editor.
        /// </summary>
        private IRegmapSetting Find_This_Setting()
        {
            if (Override == null || string.IsNullOrWhiteSpace(Override.Name)) return null;
            IRegmapSetting setting = Reg_Map.Find_By_Engineering_Name(Override.Name);
            return setting;
        }

        private void Setup_Dependent_Fields()
        {
            IRegmapSetting setting = Find_This_Setting();
            // With no setting, the value editor is disabled, the target combo is shown but
            // disabled, and the lock, RAM marker and NVM type are cleared.
            if (setting == null)
            {
                reg_value_edit.IsEnabled = false;
                target_combo.Visibility = System.Windows.Visibility.Visible;
                text_locked.Visibility = System.Windows.Visibility.Collapsed;
                target_combo.IsEnabled = false;
                textblock_nvm_type.Text = "";
                textblock_is_RAM.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                reg_value_edit.IsEnabled = true;
                // The value editor is rebound on each refresh, so it uses the bit width of the
                // setting just chosen.
                reg_value_edit.Bind(Override, DUTSettingOverride.Value_Key, Find_This_Setting().Num_Bits);
                var nvm_type = setting.NVM_Type;
                text_locked.SetVisible(setting.Is_Locked);
                textblock_is_RAM.SetVisible(!setting.Is_NVM_Backed);
                // A target can be picked only for settings that are unlocked and NVM-backed.
                target_combo.SetVisible(!setting.Is_Locked && setting.Is_NVM_Backed);
                target_combo.IsEnabled = true;
                switch (nvm_type)
                {
                    case NVMType.RAM:
                        textblock_nvm_type.Text = "RAM";
                        break;
                    case NVMType.OTP:
                        textblock_nvm_type.Text = "OTP";
                        break;
                    // Every type other than RAM and OTP is shown as NVM.
                    default:
                        textblock_nvm_type.Text = "NVM";
                        break;
                }
            }
        }
    }
}
