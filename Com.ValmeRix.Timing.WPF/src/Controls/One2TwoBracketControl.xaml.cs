/*
 * Draws a bracket from its XAML and keeps its line rectangles as thick as Line_Thickness; each
 * change walks every Rectangle found under the control and resizes one dimension.
 */
using Com.ValmeRix.Timing.Core.DontRemapConstructors;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Core;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Com.ValmeRix.Timing.WPF.Controls {
    /// <summary>
    /// Interaction logic for One2TwoBracketControl.xaml
    /// </summary>
    public partial class One2TwoBracketControl : UserControl {
        public One2TwoBracketControl() {
            InitializeComponent();
        }


        /// <summary>
        /// The default is 0.0 and the callback runs only on a change, so the rectangles keep their
        /// XAML sizes until a different thickness is set.
        /// </summary>
        public static DependencyProperty Line_Thickness_Property = DependencyProperty.Register(nameof(Line_Thickness), typeof(double), typeof(One2TwoBracketControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, (a, b) => ((One2TwoBracketControl)a).On_Line_Thickness_Changed(b)));
        [Description("Thickness of the bracket's line")]
        [Category("ValmeRix")]
        public double Line_Thickness {
            get { return (double)GetValue(Line_Thickness_Property); }
            set { SetValue(Line_Thickness_Property, value); }
        }
        protected void On_Line_Thickness_Changed(DependencyPropertyChangedEventArgs e) {
            foreach (var r in UIUtils.Find_Controls<Rectangle>(this)) {
                // A NaN (auto) Height marks a vertical line sized by layout, so the thickness goes
                // to Width; otherwise the line is horizontal and its Height is set.
                if (double.IsNaN(r.Height)) {
                    r.Width = Line_Thickness;
                } else {
                    r.Height = Line_Thickness;
                }
            }
        }

    }
}
