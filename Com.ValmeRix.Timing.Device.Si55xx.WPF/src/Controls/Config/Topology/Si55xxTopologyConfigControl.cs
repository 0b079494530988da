/*
 * Shows the topology modes of a Si55xx design as a column of radio controls, with a diagram of one
 * mode beside it and an arrow pointing at that mode's entry. Bind must run before anything else,
 * because it stores and subscribes to the topology and fills the list. After that, hover events on
 * each radio control and every topology property change call the same redraw. A hovered mode that
 * differs from the selected one takes over the diagram in the hover colour, and leaving it
 * restores the selection. Diagram controls are created by reflection from the mode ID and are kept
 * until the ID changes.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology;
using Com.ValmeRix.Timing.Device.WPF.ViewModels;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology
{
    /// <summary>
    /// Interaction logic for Si55xxTopologyConfigControl.xaml
    /// </summary>
    internal partial class Si55xxTopologyConfigControl : UserControl
    {
        public Si55xxTopologyConfigControl()
        {
            this.InitializeComponent();

            // The designer keeps the XAML mock children for preview; at run time they are removed
            // so that Bind alone fills both panels.
            if (!UIUtils.Is_Design_Time(this))
            {
                //Delete mock data
                this.Modes_StackPanel.Children.Clear();
                this.Diagram_Container.Children.Clear();
            }
        }

        private bool? _Is_Dual_Ref;
        private Si55xxTopologyConfig _Topo;
        private Si55xxTopologyMode _Mode_Hovered;
        private Si55xxTopologyModeID? _Mode_Diagram_ID;

        /// <summary>
        /// Only the first call takes a topology and subscribes to it, so later calls keep redrawing
        /// the first topology even when given another design.
        /// </summary>
        public void Bind(Si55xxDesign design)
        {
            if (this._Topo == null)
            {
                this._Topo = design.Config.Topology;
                this._Topo.PropertyChanged += Topo_PropertyChanged;
            }

            //Header
            this.Header_TextBlock.Text = this.Header_TextBlock.Text.Replace("{PART} {REV}", design.Part_Name_Ungraded);

            // Before rebuilding, each old radio control is unbound and loses its hover handlers,
            // so discarded controls stop triggering redraws of this diagram.
            if (_Is_Dual_Ref != _Topo.Dual_Reference)
            {
                foreach (var x in this.Modes_StackPanel.Children.OfType<Si55xxTopologyModeRadioControl>())
                {
                    x.Unbind();
                    x.MouseEnter -= Modec_MouseEnter;
                    x.MouseLeave -= Modec_MouseLeave;
                }
                this.Modes_StackPanel.Children.Clear();

                foreach (var v in Si55xxGlobals.Topology_Modes)
                {
                    // Keeps modes whose reference type matches the topology and always keeps the
                    // single input clock mode; with Dual_Reference true, that mode is the only
                    // single-reference entry listed.
                    if (v.Dual_Reference != this._Topo.Dual_Reference && v.ID != Si55xxTopologyModeID.Single_Ref_RFPLL_Q_NA_NB) continue;

                    // The single input clock mode gets a heading TextBlock above its radio
                    // control.
                    if (v.ID == Si55xxTopologyModeID.Single_Ref_RFPLL_Q_NA_NB)
                    {
                        var tb = new TextBlock();
                        tb.Text = "Single Input Clock Mode";
                        tb.TextWrapping = TextWrapping.Wrap;
                        tb.SetMarginTop(10);

                        this.Modes_StackPanel.Children.Add(tb);
                    }

                    var w = new Si55xxTopologyModeRadioControl();
                    w.Bind(design, v);
                    w.SetMarginTop(10);
                    w.MouseEnter += Modec_MouseEnter;
                    w.MouseLeave += Modec_MouseLeave;

                    this.Modes_StackPanel.Children.Add(w);
                }
            }

            // Runs on every Bind, whether or not the list was rebuilt.
            Redraw_Diagram();
        }


        /// <summary>
        /// Clearing the hover makes the redraw fall back to the selected mode.
        /// </summary>
        private void Modec_MouseLeave(object sender, MouseEventArgs e)
        {
            this._Mode_Hovered = null;
            Redraw_Diagram();
        }


        private void Modec_MouseEnter(object sender, MouseEventArgs e)
        {
            // The cast relies on these handlers being attached only to the radio controls created
            // in Bind.
            this._Mode_Hovered = (sender as Si55xxTopologyModeRadioControl).Mode;
            Redraw_Diagram();
        }

        private void Topo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ignore the actual prop. changes, just look at the 'current state'
            Redraw_Diagram();
        }

        /// <summary>
        /// Chooses what to draw: a hovered mode that is not the selected one is drawn as a hover;
        /// with no selection, null is passed on; otherwise the hovered mode is passed (null or
        /// equal to the selection) and drawn as selected. Example: with A selected, hovering B
        /// draws B as a hover, and hovering A draws A as selected.
        /// </summary>
        private void Redraw_Diagram()
        {
            if (_Mode_Hovered != null && _Mode_Hovered.ID != _Topo.Mode_ID)
            {
                Redraw_Diagram(_Mode_Hovered, true);
            }
            else if (_Topo.Mode_ID == null)
            {
                Redraw_Diagram(null, false);
            }
            else
            {
                Redraw_Diagram(_Mode_Hovered);
            }
        }
        private void Redraw_Diagram(Si55xxTopologyMode mode, bool isHover = false)
        {
            // A null mode falls back to the topology's current mode.
            if (mode == null) mode = this._Topo.Mode;

            // With no mode, or the single input clock mode, both the diagram and the arrow are
            // hidden.
            if (mode == null || mode.ID == Si55xxTopologyModeID.Single_Ref_RFPLL_Q_NA_NB)
            {
                this.Diagram_Container_Grid.Visibility = Visibility.Collapsed;
                this.Diagram_Arrow.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Diagram_Container_Grid.Visibility = Visibility.Visible;
                this.Diagram_Arrow.Visibility = Visibility.Visible;

                // The diagram control is rebuilt only when the mode ID changes, so hovering in and
                // out of the same mode reuses it.
                if (_Mode_Diagram_ID != mode.ID)
                {
                    this.Diagram_Container.Children.Clear();
                    _Mode_Diagram_ID = mode.ID;

                    // The type name is this namespace plus ".Diagrams." plus the enum name.
                    // Type.GetType without an assembly name looks only in this assembly, and a
                    // missing class makes CreateInstance throw.
                    var viu = (UserControl)Activator.CreateInstance(Type.GetType($@"{this.GetType().Namespace}.Diagrams.{mode.ID.ToString()}"));

                    this.Diagram_Container.Children.Add(viu);
                }

                // The arrow is placed at the vertical centre of the matching radio control, for
                // example top 40 and height 30 give margin 55. With no matching control, it keeps
                // its old margin.
                var x = this.Modes_StackPanel.Children.OfType<Si55xxTopologyModeRadioControl>().FirstOrDefault(v => v.Mode.ID == mode.ID);
                if (x != null)
                    this.Diagram_Arrow.SetMarginTop( x.GetTop() + (x.ActualHeight / 2) );

                // The lead line and the arrow share one brush: the hover colour for a hovered
                // mode, otherwise the selected colour.
                this.LeadLine.Stroke = this.Diagram_Arrow.Stroke = new SolidColorBrush(Si55xxTopologyUI.Color_Stroke(isHover ? Si55xxTopologyUI.State.Hover : Si55xxTopologyUI.State.Selected));
            }

            // Runs even when the diagram is hidden. Every radio control's input-needed indicator
            // shows when no mode is selected and clears once one is.
            foreach (var x in this.Modes_StackPanel.Children.OfType<Si55xxTopologyModeRadioControl>())
            {
                var xxx = _Topo.Mode_ID == null;
                "[si55xx] TOPOgray {0} {1}".echo(x.Mode.ID, xxx);
                UIUtils.Set_Input_Needed(x.InputNeededIndicator, xxx);
            }
        }
    }
}
