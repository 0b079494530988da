/*
 * A generic base page for part wizards that gives derived pages typed access to the hosting
 * wizard's design and shared data by casting the base class's Wizard. Derived pages override the
 * two virtual flags; the base reports ready and non-modal.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc.Pref;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Page = Com.ValmeRix.Timing.WPF.Wizard.PageListWizardPageControl;
using Hyperlink = System.Windows.Documents.Hyperlink;
using Com.ValmeRix.Timing.Device.Common1.API;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    public class CBProPartWizardPageControl<TDesign, TAPI, TPageID> : Com.ValmeRix.Timing.WPF.Wizard.PageListWizardPageControl, ICBProPartWizardPageControl
        where TDesign : ISingleDeviceDesignWithPlan
        where TAPI : ICommonDeviceAPI1
        where TPageID : struct

    {
        public CBProPartWizardPageControl() : base() { }

        public virtual bool Ready_For_Calculation => true;
        public virtual bool Plan_Calc_Is_Modal => false;

        public TDesign Design => this.Wizard2.Design;
        /// <summary>
        /// Direct cast, so it throws InvalidCastException if the host wizard does not implement the
        /// engine interface with these exact type arguments.
        /// </summary>
        protected IPartWizardEngine<TDesign, TAPI, TPageID> Wizard2 => (IPartWizardEngine<TDesign, TAPI, TPageID>)this.Wizard;
        /// <summary>
        /// If the wizard is not an IPartWizardEngine, the as-cast gives null and reading
        /// Wizard_Data throws NullReferenceException. If it is one but lacks the baggage interface,
        /// the cast throws InvalidCastException.
        /// </summary>
        protected IPartWizardData Data => ((IPartWizardEngineBaggage)(this.Wizard as IPartWizardEngine)).Wizard_Data;

    }

}
