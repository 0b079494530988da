/*
 * Code-behind for a user control that groups a design-ID editor with a notes editor. Bind gives
 * each editor its data and then expands text macros in the design-ID group using the same
 * design-ID data.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Interaction logic for DesignIDAndNotesControl.xaml
    /// </summary>
    public partial class DesignIDAndNotesControl : UserControl
    {
        public DesignIDAndNotesControl()
        {
            InitializeComponent();
        }

        public void Bind(ISingleDeviceDesign design, IUserScratchBasedDesignID design_id_data)
        {
            Design_ID_Control.Bind(design_id_data);
            Design_Notes_Control.Bind(design);
            // Macro replacement runs after the design-ID control is bound, using the same
            // design_id_data object.
            TimingUIUtils.Replace_Design_ID_Text_Macros(Group_Design_ID, design_id_data);
        }
    }

}
