using System.Windows;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Windows
{
    /// <summary>
    /// The rational fraction calculator tool window: the evaluate control bound to its preferences.
    /// </summary>
    public class RationalFractionExpressionEvaluateWindow : Window
    {
        public RationalFractionExpressionEvaluateWindow(RationalFractionExpressionCalculatorPrefs prefs)
        {
            Title = "Rational Fraction Calculator";
            Width = 600;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var control = new RationalFractionExpressionEvaluateControl();
            control.Bind(prefs);
            Content = control;
        }
    }
}
