/*
 * Abstract bridge through which part-wizard code reaches the host application. It exposes state
 * such as other polling, a user DRC override, application preferences and the last plan exception.
 * It also declares callbacks for writing a design to an EVB, reporting frequency-plan calculation
 * progress, completion and errors, updating power, running and refreshing DRCs, setting status
 * visibility, prompting for plan migration and dismissing popups. Every member is abstract and
 * left to a subclass.
 */
namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.FrequencyPlan;
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows;

    public abstract class PartWizardBridgeCore
    {
        protected internal abstract bool Enable_Other_Polling { get; }

        protected internal abstract bool User_DRC_Override_Detected { get; }

        protected internal abstract INotifyPropertyChanged Application_Preferences { get; }

        protected internal abstract Exception Plan_Exception { get; }

        protected PartWizardBridgeCore()
        {

        }

        protected internal abstract Task<bool> Write_Design_To_EVB(ISingleDeviceDesignWithPlan design, ICommonDeviceAPI1 api);

        protected internal abstract void Freq_Plan_Calc_Busy(bool busy);

        protected internal abstract Task Plan_Calc_Finished();

        protected internal abstract Task Calculating();

        protected internal abstract Task Plan_Calc_Error(Exception ex);

        protected internal abstract Task Update_Power();

        protected internal abstract Task Run_DRC(bool force_full_check);

        protected internal abstract void Refresh_DRC();

        protected internal abstract void Set_Status_Visibility(Visibility visibility);

        /// <summary>
        /// Returns the decision on moving from the old plan to the new one; a base file name for
        /// the difference is passed along.
        /// </summary>
        protected internal abstract bool Prompt_To_Migrate_Plan(IFreqPlan old_plan, IFreqPlan new_plan, string diff_base_filename);

        protected internal abstract void Dismiss_Popup_Windows();
    }
}
