/*
 * Provides a button that opens the crosstalk optimization wizard for a design that has a frequency
 * plan. Bind stores the design, owner window and callback, and when the design supports the
 * optimizer it hooks the plan and recalculation events so Update re-evaluates the enabled state
 * through the UI thread helper. A click runs a new wizard modally and, if accepted, reorders the
 * outputs and lets the caller rebind its output controls. Unbind, or another Bind, detaches the
 * handlers.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Crosstalk;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class ClockOutputCrosstalkWizardButtonControl : UserControl
    {
        #region Construction Methods

        public ClockOutputCrosstalkWizardButtonControl()
            : base()
        {
            this.InitializeComponent();
            this.ToolTip = "Click to cycle through possible solutions.";
        }

        /// <summary>
        /// Overload that takes the design and owner window from a running part wizard.
        /// </summary>
        public void Bind(IPartWizardEngine part_wizard, Action rebind_output_control_callback)
        {
            Bind(part_wizard.Design_Common, part_wizard.Host_Window, rebind_output_control_callback);
        }

        public void Bind(ISingleDeviceDesignWithPlan design, Window parent_window, Action rebind_output_control_callback)
        {
            // Detaches from any earlier design first so rebinding never leaves duplicate handlers.
            this.Unbind();

            this.Design = design as ISingleDeviceDesignWithPlan;
            this.Parent_Window = parent_window;
            // May be null; the click handler invokes it with a null check.
            this.Rebind_Output_Control_Callback = rebind_output_control_callback;

            // Designs without the optimizer get no handlers and the button is collapsed.
            if (design.Meta.Supports_Crosstalk_Optimizer)
            {
                this.Design.PropertyChanged += new PropertyChangedEventHandler(Design_PropertyChanged);
                this.Design.FreqPlanNeedsCalc += new EventHandler<FreqPlanNeedsCalcEventArgs>(Design_FreqPlanNeedsCalc);
                // Sets the enabled state now, since the handlers only react to later changes.
                this.Update();
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
        }

        public void Unbind()
        {
            if (this.Design != null)
            {
                // A new delegate instance still removes the earlier one because delegates compare
                // equal by target and method.
                this.Design.PropertyChanged -= new PropertyChangedEventHandler(Design_PropertyChanged);
                this.Design.FreqPlanNeedsCalc -= new EventHandler<FreqPlanNeedsCalcEventArgs>(Design_FreqPlanNeedsCalc);
                // Clearing Design makes a later click show the error dialog instead of running the
                // wizard.
                this.Design = null;
            }
        }

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == A.Constants.PLAN_KEY)
            {
                this.Update();
            }
        }

        /// <summary>
        /// Any recalculation request may change plan validity, so the state is rechecked whatever
        /// the arguments hold.
        /// </summary>
        private void Design_FreqPlanNeedsCalc(object sender, FreqPlanNeedsCalcEventArgs e)
        {
            this.Update();
        }
        #endregion

        #region Support Methods

        private void CrosstalkWizardButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Design == null)
            { 
                MessageWindow.Do_Show_Error_Dialog("Crosstalk Button Clicked", "However, no PLL Design has been supplied to this GUI.", "Check Usage of GUI."); 
                return; 
            }
            // A fresh wizard window and engine are built per click, so nothing carries over
            // between runs.
            CrosstalkWizardEngine wiz_run = new CrosstalkWizardEngine(new WizardWindow(), this.Design);
            // Outputs are reordered only when the wizard is accepted, and the callback runs only
            // if Reorder reports a change.
            if (wiz_run.Show_Dialog(this.Parent_Window))
            {
                if (this.Design.Config.Outputs.Reorder(wiz_run.Refined_Outputs))
                {
                    this.Rebind_Output_Control_Callback?.Invoke();
                }
            }
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(this.Update);
        }

        private void Update()
        {
            // Event handlers call this as changes arrive; UI_Update is handed to the UI thread
            // helper before IsEnabled is written.
            UIUtils.Run_On_UI_Thread_Sync(UI_Update);
        }

        private void UI_Update()
        {
            // Enabled only when a plan exists without errors and all output frequencies are valid;
            // a null design or plan leaves it disabled.
            this.IsEnabled = (this.Design?.Plan?.Has_Error == false) && this.Design.Config.Outputs.Is_Freqs_Valid;
        }

        #endregion

        #region Member Data

        /// <summary>
        /// Stays set after Bind even when the optimizer is unsupported; only Unbind clears it.
        /// </summary>
        private ISingleDeviceDesignWithPlan Design;
        private Action Rebind_Output_Control_Callback;
        private Window Parent_Window;

        #endregion
    }
}
