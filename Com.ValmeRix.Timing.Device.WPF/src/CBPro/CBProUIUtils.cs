/*
 * Static UI helpers for the part wizards: a registry of open wizard data, launchers for help PDFs,
 * and openers for the design editor, profile editor, export window and DRC view. Work that depends
 * on the host application goes through an engine object. Prefs and the editor and export calls
 * throw until that engine has been assigned. Wizards join the registry through Wizard_Added and
 * leave through Wizard_Closing, which first runs their unload actions. Lookups match by design
 * reference and return null when no wizard holds that design, so callers fall back to other owner
 * windows.
 */
namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Windows;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.WPF.Windows;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Com.ValmeRix.Timing.WPF.Misc.ColorPops;
    using Ookii.Dialogs.Wpf;
    using Com.ValmeRix.Timing.WPF.Wizard;

    public static class CBProUIUtils
    {
        static ICBProUIUtilEngine Engine;

        public static List<IPartWizardData> Wizards = new List<IPartWizardData>();

        public static ICBProPrefs Prefs => Util_Engine.Prefs;

        public static ICBProUIUtilEngine Util_Engine
        {
            get
            {
                // Throws until an engine has been assigned; the setter accepts any value,
                // including null.
                if (Engine == null) throw new Exception(@"CBProUIUtils engine has not be initialized");

                return Engine;
            }
            set
            {
                Engine = value;
            }
        }

        #region Help Launches

        public static void Open_CLI_Intro_Presentation()
        {
            SiApp.Engine.Launch_Aux_File(Aux_File_Types.General, @"Configurable Blank Intro Presentation.pdf");
        }

        public static void Open_CLI_User_Guide()
        {
            SiApp.Engine.Launch_Aux_File(Aux_File_Types.TDS, @"Configurable Blank User Guide.pdf");
        }

        public static void Open_Overview()
        {
            SiApp.Engine.Launch_Aux_File(Aux_File_Types.General, @"3s_Overview.pdf");
        }

        #endregion

        #region Methods

        public static IPartWizardData Wizard_Data(ISingleDeviceDesignWithPlan design)
        {
            // Matches by design reference; if several entries share one design, the first one is
            // returned.
            return Wizards.FirstOrDefault(x => x.Design == design);
        }

        public static IPartWizardEngine Wizard(ISingleDeviceDesignWithPlan design)
        {
            var wiz = Wizard_Data(design);

            if (wiz == null) return null;

            return wiz.Wizard;
        }

        internal static void Wizard_Added(IPartWizardData wizard_data)
        {
            // Adding the same data object a second time throws, so each registration appears only
            // once in the list.
            if (Wizards.Contains(wizard_data)) throw new Exception(@"Catch me if you can");

            Wizards.Add(wizard_data);
        }

        internal static void Wizard_Closing(IPartWizardData wizard_data)
        {
            // Unload actions run before the entry is removed, so during them Wizard_Data can still
            // find this wizard.
            foreach (var action in wizard_data.Unload_Actions)
            {
                action();
            }

            Wizards.Remove(wizard_data);
        }

        public static void Register_Unload_Action(ISingleDeviceDesignWithPlan design, Action action)
        {
            var wiz = Wizard_Data(design);

            // Requires a wizard for this design to be registered already, because Wizard_Data
            // returns null when none is.
            wiz.Unload_Actions.Add(action);
        }

        public static CBProModalDesignEditorResult Show_Modal_Design_Editor(CBProModalDesignEditorOptions opts, ISingleDeviceDesignWithPlan parent_design = null)
        {
            if (parent_design != null)
            {
                // When the parent design has no open wizard, Owner is set to null, replacing any
                // owner already set in opts.
                var wiz = Wizard(parent_design)?.Host_Window;
                opts.Owner = wiz;
            }

            return Util_Engine.Show_Modal_Design_Editor(opts);
        }

        /// <summary>
        /// Labels combine part name, revision and profile number; for example, part A, revision B
        /// and profile 2 give "A B Profile 2". Cancel is not offered, and the owner window comes
        /// from the profile's parent design.
        /// </summary>
        public static CBProModalDesignEditorResult Show_Modal_Profile_Editor(IDesignProfile profile)
        {
            var opts = new CBProModalDesignEditorOptions()
            {
                Mode = CBProModalDesignEditorMode.Profile,
                Design_Description = $"{profile.Design.Part_Name} {profile.Design.Device_Revision} Profile {profile.Number}",
                Subtitle = $"Adjust the {profile.Design.Part_Name} {profile.Design.Device_Revision} Profile {profile.Number}",
                Parent_Activity = "Editing Profile",
                Parent_Container = $"{profile.Design.Part_Name} {profile.Design.Device_Revision} Profile",
                Design = profile.Design,
                Allow_Cancel = false
            };

            return Show_Modal_Design_Editor(opts, profile.Parent.Design);
        }

        public static void Show_Export_Window(ISingleDeviceDesignWithPlan design)
        {
            Util_Engine.Show_Export_Window(design);
        }

        public static void Show_No_DRCs_Window(ISingleDeviceDesignWithPlan design)
        {
            var part = design.Meta.Type_Label;
            var result = Com.ValmeRix.Timing.WPF.Windows.MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Complete, $"Congratulations, your {part.ToLower()} has no design rule check (DRC) issues to report!", $"{part} DRCs", "");
        }

        public static void Show_DRCs(ISingleDeviceDesignWithPlan design, Window owner = null)
        {
            // With no issues, a congratulation message appears instead of the result window.
            if (design.Check_Result.Num_Issues() == 0)
            {
                Show_No_DRCs_Window(design);
                return;
            }

            // The owner comes from the given window, then from the design's wizard host window,
            // then from the currently active window.
            var view_drc_window = new DesignCheckResultWindow(design)
            {
                Owner = owner ?? Wizard(design)?.Host_Window ?? UIUtils.Get_Active_Window()
            };

            view_drc_window.ShowDialog();
        }

        #endregion
    }
}
