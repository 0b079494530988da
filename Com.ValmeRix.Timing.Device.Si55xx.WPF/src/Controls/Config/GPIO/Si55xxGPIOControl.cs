/*
 * Builds a grid with one row per GPIO pin of a design. Each row shows the pin's long name, its
 * supports label and a function selector. The first Bind with a given design object clears and
 * rebuilds the rows. Later Binds with that same object refresh the existing rows in place, which
 * re-binds each selector against the current config. Selectors for fixed-function pins are
 * disabled.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.GPIO
   {
   /// <summary>
   /// Interaction logic for Si55xxGPIOControl.xaml
   /// </summary>
   public partial class Si55xxGPIOControl : UserControl, ISi55xxDesignBind
      {
      private Si55xxDesign _design;

      public Si55xxGPIOControl()
         {
         InitializeComponent();
         }

      public void Bind(Si55xxDesign design)
         {
         // A Bind with a new design builds the grid for that design's pins. Later calls with the
         // same design only refresh the existing rows.
         if (_design != design)
            {
            _design = design;

            Grid.Init<MyRow>(GridFullyDynamicControl.GridMode.Matrix_View_With_Resizable_Columns);

            var gh = Grid.Helper;

            gh.Add_Sized_Cols("Pin", "Supports", "", "Function", "Descr.", "", "Comments", "Icon", "");

            foreach (Si55xxGPIOPinInfo info in _design.Config.GPIO.All_Pins)
               {
               MyRow row = new MyRow(design, info);
               gh.Add_Cells(row.Name_Long_TB, row.Supports_Label_TB, row.Function_Selector_CBX);
               gh.Add_Row(row);
               }
            }
         else
            {
            // The refresh path adds and removes no rows, so it assumes the pin list of the same
            // design object has not changed since the grid was built.
            foreach (MyRow row in Grid.Helper.Rows)
               row.Update_Row();
            }
         }

      #region Nested classes

      /// <summary>
      /// Keeps the design and pin info so Update_Row can re-read them later. The three controls are
      /// created once per row and reused on every refresh.
      /// </summary>
      private class MyRow : GridFullyDynamicControl.RowInfo
         {
         //Access
         public readonly Si55xxDesign Design;
         public readonly Si55xxGPIOPinInfo Pin_Info;
         public readonly TextBlock Name_Long_TB;
         public readonly TextBlock Supports_Label_TB;
         public readonly Si55xxGPIOPinFunctionSelector Function_Selector_CBX;

         public MyRow(Si55xxDesign design, Si55xxGPIOPinInfo info)
            {
            Design = design;
            Pin_Info = info;
            Name_Long_TB = new TextBlock();
            Name_Long_TB.VerticalAlignment = VerticalAlignment.Center;

            Supports_Label_TB = new TextBlock();
            Supports_Label_TB.VerticalAlignment = VerticalAlignment.Center;

            Function_Selector_CBX = new Si55xxGPIOPinFunctionSelector();

            Update_Row();
            }

         /// <summary>
         /// Sets the text from the pin info and re-binds the selector, which rebuilds its item list
         /// from the current GPIO config. A fixed-function pin has only one possible item, so its
         /// selector is disabled rather than left as a one-entry choice.
         /// </summary>
         public void Update_Row()
            {
            Name_Long_TB.Text = Pin_Info.Name_Long;
            Supports_Label_TB.Text = Pin_Info.Supports_Label;
            Function_Selector_CBX.Bind(Design, Pin_Info);
            Function_Selector_CBX.IsEnabled = !Pin_Info.Is_Fixed_Function;
            }
         }

      #endregion
      }
   }
