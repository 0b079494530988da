/*
 * Colors a small marker made of Ellipse_Part and Text_Part, plus an optional caption. The colors
 * come from a table with one entry per theme and switch between an off pair and an on pair as the
 * mouse enters and leaves. Format_Theme applies the off colors and runs at construction, on a
 * Theme change and on mouse leave, while OnMouseEnter applies the on colors.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for HelpTooltipControl.xaml
    /// </summary>
    public partial class HelpTooltipControl : UserControl
    {
        public enum ThemeID
        {
            Standard,
            Inverted
        }

        public static DependencyProperty Theme_Property = DependencyProperty.Register(
            "Theme",
            typeof(ThemeID),
            typeof(HelpTooltipControl),
            new FrameworkPropertyMetadata(
                ThemeID.Standard,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as HelpTooltipControl).On_Theme_Changed(e)
                )
            );


        /// <summary>
        /// Color set for one theme: the Off pair is shown at rest and the On pair while the pointer
        /// is over the control.
        /// </summary>
        class ThemeInfo
        {
            public Color Ellipse_Off_Color;
            public Color Ellipse_On_Color;
            public Color Text_Off_Color;
            public Color Text_On_Color;
        }

        /// <summary>
        /// Holds one entry for each of the two ThemeID members; a new ThemeID needs an entry here,
        /// or Theme_Info throws KeyNotFoundException when that theme is used. Both themes give the
        /// text the same color on and off, so only the ellipse changes on hover.
        /// </summary>
        static Dictionary<ThemeID, ThemeInfo> Themes = new Dictionary<ThemeID, ThemeInfo>()
        {
            {
                ThemeID.Standard,
                new ThemeInfo()
                {
                    Ellipse_Off_Color = Color.FromRgb(100,100,100),
                    Ellipse_On_Color = Color.FromRgb(0,0,32),
                    Text_On_Color = Colors.White,
                    Text_Off_Color = Colors.White,
                }
            },
            {
                ThemeID.Inverted,
                new ThemeInfo()
                {
                    Ellipse_Off_Color = Color.FromRgb(220,220,200),
                    Ellipse_On_Color = Colors.White,
                    Text_On_Color = Colors.Black,
                    Text_Off_Color = Colors.Black,
                }
            }
        };

        [Category("ValmeRix")]
        [Description("Color scheme. Need something different? Update ThemeID and other code behind.")]
        public ThemeID Theme
        {
            get { return (ThemeID)GetValue(Theme_Property); }
            set { SetValue(Theme_Property, value); }
        }

        // The name the Si538x LOL header sets: a caption shown before the question mark.
        public string Text
        {
            get { return Caption_Part.Text; }
            // Not a dependency property, so it can't be the target of a binding; null or empty
            // collapses the caption so that it takes no layout space.
            set
            {
                Caption_Part.Text = value;
                Caption_Part.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        ThemeInfo Theme_Info
        {
            get { return Themes[Theme]; }
        }

        public HelpTooltipControl()
        {
            // InitializeComponent creates Ellipse_Part and Text_Part, so Format_Theme must come
            // after it.
            InitializeComponent();
            Format_Theme();
        }

        protected void On_Theme_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Applies the off colors even while the pointer is over the control; the on colors
            // come back on the next mouse enter.
            Format_Theme();
        }

        

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            Ellipse_Part.Fill = new SolidColorBrush(Theme_Info.Ellipse_On_Color);
            Text_Part.Foreground = new SolidColorBrush(Theme_Info.Text_On_Color);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            Format_Theme();
        }

        private void Format_Theme()
        {
            Ellipse_Part.Fill = new SolidColorBrush(Theme_Info.Ellipse_Off_Color);
            Text_Part.Foreground = new SolidColorBrush(Theme_Info.Text_Off_Color);
        }
    }
}
