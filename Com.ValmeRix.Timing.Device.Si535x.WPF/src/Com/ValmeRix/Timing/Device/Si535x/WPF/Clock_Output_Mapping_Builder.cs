using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  /// <summary>
  /// Fills the output grid of the clock configuration view (SI535x_DI_Design_Clock_Config_View):
  /// one mapping cell per output of the design, side by side, each bound to its output by name.
  /// </summary>
  internal static class Clock_Output_Mapping_Builder
  {
    public static void Build_Outputs(Si535xDesign design, Grid grid, int index)
    {
      grid.Children.Clear();
      grid.ColumnDefinitions.Clear();

      int column = 0;
      foreach (Si535xClockOutputConfig output in design.Config.Outputs.Items)
      {
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var cell = new Clock_Output_Mapping_Matrix_Cell();
        Grid.SetColumn(cell, column++);
        grid.Children.Add(cell);
        cell.Set_Output_Name(design, output.Name, index);
      }
    }
  }
}
