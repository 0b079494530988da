/*
 * Connects the shared part-wizard core to one wizard window. Each override either reads a setting
 * or state from the window or the app preferences, or forwards a call to the window's
 * Design_Status panel, which handles plan calculation status, DRC, power and popups. Writing a
 * design to an evaluation board first offers the job to the window's wizard helper and falls back
 * to the EVB GUI writer. Plan migration prompts are shown as modal dialogs, owned by the window
 * when it is visible.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Data.Si5351;
using Com.ValmeRix.Timing.Device.Data.Si5391;
using Com.ValmeRix.Timing.Device.Data.Si5392;
using Com.ValmeRix.Timing.Device.Data.Si5395;
using Com.ValmeRix.Timing.Device.Data.Si5397;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.BCF;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Dialogs;
using System.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;
using Com.ValmeRix.Timing.Device.Plan;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard
{
	/// <summary>
	/// Part wizard bridge for the wizard window.
	/// </summary>
    class PartWizardBridgeWindow : PartWizardBridgeCore
    {
        /// <summary>
        /// The window that every override reads from or forwards to; it is set once in the
        /// constructor.
        /// </summary>
        private readonly PartWizardWindow m_Window;

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal PartWizardBridgeWindow( PartWizardWindow win )
        {
            m_Window = win;
        }

        /// <summary>
        /// Abstract "read-only enough" override.
        /// </summary>
        protected override Boolean Enable_Other_Polling
        {
            // Read on each access, so a change to the preference takes effect without rebuilding
            // this bridge.
            get { return MyApp.Prefs.Enable_Other_Polling; }
        }

        /// <summary>
        /// Abstract "read-only enough" override.
        /// </summary>
        protected override bool User_DRC_Override_Detected
        {
            // True while the DRC window tracker holds a window.
            get {  return (m_Window.Design_Status.DRC_Window_Tracker.Window != null); }
        }

        /// <summary>
        /// Abstract "read-only enough" override.
        /// </summary>
        protected override INotifyPropertyChanged Application_Preferences
        {
            get { return MyApp.Prefs; }
        }

        /// <summary>
        /// Abstract "read-only enough" override.
        /// </summary>
        protected override Exception Plan_Exception
        {
            // Forwards the panel's last plan exception, which may be null.
            get { return m_Window.Design_Status.Plan_Exception;  }
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Task<Boolean> Write_Design_To_EVB( ISingleDeviceDesignWithPlan design, ICommonDeviceAPI1 api )
        {
            // The as cast leaves null when the window's wizard does not implement
            // IPartWizardEngine, and then the EVB GUI path below is used.
            IPartWizardEngine wizard = (m_Window.Wizard as IPartWizardEngine);

            if (wizard != null)
            {
                PartWizardCustomDesignWriteResult rslt = wizard.Wizard_Helper.Custom_Design_Write(m_Window, design, api);

                // Any result other than NotHandled ends the write here, and the task completes at
                // once with true only for Success.
                if (rslt != PartWizardCustomDesignWriteResult.NotHandled)
                    return Task.FromResult(rslt == PartWizardCustomDesignWriteResult.Success);
            }

            // The api is cast directly, so on this path it must implement IDUTEVBDeviceAPI or an
            // InvalidCastException is thrown.
            return EVBGUI.Write_Design(design, (IDUTEVBDeviceAPI)api, m_Window, EVBGUI.EVB_GUI(api));
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override void Freq_Plan_Calc_Busy( bool busy ) 
        {
           m_Window.Freq_Plan_Calc_Busy(busy);
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Task Plan_Calc_Finished()
        {
            // Each Task-returning override hands back the panel's task unchanged, so callers await
            // the panel's own work.
            return m_Window.Design_Status.Plan_Calc_Finished();
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Task Run_DRC( Boolean force_full_check )
        {
            return m_Window.Design_Status.Run_DRC(force_full_check);
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override void Refresh_DRC()
        {
            m_Window.Design_Status.Refresh_DRC();
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override void Set_Status_Visibility( Visibility visibility )
        {
            // Shows or hides the status panel directly, with no change to its contents.
            m_Window.Design_Status.Visibility = visibility;
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Task Plan_Calc_Error( Exception ex )
        {
            return m_Window.Design_Status.Plan_Calc_Error(ex);
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Task Calculating()
        {
            return m_Window.Design_Status.Calculating();
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Boolean Prompt_To_Migrate_Plan(IFreqPlan old_plan, IFreqPlan new_plan, String diff_base_filename )
        {
            PlanUpgradedActionWindow win = new PlanUpgradedActionWindow(old_plan, new_plan, diff_base_filename);

            // WPF rejects an owner window that has not been shown, so a hidden window is not used
            // as owner and the dialog is centred on the screen instead.
            if (m_Window.Visibility == Visibility.Visible)
                win.Owner = m_Window;
            else
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // ShowDialog blocks until the dialog closes; a null result becomes false, so only an
            // explicit true result is returned as true.
            return win.ShowDialog().GetValueOrDefault();
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override Task Update_Power()
        {
            return m_Window.Design_Status.Update_Power();
        }

        /// <summary>
        /// Abstract writeable override.
        /// </summary>
        protected override void Dismiss_Popup_Windows()
        {
            m_Window.Design_Status.Dismiss_Popup_Windows();
        }
    }
}
