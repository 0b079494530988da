/*
 * Evaluates a typed rational-fraction expression and shows the result in several notations. The
 * expression text is either bound to a prefs object through Bind or edited directly. The Calc
 * button, Clear button, Enter-key validation and Bind all lead to Calc_And_Show, which parses the
 * text and writes either the formatted value or a red one-line error into Text_Results. Copy
 * places whatever Text_Results holds on the clipboard, error text included.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Controls {
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using Com.ValmeRix.Timing.WPF.Misc;
  using System.Text.RegularExpressions;
  using DevExpress.Xpf.Editors;

  /// <summary>
  /// Interaction logic for ExpressionEvaluateControl.xaml
  /// </summary>
  public partial class RationalFractionExpressionEvaluateControl : UserControl {
    public RationalFractionExpressionEvaluateControl() {
      this.InitializeComponent();

      this.Text_Results.Text = "";
      // Validation runs on Enter, and the handler recalculates from the value being validated
      // rather than from the editor's current Text.
      this.Text_Expression.ValidateOnEnterKeyPressed = true;
      this.Text_Expression.Validate += Text_Expr_Validate;
    }

    private Misc.RationalFractionExpressionCalculatorPrefs Prefs = null;

    public void Bind(Misc.RationalFractionExpressionCalculatorPrefs prefs) {
      this.Prefs = prefs;
      this.Text_Expression.Bind(prefs, Misc.RationalFractionExpressionCalculatorPrefs.Expression_Key);
      this.Calc_And_Show();
    }


    private void Button_Calc_Click(object sender, RoutedEventArgs e) {
      this.Calc_And_Show();
    }

    private void Button_Clear_Click(object sender, RoutedEventArgs e) {
      // When bound, clearing goes through Prefs rather than the editor; when unbound, the editor
      // itself is cleared.
      if (this.Prefs != null) {
        this.Prefs.Expression = "";
      } else {
        this.Text_Expression.EditValue = "";
      }
      this.Calc_And_Show();
    }

    private void Button_Copy_Click(object sender, RoutedEventArgs e) {
      UIUtils.Copy_Text_To_Clipboard(this.Text_Results.Text);
    }

    private void Text_Expr_Validate(object sender, ValidationEventArgs e) {
      string s = (e.Value != null) ? e.Value.ToString() : "";
      this.Calc_And_Show(s);
      // Validation is reported as passing for any input, so a bad expression never holds the
      // editor in an invalid state; errors appear only in Text_Results.
      e.IsValid = true;
      e.Handled = true;
    }

    void Calc_And_Show() {
      this.Calc_And_Show(this.Text_Expression.Text);
    }
    
    /// <summary>
    /// Shows results.
    /// </summary>
    void Calc_And_Show(string value) {
      // Reset to black first, because an earlier failure may have left the brush red.
      this.Text_Results.Foreground = new SolidColorBrush(Colors.Black);
      if (string.IsNullOrEmpty(value)) {
        this.Text_Results.Text = "";
        return;
      }
      try {
        Timing.Misc.RationalFraction frac = Device.Misc.TimingUtils.Parse_Fraction_Expression(value, true);
        // The first line shows the decimal, fraction and scientific forms joined by "  =  ". The
        // second line shows hertz in engineering notation with thousands grouping and up to 50
        // decimal places.
        this.Text_Results.Text = frac.As_String(Timing.Misc.RationalFraction.Notation.Decimal) + "  =  "
          + frac.As_String(Timing.Misc.RationalFraction.Notation.Fraction) + "  =  "
          + frac.As_String(Timing.Misc.RationalFraction.Notation.Scientific) + Environment.NewLine
          + frac.As_String(Timing.Misc.RationalFraction.FormatMode.Plain, Timing.Misc.Units.UnitID.Hertz, Timing.Misc.RationalFraction.Notation.Engineering, Timing.Misc.RationalFraction.Grouping.Thousands, 50, "");
      } catch (Exception ex) {
        this.Text_Results.Foreground = new SolidColorBrush(Colors.Red);
        // Removes CRLF pairs so the error stays on one line in the result box.
        this.Text_Results.Text = Regex.Replace(ex.As_One_Line_String(), "\r\n", "", RegexOptions.IgnoreCase);
      }
    }
  }
}
