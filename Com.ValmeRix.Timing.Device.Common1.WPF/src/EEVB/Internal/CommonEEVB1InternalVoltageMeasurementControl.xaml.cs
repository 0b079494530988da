/*
 * Shows one query control per internal voltage channel, hides each channel that has no entry in
 * the board's voltage mux table, and reads the visible channels in turn on request.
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
   /// Interaction logic for CommonEEVB1InternalVoltageMeasurementControl.xaml
   /// </summary>
   public partial class CommonEEVB1InternalVoltageMeasurementControl : CommonEEVB1UserControl
   {
      #region Constructors

      public CommonEEVB1InternalVoltageMeasurementControl()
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
         //Hide channels which have no voltage mux on this board.

         foreach (VoltageChannelQueryControl control in this.Find_Logical_Children<VoltageChannelQueryControl>())
         {
            control.SetVisible(eevb.Tables.Voltage_Muxes.ContainsKey(control.Channel));
         }

         // Casting to IEVB routes to the override, so the base binding and Bind_Children run after
         // channel visibility has been set.
         this.Bind((IEVB)eevb);
      }
      #endregion

      private async void Button_Read_All_Click(object sender, RoutedEventArgs e)
      {
         foreach (VoltageChannelQueryControl control in this.Find_Logical_Children<VoltageChannelQueryControl>())
         {
            // Only visible channels are queried, one after another, so a channel with no voltage
            // mux is never read.
            if (control.Visibility == Visibility.Visible)
               await control.Query_Voltage_Channel();
         }
      }
   }
}
