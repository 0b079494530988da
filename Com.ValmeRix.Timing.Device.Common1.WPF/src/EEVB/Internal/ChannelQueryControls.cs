using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
   /// <summary>
   /// One row of the internal measurement panels: the channel's name, a Read button and the last
   /// value read. The panels find these rows among their children, hide those the board has no
   /// mux for, and read the visible ones with Read All.
   /// </summary>
   public abstract class ChannelQueryControl : CommonEEVB1UserControl
   {
      private readonly TextBlock _label = new TextBlock { Width = 120 };
      private readonly TextBlock _value = new TextBlock { Width = 100 };

      protected ChannelQueryControl()
      {
         var button = new Button { Content = "Read", Margin = new Thickness( 4, 0, 4, 0 ) };
         button.Click += async ( s, e ) => await Query();
         var row = new StackPanel { Orientation = Orientation.Horizontal };
         row.Children.Add( _label );
         row.Children.Add( button );
         row.Children.Add( _value );
         Content = row;
         Loaded += ( s, e ) => _label.Text = Channel_Name;
      }

      protected abstract string Channel_Name { get; }

      protected abstract double Measure();

      protected async Task Query()
      {
         try
         {
            double value = await Task.Run( () => Measure() );
            _value.Text = value.ToString( "0.###" );
         }
         catch ( Exception ex )
         {
            _value.Text = "";
            Show_Error_Message( ex, "Reading " + Channel_Name + " failed" );
         }
      }
   }

   public class CurrentChannelQueryControl : ChannelQueryControl
   {
      public CommonEEVB1.CurrentMuxChannel Channel { get; set; }

      protected override string Channel_Name => Channel.ToString();

      protected override double Measure() => EVB.Measure_Internal_Current( Channel );

      public Task Query_Current_Channel() => Query();
   }

   public class VoltageChannelQueryControl : ChannelQueryControl
   {
      public CommonEEVB1.VoltageMuxChannel Channel { get; set; }

      protected override string Channel_Name => Channel.ToString();

      protected override double Measure() => EVB.Measure_Internal_Voltage( Channel );

      public Task Query_Voltage_Channel() => Query();
   }
}
