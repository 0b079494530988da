/*
 * Base wizard page that hosts one user control of type TControl and makes the page fill its parent
 * in both directions. On the first show it creates the control, clears its fixed size, adds it as
 * a child and binds it. Later shows rebind that same control. Each show subscribes to change
 * events from the monitored data, and Leaving_Page removes those subscriptions. The Next button is
 * enabled only while every checked item reports zero errors, re-evaluated on each relevant
 * property change.
 */
namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.WPF.Wizard;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public abstract class CBProStandardPartWizardPageControl<TDesign, TAPI, TPageID, TControl> : CBProPartWizardPageControl<TDesign, TAPI, TPageID> where TDesign : ISingleDeviceDesignWithPlan where TAPI : ICommonDeviceAPI1 where TPageID : struct where TControl : UserControl
    {
        public CBProStandardPartWizardPageControl()
            : base()
        {
            Size_Mode_Width = WizardPageSizeMode.SizeToParent;
            Size_Mode_Height = WizardPageSizeMode.SizeToParent;
        }

        protected TControl Control { get; private set; }

        #region Updating UI

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            if (mode == WizardShowPageMode.FirstTime)
            {
                Control = Create_Control();

                // NaN clears any fixed width and height, so the control takes its size from the
                // page's layout instead of its own designed size.
                Control.Width = double.NaN;
                Control.Height = double.NaN;

                this.AddChild(Control);

                Bind(Control, first_time: true);
            }
            else
            {
                Bind(Control, first_time: false);
            }

            Update_Next_Button();

            // These subscriptions are undone in Leaving_Page, so each show must be paired with a
            // leave to avoid attaching the handler twice to the same data.
            foreach (var data in Data_To_Montior()) data.PropertyChanged += Data_PropertyChanged;

            Update_Next_Button();
        }

        /// <summary>
        /// Calls Check(false) on each item and requires zero errors from every one; when there are
        /// no items to check, All returns true and the page counts as ready.
        /// </summary>
        public override bool Ready_For_Calculation => Data_To_Check_For_Page_Complete().All(x => x.Check(false).Num_Errors == 0);

        #endregion

        #region PropertyChanged

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Should_Do_Enable_Disable(sender, e.PropertyName))
            {
                Update_Next_Button();
            }
        }

        #endregion

        #region Unbinding

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            foreach (var data in Data_To_Montior()) data.PropertyChanged -= Data_PropertyChanged;
        }

        #endregion

        #region Callbacks

        protected virtual TControl Create_Control() => Activator.CreateInstance<TControl>();

        protected virtual IEnumerable<INotifyPropertyChanged> Data_To_Montior() => Enumerable.Empty< INotifyPropertyChanged>();

        /// <summary>
        /// By default, only those monitored items that also implement IDesignCheck.
        /// </summary>
        protected virtual IEnumerable<IDesignCheck> Data_To_Check_For_Page_Complete() => Data_To_Montior().OfType<IDesignCheck>();

        protected virtual bool Should_Do_Enable_Disable(object data, string property) => true;

        protected virtual bool Enable_Next_Button() => Ready_For_Calculation;

        protected abstract void Bind(TControl control, bool first_time);

        #endregion

        private void Update_Next_Button()
        {
            Wizard.Set_Button_Enable(WizardButtonID.Next, Enable_Next_Button());
        }
    }
}
