/*
 * A WPF panel binds to a Si55xxDesign and builds one Si55xxPhaseDelayDividerControl for each
 * assigned output whose divider is Q_Div, binding each to that output's delay. When the design
 * raises EnhancedStaticDelayUpdated, every helper's static part re-reads its desired value. Bind
 * also fills an overview text whose time figures come from the plan's VCO frequency. The report
 * and help buttons open modal dialogs, and the report reads Design, so Bind must run before the
 * report button is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OutputSkew
{
    public partial class Si55xxPhaseDelayControl : ISi55xxDesignBind
    {
        /// <summary>
        /// Null until the first Bind, which lets Bind tell whether an earlier subscription needs
        /// removing.
        /// </summary>
        private Si55xxDesign Design;
        /// <summary>
        /// One entry per Q_Div output, in the same order as the stack panel's children; rebuilt on
        /// every Bind.
        /// </summary>
        private List<Si55xxPhaseDelayDividerControl> Helpers = new List<Si55xxPhaseDelayDividerControl>();
        private GridRowColResizer Resizer;

        public Si55xxPhaseDelayControl()
        {
            InitializeComponent();
            // Created after InitializeComponent, because Layout_Grid exists only once the XAML has
            // been loaded.
            this.Resizer = new GridRowColResizer( this.Layout_Grid ) ;
        }
        private bool Show_Right_Side_Help { get { return false; } }
        private String Help_Label { get { return "Enhanced Phase Delay Configuration Help"; } }

        #region Implement IDesignBind
        public void Bind(Si55xxDesign design)
        {
            // Detaching from the previous design stops its updates from reaching helpers that were
            // built for a different design.
            if (this.Design != null) {
                this.Design.EnhancedStaticDelayUpdated -= new EventHandler<Si55xxDesign.EnhancedStaticDelayUpdatedEventArgs>(Design_EnhancedStaticDelayUpdated);
            }

            this.Design = design;
            Design.EnhancedStaticDelayUpdated += new EventHandler<Si55xxDesign.EnhancedStaticDelayUpdatedEventArgs>(Design_EnhancedStaticDelayUpdated);
            this.Write_Register_Button.ToolTip = "Update register map with current settings";

            this.Design.Config.Phase_Delay.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Enhanced_Phase_Delay_PropertyChanged);

            //
            // Create a helper control for each matching output and bind it to the output's delay.
            //
            UIUtils.Clear_Children(this.Divider_Helper_Stack_Panel);
            // The panel and the list are both cleared, so binding again replaces the helpers
            // instead of adding duplicates.
            this.Helpers.Clear();
            foreach (Si55xxOutputConfig output_config in this.Design.Meta.Assigned_Outputs().Where( o => o.Divider == Si55xxOutputDividerID.Q_Div )) {
                var helper = new Si55xxPhaseDelayDividerControl();
                // NaN width and height let WPF size each helper to its content.
                helper.Width = Double.NaN;
                helper.Height = Double.NaN;
                // The second argument is true only for the first helper, because Helpers.Count is
                // zero only before the first Add.
                helper.Bind( output_config.Delay, this.Helpers.Count == 0 );
                int index = this.Divider_Helper_Stack_Panel.Children.Add(helper);
                this.Helpers.Add(helper);
            }
            // Runs after the loop, so every helper exists when its enabled state is set.
            Enable_Disable_Helper_Static_Dividers();

            Update_Help_UI();
        }

        private void Enhanced_Phase_Delay_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        private void Button_Report_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Show_Text_Report();
        }
        private void Button_Help_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Show_Help();
        }
        #endregion Implement IDesignBind

        #region Other stuff
        /// <summary>
        /// Each helper's static helper re-reads its desired value whenever the design reports a
        /// static delay change.
        /// </summary>
        private void Design_EnhancedStaticDelayUpdated(object sender, Si55xxDesign.EnhancedStaticDelayUpdatedEventArgs e)
        {
            foreach (var helper in Helpers) {
                helper.Static_Helper.Set_From_Desired();
            }
        }
        private void Enable_Disable_Helper_Static_Dividers()
        {
            this.Helpers.ForEach(h=>h.Enable_Disable());
        }

        private void Update_Help_UI()
        {
            String sync_time_avb_str = "";
            String non_sync_time_avb_str = "";
            // Without a plan or an Fvco value, both time strings stay empty and the overview shows
            // no figures.
            if (this.Design.Has_Plan && this.Design.Plan.Fvco != null) {
                double vco_freq = (Double)this.Design.Plan.Fvco;
                // With Fvco = 1e10, the sync time is 1/1e10 = 1e-10 seconds and the static delay
                // time is 1e-10/4 = 2.5e-11 seconds, both formatted with Tabs.SIGFIG3.
                sync_time_avb_str = Tabs.Tab + Tabs.SIGFIG3.Format((1.0 / vco_freq)) + " seconds";
                non_sync_time_avb_str = Tabs.Tab + Tabs.SIGFIG3.Format((1.0 / vco_freq / 4.0)) + " seconds";
            }
            String info = @"Output to output phase delay has two parts (El=sync mux, and E2.4=static delay).
<br/>
The sync mux can only adjust outputs sourced from PLL_A.
<br/>
The static delay in FVCO periods can delay any output, but only once per period.
<br/>
Alternating El and E2.4 is how the A to B case is supported.
<br/>
------------------------<br/>
Sync Mux range: 1 to 4 for El, 0 to 2047 for E2, or 0 to 8188 for E3.
<br/>
Time available via sync mux:
" + sync_time_avb_str + @".
<br/>
------------------------<br/>
Period Static Delay range: 1 to 4095 (or 16383 for premium outputs). This is a per PLL (or VCO) adjustment, so the finest time available is when the PLL is sourcing a single output.
<br/>
Time available via period static delay:
"+ non_sync_time_avb_str + @".";
            this.Overview_Text_Block.Text = info;
        }

        private void Show_Text_Report()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine( "------------------------" );
            sb.AppendLine( "Enhanced Phase Delay Registers" );
            sb.AppendLine();

            // The exception is caught, so the window still opens and shows an error line after the
            // header instead of the register text.
            try {
                sb.Append( this.Design.Config.Phase_Delay.ToTextReport() );
            } catch (Exception ex) {
                sb.AppendLine( "  *** Exception building text report: " + Utils.Signal_Message( ex ) );
            }

            // The active window is set as Owner, so the modal dialog opens over it.
            SimpleTextWindow win = new SimpleTextWindow( Design.Part_Name + " Enhanced Phase Delay.txt", sb.ToString(), Design.Other_Filename + "_phase_delay.txt", "", "", null ) {
                Width = 750,
                Height = 675,
                Owner = UIUtils.Get_Active_Window()
            };
            // Blocks until the report window is closed.
            win.ShowDialog();
        }

        private void Show_Help()
        {
            HtmlLines help = new HtmlLines();
            help.add( "Sets the delay of individual outputs in FVCO periods. Finest adjustment is directly controlled via TICO, but adjustment in Feedback-FVCO periods is multiplied by the number of outputs the synthesizer supplies." );
            help.add( "FVCO must be present for any assigned output before clicking on button to write to register map." );
            MessageWindow.Do_Show_Html_Dialog( help.ToString(), this.Help_Label, "" );
        }
        #endregion Other stuff
    }
}
