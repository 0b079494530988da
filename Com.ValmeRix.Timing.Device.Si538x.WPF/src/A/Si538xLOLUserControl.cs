/*
 * Editor for the first LOL configuration of a design. Bind stores the design and sets tooltips
 * from that configuration. It then builds a Si538xLOLTriggerController over this control's check
 * boxes, combo boxes and panels, binds the controller to the configuration and finally binds the
 * diagram.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;

namespace A
{
    /// <summary>
    /// Interaction logic for Si538xLOLUserControl.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    internal partial class Si538xLOLUserControl : UserControl, ISi538xBindDesign
    {

        public Si538xLOLUserControl() : base()
        {
            InitializeComponent();
            // Set once here because this tooltip does not depend on the design.
            Help_Auto_Set.ToolTip = Si538xUIUtils.LOL_Auto_Set_Tooltip;
        }

        /// <summary>
        /// Replaced on each Bind; the previous controller is simply dropped.
        /// </summary>
        Si538xLOLTriggerController _Controller;

        Si538xDesign _Design;

        private Si538xLOLConfig LOL_Config
        {
            // Always index 0 of the LOL list, and it reads _Design, so it is only usable after
            // Bind assigns it.
            get { return _Design.Config.Monitor.LOL[0]; }
        }

        public void Bind(Si538xDesign design)
        {
            // Must come first because the tooltip calls below go through LOL_Config, which reads
            // _Design.
            _Design = design;

            Help_Clear_Timer_Auto_Set.ToolTip = Si538xUIUtils.LOL_Clear_Timer_Auto_Set_Tooltip(LOL_Config);
            Help_Clear_Timer_Value_Auto_Set.ToolTip = Si538xUIUtils.LOL_Clear_Timer_Value_Auto_Set_Tooltip(LOL_Config);

            _Controller = new Si538xLOLTriggerController()
            {
                Check_Timer_Enable = Check_Timer_Enable,
                Check_Timer_Enable_Auto_Set = Check_Timer_Enable_Auto_Set,
                Combo_Trigger = Combo_Trigger,
                Combo_Clear = Combo_Clear,
                Check_Auto_Set = Check_Auto_Set,
                Check_Relaxed_Auto_Set = Check_Relaxed_Auto_Set,
                Other_Timer_Enable_Auto_Set_Controls = new UIElement[] { Help_Clear_Timer_Auto_Set, Rect_Timer_Enable },
                Check_Clear_Timer_Value_Auto_Set = Check_Clear_Timer_Value_Auto_Set,
                Clear_Timer_Value = Clear_Timer_Value,
                Panel_Clear_Timer_Value = Panel_Clear_Timer_Value,
            };

            // The controller receives the configuration only after all its control references are
            // assigned in the initializer.
            _Controller.Bind(LOL_Config);

            // The diagram is bound last and receives the whole design.
            Diagram.Bind(design);
        }

    }
}
