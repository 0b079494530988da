/*
 * Builds, in code rather than markup, one grid row per DCO divider whose cells bind to the divider
 * set as DataContext. Setup optionally adds a bold caption row above it, with Bound attaching each
 * binding and Add placing each cell. TextBox2Image stacks a wrapping caption with an info mark
 * that carries the longer text as its tool tip.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
  /// <summary>
  /// One DCO divider's row in the DCO control: its enable, step goal and range. The first
  /// divider's row carries the column captions.
  /// </summary>
  public class Si538xDCODividerControl : UserControl
  {
    public void Setup(Si538xDCOForDivider divider, bool is_first)
    {
      // DataContext is set first because every binding below uses a path relative to the divider.
      DataContext = divider;
      var grid = new Grid();
      // Four star columns of weight 1 give equal widths, so caption and value columns line up
      // across separately built rows.
      for (int i = 0; i < 4; i++)
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      int row = 0;
      // With captions, they take row 0 and the divider's values shift to row 1; otherwise the
      // values sit in row 0.
      if (is_first)
      {
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        string[] captions = { "Divider", "Enable", "Step Size Goal", "Range" };
        for (int i = 0; i < captions.Length; i++)
          Add(grid, new TextBlock { Text = captions[i], FontWeight = FontWeights.Bold }, 0, i);
        row = 1;
      }
      grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      Add(grid, Bound(new TextBlock(), TextBlock.TextProperty, nameof(divider.User_Name), BindingMode.OneWay), row, 0);
      // Only the check box binds TwoWay, so ticking it writes Enable back to the divider; the text
      // cells only display.
      Add(grid, Bound(new CheckBox(), CheckBox.IsCheckedProperty, nameof(divider.Enable), BindingMode.TwoWay), row, 1);
      Add(grid, Bound(new TextBlock(), TextBlock.TextProperty, nameof(divider.Step_Pct_Goal_Formatted), BindingMode.OneWay), row, 2);
      Add(grid, Bound(new TextBlock(), TextBlock.TextProperty, nameof(divider.Range_Pct_Formatted), BindingMode.OneWay), row, 3);
      Content = grid;
    }

    /// <summary>
    /// Returns the element it was given so the call can be nested directly inside Add.
    /// </summary>
    static FrameworkElement Bound(FrameworkElement element, DependencyProperty property, string path, BindingMode mode)
    {
      element.SetBinding(property, new Binding(path) { Mode = mode });
      return element;
    }

    static void Add(Grid grid, UIElement element, int row, int column)
    {
      Grid.SetRow(element, row);
      Grid.SetColumn(element, column);
      grid.Children.Add(element);
    }
  }

  /// <summary>
  /// A caption beside an info mark whose tool tip holds the longer instructions; side by side, or
  /// the caption above the mark when vertical.
  /// </summary>
  public class TextBox2Image : UserControl
  {
    public TextBox2Image(string text, string popup_text, bool vertical = true)
    {
      // Vertical is the default, placing the caption above the mark.
      var panel = new StackPanel { Orientation = vertical ? Orientation.Vertical : Orientation.Horizontal };
      panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center });
      panel.Children.Add(new TextBlock { Text = " \u24D8", ToolTip = popup_text, VerticalAlignment = VerticalAlignment.Center });
      Content = panel;
    }
  }
}
