using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Win32;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Misc {

  /// <summary>WPF convenience extension methods for several basic types.</summary>
  public static class WPFExtensionMethods {

    #region Window Extensions

    //
    // Window Location
    //

    public static Rect GetBounds(this Window window) {
      return new Rect(window.Left, window.Top, window.Width, window.Height);
    }

    public static Size GetSize(this Window window) {
      return new Size(window.Width, window.Height);
    }

    public static double Right(this Window window) {
      return window.Left + window.Width;
    }

    public static double Bottom(this Window window) {
      return window.Top + window.Height;
    }

    public static System.Windows.Point GetLocation(this Window window) {
      return new System.Windows.Point(window.Left, window.Top);
    }

    public static string GetCaption(this ContentControl c) { return (string)c.Content; }
    public static void SetCaption(this ContentControl c, string caption) { 
      // A single underscore marks an access key in WPF content, so each one is doubled to show it
      // literally; e.g. "A_B" becomes "A__B".
      c.Content = caption.Replace("_", "__");
    }

    /// <summary>
    /// The cast throws if Content holds a non-string object; a null Content returns null.
    /// </summary>
    public static string GetCaption(this CheckEdit c) { return (string)c.Content; }
    public static void SetCaption(this CheckEdit c, string caption) {
      c.Content = caption.Replace("_", "__");
    }

    public static void AddRange(this ItemCollection items, params object[] values) {
      foreach (var v in values) items.Add(v);
    }

    public static bool GetVisible(this UIElement c) => c.Visibility == Visibility.Visible;
    public static void SetVisible(this UIElement c, bool visible) => SetVisible(c, visible, /* prefer_collapse: */ true);
    public static void SetHidden(this UIElement c, bool hidden) => SetVisible(c, !hidden, /* prefer_collapse: */ false);
    public static void SetHidden(this UIElement c, bool hidden, bool prefer_collapse) => SetVisible(c, !hidden, prefer_collapse);
    /// <summary>
    /// Collapsed frees the element's layout space, Hidden keeps it; SetVisible defaults to
    /// collapse, SetHidden to hide.
    /// </summary>
    public static void SetVisible(this UIElement c, bool visible, bool prefer_collapse) {
      Visibility vis_2 = prefer_collapse ? Visibility.Collapsed : Visibility.Hidden;
      c.Visibility = visible ? Visibility.Visible : vis_2;
    }

    /// <summary>Extension method mimics Winforms Control.GetChecked().</summary>
    public static bool GetChecked(this ToggleButton toggle_button) => toggle_button.IsChecked.GetValueOrDefault(false);
    
    /// <summary>Extension method mimics Winforms Control.SetChecked().</summary>
    public static void SetChecked(this ToggleButton toggle_button, bool? value) => toggle_button.IsChecked = value;

    /// <summary>
    /// Only this overload tolerates a null control, returning false; the setter still requires a
    /// non-null one.
    /// </summary>
    public static bool GetChecked(this RadioButtonWithTextWrap radio_button) => radio_button == null ? false : radio_button.IsChecked.GetValueOrDefault(false);
    public static void SetChecked(this RadioButtonWithTextWrap radio_button, bool? value) => radio_button.IsChecked = value;

    public static bool GetChecked(this CheckEdit check_edit) => check_edit.IsChecked.GetValueOrDefault(false);
    public static void SetChecked(this CheckEdit check_edit, bool? value) => check_edit.IsChecked = value;

    /// <summary>Extension method returns typed table view.</summary>
    public static TableView TableView(this GridControl dx_grid) => (TableView)dx_grid.View;

    /// <summary>Extension method mimics Winforms Button.PerformClick().</summary>
    public static void PerformClick(this Button btn) {
      // Raises Click directly, so handlers run but no command bound to the button is invoked.
      btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
    }

    /// <summary>Extension method mimics Winforms RadioButton.PerformClick().</summary>
    public static void PerformClick(this RadioButton radio_button) {
      // Sets the checked state rather than raising a click, then moves focus to the control; the
      // focus result is ignored.
      radio_button.IsChecked = true;
      bool x = radio_button.Focus();
    }

    public static void PerformClick(this CheckEdit check_edit) {
      check_edit.IsChecked = true;
      bool x = check_edit.Focus();
    }

    public static void PerformMouseDown(this UIElement element) {
      // Create a new event providing the necessary properties required by
      // the target method and populate the arguments to the method via the EventArgs:
      element.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) {
        RoutedEvent = Mouse.MouseDownEvent,
        Source = element,
      });
    }

    public static void PerformMouseLeftButtonDown(this UIElement element) {
      // Create a new event providing the necessary properties required by
      // the target method and populate the arguments to the method via the EventArgs:
      element.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) {
        RoutedEvent = UIElement.MouseLeftButtonDownEvent,
        Source = element,
      });
    }

    public static void PerformMouseUp(this UIElement element) {
      // Create a new event providing the necessary properties required by
      // the target method and populate the arguments to the method via the EventArgs:
      element.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) {
        RoutedEvent = Mouse.MouseUpEvent,
        Source = element,
      });
    }

    public static void RefreshItemsSource(this LookUpEditBase lookup_editor) {
      // Special code required to cause this control to recheck its ItemsSource.
      // Normally if you set the ItemSource again, it will notice it is already bound and do nothing; this forces this widget
      // to truly re-bind to its ItemsSource, to pick up changes.
      var x = lookup_editor.ItemsSource;
      // Clearing to null before reassigning makes the control see a real change; assigning the
      // same reference again would be ignored.
      lookup_editor.ItemsSource = null;
      lookup_editor.ItemsSource = x;
    }

    #endregion Window Extensions

    #region Thickness Extensions

    /// <summary>Adding two Thickness objects adds each separate member: Right, Left, etc.</summary>
    public static Thickness Add(this Thickness thickness1, Thickness thickness2) {
      // Thickness is a struct, so the arguments are copies and the result is a new value; e.g.
      // (1,2,3,4)+(10,0,0,0) gives (11,2,3,4).
      return new Thickness(   // Naturally these operations are non-destructive on "this" objects.
        thickness1.Left + thickness2.Left,
        thickness1.Top + thickness2.Top,
        thickness1.Right + thickness2.Right,
        thickness1.Bottom + thickness2.Bottom);
    }

    #endregion Thickness Extensions

    #region UIElementCollection Extensions

    /// <summary>
    /// Despite the name, number_to_keep is the count kept from the front; e.g. 5 children and 2
    /// kept removes indices 2 through 4. Keeping exactly Count removes nothing.
    /// </summary>
    public static void RemoveAllButFirst(this UIElementCollection collection, int number_to_keep) {
      // A negative count is not caught here and is left for RemoveRange to reject.
      if (number_to_keep > collection.Count) {
        throw new ArgumentOutOfRangeException("Can't remove more elements than exist, " +
          "given " + number_to_keep + " and existing " + collection.Count + ".");
      }
      collection.RemoveRange(number_to_keep, collection.Count - number_to_keep);
    }

    #endregion UIElementCollection Extensions

    #region FrameworkElement Margin Extensions

    public static void AdjustMarginLeft(this FrameworkElement element, double add_to_left) {
      element.Margin = AdjustLeft(element.Margin, add_to_left);
    }

    public static void AdjustMarginTop(this FrameworkElement element, double add_to_top) {
      element.Margin = AdjustTop(element.Margin, add_to_top);
    }

    public static void AdjustMarginRight(this FrameworkElement element, double add_to_right) {
      element.Margin = AdjustRight(element.Margin, add_to_right);
    }

    public static void AdjustMarginBottom(this FrameworkElement element, double add_to_bottom) {
      element.Margin = AdjustBottom(element.Margin, add_to_bottom);
    }

    public static void SetMarginLeft(this FrameworkElement element, double new_left) {
      element.Margin = SetLeft(element.Margin, new_left);
    }

    public static void SetMarginTop(this FrameworkElement element, double new_top) {
      element.Margin = SetTop(element.Margin, new_top);
    }

    public static void SetMarginRight(this FrameworkElement element, double new_right) {
      element.Margin = SetRight(element.Margin, new_right);
    }

    public static void SetMarginBottom(this FrameworkElement element, double new_bottom) {
      element.Margin = SetBottom(element.Margin, new_bottom);
    }

    #endregion FrameworkElement Margin Extensions

    #region Thickness Extensions

    /// <summary>Adjust the value of the Left value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness AdjustLeft(this Thickness thickness, double add_to_left) {
      // Adding a Thickness that is zero everywhere else changes just the one side, e.g. Left 5
      // adjusted by -2 gives 3.
      return Add(thickness, new Thickness(add_to_left, 0, 0, 0));
    }

    /// <summary>Adjust the value of the Top value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness AdjustTop(this Thickness thickness, double add_to_top) {
      return Add(thickness, new Thickness(0, add_to_top, 0, 0));
    }

    /// <summary>Adjust the value of the Right value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness AdjustRight(this Thickness thickness, double add_to_right) {
      return Add(thickness, new Thickness(0, 0, add_to_right, 0));
    }

    /// <summary>Adjust the value of the Bottom value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness AdjustBottom(this Thickness thickness, double add_to_bottom) {
      return Add(thickness, new Thickness(0, 0, 0, add_to_bottom));
    }

    /// <summary>Change the value of the Left value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness SetLeft(this Thickness thickness, double new_left) {
      return new Thickness(new_left, thickness.Top, thickness.Right, thickness.Bottom);
    }

    /// <summary>Change the value of the Top value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness SetTop(this Thickness thickness, double new_top) {
      return new Thickness(thickness.Left, new_top, thickness.Right, thickness.Bottom);
    }

    /// <summary>Change the value of the Right value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness SetRight(this Thickness thickness, double new_right) {
      return new Thickness(thickness.Left, thickness.Top, new_right, thickness.Bottom);
    }

    /// <summary>Change the value of the Bottom value of the Thickness, creating a new copy and modifying it, but leaving the original alone.</summary>
    public static Thickness SetBottom(this Thickness thickness, double new_bottom) {
      return new Thickness(thickness.Left, thickness.Top, thickness.Right, new_bottom);
    }

    #endregion Thickness Extensions

    #region UIElement Extensions

    public static Point Position_In_Window(this FrameworkElement child) { return UIUtils.Position_In_Window(child); }
    public static Point Position_In_Parent(this Visual child, Visual parent) { return UIUtils.Position_In_Parent(child, parent); }
    public static Point Position_In_Parent(this FrameworkElement child) { return UIUtils.Position_In_Parent(child); }
    public static Rect Rect_In_Parent(this Control child, Visual parent) { return UIUtils.Rect_In_Parent(child, parent); }
    public static int Index_In_Parent(this FrameworkElement child) { return UIUtils.Index_In_Parent(child); }
    public static Panel Parent_Panel(this FrameworkElement element) { return element.Parent as Panel; }
    public static Window Parent_Window(this FrameworkElement element) { return UIUtils.Find_Parent<Window>(element); }

    /// <summary>
    /// Returns null for the first child; an element that is not in a Panel fails at Parent_Panel,
    /// which returns null.
    /// </summary>
    public static UIElement Sibling_Before(this FrameworkElement element) {
      int index = element.Index_In_Parent();
      if (index != 0) {
        return element.Parent_Panel().Children[index - 1];
      } else {
        return null;
      }
    }

    #endregion UIElement Extensions

    #region Effect Extensions

    public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color) {
      // Copies alpha and the channels byte for byte, so a System.Drawing color maps to the same
      // ARGB in WPF.
      return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    public static UIElement FadeIn(this UIElement uiElement, int durationInMilliseconds) {
      return UIUtils.FadeIn(uiElement, durationInMilliseconds);
    }

    public static UIElement FadeOut(this UIElement uiElement, int durationInMilliseconds) {
      return UIUtils.FadeOut(uiElement, durationInMilliseconds);
    }

    #endregion Effect Extensions

    #region Grid Layout Extensions

    public static void Set_Grid_Position(this UIElement element, int col_i, int row_i) {
      element.SetValue(Grid.ColumnProperty, col_i);
      element.SetValue(Grid.RowProperty, row_i);
    }

    public static void Set_Grid_Col(this UIElement element, int col_i) {
      element.SetValue(Grid.ColumnProperty, col_i);
    }

    public static void Set_Grid_Row(this UIElement element, int row_i) {
      element.SetValue(Grid.RowProperty, row_i);
    }

    public static void Set_Grid_Colspan(this UIElement element, int colspan) {
      element.SetValue(Grid.ColumnSpanProperty, colspan);
    }

    public static void Set_Grid_Rowspan(this UIElement element, int rowspan) {
      element.SetValue(Grid.RowSpanProperty, rowspan);
    }

    public static void Clear_All(this Grid grid) {
      if (grid != null) {
        grid.Clear_Children();
        grid.RowDefinitions.Clear();
        grid.ColumnDefinitions.Clear();
      }
    }

    public static void Add_Col(this Grid grid, string width_spec) {
      grid.Add_Grid_Col(width_spec);
    }

    public static void Add_Row(this Grid grid, string height_spec) {
      grid.Add_Grid_Row(height_spec);
    }

    #endregion Grid Layout Extensions

    #region Observables Extensions

    /// <summary>
    /// The binding path is "Value" on the observable itself, so the observable must expose a Value
    /// property.
    /// </summary>
    public static Binding Create_Data_Binding<T>(this NotifyPropertyChanged<T> observable) {
      return new Binding("Value") { Source = observable };
    }

    #endregion Observables Extensions

    #region File Dialog Extensions

    /// <summary>Added Try/Catch to the FileDialog box to catch a Win32Exception issue from invalid UNC paths.</summary>
    public static bool? ShowDialog2(this FileDialog d, Window owner = null) {
      try {
        // This is the Win32 file dialog from Microsoft.Win32; an owner of null shows it without a
        // parent.
        return d.ShowDialog(owner);
      } catch (Exception ex) {     // {"No file name is specified.\r\n"}  This may be caused by an invalid initial directory.
        Dbg.Show_Error(ex, "Exception occurred using FileDialog.");
        // The retry starts from the My Computer folder; if the second ShowDialog throws as well,
        // that exception is not caught here.
        d.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);    // Change initial dir to default.
        return d.ShowDialog(owner);
      }
    }

    #endregion File Dialog Extensions

    #region GenericBinding Observables Set Method

    /// <summary>
    /// A failed set is reported in a dialog and swallowed, so callers cannot tell from here whether
    /// the value was stored.
    /// </summary>
    public static void Set_With_Catch(this GenericBinding member, object value) {
      try {
        member.Set_With_Exceptions(value);
      } catch (Exception ex) {
        MessageWindow.Do_Show_Ex_Messages_Dialog(
          /* preamble: */ "Error: Failed to set object parameter value:\r\n" + member.Property + ".",
          /* exception: */ ex,
          /* postscript: */ "To continue, click OK, or to exit the application, click Cancel.",
          /* title: */ "Parameter Definition Error",
          /* class: */ ""
        );
      }
    }
    #endregion GenericBinding Observables Set Method
  }  // End class WPFExtensionMethods
}  // End namespace
