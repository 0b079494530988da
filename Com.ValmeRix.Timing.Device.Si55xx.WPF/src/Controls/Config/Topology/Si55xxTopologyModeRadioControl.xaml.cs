/*
 * Draws one topology mode as a bordered radio option with the mode's caption and applications. The
 * first Bind stores the design's topology config and listens to its PropertyChanged; later Bind
 * calls keep that same config. A click anywhere on the control checks the radio. The border colors
 * are recomputed on hover and on every topology property change. Unbind detaches the listener and
 * needs an earlier Bind, because mConfig is null until then.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology
{
    /// <summary>
    /// Interaction logic for Si55xxTopologyModeRadioControl.xaml
    /// </summary>
    public partial class Si55xxTopologyModeRadioControl : UserControl
    {
        private Si55xxTopologyConfig mConfig;

        public Si55xxTopologyMode Mode { get; private set; }

        public Si55xxTopologyModeRadioControl()
        {
            InitializeComponent();

            this.MouseEnter += This_MouseEnter;
            this.MouseLeave += This_MouseLeave;

            this.MouseDown += This_MouseDown;
        }


        public void Bind(Si55xxDesign design, Si55xxTopologyMode mode)
        {
            // Subscribing only while no config is held prevents duplicate handlers when Bind is
            // called once per mode.
            if (this.mConfig == null)
            {
                this.mConfig = design.Config.Topology;
                this.mConfig.PropertyChanged += this.Topo_PropertyChanged;
            }

            this.Mode = mode;

            this.Radio.Text1 = mode.Caption;
            this.Radio.Text2 = mode.Applications.LZ("\n");
            this.Radio.Bind(this.mConfig, nameof(Si55xxTopologyConfig.Mode_ID), mode.ID);
            this.Update_Color();
        }


        public void Unbind()
        {
            this.mConfig.PropertyChanged -= this.Topo_PropertyChanged;
        }

        private void This_MouseLeave(object sender, MouseEventArgs e)
        {
            // The cursor also serves as the hover flag that Update_Color reads, so it is set
            // before the call.
            Cursor = Cursors.Arrow;
            this.Update_Color();
        }


        private void This_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
            this.Update_Color();
        }


        /// <summary>
        /// Lets a click on the border or text select the mode, not only a click on the radio
        /// itself.
        /// </summary>
        private void This_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Radio.IsChecked = true;
        }

        private void Topo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update_Color();
        }

        // fill and stroke colors depend on whether the mode is selected, hovered or not selected
        private void Update_Color()
        {
            Si55xxTopologyUI.State _state;

            // Selection beats hover, so a selected mode keeps its selected colors while the mouse
            // is over it.
            if (this.mConfig.Mode_ID == this.Mode.ID)
            {
                _state = Si55xxTopologyUI.State.Selected;
            }
            else if (this.Cursor == Cursors.Hand)
            {
                _state = Si55xxTopologyUI.State.Hover;
            }
            else
            {
                _state = Si55xxTopologyUI.State.NotSeleced;
            }

            this.border.Stroke= new SolidColorBrush(Si55xxTopologyUI.Color_Stroke(_state));
            this.border.Fill= new SolidColorBrush(Si55xxTopologyUI.Color_Fill(_state));
        }
    }
}
