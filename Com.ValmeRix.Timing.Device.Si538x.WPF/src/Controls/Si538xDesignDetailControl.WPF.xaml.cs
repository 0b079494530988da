/*
 * Shows and edits the advanced configuration of an Si538x design in a WPF control. Bind takes the
 * design, renders a help document naming its part, fills and binds the device revision combo, and
 * binds the firmware radios and combos. It then sets which panels are shown and enabled. The
 * control listens to the firmware config's PropertyChanged and to revision and locked-feature
 * changes, and re-runs those visibility and enable checks. Every handler reads mDesign, which only
 * Bind sets.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Si538xDesignDetailControl.xaml 的交互逻辑
    /// </summary>
    internal partial class Si538xDesignDetailControl : UserControl
    {
        /// <summary>
        /// Design currently shown; null until the first Bind, replaced on each later Bind.
        /// </summary>
        Si538xDesign mDesign;

        public Si538xDesignDetailControl()
        {
            InitializeComponent();

            // Re-checks the revision note and the wireless modes panel whenever a locked feature
            // is turned on or off.
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, feature => On_Part_Revision_Changed());
        }

        public void Bind(Si538xDesign design)
        {
            // Detaches from the previous design's firmware config, so a replaced design no longer
            // pushes updates into this control.
            if (mDesign != null)
            {
                if(mDesign.Config.FW != null)
                {
                    mDesign.Config.FW.PropertyChanged -= FW_PropertyChanged;
                }
            }
            mDesign = design;

            MarkupCollector mc = new MarkupCollector();
            // Builds a FlowDocument as a XAML string; the part name goes into the heading and into
            // the second paragraph.
            mc.L("<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" xmlns:local=\"clr-namespace:Com.ValmeRix.Timing.WPF.Controls;assembly=Com.ValmeRix.Timing.WPF\"><Paragraph><Bold>" + this.mDesign.Part_Name + " Advanced Configuration</Bold></Paragraph>");
            mc.L("    <Paragraph>");
            mc.L("    Selecting <Bold>\"Reset Silicon Content and Firmware\"</Bold> option and writing to the device will reset the wireless endpoint's firmware");
            mc.L("    and silicon part number to <Bold>all-program-all-zero</Bold> state. <Bold>\"Reset Silicon Content and Firmware\"</Bold> option will be re-enabled automatically");
            mc.L("    after next Reset/Power-Cycle.</Paragraph>");
            mc.L("    <Paragraph>If you need to retain your silicon configuration during firmware update, select <Bold>\"Disable External Configuration Storage\"</Bold> option");
            mc.L("    then program your silicon configuration into your " + this.mDesign.Part_Name + ", do a hardware reset/power-cycle immediately after that, and then start program the firmware.");
            mc.L("    </Paragraph>");
            mc.L("</FlowDocument> ");

            // Assigning the markup replaces any earlier document, so rebinding does not stack
            // text.
            this.Markup.Markup = mc.ToString();


            // Cleared first so that binding again does not duplicate entries.
            this.Combo_Device_Revision.Clear_Items();
            foreach (Si538xDeviceRevision rev in this.mDesign.Supported_Device_Revisions)
            {
                // The design's current revision is always listed, even if the user may not select
                // it, so the combo can show the existing value. Other revisions are listed only if
                // selectable. For example, a design on revision B still lists B, while other
                // non-selectable revisions are skipped.
                if (!(rev == this.mDesign.Device_Revision))
                {
                    if (!this.mDesign.Is_Device_Revision_Selectable_By_User(rev))
                    {
                        continue;
                    }
                }
                this.Combo_Device_Revision.Add(rev, rev.ToString());
            }
            // Bound after the items are added, so the current revision can be matched to an entry.
            this.Combo_Device_Revision.Bind(this.mDesign, SingleDeviceDesign.Device_Revision_Key);

            // Removed before it is added, so binding several times still runs it once per change.
            this.Combo_Device_Revision.SelectedItemChanged -= Combo_Revision_SelectedItemChanged;
            this.Combo_Device_Revision.SelectedItemChanged += Combo_Revision_SelectedItemChanged;

            this.Popup_Wireless_Advanced_Modes_Edit.Bind(this.mDesign);

            // Firmware panels are set up first, then the revision-dependent visibility.
            On_Design_Updated();

            On_Part_Revision_Changed();
        }

        private void Combo_Revision_SelectedItemChanged(object sender, EventArgs e)
        {
            // A revision change affects both the revision note and, through the None-selected
            // check, whether the firmware panels are enabled.
            On_Part_Revision_Changed();

            On_Design_Updated();
        }

        private void Button_Select_Firmware_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty path means no file was chosen, and nothing changes.
            string file = Si538xUIUtils.Prompt_For_Firmware_File();
            if (!string.IsNullOrEmpty(file))
            {
                try
                {
                    this.mDesign.Config.FW.Set_Custom_Firmware(file);
                }
                catch (Exception e1)
                {
                    // Load errors are shown in a dialog instead of leaving the click handler.
                    MessageWindow.Do_Show_Ex_Messages_Dialog("Error", e1, "", "", "");
                }
            }
        }

        private void Button_Clear_Firmware_Click(object sender, RoutedEventArgs e)
        {
            this.mDesign.Config.FW.Clear_Custom_Firmware();
        }

        private void FW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the select mode, custom file and embedded version keys trigger a refresh; other
            // properties are ignored.
            if (e.PropertyName == Si538xFirmwareMCUConfig.Firmware_Select_Mode_Key ||
                e.PropertyName == Si538xFirmwareMCUConfig.Firmware_Custom_Key ||
                e.PropertyName == Si538xFirmwareMCUConfig.Firmware_Embedded_Key)
            {
                // The event may be raised off the UI thread, so the refresh runs synchronously on
                // the UI thread before the handler returns.
                UIUtils.Run_On_UI_Thread_Sync(() =>
                {
                    On_Firmware_Config_Changed();
                });
            }
        }

        private void On_Part_Revision_Changed()
        {
            // The revision note is shown only when the revision used for writing is B.
            this.TextBlock_Revision_Note.SetVisible(mDesign.Device_Revision_For_Write == Si538xDeviceRevision.B);

            this.StackPanel_Advanced_Wireless_Modes.SetVisible(mDesign.Meta.Show_Advanced_Wireless_Option);
        }

        private void On_Design_Updated()
        {
            // Both the design's FW and Config.FW must be non-null; otherwise control falls through
            // and both firmware panels are hidden.
            if (this.mDesign.FW != null)
            {
                if (this.mDesign.Config.FW != null)
                {
                    // Removing before adding keeps exactly one subscription when this runs several
                    // times for the same design.
                    this.mDesign.Config.FW.PropertyChanged -= FW_PropertyChanged;
                    this.mDesign.Config.FW.PropertyChanged += FW_PropertyChanged;

                    // Both radios bind the same key with different values, so together they choose
                    // between Embedded and Custom mode.
                    this.Radio_Regmap_Has_External_Config_Storage.Bind(this.mDesign.Config.FW, Si538xFirmwareMCUConfig.Firmware_Select_Mode_Key, Si538xFirmwareMCUConfig.FirmwareSelectMode.Embedded);
                    this.Radio_Regmap_No_External_Config_Storage_Allowed.Bind(this.mDesign.Config.FW, Si538xFirmwareMCUConfig.Firmware_Select_Mode_Key, Si538xFirmwareMCUConfig.FirmwareSelectMode.Custom);
                    // Exactly one of the two firmware panels is visible, depending on whether the
                    // design allows only embedded firmware.
                    if (!this.mDesign.FW.Embedded_Firmware_Only)
                    {
                        this.StackPanel_Custom_Firmware.Visibility = Visibility.Visible;
                        this.Dock_Panel_Embedded_Firmware.Visibility = Visibility.Collapsed;
                        this.Combo_Firmware_Version.Bind(this.mDesign.Config.FW);
                    }
                    else
                    {
                        this.Dock_Panel_Embedded_Firmware.Visibility = Visibility.Visible;
                        this.StackPanel_Custom_Firmware.Visibility = Visibility.Collapsed;
                        this.Combo_Embedded_Firmware_Version.Bind(this.mDesign.Config.FW);
                    }

                    On_Firmware_Config_Changed();

                    // Skips the fallback below that hides both panels.
                    return;
                }
            }

            this.Dock_Panel_Embedded_Firmware.Visibility = Visibility.Collapsed;
            this.StackPanel_Custom_Firmware.Visibility = Visibility.Collapsed;
        }

        private void On_Firmware_Config_Changed()
        {
            if (this.mDesign.FW != null)
            {
                // With no revision selected, both firmware panels are disabled.
                bool enable = !Combo_Device_Revision.Is_None_Selected;
                this.Dock_Panel_Embedded_Firmware.IsEnabled = this.StackPanel_Custom_Firmware.IsEnabled = enable;

                // The version combo is enabled only in Embedded mode, and the file picker only in
                // Custom mode.
                this.DockPanel_Firmware_Version.IsEnabled = this.mDesign.Config.FW.Firmware_Select_Mode == Si538xFirmwareMCUConfig.FirmwareSelectMode.Embedded;
                this.StackPanel_Custom_Firmware_File.IsEnabled = this.mDesign.Config.FW.Firmware_Select_Mode == Si538xFirmwareMCUConfig.FirmwareSelectMode.Custom;
                this.Button_CLear_Custom_Firmware.IsEnabled = this.mDesign.Config.FW.Firmware_Custom != null;

                // Shows the custom file's release, or a placeholder when no custom firmware is
                // set.
                this.Label_Custom_Firmware_File.Content = this.mDesign.Config.FW.Firmware_Custom == null
                    ? "No custom firmware file selected"
                    : this.mDesign.Config.FW.Firmware_Custom_Release.ToString();
            }
        }
    }
}
