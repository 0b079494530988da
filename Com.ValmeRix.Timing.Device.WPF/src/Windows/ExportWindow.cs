/*
 * Builds a tools window for exporting a single-device design in several formats. The constructor
 * looks at which exports the design's metadata supports. It binds each supported standard tab to
 * the window, the design and that tab's part of the preferences object, and hides the tab header
 * of each unsupported one. It then adds tabs from the part family's UI service. It also builds an
 * HTML description page and shows it in an embedded browser, where link clicks are caught and
 * turned into requests to open CLI documents. Run_Export wraps an export action with busy-state
 * handling and, on success, shows a dialog that can open the exported file or folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.WinForms;
using FreeMisc.Core.Base;
using FreeMisc.MicroJson;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
    public partial class ExportWindow : Window
    {
        public static string Stylesheet;

        public ExportWindow(
            ISingleDeviceDesignWithPlan design,
            ExportWindowPrefs prefs)
        {
            InitializeComponent();
            
            // Hooked before the description page loads, so every link click in that page reaches
            // Browser_Intro_Navigating.
            Browser.Browser.Navigating += new NavigatingCancelEventHandler(Browser_Intro_Navigating);

            Prefs = prefs;
            // Base path for default export file names: the Registers tab gets path + ".csv" and
            // the Settings tab gets path + ".rsk".
            var path = (design as ISingleDeviceDesign).Other_Filename;

            Icon = Com.ValmeRix.Timing.WPF.Misc.SiApp.Engine.Icon;
            Title = (design as ISingleDeviceDesign).Part_Name;
            // For a profile design the profile number joins the title; for example profile 3 gives
            // "<part name> - Profile 3 Export Tools".
            if ((design as ISingleDeviceDesign).Is_Profile)
            {
                Title += " - Profile " + (design as ISingleDeviceDesign).Profile.Number;
            }
            Title += " Export Tools";

            // Looked up by family ID. It supplies the custom tabs, description lines and tool
            // descriptions used below, so it must be set before those calls.
            Part_UI_Service = PartFamilyUIServices.Service((design as ISingleDeviceDesign).Family_ID);        

            // Each standard tab is bound only when the metadata supports its export, and is hidden
            // otherwise. Hidden tabs are never bound.
            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.Registers))
            {
                Registers.Bind(this, design, prefs.Registers, path + ".csv");
            }
            else
            {
                Registers_Tab.SetVisible(false);
            }
           
            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.MultiProject))
            {
                Multi_Project.Bind(this, prefs.Multi_Project);
            }
            else
            {
                Multi_Project_Tab.SetVisible(false);
            }

            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.Regmap))
            {
                Register_Map.Bind(this, design, prefs.Regmap);
            }
            else
            {
                Register_Map_Tab.SetVisible(false);
            }

            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.Settings))
            {
                Settings.Bind(this, design, prefs.Settings, path + ".rsk");
            }
            else
            {
                Settings_Tab.SetVisible(false);
            }

            // Custom tabs are placed among the tabs already created by InitializeComponent; see
            // Display_Custom_Export_Tabs for the ordering rule.
            Display_Custom_Export_Tabs(Part_UI_Service.Create_Export_Window_Custom_Tabs(this, design).ToList());

            var screen = ScreenUtils.Screen_Rect_From_Mode(ScreenUtils.ScreenMode.Screen_With_Mouse_Cursor, this);
            // When the screen under the mouse cursor is taller than 800, the window height is set
            // to 765; on smaller screens the height from the markup is kept.
            if (screen.Height > 800)
            {
                this.Height = 765;
            }

            //  Fill in Description Tab
            var sb = new System.Text.StringBuilder();

            // The description page is one HTML string: title, family-specific lines, an overview,
            // one section per supported export, then tools, resources and closing text.
            sb.Append("<span class=\"PageTitle\">");
            sb.Append("Fabrikam Clock Platform Export Tools</span>");

            // Each family-supplied line is prefixed with a line break; an empty sequence adds
            // nothing.
            foreach (var line in Part_UI_Service.Create_Export_Window_Description(design))
            {
                sb.Append("<br/>" + line);
            }

            sb.Append("<h2>Overview</h2>");
            sb.Append("<p>This window lets you export data that you can then use to reference your design or talk to your device as an alternative to using the Clock Platform application. Even when used in conjunction with Clock Platform, the export functions are useful if you are making changes to your design at a lower level and want to deliver those changes.");

            // These sections repeat the same support checks used for the tabs, so a hidden tab
            // also has no description section.
            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.Registers))
            {
                sb.Append("<p><h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">Registers</h3>" +
                    "This feature allows you to export a human-readable CSV file that you can open in Excel or other spreadsheet software. It lists the register addresses and values used by your configuration. You can use it to check that your configuration is writing the correct registers or to better understand how your design is implemented. Many other data sheets also provide human-readable register listings. You can use them as a reference or use Excel to perform a comparison between what is listed there and the register list you have generated.");
            }

            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.Settings))
            {
                sb.Append("<p<h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">CLI Data</h3>" +
                    "This button allows you to export both a .rsk settings file in XML format for your part and a Python script that you can execute in your python environment to recreate this design.");
            }

            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.MultiProject))
            {
                sb.Append("<p<h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">Multi-Project</h3>" +
                    "If your DUT includes a memory section that can store more than one project then this tool allows you to compare two projects or export all projects in your DUT memory section into one or more .rsk files.");
            }

            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.Regmap))
            {
                sb.Append("<p<h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">Register Map</h3>" +
                    "This feature exports an Excel file that shows the difference between the features of (1) your product, (2) your design, and (3) the CBPro evaluation board on which you are testing your product.");
            }

            // These about:blank- links are never loaded. Browser_Intro_Navigating checks each one
            // for the text "CLI-Intro" and opens the matching CLI document instead.
            sb.Append("<p><h2 style=\"margin-top: 12pt;\">Tools and Supporting Documentation</h2>" +
                "<p><h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">Command Line Interface (CLI)</h3>" +
                "<p>The <a href='about:blank-CLI-Intro'>CLI Intro Presentation</a> shows you how to use the CLI to control your device from Python. The CLI Programmer's Guide provides <a href='about:blank-CLI-User-Guide'>complete documentation for all API elements</a> of the CLI.");

            if ((design as ISingleDeviceDesign).Meta.Supports_Export(IO.StandardExportID.MultiProject))
            {
                sb.Append("<p><h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">Multi-Project Export Tool</h3>" +
                    "<p>You can export multiple projects from the DUT to individual .rsk files from the clock or compare them to your current design to see the multiple projects differ.");
            }

            sb.Append("<p><h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">Register Export Tools</h3>");
            sb.Append("<p>You can export register initialization lists, both a set of registers that completely specifies the design you are creating as well as the registers for the modified portions when you modify a prior design.");

            // Family-specific tool descriptions are appended unchanged between the register tools
            // section and the resources section.
            foreach (var desc in Part_UI_Service.Create_Export_Window_Tool_Descriptions(design)) { sb.Append(desc); }

            sb.Append("<p><h3 style=\"padding-top: 8pt; margin: 0pt; padding-bottom: 0pt;\">More Resources</h3>" +
                "<p>In addition to the Clock Programmer's Origination Kit CLKBLDR-PROTO-EK" +
                ", you receive in your CBPro Supply Chain Adapter, there are several other development and production programming systems that you can " +
                "order and test for development convenience or for ramp use" +
                ". The " +
                "Clock Bulding System Flexible Architecture Guide" +
                " provides a high level overview of our architecture and provides links to all of the resources you are likely to need." +
                "<p><h2 style=\"margin-top: 12pt;\">Exiting This Window</h2>" +
                "<p>You can close this window at any time using File>Close or by clicking the X at the top right of the window. You will not lose any work done within Clock Platform by moving the window and it will still be there when you come back. See Help>Quick Tour for more on working with Clock Platform." +
                "<p><p><p>(c) Fabrikam");

            // The page is rendered only once, after every section has been appended.
            Browser.Browser.NavigateToString(sb.ToString());
        }       

        /// <summary>
        /// Holds the preferences passed to the constructor, whose parts were handed to the bound
        /// tabs.
        /// </summary>
        public ExportWindowPrefs Prefs { get; set; }

        public IPartFamilyUIService Part_UI_Service { get; set; }

        /// <summary>
        /// Picks whether the success dialog's extra button reads "Open File..." or "Open
        /// Folder...".
        /// </summary>
        public enum ExportTarget
        {
            File,
            Folder
        }

        /// <summary>
        /// Describes the success dialog: HTML message, header, picture, and the path that the extra
        /// button opens.
        /// </summary>
        public class ExportSuccessMessageOpts
        {
            public string Success_Msg;

            public ExportTarget Target_Type;
            public string Target_Path;

            /// <summary>
            /// Defaults to the info picture and a generic success header unless they are
            /// overridden.
            /// </summary>
            public DialogPictureID Picture = DialogPictureID.Info;

            public string Header = "Successfully Wrote Exported Files";
        }

        /// <summary>
        /// Adds what Run_Export needs: the action to run, the button to disable while it runs, and
        /// the error message handed to the catch wrapper.
        /// </summary>
        public class ExportRunOpts : ExportSuccessMessageOpts
        {
            public Action Action;
            public Button Form_Export_Button;

            public string Error_Msg;
        }

        /// <summary>
        /// Disables the button and shows a wait cursor, then awaits the action through
        /// WindowAsyncUtils.Run_With_Catch. Button and cursor are restored whatever the outcome,
        /// and the success dialog appears only when the wrapper returns a null error.
        /// </summary>
        public async Task Run_Export(ExportRunOpts opts)
        {
            // Form_Export_Button may be null, in which case only the cursor changes.
            if (opts.Form_Export_Button != null)
            {
                opts.Form_Export_Button.IsEnabled = false;
            }

            Cursor = Cursors.Wait;

            var error = await WindowAsyncUtils.Run_With_Catch(opts.Error_Msg, opts.Action);

            if (opts.Form_Export_Button != null)
            {
                opts.Form_Export_Button.IsEnabled = true;
            }
            Cursor = Cursors.Arrow;

            if (error == null)
            {
                Show_Success_Message(opts);
            }
        }

        /// <summary>
        /// Shows a modal HTML message with an OK button and a custom button. Choosing the custom
        /// button opens Target_Path through the shell. If opening fails, the exception is shown in
        /// an error dialog instead of being rethrown.
        /// </summary>
        public void Show_Success_Message(ExportSuccessMessageOpts opts)
        {
            var dlg = new MessageWindow()
            {
                Custom1_Caption = opts.Target_Type == ExportTarget.File ? "Open File..." : "Open Folder...",
                Picture = opts.Picture,
                Owner = this,
                Markup_Mode = DynamicFlowDocument.ContentMode.HTML,
                Markup = opts.Success_Msg,
                Header = opts.Header,
                Buttons = MessageWindow.MessageButtons.OKCustom1
            };

            if (dlg.Show_Dialog() == MessageWindow.ResultID.Custom1)
            {
                try
                {
                    OS.Shell_Open(opts.Target_Path);
                }
                catch (Exception e)
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog(
                        "Error opening '" + opts.Target_Path + "':\r\n\r\n", 
                        e, "", "", "");
                }
            }

        }

        /// <summary>
        /// Intercepts every link click in the description page. A URI containing "CLI-Intro" opens
        /// the intro presentation, and any other URI opens the CLI user guide. The navigation is
        /// then cancelled, so the description page stays displayed.
        /// </summary>
        private void Browser_Intro_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Navigations without a Uri are not cancelled.
            if (e.Uri == null) { return; }

            if (e.Uri.ToString().Contains("CLI-Intro"))
            {
                CBProUIUtils.Open_CLI_Intro_Presentation();
            }
            else
            {
                CBProUIUtils.Open_CLI_User_Guide();
            }
            e.Cancel = true;
        }

        /// <summary>
        /// If a custom tab has an order of less than 0 it is inserted after
        /// the first tab. Otherwise it is added after the standard tabs in the order
        /// they are listed with smaller Order numbers appearing first
        /// </summary>
        private void Display_Custom_Export_Tabs(IEnumerable<ExportWindowTabInfo> tabs)
        {
            // Negative-order tabs start at index 1 and each takes the next index. For example,
            // orders -5 and -2 land at positions 1 and 2, after the first tab and ahead of the
            // remaining standard tabs.
            int idx = 1;
            foreach (var tab in tabs.Where(x => x.Order < 0).OrderBy(x => x.Order))
            {
                // The transparent grid wraps the supplied control as the tab's content.
                var grid = new Grid()
                {
                    Background = Brushes.Transparent
                };
                grid.Children.Add(tab.Control);
                // NaN width and height mean auto sizing, so the control fills the tab content area
                // instead of keeping a fixed size.
                tab.Control.Height = Double.NaN;
                tab.Control.Width = Double.NaN;

                var tab_item = new DevExpress.Xpf.Core.DXTabItem()
                {
                    Header = tab.Caption,
                    Content = grid
                };
                Tabs.Items.Insert(idx++, tab_item);
            }

            // Non-negative orders are appended after all existing tabs, smallest first; for
            // example orders 0, 2, 1 are added as 0, 1, 2. Tabs with equal orders keep their input
            // order because OrderBy is stable.
            foreach (var tab in tabs.Where(x => x.Order >= 0).OrderBy(x => x.Order))
            {
                var grid = new Grid()
                {
                    Background = Brushes.Transparent
                };
                var answer = grid.Children.Add(tab.Control);

                var tab_item = new DevExpress.Xpf.Core.DXTabItem()
                {
                    Header = tab.Caption,
                    Content = grid
                };
                var answerans = Tabs.Items.Add(tab_item);
            }
        }
    }
}
