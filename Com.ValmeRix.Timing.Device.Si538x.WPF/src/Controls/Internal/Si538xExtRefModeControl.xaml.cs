/*
 * Two buttons set the XA/XB external reference of a bound design either to crystal or to external
 * clock. Bind stores the design and ties each button to the config's mode key with its own mode
 * value. It then registers a property-changed handler on that config and refreshes once. From then
 * on, every change marks both buttons as needing input while the mode is None. The Orientation
 * dependency property moves the RefCLK button, once in the constructor and again on each change.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si538xExtRefModeControl.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Si538xExtRefModeControl : System.Windows.Controls.UserControl
    {
        public Si538xExtRefModeControl()
        {
            InitializeComponent();

            // Applied by hand here because the property callback only runs on a change away from
            // the default Vertical, so the initial layout would otherwise never be set.
            On_Orientation_Changed();

            // Both buttons share one group name. Next_ID grows on each construction, so each
            // control instance gets its own name, for example ending in 0 for the first instance
            // and 1 for the second.
            Button_RefCLK.Group_Name = Button_XAXB.Group_Name = "Si538xExtRefModeControl" + GetType().Name + Next_ID++;
        }

        private Device.Si538x.Data.Si538xDesign D;

        public static DependencyProperty Orientation_Property = DependencyProperty.Register(
            "Orientation", typeof(System.Windows.Controls.Orientation), typeof(Si538xExtRefModeControl),
            new FrameworkPropertyMetadata(System.Windows.Controls.Orientation.Vertical, FrameworkPropertyMetadataOptions.None,
                (d, e) => ((Si538xExtRefModeControl)d).On_Orientation_Changed(e)
            ));

        [System.ComponentModel.Category("ValmeRix")]
        public System.Windows.Controls.Orientation Orientation
        {
            get { return (System.Windows.Controls.Orientation)GetValue(Orientation_Property); }
            set { SetValue(Orientation_Property, value); }
        }

        private static int Next_ID = 0;

        /// <summary>
        /// Read through D on every access, so it can only be used after Bind has set the design.
        /// </summary>
        private Si538xXAXBConfig Ext_Ref => D.Config.XA_XB;

        public void Bind(Si538xDesign design)
        {
            D = design;

            Button_XAXB.Bind(Ext_Ref, Si538xXAXBConfig.Mode_Key, Si538xXAXBConfig.ModeID.XTAL);
            Button_RefCLK.Bind(Ext_Ref, Si538xXAXBConfig.Mode_Key, Si538xXAXBConfig.ModeID.ExtClock);
            Ext_Ref.Add_PropertyChanged_Weak_Handler(Ext_Ref_PropertyChanged);

            // Sets Input_Needed for the current mode at once, before any change event arrives.
            On_Mode_Changed();
        }
        private void Ext_Ref_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            On_Mode_Changed();
        }

        protected void On_Orientation_Changed(DependencyPropertyChangedEventArgs e)
        {
            On_Orientation_Changed();
        }

        private void On_Mode_Changed()
        {
            // Any property change on the config recomputes this, not only a change of Mode.
            Button_RefCLK.Input_Needed = Button_XAXB.Input_Needed = (Ext_Ref.Mode == Si538xXAXBConfig.ModeID.None);
        }
        private void On_Orientation_Changed()
        {
            if (Orientation == System.Windows.Controls.Orientation.Vertical)
            {
                Button_RefCLK.VerticalAlignment = System.Windows.VerticalAlignment.Bottom; Button_RefCLK.Margin = new Thickness(0, 0, 0, 0); return;
            }
            else
            {
                // The horizontal layout pins RefCLK to the top, 65 units in from the left and 6
                // units up.
                Button_RefCLK.VerticalAlignment = System.Windows.VerticalAlignment.Top; Button_RefCLK.Margin = new Thickness(65, -6, 0, 0); return;
            }
        }
    }
}
