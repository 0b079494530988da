/*
 * Frames a child control with one torn edge, chosen by the Placement property. The constructor
 * maps each of the four sides to its DockPanel. On start-up and on every Placement change, the
 * code walks that map and shows only the panel whose side matches.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A white frame to display around a child control with the edge being torn.
    /// </summary>
    public partial class WhiteTornEdgeControl : UserControl
    {
        public enum PlacementSide { Left, Top, Bottom, Right };

        static public DependencyProperty Placement_Property = DependencyProperty.Register(
            "Placement", typeof(PlacementSide), typeof(WhiteTornEdgeControl), 
            new FrameworkPropertyMetadata(PlacementSide.Left, FrameworkPropertyMetadataOptions.None, (d, e) => ((WhiteTornEdgeControl)d).On_Placement_Changed(e)));

        public WhiteTornEdgeControl()
        {
            InitializeComponent();

            // The dictionary is built by its field initializer before this body runs. All four
            // sides are filled in, so every PlacementSide value has a panel.
            _Panels[PlacementSide.Bottom] = this.Bottom_Dock;
            _Panels[PlacementSide.Left] = this.Left_Dock;
            _Panels[PlacementSide.Right] = this.Right_Dock;
            _Panels[PlacementSide.Top] = this.Top_Dock;

            // Called by hand because the default Left does not trigger On_Placement_Changed.
            _Update_Panel_Visibility();
        }

        #region Dynamic Properties
        /// <summary>
        /// Defines which edge gets displayed.
        /// </summary>
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public PlacementSide Placement
        {
            get { return (PlacementSide)GetValue(Placement_Property); }
            set { SetValue(Placement_Property, value); }
        }
        #endregion

        #region WPF raised events
        protected void On_Placement_Changed(DependencyPropertyChangedEventArgs e)
        {
            _Update_Panel_Visibility();
        }
        #endregion

        #region Private methods
        private void _Update_Panel_Visibility()
        {
            foreach (var p in _Panels)
            {
                // Exactly one entry matches, so one panel is shown and the other three are hidden.
                // For example, Top shows Top_Dock only.
                p.Value.SetVisible(this.Placement == p.Key);
            }
        }
        #endregion

        #region Private data
        Dictionary<PlacementSide, DockPanel> _Panels = new Dictionary<PlacementSide, DockPanel>();
        #endregion
    }
}
