/*
 * Shows one query control per internal current channel, hides each channel that the board's
 * current mux table has no entry for, and reads the visible channels on request.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
   /// <summary>
   /// Interaction logic for CommonEEVB1InternalCurrentMeasurementControl.xaml
   /// </summary>
   public partial class CommonEEVB1InternalCurrentMeasurementControl : CommonEEVB1UserControl
   {
      #region Constructors

      public CommonEEVB1InternalCurrentMeasurementControl()
      {
         InitializeComponent();
      }

      #endregion

      #region User Overrides

      public override void Bind(IEVB evb)
      {
         base.Bind(evb);

         this.Bind_Children(this, evb);
      }

      #endregion

      #region Public methods

      public void Bind(IEEVBGUIHelper helper, ICommonEEVB1 eevb)
      {        
         //Hide channels which have no current mux on this board.

         foreach(CurrentChannelQueryControl control in this.Find_Logical_Children<CurrentChannelQueryControl>())
         {
            control.SetVisible(eevb.Tables.Current_Muxes.ContainsKey(control.Channel));
         }

         if (eevb.Board_Revision > 2)
         {
            // Boards with a revision above 2 drop the IDD and IDDx readouts. The labels are set to
            // Hidden, so they keep their layout space, while the value text blocks are Collapsed.
            this.Label_IDD_mA.Visibility = this.Label_IDDx_mA.Visibility = Visibility.Hidden;
            this.TextBlock_IDD_Value.Visibility = this.TextBlock_IDDx_Value.Visibility = Visibility.Collapsed;
         }

         // The cast selects the IEVB override, which binds the base control and then all of its
         // children to the board.
         this.Bind((IEVB)eevb);
      }
      #endregion

      private async void Button_Read_All_Click(object sender, RoutedEventArgs e)
      {
         foreach(CurrentChannelQueryControl control in this.Find_Logical_Children<CurrentChannelQueryControl>())
         {
            // Channels are queried one at a time, each awaited before the next, and hidden
            // channels are skipped.
            if(control.Visibility == Visibility.Visible)
               await control.Query_Current_Channel();
         }
      }
   }
}
