/*
 * Panel for a design's host-interface settings: mode radio buttons, A0/A1 address pins, secondary
 * SPI, I2C base address and SDO CMOS. Bind attaches to the host config and subscribes to its
 * PropertyChanged, so each config change refreshes the base-address display and re-evaluates which
 * controls are enabled. The I2C mode and secondary SPI controls stay enabled only when the
 * Internal locked feature is on or the option is already selected, and a warning shows otherwise.
 * Changes to locked-feature enablement trigger the same re-evaluation.
 */
using System;
using LockedFeatureID = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeatureID;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Components;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls.Config.HostInterface;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.HostInterface
{
   /// <summary>
   /// Interaction logic for Si55xxHostInterfaceControl.xaml
   /// </summary>
   public partial class Si55xxHostInterfaceControl : System.Windows.Controls.UserControl, ISi55xxDesignBind
   {
      #region Design

      private Si55xxHostInterfaceConfig _config;

      #endregion

      #region Constructors

      public Si55xxHostInterfaceControl()
         {
         InitializeComponent();
         UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, Locked_Feature_Enable_Changed);
         }

      #endregion

      /// <summary>
      /// Attaches the host config and wires its controls; _config must be set first, since the
      /// PropertyChanged handler and Update_UI_State both read it.
      /// </summary>
      public void Bind(Si55xxDesign design)
         {
         _config = design.Config.Host;

         // Each Bind adds one handler. Binding the same config twice therefore runs the handler
         // twice per change.
         _config.PropertyChanged += Config_PropertyChanged;
         
         HostInterfaceDiagram.Customize(design);

         Part_Label.Text = design.Part_Name;
         Part_Name.Text = design.Part_Name;

         //Host Interface
         RadioButtonWithTextWrapBinder<Si55xxHostInterfaceModeID> T = new RadioButtonWithTextWrapBinder<Si55xxHostInterfaceModeID>(_config, "Mode");
         // Each radio button maps to one mode value, which the binder writes to the config's
         // "Mode" property.
         T.Add(Mode_SPI, Si55xxHostInterfaceModeID.SPI4Wire);
         T.Add(Mode_Other, Si55xxHostInterfaceModeID.Use_Registers);
         T.Add(Mode_I2C, Si55xxHostInterfaceModeID.I2C);

         Enable_A0.Bind(_config, "Enable_A0");
         Enable_A1.Bind(_config, "Enable_A1");
         Enable_Secondary_SPI.Bind(_config, "Enable_Secondary_SPI");
         // The helper tells the address control which address bits are driven by pins and which
         // addresses are valid. Both depend on the live config, so they are read on each query.
         Base_Address.Bind(_config, Si55xxHostInterfaceConfig.I2C_Base_Address_Key, new MyControlHelper(_config));
         SDO_CMOS.Bind(_config, "SDO_CMOS", false);

         Update_UI_State();
         }

      void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
         {
         // Refreshes the address display on any property change, because toggling A0 or A1 changes
         // which bits are pin-controlled.
         Base_Address.Refresh();
         Update_UI_State();
         }

      private void Update_UI_State()
         {
         I2C_GroupBox.IsEnabled = (_config.Mode == Si55xxHostInterfaceModeID.I2C);
         // Example: with Internal off and Mode SPI4Wire, the I2C button is disabled and
         // I2C_Warning is visible. With Mode already I2C, the button stays enabled so the existing
         // choice remains shown.
         Mode_I2C.IsEnabled = TimingAPI.Is_Locked_Feature_Enabled(LockedFeatureID.Internal) || (_config.Mode == Si55xxHostInterfaceModeID.I2C);
         I2C_Warning.SetVisible(!Mode_I2C.IsEnabled);

         // Follows the same rule as I2C: without Internal, the option stays usable only while it
         // is already enabled.
         Enable_Secondary_SPI.IsEnabled = TimingAPI.Is_Locked_Feature_Enabled(LockedFeatureID.Internal) || _config.Enable_Secondary_SPI;
         Secondary_Warning.SetVisible(!Enable_Secondary_SPI.IsEnabled);
         }

      private void Locked_Feature_Enable_Changed(TimingAPI.VBL info)
         {
         Update_UI_State();
         }

      #region Custom Controls

      private class MyControlHelper : BaseI2CAddressControl.ControlHelper
         {
         private readonly Si55xxHostInterfaceConfig _config;

         public MyControlHelper(Si55xxHostInterfaceConfig config)
            {
            _config = config;
            }

         /// <summary>
         /// Bit 0 is pin-controlled only when A0 is enabled, and bit 1 only when A1 is enabled; any
         /// other bit index returns false. Example: with only A1 enabled, bit 1 gives true and bit
         /// 0 gives false.
         /// </summary>
         public override Boolean Is_Bit_Pin_Controlled(Int32 bit_i)
            {
            if ((bit_i == 0) && _config.Enable_A0)  return true;
            if ((bit_i == 1) && _config.Enable_A1)  return true;
            return false;
            }

         public override String Address_Range_Caption()
            {
            return "";
            }

         public override String Address_Range_Configured()
            {
            // Returns the config's valid I2C addresses as one string, with "," passed as the
            // separator.
            return _config.Valid_I2C_Addresses_Strings.list_elems(",");
            }
         }
      #endregion
      }
   }
