/*
 * Shows a tree of PTP devices and lets the user edit each device's stack settings in a property
 * grid and its DUT design in a modal editor. Populate_Tree builds the tree and selects the first
 * item. That item's Selected handler calls Show_Selected_Device, which binds the grid and
 * subscribes to the config's PropertyChanged so that edits raise Has_Unwritten_Changes. In Online
 * mode changes are written to the devices with Write. In Offline mode they are saved to a solution
 * file. Closing asks the user to confirm while the flag is set.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Si538x.PTP;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc.Drawing;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.SubClasses;

namespace Com.ValmeRix.Timing.ClockBuilderApp.PTPStackGUI {

    public partial class PTPStackGUIWindow :Window {

        /// <summary>
        /// Offline works on a device collection built from the solution passed in, while Online
        /// uses the shared PTPDeviceAPI.Devices collection.
        /// </summary>
        public enum ModeID {
            Offline, Online
        }

        public readonly ModeID Mode;

        public readonly PTPSolution Solution;

        /// <summary>
        /// Assigned only in Offline mode; the Devices property decides which collection is used.
        /// </summary>
        PTPDeviceAPICollection offline_Devices;
        /// <summary>
        /// Flat list filled depth-first with each parent before its slaves, so index 0 is the first
        /// root device.
        /// </summary>
        private List<TreeViewItem> tree_Items= new List<TreeViewItem>();
        PTPDeviceAPI selected_Device;
        /// <summary>
        /// Kept apart from selected_Device so its PropertyChanged handler can be detached when the
        /// selection moves.
        /// </summary>
        PTPDeviceConfig selected_Config;

        public PTPStackGUIWindow(ModeID mode,PTPSolution solution) {

            // The theme is registered and applied before InitializeComponent builds the controls.
            var theme = new Theme("BradeFen","BradeFen.DevExpress2016.v2","2016.2");
            theme.AssemblyName = "BradeFen.DevExpress2016.v2";
            Theme.RegisterTheme(theme);
            ThemeManager.SetTheme(this,theme);
            InitializeComponent();
            Mode=mode;
            Solution=solution;
            Title="Clock Builder Pro - PTP Stack GUI";
            // Offline hides Write and Reconfigure From Solution; Online hides Add Device and shows
            // the solution buttons only when PTPApp.Support_Solution_Files is set.
            if(mode==ModeID.Offline) {
                offline_Devices=new PTPDeviceAPICollection(solution);
                Button_Write.Visibility=System.Windows.Visibility.Collapsed;
                Button_Reconfigure_From_Solution.Visibility=System.Windows.Visibility.Collapsed;
            } else {
                Button_Add_Device.Visibility=System.Windows.Visibility.Collapsed;
                Button_Reconfigure_From_Solution.SetVisible(PTPApp.Support_Solution_Files);
                Button_Save_Solution.SetVisible(PTPApp.Support_Solution_Files);            
            }
            // Cleared before the tree is filled; in Offline mode this also disables Save Solution.
            Has_Unwritten_Changes=false;
            // Selecting the first tree item fires its Selected handler, which fills the property
            // grid and hooks change tracking.
            Populate_Tree();
            MyApp.Engine.Register_Window(this);
            Icon=SiApp.Engine.Icon;
            Tabs_Device.SelectedTabIndex=Panel_Stack_Config.TabIndex;
            Update_Title();
            PropertyGrid_Stack.FilterMode=DevExpress.Xpf.PropertyGrid.PropertyGridFilterMode.HighlightMatch|DevExpress.Xpf.PropertyGrid.PropertyGridFilterMode.VerticalExpand;
            this.Loaded+=PTPStackGUIWindow_Loaded;
            this.Closing+=PTPStackGUIWindow_Closing;
        }

        /// <summary>
        /// Every member reads devices through this property, so both modes share the same code
        /// paths.
        /// </summary>
        public PTPDeviceAPICollection Devices => Mode==ModeID.Online ? PTPDeviceAPI.Devices : offline_Devices;
        /// <summary>
        /// Has no backing field: the Write button's IsEnabled is the flag itself, so it still holds
        /// state in Offline mode where that button is collapsed.
        /// </summary>
        private bool Has_Unwritten_Changes {
            get { return Button_Write.IsEnabled; }
            set { 
                Button_Write.IsEnabled=value;
                if(Mode==ModeID.Offline)
                    Button_Save_Solution.IsEnabled=value;
            }
        }

        private void PTPStackGUIWindow_Loaded(object sender,RoutedEventArgs e) {
            // If any device config is still Virgin, the revision-based study opens as a modal
            // dialog with initial set to true once the window has loaded.
            if(Devices.All.Any(device => device.Config.Virgin)) {
                Show_Revision_Based_Study(true);
            }
        }

        private void PTPStackGUIWindow_Closing(object sender,System.ComponentModel.CancelEventArgs e) {
            // Starts true so the window closes without a prompt when nothing is pending.
            bool okay = true;

            if(Has_Unwritten_Changes) {
                if(Mode==ModeID.Offline) {
                    switch(MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.SaveDontSaveCancel,DialogPictureID.Warning,"You have unsaved changes.","Save solution before closing?")) {
                        // The window closes only if the save reports Saved; any other save result
                        // keeps it open.
                        case MessageWindow.ResultID.Save: okay=Save_Solution().Result==SaveProjectResultID.Saved; break;
                        case MessageWindow.ResultID.DontSave: okay=true; break;
                        case MessageWindow.ResultID.Cancel: okay=false; break;
                    }
                } else {
                    // Only devices whose own Has_Unwritten_Changes is set are listed in the
                    // warning.
                    IEnumerable<PTPDeviceAPI> to_be_written=Devices.All.Where(device => device.Has_Unwritten_Changes);
                    string details = "Some device configurations have not been written to the device.";
                    details+=Environment.NewLine+Environment.NewLine+PTPApp.Bullet_List(to_be_written);
                    details+=Environment.NewLine+Environment.NewLine+"Click \"Yes\" to close the UI (losing the changes which have not been written to the device), or \"No\" to stay in the UI.";
                    if(PTPApp.Support_Solution_Files) {
                        details+="  Or use the \"Save Solution\" button to save these changes to a solution file, which can be reloaded into the UI from the main window.";
                    }
                    okay=MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNo,DialogPictureID.Warning,details,"Unsaved changes")==MessageWindow.ResultID.Yes;
                }
            }

            // Setting Cancel keeps the window open when the user declines or the save fails.
            e.Cancel=!okay;
        }

        private void Button_Save_Solution_Click(object sender,RoutedEventArgs e) {
            SaveProjectResult result = Save_Solution();
        }

        private SaveProjectResult Save_Solution() {
            // A fresh PTPSolution is built from the current Devices, so it holds the edited
            // configs rather than the one loaded at startup.
            var solution = new PTPSolution(Devices);
            SaveProjectResult result = PTPApp.Save_Solution(solution,"");
            // On success the filename is stored on Solution so that Update_Title shows it.
            if(result.Result==SaveProjectResultID.Saved) {
                Solution.Filename=result.Filename;
                Update_Title();
            }
            return result;
        }

        private void Update_Title() {
            string title;
            if(Mode==ModeID.Online) {
                title="Online Devices ("+((double)Devices.All.Count).Units("device",true);
            } else {
                // Offline title reads "New Solution" until a filename exists, then the name
                // without its extension; for example, lab.xml gives "lab".
                title= string.IsNullOrEmpty(Solution.Filename) ? "New Solution" : Path.GetFileNameWithoutExtension(Solution.Filename);
            }
            Title=title+" - PTP Stack GUI";
        }

        private void Button_Reconfigure_From_Solution_Click(object sender,RoutedEventArgs e) {
            UIUtils.Show_To_Do();
        }

        private void Button_Reconfigure_From_Template_Click(object sender,RoutedEventArgs e) {
            Show_Revision_Based_Study(false);
        }

        private void Button_Write_Click(object sender,RoutedEventArgs e) {
            // Only devices flagged as changed are written.
            var to_be_written=Devices.All.Where(device => device.Has_Unwritten_Changes);
            PTPApp.EVBWriteResult result = PTPApp.Write_EVB_Config(to_be_written);
            // The flag stays set if any write reported an error, so Write stays enabled for a
            // retry.
            Has_Unwritten_Changes=result.Num_Errors>0;
        }

        /// <summary>
        /// Edit the DUT design
        /// </summary>
        private void Button_Edit_DUT_Config_Click(object sender,RoutedEventArgs e) {
            Edit_DUT_Design();
        }

        /// <summary>
        /// Load DUT design from a file
        /// </summary>
        private async void Button_Load_DUT_Config_Click(object sender,RoutedEventArgs e) {
            await Load_DUT_Design();
        }

        /// <summary>
        /// Add a new device to the configuration
        /// </summary>
        private void Button_Add_Device_Click(object sender,RoutedEventArgs e) {
            UIUtils.Show_To_Do();
        }

        /// <summary>
        /// Any property change on the selected config's stack counts as an unwritten change.
        /// </summary>
        private void Config_PropertyChanged(object sender,PropertyChangedEventArgs e) {
            Has_Unwritten_Changes=true;
        }

        private void Populate_Tree() {
            // Both the control and tree_Items are cleared so that index 0 refers to the new first
            // item.
            Tree_Devices.Items.Clear();
            tree_Items.Clear();
            Add_Tree_Items(Tree_Devices.Items,Devices.Root);
            // With no devices, selection and caption are reset because no Selected handler will
            // run.
            if(tree_Items.Count>0) {
                tree_Items[0].IsSelected=true;
            } else {
                selected_Device=null;
                Panel_Device.Caption="";
            }
            Text_Device_Count.Text=Devices.All.Count.Units("device");
        }

        private void Add_Tree_Items(ItemCollection items,IEnumerable<PTPDeviceAPI> devices) {
            foreach(PTPDeviceAPI device in devices) {
                // The header shows the clock type label and the UID on two lines; Tag keeps the
                // device for later lookup.
                TreeViewItem item = new TreeViewItem() {
                    Header=device.Clock_Type_Label(true)+Environment.NewLine+device.UID,
                    IsExpanded=true,
                    Tag=device
                };
                item.Selected+=(object item_sender,RoutedEventArgs args) => {
                    // Selected is a routed event that bubbles; marking it handled stops parent
                    // items' handlers from also running and replacing selected_Device with the
                    // parent.
                    args.Handled=true;
                    SiApp.Log.Entry("Treeview item: {0}   Selected: {1}".f(device,item.IsSelected));
                    selected_Device=device;
                    Show_Selected_Device();
                };
                tree_Items.Add(item);
                item.Template=(ControlTemplate)Resources["StackControlTemplate"];
                items.Add(item);
                // Recursing into Slaves makes the tree mirror the master and slave hierarchy.
                Add_Tree_Items(item.Items,device.Slaves);
            }
        }

        private void Show_Selected_Device() {
            // Detaching first stops an earlier config from still marking changes, and avoids a
            // second subscription when the same device is selected again.
            if(selected_Config!=null) {
                selected_Config.PropertyChanged-=Config_PropertyChanged;
            }
            Panel_Device.Caption=selected_Device.ToString();
            selected_Config=selected_Device.Config;
            // Clearing SelectedObject and forcing a layout pass before rebinding makes the grid
            // rebuild its rows for the new stack object.
            PropertyGrid_Stack.SelectedObject=null;
            PropertyGrid_Stack.UpdateLayout();
            PropertyGrid_Stack.SelectedObject=selected_Config.Stack;
            // After 500 ms the grid is moved to a specific property, once the rows have had time
            // to build.
            UIUtils.Run_On_UI_Thread_After_Delay(500,Vendor_Property_Cleanup);
            selected_Config.PropertyChanged+=Config_PropertyChanged;
            Update_DUT_Text();
        }

        /// <summary>
        /// Show a modal window to edit the DUT design
        /// </summary>
        private void Edit_DUT_Design() {
            // The editor works on a clone, so cancelling leaves the live DUT untouched; the clone
            // replaces the DUT only when it was modified.
            Si538xDesign orig_design = selected_Device.Config.DUT.Clone() as Si538xDesign;
            var opts = new CBProModalDesignEditorOptions();
            opts.Design_Description=selected_Device.Config.DUT.Part_Name+" ("+selected_Device.Clock_Type_Label(true) + ") " + selected_Device.UID;
            opts.Parent_Activity="Browse PTP device";
            opts.Parent_Container="PTP Grand Master";
            opts.Owner=this;
            opts.Design=orig_design;
            opts.Allow_Cancel=true;
            var CBProModalDesignEditorResult = CBProUIUtils.Show_Modal_Design_Editor(opts);
            if(!CBProModalDesignEditorResult.Cancelled) {
                if(CBProModalDesignEditorResult.Modified) {
                    Set_DUT_Design(orig_design);
                    Has_Unwritten_Changes=true;
                }
            }
            
        }

        private void Set_DUT_Design(Si538xDesign design) {
            selected_Device.Config.DUT=design;
            Update_DUT_Text();
        }

        private void Update_DUT_Text() {
            // The text lists only differences and leaves out the settings.
            Text_DUT_Details.Text = selected_Config.DUT.ToDetailedString(new DesignTextReportOpts() { Include_Settings=false,Report_Mode=DesignTextReportOpts.ReportMode.DifferencesOnly});
            
        }

        private async Task Load_DUT_Design() {
            var result= await TimingUIUtils.Open_Project<Si538xDesign>();
            // Any outcome other than Opened leaves the current DUT and the flag unchanged.
            if(result.Result==OpenFileResultID.Opened) {
                Set_DUT_Design(result.Design);
                Has_Unwritten_Changes=true;
            }
        }

        private void Show_Revision_Based_Study(bool initial) {
            // Modal and owned by this window, so the GUI is blocked until the study closes.
            new RevisionBasedStudy(Devices.All,initial) { Owner=this }.ShowDialog();
        }
        
        private void Vendor_Property_Cleanup() {
            PropertyGrid_Stack.SelectedPropertyPath="BasicConfigV2_2.Udp_Src_Port_List";
        }

    }
}
