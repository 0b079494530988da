/*
 * Shows identification details of the evaluation board and of the DUT board it carries, filled in
 * by Bind from an IEEVBGUIHelper and its API. Bind writes the MCU and board fields and calls
 * Adjust_DUT_Board_Info, which writes the DUT fields and lets the helper adjust the status panel.
 * That method runs again after each DUT board ID refresh, whether or not the refresh succeeded. A
 * DUT detail control from the helper is hosted in the details grid, and Refresh passes its reason
 * on to it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{    
   /// <summary>
   /// Interaction logic for EEVBInfoControl.xaml
   /// </summary>
   public partial class EEVBInfoControl : CommonEEVB1UserControl
   {
      #region Fields

      /// <summary>
      /// Detail control supplied by the helper; when it is null, Refresh does nothing.
      /// </summary>
      private IRefreshableEVBControl DUTInfoControl;
      private IEEVBGUIHelper EEVBGUIHelper;

      #endregion
      
      
      #region Constructors

      public EEVBInfoControl()
      {
         this.InitializeComponent();
      }

      public EEVBInfoControl(IEEVBGUIHelper helper) : this()
      {
         this.EEVBGUIHelper = helper;

         this.Bind(helper);
      }

      #endregion

      #region Public methods

      public void Bind(IEEVBGUIHelper helper)
      {
         this.EEVBGUIHelper = helper;
         // The API is bound before the field reads below, which all go through EVB and API.
         this.Bind(helper.API);

         this.Text_MCU_Board_Serial_Number.Text = this.EVB.MCU_Board_Serial_Number;
         this.Text_MCU_Firmware_Rev.Text = this.EVB.MCU_Firmware_Version.ToString();

         // A board revision of 0 is shown as "<Not Supported>" instead of the number.
         this.Text_EEVB_Board_Rev.Text = this.EVB.Board_Revision == 0 ? "<Not Supported>" : this.EVB.Board_Revision.ToString();

         Adjust_DUT_Board_Info();

         // The button and its note are visible only when the MCU reports that it can refresh the
         // EEPROM board ID.
         this.Button_Refresh_DUT_Board_ID.SetVisible(this.API.MCU.Supports_EEPROM_Board_ID_Refresh);
         this.TextBlock_DUT_Board_ID_Refresh_Note.SetVisible(this.API.MCU.Supports_EEPROM_Board_ID_Refresh);
         
         this.DUTInfoControl = helper.Create_DUT_Info_Control();

         // The grid's earlier children are cleared so only this control is hosted; with no
         // control, the grid and its button group are collapsed.
         if(this.DUTInfoControl != null)
         {
            this.Grid_Template_Details.Clear_Children();
            this.Grid_Template_Details.Children.Add(this.DUTInfoControl as Control);
         }
         else
         {
            Grid_Template_Button_Group.Visibility = this.Grid_Template_Details.Visibility = Visibility.Collapsed;
         }
      }

      #endregion

      #region User Overrides

      public override async Task Refresh(EVBControlRefreshReason reason)
      {
         if (this.DUTInfoControl != null)
            await this.DUTInfoControl.Refresh(reason);
      }

      #endregion
      
      #region Event Handlers
      
      private async void Button_Refresh_Click(object sender, RoutedEventArgs e)
      {
         await Refresh(EVBControlRefreshReason.UserInitiated);
      }

      private void Button_Refresh_DUT_Board_ID_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            this.API.EEVB.Refresh_DUT_Board_Info();

            Adjust_DUT_Board_Info();
         }
         catch(Exception ex)
         {
            // This runs again on failure so that the fields match whatever board info remains
            // before the error dialog opens.
            Adjust_DUT_Board_Info();
            MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Refresh DUT Board Info Failed");
         }
      }

      #endregion

      #region Helper Methods

      private void Adjust_DUT_Board_Info()
      {
         this.Text_DUT_Board_Serial_Number.Text = this.EVB.DUT_Board_Serial_Number;

         // Voltage identification shows the measured ID voltage. MCUSignal and EEPROM show the
         // numeric ID and set a suffix such as "/EEPROM". Any other type leaves both fields
         // unchanged.
         switch(this.EVB.Board_Identification_Type)
         {
            case CommonEEVBBoardIdentificationType.Voltage:
               this.Text_DUT_Box_ID.Text = MISC.ToStringExOrNullOpt(this.EVB.DUT_Board.Actual_ID_Voltage);
            break;

            case CommonEEVBBoardIdentificationType.MCUSignal:
            case CommonEEVBBoardIdentificationType.EEPROM:
               this.TextBlock_DUT_Providence_Suffix.Text = "/" + this.EVB.Board_Identification_Type;

               this.Text_DUT_Box_ID.Text = this.EVB.DUT_Board.ID.ToString();
            break;
         }

         this.Text_DUT_Type.Text = this.API.EEVB.DUT_Board.Board;

         this.EEVBGUIHelper.Adjust_MCU_And_DUT_Board_Status_Panel(this);
      }

      #endregion

      /// <summary>The family helpers' name for the DUT type field (they show the part there).</summary>
      public System.Windows.Controls.TextBlock Text_DUT_Part => this.Text_DUT_Type;
   }
}
