/*
 * Shows a configuration object in a DevExpress property grid next to a help panel, and ties the
 * wizard's Next button to whether the design is valid at or below that object. Show resets the
 * buttons, calls Refresh, and subscribes Refresh to changes in Config and in its validator's
 * errors; Leaving_Page removes those subscriptions. The Loaded handler binds the grid, the pin
 * controls and the help panel. Derived pages override Property_Grid_Data, Help_Mode, Description
 * and Create_Custom_Help_Control to change what the grid shows and what the help panel contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.PTPModule.Device;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Mvvm.Native;
using Com.ValmeRix.Timing.WPF.Misc;
using PTPModuleWizardHelper = Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.PartFamilyWizardHelper;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
    /// <summary>
    /// PropertyGridPageControl is the base class for pages with property grids.
    /// </summary>
    public partial class PropertyGridPageControl : PTPModuleWizardPageControl
    {
        /// <summary>
        /// True if Device has Jumper Settings
        /// </summary>
        protected bool Has_Jumper_Settings = false;

        // Rows that have already been expanded once by Prop_Grid_CustomExpand
        private Dictionary<string, bool> Initial_Property_Expand_States;

        private bool Can_Update_Callback = false;
        public PropertyGridPageControl()
        {
            InitializeComponent();

            this.Loaded += ConfigurationSummaryPageControl_Loaded;

            // The CustomExpand handler expands each row once for every showing of the page,
            // because Show clears the record of rows already seen.
            this.Prop_Grid.CustomExpand += Prop_Grid_CustomExpand;
            this.Prop_Grid.ValidateCell += Prop_Grid_ValidateCell;

            // The keys are row FullPath strings, and only whether a key is present is checked.
            this.Initial_Property_Expand_States = new Dictionary<string, bool>();
        }


        ///*************************************************************************************************
        /// <summary>
        /// Derived classes may override this function and return the user data object
        /// that hosts the property grid data.  Typically, this is simply Config.
        /// </summary>
        ///*************************************************************************************************
        protected virtual Object Property_Grid_Data { get { return Config; } }


        ///*************************************************************************************************
        ///
        /// <summary>
        /// Help_Mode allows the property grid pages to execute one of two mutually exclusive help modes:
        /// 
        /// CustomControl:
        ///     This mode loads page with Help Control documentation as defined in Create_Custom_Help_Control()
        ///     
        /// HTML: 
        ///     This mode shows the HTML description returned by Description()
        ///     
        /// </summary>
        ///
        ///*************************************************************************************************
        protected enum HelpMode { CustomControl, HTML }

        /// <summary>
        /// A derived page that returns CustomControl must also override Create_Custom_Help_Control,
        /// because otherwise Update_Description reaches the base version and gets
        /// NotSupportedException.
        /// </summary>
        protected virtual HelpMode Help_Mode { get { return HelpMode.HTML; } }

        private bool Dont_Show_Jumper_Settings
        {
            // The jumper link is suppressed for OPTS and W57xOnly boards; when Config is null,
            // both lifted comparisons are false and the property returns false.
            get { return Config?.Module.Board_Type == MxxBoardType.OPTS || Config?.Module.Board_Type == MxxBoardType.W57xOnly; }
        }

        protected string Subtitle
        {
            get
            {
                var cp = Config.Role_Config.Clock_Profile;
                // Reads the DisplayAttribute on the enum field of the current profile, limited to
                // fields declared by PTPClockProfile, and uses it for the display name; dattr.Name
                // is read without a null check, so the profile in use needs that attribute.
                var dattr = cp.GetType().GetMember(cp.ToString()).FirstOrDefault(m => m.DeclaringType == typeof(PTPClockProfile)).GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>();
                return "The clock configuration below works within the installed "
                       + $"{Design.Part.Name} hardware (e.g. oscillators) and uses the {dattr.Name} clocking profile.";
            }
        }
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header("", null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
            // Next starts disabled here, and the Refresh call below enables it only if the grid
            // data is valid.
            Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
            Wizard[(Wizard2 as IPartWizardEngine).Write_To_EVB_Button_ID] = WizardButtonState.Enabled;


            // Hidden, unlike Collapsed, keeps the link's layout space, so the rest of the panel
            // does not move.
            if (!Has_Jumper_Settings || Dont_Show_Jumper_Settings)
                Show_Jumper_Settings_Control.Visibility = Visibility.Hidden;

            // Refresh runs once now so that Next matches the current validity before any change
            // event arrives.
            Refresh();
            // Handlers are removed before being added and again in Leaving_Page, so showing the
            // page again keeps a single Refresh for each change.
            Config.PropertyChanged -= Config_PropertyChanged;
            // Changes to the validator's error collection also re-check validity, not just changes
            // to Config's own properties.
            Config.Validator.Errors.PropertyChanged -= Config_PropertyChanged;
            Config.PropertyChanged += Config_PropertyChanged;
            Config.Validator.Errors.PropertyChanged += Config_PropertyChanged;

            // Clearing this makes every row expand again on the first CustomExpand after each
            // Show.
            Initial_Property_Expand_States.Clear();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            Config.PropertyChanged -= Config_PropertyChanged;
            Config.Validator.Errors.PropertyChanged -= Config_PropertyChanged;
        }


        ///*************************************************************************************************
        /// <summary>
        /// Binds the property grid and the description to the configuration when the page is loaded.
        /// </summary>
        ///*************************************************************************************************
        private void ConfigurationSummaryPageControl_Loaded(object sender, RoutedEventArgs e)
        {
            Advanced_Mode_Is_Checked.Bind(Config, "Advanced_Mode_Display");


            // Going through the virtual Property_Grid_Data lets a derived page put a sub-object of
            // Config in the grid.
            this.Prop_Grid.SelectedObject = Property_Grid_Data;

            Pin_Definition.Bind(Config, Prop_Grid);
            Pin_Frequency.Bind(Config, Prop_Grid);


            Init_Grid_Settings();

            ((INotifyPropertyChanged)Config).PropertyChanged += PTP_Config_PropertyChanged;
            // Setting DataContext to Config lets the XAML bindings resolve against the
            // configuration.
            this.DataContext = Config;
            Update_Description();
        }

        private void CheckEdit_Advanced_Mode_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clearing advanced mode can remove the current page from the active set; in that case
            // the wizard moves on to the entry that follows it in the full page list.
            var x = ((Wizard2 as IPartWizardEngine).Wizard_Helper as PTPModuleWizardHelper);

            var pageddata = x.Get_Data().ToArray();
            var activepages = x.Get_Active_Page_IDs();
            // Pages are matched by comparing the string form of Item1 with the wizard's current
            // page ID.
            var selectedpage = pageddata.FirstOrDefault(z => z.Item1.ToString() == Wizard.Current_Page_ID);
            var activepage = activepages.FirstOrDefault(m => m.Item1 == selectedpage.Item1);
            if (activepage == null)
            {
                // For example, if the current page is entry 5 of the full list and is no longer
                // active, the wizard goes to the Item1 of entry 6.
                var idx = Array.IndexOf(pageddata, selectedpage);
                var tonext = pageddata[idx + 1];
                var str = tonext.Item1;
                Wizard.Goto(str);
            }
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refresh changes wizard button state, so it runs through the UI-thread helper no
            // matter which thread raised the change.
            UIUtils.Run_On_UI_Thread_Sync(Refresh);
        }


        ///*************************************************************************************************
        /// <summary>
        /// Expands each row of the property grid the first time it is shown.
        /// </summary>
        ///*************************************************************************************************
        private void Prop_Grid_CustomExpand(object sender, DevExpress.Xpf.PropertyGrid.CustomExpandEventArgs args)
        {
            // Only the first event for a given path forces expansion; later events are left to the
            // grid, so a row the user collapses stays collapsed.
            if (!Initial_Property_Expand_States.ContainsKey(args.Row.FullPath))
            {
                Initial_Property_Expand_States[args.Row.FullPath] = true;
                args.IsExpanded = true;
                args.Handled = true;
            }
        }


        ///*************************************************************************************************
        /// <summary>
        /// This event handler prevents the following Devexpress error for certain double-clicks:
        /// 
        /// "DevExpress.Xpf.PropertyGrid.ServiceFailedException: Editor for row '<item>" is not activated.
        /// Activate the editor.  at DevExpress.Xpf.PropertyGrid.PropertyGrid2.ICellContainerService.StopEditing(ValidateCellEventArgs e)
        /// </summary>
        ///*************************************************************************************************
        private void Prop_Grid_ValidateCell(object sender, DevExpress.Xpf.PropertyGrid.ValidateCellEventArgs args)
        {
            var success = this.Prop_Grid.Focus();
        }


        private void PTP_Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // InvalidateData makes the grid read its values again after any change to Config.
            Prop_Grid.InvalidateData();
            Can_Update_Callback = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new Com.ValmeRix.Timing.Device.PTPModule.WPF.Windows.PTPModuleJumperSettingsWindow();

            // The window is bound to the same Config and the current page ID, and it is owned by
            // the wizard's host window; Show opens it without blocking.
            wnd.Bind(Config, Wizard2.Current_Page_ID);
            wnd.Owner = Wizard.Host_Window;
            wnd.Show();
        }

        private void CheckEdit_Advanced_Mode_Checked(object sender, RoutedEventArgs e)
        {

            try
            {
                // Runs a layout pass after advanced mode is switched on; any exception it throws
                // is ignored.
                Prop_Grid.UpdateLayout();
            }
            catch (Exception)
            {
            }

        }

        private void Init_Grid_Settings()
        {
            Prop_Grid.FontSize = 13;

            // Removes the bar-controls customization category from the grid's context menu.
            var remove = new DevExpress.Xpf.Bars.RemoveAction();
            remove.ElementName = "xpfbar:BarControlsMenuCustomizationCategory";
            Prop_Grid.MenuCustomizations.Add(remove);
            Prop_Grid.Description_Location =
 DevExpress.Xpf.PropertyGrid.DescriptionLocation.Panel;

        }


        /// <summary>
        /// This is the default text for HTML help mode; derived pages override it to describe their
        /// own settings.
        /// </summary>
        protected virtual string Description()
        {
            var sb = new Com.ValmeRix.Timing.WPF.Misc.HTML_SB();
            sb.Para("Please review the following configuration.");
            return sb.ToString();
        }

        private void Set_Console()
        {
            this.Console_Log.Markup = Description();
            this.Console_Log.Visibility = System.Windows.Visibility.Visible;
        }

        protected void Update_Description()
        {
            switch (Help_Mode)
            {
                case HelpMode.CustomControl:
                    UserControl control;

                    // In custom mode the console is collapsed, so only one of the two help forms
                    // is visible at a time.
                    control = Create_Custom_Help_Control();
                    control.VerticalAlignment = VerticalAlignment.Top;

                    this.Console_Log.Visibility = System.Windows.Visibility.Collapsed;
                    Show_Custom_Help_Control(control);
                    break;
                case HelpMode.HTML:
                    Set_Console();
                    break;
            }
        }


        private void Show_Custom_Help_Control(UIElement control)
        {
            // The custom help control goes in the first row and column of LeftPanelGrid, added
            // next to whatever children it already has.
            Grid.SetRow(control, 0);
            Grid.SetColumn(control, 0);
            LeftPanelGrid.Children.Add(control);
        }


        private void Refresh()
        {
            // Next is enabled exactly when Design.Is_Valid_At_Or_Below returns true for the grid's
            // data object.
            Wizard.Set_Button_Enable(WizardButtonID.Next,
                                          Design.Is_Valid_At_Or_Below(Property_Grid_Data));

        }


        /// <summary>
        /// The base version always throws and is reached only when Help_Mode is CustomControl.
        /// </summary>
        protected virtual UserControl Create_Custom_Help_Control() { throw new NotSupportedException(); }
    }
}
