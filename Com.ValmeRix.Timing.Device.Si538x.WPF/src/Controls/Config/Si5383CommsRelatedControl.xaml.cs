/*
 * Keeps the firmware I2C address settings and the misc base address of a bound design in step, and
 * enables only the editor that matches the address mode. Bind moves the FW and Misc change
 * subscriptions from the old design to the new one, binds the mode radio buttons, the address
 * editors and the base address control, puts the part name into the labels, and then refreshes
 * which controls are enabled. In Fixed mode a new FW address is copied into the base address with
 * its two low bits cleared. In LowerBitsConfigurable mode a new base address is copied back into
 * the FW address.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si5383CommsRelatedControl.xaml
    /// </summary>
    public partial class Si5383CommsRelatedControl : UserControl, ISi538xBindDesign
    {
        #region Variables

        private Si538xDesign boundDesign = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiates a new instance of Si5383CommsRelatedControl.
        /// </summary>
        public Si5383CommsRelatedControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Function

        public void Bind(Si538xDesign design)
        {
            // Unsubscribing from the old design stops its changes from updating this control after
            // a rebind.
            if (boundDesign != null)
            {
                boundDesign.Config.FW.PropertyChanged -= FW_PropertyChanged;
                boundDesign.Config.Misc.PropertyChanged -= Misc_PropertyChanged;
            }
            boundDesign = design;
            boundDesign.Config.FW.PropertyChanged += FW_PropertyChanged;
            boundDesign.Config.Misc.PropertyChanged += Misc_PropertyChanged;
            
            I2C7BitRadioButton.Bind(design.Config.FW, nameof(Si538xFirmwareMCUConfig.I2C_Address_Mode),
                Si538xFirmwareMCUConfig.I2CAddressMode.Fixed);

            I2C5BitRadioButton.Bind(design.Config.FW, nameof(Si538xFirmwareMCUConfig.I2C_Address_Mode),
                Si538xFirmwareMCUConfig.I2CAddressMode.LowerBitsConfigurable);
            I2CAddressHexEdit.Bind(design.Config.FW, nameof(Si538xFirmwareMCUConfig.I2C_Address));

            I2CAddressSpinEdit.Bind(design.Config.FW, nameof(Si538xFirmwareMCUConfig.I2C_Address));
            BaseAddressControl.Bind(design);

            // Replaces the text "Si5383" in this control's text blocks with the ungraded part name
            // of the bound design.
            this.Edit_TextBlock_Substring("Si5383", design.Part_Name_Ungraded, true);
            TimingUIUtils.Update_Diagram_Device_Labels(design, CommunicationDiagram);
            I2C5BitRadioButton.Text2 = I2C5BitRadioButton.Text2.Replace("Si5383", design.Part_Name_Ungraded);
            UpdateMisc();
        }

        private void FW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs synchronously on the UI thread, because the change event can be raised off that
            // thread; it runs for every FW property change, not only mode changes.
            UIUtils.Run_On_UI_Thread_Sync(UpdateMisc);
            if (boundDesign.Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.Fixed)
            {
                if (e.PropertyName == nameof(Si538xFirmwareMCUConfig.I2C_Address))
                {
                    // Clears the two low bits. For example, address 0x6F masked with 0xFC gives a
                    // base address of 0x6C. Setting the Misc value raises Misc_PropertyChanged,
                    // but that handler does nothing in Fixed mode, so no loop occurs.
                    boundDesign.Config.Misc.I2C_Base_Address = (byte)(boundDesign.Config.FW.I2C_Address & 0b0000_11111100);
                }
            }
        }
        
        private void Misc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (boundDesign.Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.LowerBitsConfigurable)
            {
                if (e.PropertyName == Si538xMiscConfig.I2C_Base_Address_Key)
                {
                    // The write raises FW_PropertyChanged again, but that handler copies values
                    // only in Fixed mode, so the two handlers do not feed each other.
                    boundDesign.Config.FW.I2C_Address = boundDesign.Config.Misc.I2C_Base_Address.Value;
                }
            }
        }

        private void UpdateMisc()
        {
            // Mode Fixed enables the direct address editors, and LowerBitsConfigurable enables the
            // base address control instead.
            I2CAddressGrid.IsEnabled = boundDesign.Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.Fixed;
            BaseAddressControl.IsEnabled = boundDesign.Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.LowerBitsConfigurable;
        }

        #endregion
    }
}
