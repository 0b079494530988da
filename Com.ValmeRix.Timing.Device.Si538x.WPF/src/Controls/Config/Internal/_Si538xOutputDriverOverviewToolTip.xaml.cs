/*
 * Code-behind for a tooltip control that gives an overview of the output drivers. After
 * construction, Configure must be called with a design, because the help element has no tooltip
 * until then.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using System.Windows;
using System.Windows.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary> Interaction logic for Si538xOutputDriverOverviewToolTip.xaml </summary>
    public partial class Si538xOutputDriverOverviewToolTip : UserControl
    {
        #region Constructors

        public Si538xOutputDriverOverviewToolTip()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Configure(Si538xDesign design)
        {
            // The tooltip content is built from the given design, so calling Configure again with
            // another design replaces it.
            this.Help_Tooltip_Control.ToolTip = Si538xUIUtils.Driver_Tooltip(design);
        }

        #endregion
    }
}
