/*
 * Sets up a device configuration page for one design. Set_Design detaches the firmware change
 * handler from the previous design's firmware config, stores the new design and writes guidance
 * text that names the part. It then binds the external reference combo to the design's config and
 * fills and binds the revision combo. Both visibility updates only hide elements, so the firmware
 * panels and revision text start hidden. The firmware buttons load or clear a custom file on the
 * design's firmware config. Firmware property changes re-run UpdateFWBinds on the UI thread, which
 * enables panels by selection and firmware mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Revision;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si55xxConfigControl.xaml
    /// </summary>
    internal partial class Si55xxConfigControl : UserControl
    {
        private Si55xxDesign design;
        public Si55xxConfigControl()
        {
            InitializeComponent();
            
        }


        public void Set_Design(Si55xxDesign design)
        {
            // The null checks cover the first call, when no design is stored yet, and a previous
            // design with no firmware config.
            if (this.design != null)
            {
                if (this.design.Config.FW != null)
                {
                    this.design.Config.FW.PropertyChanged -= Fw_Property_Changed;
                }
            }

            this.design = design;

          
            // The part name is wrapped in angle brackets here and again later in the text, so the
            // markup names the part twice.
            var text = $"Device Config for <{design.Part_Name}>\n" +
                       $"Select the external clock source for your design.\n" +
                       $"Select the firmware revision for the device.\n";

            text += "Caution, the PPM of the generated clocks are limited by the accuracy and stability of the selected reference.\n";

            text += $"<{design.Part_Name}>";

            text += "'s frequency has been adjusted to meet the target frequency of the outputs, which may induce frequency error due to limited VCO adjustment range.\n";
            text += "A FASTLOCK filter switching plan is necessary to ensure correct PLL operation with the selected reference. Please refer to the device documentation and contact your local sales representative for additional information.\n";

            Doc.Markup = text;

            Combo_Ext_REF.Bind(design.Config, nameof(Si55xxConfig.Ext_REF_Freq_Hz),
                Enumerable.Cast<object>(design.Meta.Supported_Packages), false, false);
            Combo_Revision.Clear_Items();
            // Only the design's current revision and revisions the design reports as
            // user-selectable are listed. This keeps the current value in the list even when the
            // user could not pick it.
            foreach (var item in design.Supported_Device_Revisions)
            {
                if (item == design.Device_Revision || design.Is_Device_Revision_Selectable_By_User(item))
                {
                    this.Combo_Revision.Add(item, item.Get_String_Magic_Version_Label());//ToString calls go through FriendlyEnumStringConvert with a static instance of its type, avoid this so we don't need a new instance for every value.
                }
            }
            // The items are added before binding, so the design's current revision already has an
            // item when the key is bound.
            Combo_Revision.Bind(design, SingleDeviceDesign.Device_Revision_Key);
            Combo_Revision.SelectedItemChanged += Combo_Revision_SelectedItemChanged;
            

            UpdateVisFirmware();

            UpdateVisRevision();
        }

        private void Combo_Revision_SelectedItemChanged(object sender, EventArgs e)
        {
            UpdateVisRevision();
            UpdateVisFirmware();
        }

        private void Button_Select_Firmware_Click(object sender, RoutedEventArgs e)
        {
            var file = Si55xxUIUtils.Prompt_For_Firmware_File();

            // A null or empty path leaves the firmware unchanged. Load failures are shown in an
            // error dialog instead of propagating out of the click handler.
            if (!String.IsNullOrEmpty(file))
            {
                try
                {
                    design.Config.FW.Set_Custom_Firmware(file);
                }
                catch (Exception ex)
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog("Unable to load firmware", ex, "Error", "OK", "");
                }
            }
        }


        private void Button_Clear_Firmware_Click(object sender, RoutedEventArgs e)
        {
            design.Config.FW.Clear_Custom_Firmware();
        }

        private void Fw_Property_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the firmware, custom firmware and device revision property names trigger a
            // refresh; other property changes are ignored.
            if (e.PropertyName == nameof(Si55xxFirmwareConfig.Firmware) || e.PropertyName == nameof(Si55xxFirmwareConfig.Firmware_Custom) || e.PropertyName == nameof(Si55xxDesign.Device_Revision))
            {
                // The refresh sets control properties, so it runs through the UI thread helper and
                // waits for it to finish.
                UIUtils.Run_On_UI_Thread_Sync(UpdateFWBinds);
            }
        }

        private void UpdateVisRevision()
        {
            Text_FW_Revision.SetVisible(false);//Only expert mode should care about this
        }

        private void UpdateVisFirmware()
        {
            // Collapsed also removes these elements from layout, not just from view.
            Dock_FW_Revision.Visibility = Visibility.Collapsed;
            Stack_FW_Select.Visibility = Visibility.Collapsed;
        }

        private void UpdateFWBinds()
        {
            if (design.FW != null)
            {
                // The revision and selection panels are enabled together, and only while the
                // revision combo has a selection.
                var selected = !Combo_Revision.Is_None_Selected;
                this.Dock_FW_Revision.IsEnabled = this.Stack_FW_Select.IsEnabled = selected;

                // The Auto and Custom panels follow the select mode. For example, mode Custom
                // enables Stack_FW_Custom and disables Dock_FW_Auto.
                Dock_FW_Auto.IsEnabled = design.Config.FW.Firmware_Select_Mode == Si55xxFirmwareConfig.FirmwareSelectMode.Auto;
                Stack_FW_Custom.IsEnabled = design.Config.FW.Firmware_Select_Mode == Si55xxFirmwareConfig.FirmwareSelectMode.Custom;
                this.Button_Clear_Custom_FW.IsEnabled = design.Config.FW.Firmware_Custom != null;


                // When no custom firmware is loaded, the label prompts for a part revision instead
                // of showing a release.
                Label_Custom_FW_Release.Content = design.Config.FW.Firmware_Custom != null ? design.Config.FW.Firmware_Custom_Release.ToString() : "Select a part revision";
            }
        }
    }
}
