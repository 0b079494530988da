/*
 * Shows a design's estimated power and junction temperature report in an embedded web browser,
 * with an optional settings panel above it. The constructor builds the title from the design's
 * Power_Helper flags and adds a family-specific settings control only when power is configurable.
 * It also subscribes to the design's PowerCalculated event. Each recalculation re-renders the HTML
 * through Update_UI, queued to the UI thread, and the subscription is removed when the window
 * closes.
 */
using System;
using System.Windows;
using Free.Misc;
using DevExpress.Xpf.Bars;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
    /// <summary>
    /// Interaction logic for EstimatedPowerWindow.xaml
    /// </summary>
    public partial class EstimatedPowerWindow : Window
    {
        private readonly ISingleDeviceDesignWithPlan            Design;

        public EstimatedPowerWindow( ISingleDeviceDesignWithPlan design )
        {
            InitializeComponent();

            Design              = design;
            Icon                = SiApp.Engine.Icon;

            // title
            var                 list = new PelsaRel<string>();
            // Depending on what the design supports, the list holds "Total Power", "Junction
            // Temp", or both in that order. Update_UI rebuilds the same list for its error text.
            if( design.Power_Helper.Any_Power )
                list.Add( "Total Power" );
            if( design.Power_Helper.Tj )
                list.Add( "Junction Temp" );
            var                 ID = "Estimated " + StringHelper.List_With_Commas( list );

            Title               = design.Part_Name + " | " + ID;
            GroupBox_Power.Header
                                = ID;

            // This stays null when power is not configurable, and the browser click hook below is
            // only installed when a control was created.
            IEstimatedPowerSettingsControl ui = null;

            if( design.Power_Helper.Configurable )
            {
                // power settings UI
                ui              = PartFamilyUIServices.Service( design.Part_ID ).Create_Estimated_Power_Settings_Control();

                // The control is bound to the design before it is placed. It must also be a
                // UIElement, because it is cast to one when added to Grid_Top.
                ui.Bind( design );

                // top panel
                Grid_Top.Children.Add( (UIElement)ui );
            }
            else
            {
                // no settings UI
                UIUtils.Clear_Children( Grid_Table );

                // With no settings to show, the table grid is emptied, the bottom grid shows
                // Border_None instead, and the inputs group box is hidden.
                Grid_Bottom.Children.Add( Border_None );
                GroupBox_Inputs.Visibility
                                = Visibility.Collapsed;
            }

            // clicking in the browser closes the settings control's popups
            if( ui != null )
                UIUtils.Run_On_WebBrowser_Click( WebBrowserControl.Browser, () => ui.Close_Popups() );

            // redo power when power is recalculated
            Design.PowerCalculated  += Design_PowerCalculated;

            // window closed: unhook
            Closed                  += Si538xPowerWindow_Closed;

            // force UI update
            Update_UI();
        }

        
        private void Design_PowerCalculated( object sender, EventArgs e )
        {
            // The call is queued to the UI thread rather than run directly, because Update_UI
            // writes to the browser control.
            UIUtils.Run_On_UI_Thread_Async( () => Update_UI() );
        }
        
        private void Si538xPowerWindow_Closed( object sender, EventArgs e )
        {
            // window closed: unhook

            Design.PowerCalculated      -= Design_PowerCalculated;

            // The handler also detaches itself, so the window holds no subscriptions after
            // closing.
            Closed                      -= Si538xPowerWindow_Closed;
        }

        private void Button_Close_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void Button_Copy_Click( object sender, RoutedEventArgs e )
        {
            try
            {   
                // Both an HTML and a plain-text version of the report go on the clipboard. Any
                // failure is reported through ExceptionHelpers instead of escaping the click
                // handler.
                UIUtils.Copy_HTML_To_Clipboard( Design.Plan.Power.Html_Report(), Design.Plan.Power.Text_Report() );
            }
            catch( Exception x )
            {
                ExceptionHelpers.Unhandled( x, "Failed To Copy Html To Clippoard" );
            }
        }

        /// <summary>
        /// Picks one of three pages. With no plan it shows a prompt to compute; with a plan error
        /// it shows "Error - " plus the supported outputs and the wrapped error text; otherwise it
        /// shows the power report with assumptions left out. Both error pages are prefixed with an
        /// error-colored border.
        /// </summary>
        private void Update_UI()
        {
            // html content
            string                      html = "";
            bool                        is_error;
            if( Design.Plan == null )
            {
                is_error                = true;
                html                    += "Click the \"Compute\" button on the Power Configuration tab to view Estimated Power";
            }
            else if( Design.Plan.Has_Error )
            {
                is_error                = true;

                html                    += "Error";

                // title
                var                     x = new PelsaRel<string>();
                if( Design.Power_Helper.Any_Power )
                    x.Add( "Total Power" );
                if( Design.Power_Helper.Tj )
                    x.Add( "Junction Temp" );
                html                    += " - " + StringHelper.List_With_Commas( x ) + "<p>";

                html                    += HTMLHepers.DIV_Inline_Wrap( Design.Plan.Error );

                html                    += "<p/>";
            }
            else
            {
                is_error                = false;
                var                     options = new EstimatedPower.HtmlReportOptions() { Include_Assumptions = false };

                html                    += Design.Plan.Power.Html_Report( options );
            }

            if( is_error )
                html                    = HTMLHepers.Border_Structured( HTMLHepers.RES.ErrorColor ) + html;

            // show it
            WebBrowserControl.Browser.NavigateToString( html );
        }
    }
}
