/*
 * Drives the loss-of-lock settings panel for up to four phase detectors, A to D. The constructor
 * builds one trigger controller per detector, each tying together that detector's caption,
 * timer-enable checkboxes, trigger and clear level combos, and auto-set checkboxes. Bind must run
 * after construction. It stores the design, binds the first controllers to the matching LOL config
 * entries up to the design's PLL count, and hides the rest. It also shows the IOP block only in
 * 1PPS mode.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.Data;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    public partial class Si538xLOLMultiPLLControl
    {
        private Si538xDesign m_design;

        /// <summary>
        /// Holds the controllers in A, B, C, D order; Bind uses each one's position as its index
        /// into both the PLL list and the LOL config list.
        /// </summary>
        private readonly PelsaRel<Si538xLOLTriggerController> m_controllers = new PelsaRel<Si538xLOLTriggerController>();
        
        public Si538xLOLMultiPLLControl()
        {
            InitializeComponent();

            // wire up tooltips
            LOL_Auto_Set_HTC.ToolTip = Si538xUIUtils.LOL_Auto_Set_Tooltip;

            // add LOL triggers
            m_controllers.Add(new Si538xLOLTriggerController[]
                {
                    new Si538xLOLTriggerController()
                        {
                            // Controller A is the only one wired to the unlettered checkboxes and
                            // given the extra HTC control, whose tooltip Bind builds from LOL
                            // config entry 0.
                            Text_Caption = LOLA_Text,
                            Check_Timer_Enable = LOLA_Timer_Enable,
                            Check_Timer_Enable_Auto_Set = LOL_Clear_Timer_Auto_Set,
                            Combo_Trigger = LOLA_Trigger_Level,
                            Combo_Clear = LOLA_Clear_Level,
                            Check_Auto_Set = LOL_Auto_Set,
                            Check_Relaxed_Auto_Set = LOL_Auto_Set_Relaxed,
                            Other_Timer_Enable_Auto_Set_Controls = new[] {LOL_Clear_Timer_Auto_Set_HTC}
                        }
                });
            m_controllers.Add(new []
                {
                    new Si538xLOLTriggerController()
                        {
                            Text_Caption = LOLB_Text,
                            Check_Timer_Enable = LOLB_Timer_Enable,
                            Check_Timer_Enable_Auto_Set = LOLB_Clear_Timer_Auto_Set,
                            Combo_Trigger = LOLB_Trigger_Level,
                            Combo_Clear = LOLB_Clear_Level,
                            Check_Auto_Set = LOLB_Auto_Set,
                            Check_Relaxed_Auto_Set = LOLB_Auto_Set_Relaxed
                        }
                });
            m_controllers.Add(new[]
                {
                    new Si538xLOLTriggerController()
                        {
                            Text_Caption = LOLC_Text,
                            Check_Timer_Enable = LOLC_Timer_Enable,
                            Check_Timer_Enable_Auto_Set = LOLC_Clear_Timer_Auto_Set,
                            Combo_Trigger = LOLC_Trigger_Level,
                            Combo_Clear = LOLC_Clear_Level,
                            Check_Auto_Set = LOLC_Auto_Set,
                            Check_Relaxed_Auto_Set = LOLC_Auto_Set_Relaxed
                        }
                });
            m_controllers.Add(new[]
                {
                    new Si538xLOLTriggerController()
                        {
                            Text_Caption = LOLD_Text,
                            Check_Timer_Enable = LOLD_Timer_Enable,
                            Check_Timer_Enable_Auto_Set = LOLD_Clear_Timer_Auto_Set,
                            Combo_Trigger = LOLD_Trigger_Level,
                            Combo_Clear = LOLD_Clear_Level,
                            Check_Auto_Set = LOLD_Auto_Set,
                            Check_Relaxed_Auto_Set = LOLD_Auto_Set_Relaxed
                        }
                });
        }

        /// <summary>
        /// Reads through m_design, so it is usable only after Bind has stored a design; before that
        /// the access throws.
        /// </summary>
        private Si538xLOLConfigList LOL_Config { get { return m_design.Config.Monitor.LOL; } }

        public void Bind( Si538xDesign design)
        {
            m_design = design;
            // Entry 0 is the same entry controller A is bound to below, so this tooltip describes
            // detector A's settings.
            LOL_Clear_Timer_Auto_Set_HTC.ToolTip = Si538xUIUtils.LOL_Clear_Timer_Auto_Set_Tooltip(LOL_Config[0]);

            for (int i = 0; i < m_controllers.Count; ++i )
            {
                var controller = m_controllers[i];
                // With two PLLs, for example, controllers 0 and 1 are bound to LOL_Config[0] and
                // [1], and controllers 2 and 3 are hidden. Indexing LOL_Config this way expects it
                // to have an entry for every PLL index.
                if (i < design.Config.PLLs.Count)
                {
                    controller.Bind(LOL_Config[i]);
                }
                else
                {
                    controller.Hide_All();
                }
            }

            // The null test short-circuits, so PPS_Mode is read only when a FW1pps object exists.
            IOP_Block.SetVisible(m_design.FW1pps != null && m_design.FW1pps.PPS_Mode);
        }
    }

    
}
