/*
 * Draws the holdover timeline: two rectangles that split the timeline width in proportion to the
 * holdover window and delay, plus arrows and two combo boxes. The Scale property scales the root,
 * while fonts and the x10 labels are divided by Scale so their text keeps its configured size.
 * Bind must set Config before any redraw. Redraws happen when Bind runs on a loaded control, on
 * Loaded once bound, and on any config property whose name starts with "Holdover".
 */
using System.ComponentModel;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {

    public partial class Si538xHoldoverControl {
        /// <summary>
        /// Defaults to 1.0. Every change goes to On_Scale_Changed.
        /// </summary>
        public static DependencyProperty Scale_Property = DependencyProperty.Register("Scale", typeof(double), typeof(Si538xHoldoverControl), new FrameworkPropertyMetadata((object) 1.0, FrameworkPropertyMetadataOptions.None, (d, e) => ((Si538xHoldoverControl) d).On_Scale_Changed(e)));
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public double Scale {
            get { return (double) GetValue(Scale_Property); }
            set { SetValue(Scale_Property, value); }
        }

        ISi538xHoldoverConfig Config;

        public Si538xHoldoverControl() {
            InitializeComponent();
            Loaded += Si538xHoldoverControl_Loaded;
        }

        protected void On_Scale_Changed(DependencyPropertyChangedEventArgs e) {
            // With Scale 2 the fonts are halved and the root is doubled, so the text renders at
            // UIConfig.Text_Font_Size.
            TB_Tighten_To.FontSize = TB_Free_Run.FontSize = TB_Holdover.FontSize = TB_Tighten_To_x10.FontSize = TB_Free_Run_x10.FontSize = UIConfig.Text_Font_Size / Scale;
            SF_Tighten_To_x10.ScaleY = SF_Tighten_To_x10.ScaleX = SF_Free_Run_x10.ScaleY = SF_Free_Run_x10.ScaleX = 1 / Scale;
            SF_Root.ScaleX = SF_Root.ScaleY = Scale = Scale;
        }
        public void Bind(ISi538xHoldoverConfig config) {
            Config = config;
            CB_Window.Bind(Config, nameof(Config.Holdover_Window), Config.Holdover_Window_Values);
            CB_Delay.Bind(Config, nameof(Config.Holdover_Delay), Config.Holdover_Delay_Values);
            Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
            // ActualWidth is only usable after load, so before that the redraw waits for the
            // Loaded handler.
            if (IsLoaded) {
                On_Holdover_Changed();
            }
        }
        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName.StartsWith("Holdover")) {
                On_Holdover_Changed();
            }            
        }

        private void Si538xHoldoverControl_Loaded(object sender, RoutedEventArgs e) {
            if (Config != null) {
                On_Holdover_Changed();
            }
        }
        private void On_Holdover_Changed() {
            CB_Window.IsEnabled = CB_Delay.IsEnabled = Config.Holdover_Enable;
            CV_Root.Opacity = Config.Holdover_Enable ? 1 : 0.5;

            var holdover_window = Config.Holdover_Window;
            var holdover_delay = Config.Holdover_Delay;

            // Each rectangle takes its share of ActualWidth minus 2. For example, with 3.0 and 1.0
            // and a width of 402 the rectangles get 300 and 100.
            RECT_Window.Width = holdover_window / (holdover_window + holdover_delay) * (DP_Timeline.ActualWidth-2);
            RECT_Delay.Width = holdover_delay / (holdover_window + holdover_delay) * (DP_Timeline.ActualWidth - 2);
            // A NaN width, such as 0/0 in floating point, becomes 0.1.
            if (double.IsNaN(RECT_Window.Width)) {
                RECT_Window.Width = 0.1;
            }
            if (double.IsNaN(RECT_Delay.Width)) {
                RECT_Delay.Width = 0.1;
            }

            var posInTimeline = DP_Timeline.Position_In_Parent().X;
            // The arrows stay straight (X2 = X1) when the window is at least 75 wide, or the delay
            // at least 65. Otherwise they point to the rectangle's midpoint, offset by the
            // timeline's X in its parent. For example, a window 40 wide with the timeline at X 10
            // gives X2 = 30.
            LINE_Tighten_To_Arrow.X2 = RECT_Window.Width >= 75 ? LINE_Tighten_To_Arrow.X1 : posInTimeline + RECT_Window.Width/2;
            LINE_Free_Run_Arrow.X2 = RECT_Delay.Width >= 65 ? LINE_Free_Run_Arrow.X1 : posInTimeline + RECT_Window.Width + RECT_Delay.Width/2;
        }
    }

}
