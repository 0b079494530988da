/*
 * Fills a clock-output page from one Si538xDesign. Bind first hands the design to the output
 * controls and the output settings control, then picks an explanatory message by architecture ID.
 * It shows or hides the clock-output group and several grid columns by enhanced JESD204 support
 * and binds two divider popups to pairs of setting names. Last, it replaces the diagram with one
 * that MakeDiagram picks by part ID. The class keeps no fields, so each Bind call sets the message
 * text, visibilities and diagram afresh.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic.Internal
{
    /// <summary>
    /// Interaction logic for Si538xEVBClockOutputsControl.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class Si538xEVBClockOutputsControl : UserControl, ISi538xBindDesign
    {
        public Si538xEVBClockOutputsControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            Si538xUIUtils.Bind_Output_Controls(design, Grid_Main);
            Control_Output_Settings.Bind(design);

            // Only BX and FA get a fixed message. Every other architecture gets the default text,
            // which is assigned with = before the optional ZDB line is appended with +=, so no
            // text from an earlier Bind survives.
            switch (design.Arch_ID)
            {
                case Si538xArchID.BX:
                    TB_Device_Message.Text = "Clock outputs reside on output banks A (CLOCK_OUT0_P & _N) and B (CLOCK_OUT1_P & _N)." + Environment.NewLine + "Bank A supports LVDS or LVPECL" + Environment.NewLine + "Bank B support HCSL";
                    break;
                case Si538xArchID.FA:
                    TB_Device_Message.Text = "Clock outputs connect to the inputs of output drivers. Drivers are programmed for either MUX or DUAL mode." + Environment.NewLine + "In Mux Mode: the device has four output drives. Outputs YA and YB are connected to Driver A, Outputs YC and YD are connected to Driver B, etc." + Environment.NewLine + "In Dual Mode the device has eight output drivers, Outputs YA through YH are each connected to  a unique output driver (A through H).";
                    break;
                default:
                    TB_Device_Message.Text = "Status Point 2" + Environment.NewLine + "Any device can use configure each buffer for any of the 4 output standards. However, some specifications are designed for devices that use dedicated output types, such as that listed in Si5380-DA Rev E. For those part, the yColor is ignored.";
                    if(design.Meta.Supports_ZDB)
                    {
                        TB_Device_Message.Text += Environment.NewLine + "Intended for most devices in ZDB mode where either output can be used as FB_CLKIN & FB_CLKIN#";
                    }
                    break;
            }

            // Enhanced JESD204 parts hide the standard clock output group and main grid column 1;
            // other parts show them again, the column at its XAML width (Auto).
            var isJESD = design.Meta.Supports_Enhanced_JESD204;
            if(isJESD)
            {
                GroupBox_Clock_Outputs.Visibility = Visibility.Collapsed;
                UIUtils.Set_Grid_Col_Visibility(Grid_Main, 1, false, "JESD Section");
            }
            else
            {
                GroupBox_Clock_Outputs.Visibility = Visibility.Visible;
                UIUtils.Set_Grid_Col_Visibility(Grid_Main, 1, true, "Auto");
            }
            // Columns 7 and 8 of Grid_Outputs follow isJESD directly, the reverse of Grid_Main
            // column 1: a JESD part shows them and other parts hide them.
            UIUtils.Set_Grid_Col_Visibility(Grid_Outputs, 7, isJESD, "Spread Spectrum Runt Pulse Fix Section");
            UIUtils.Set_Grid_Col_Visibility(Grid_Outputs, 8, isJESD, "P-Like Output Runt Pulse Fix Section");

            PopupEdit_Dividers.Bind(design, "K_PLL_PDIV_MULT", "K_PLL_PDIV_DEN");
            PopupEdit_Dividers_Large.Bind(design, "K_PLL_PDIV_MULT0", "K_PLL_PDIV_DEN0");
            // The two separators are visible only when the design's meta marks a P-like grade.
            UIUtils.Set_Visible(design.Meta.Is_P_Like_Grade, Separator_P_Like_0, Separator_P_Like_1);
            Si538xUIUtils.Update_P_Like_Output_Editor_Visibility(design, GroupBox_Clock_Outputs, Grid_Outputs_PLike, Grid_Outputs, 14);

            var diz = MakeDiagram(design);
            // Clearing first keeps exactly one diagram in Grid_Diagram when Bind runs more than
            // once.
            Grid_Diagram.Children.Clear();
            Grid_Diagram.Children.Add(diz);
        }

        private UIElement MakeDiagram(Si538xDesign design)
        {
            // Si5332 and Si5338 share one diagram class. Any part ID not listed falls through to
            // Si538xClock12OutputsGenericDiagramControl, and each call builds a new element.
            switch(design.Part.ID)
            {
                case PartID.Si5332:
                case PartID.Si5338:
                    return new Si5338ClockOutputsDiagram();
                case PartID.Si5382:
                    return new Si5382ClockOutputsDiagram();
                case PartID.Si5396:
                    return new Si5396CDOutputDiagramControl();
            }
            return new Si538xClock12OutputsGenericDiagramControl();
        }
    }
}
