using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Com.ValmeRix.IO;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Hardware;
using Com.ValmeRix.Timing.WPF;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.ValmeRix.Timing.WPF.Windows;



namespace Com.ValmeRix.Timing.WPF.Wizard {
  /// <summary>
  /// A wizard that moves through an ordered list of steps, supplied by Calc_Ordered_Steps, inside a
  /// page. It reaches the next page only when a base transition handles it.
  /// </summary>
  public abstract class StepListWizardEngine<TPageID, TStepID> : WizardEngine<TPageID>, IStepListWizardEngine
    where TPageID : struct
    where TStepID : struct {
    private List<TStepID> ord;
    private TStepID Private_Step;

    /// <summary>
    /// Called again before each Goto result, before showing, and before every Previous or Next, so
    /// the order can depend on current state.
    /// </summary>
    public abstract List<TStepID> Calc_Ordered_Steps();

    public StepListWizardEngine(IWizardControl host, bool prefer_dashboard_style_reveal) : base(host, prefer_dashboard_style_reveal){ }

    public TStepID Step {
      get { return Private_Step; }
      protected set { Private_Step = value; }
    }

    public void Set_Step(string step_id_token) {
      TStepID step_id = Token.Atok<TStepID>(step_id_token);
      Set_Step(step_id);
    }

    void IStepListWizardEngine.Set_Step<TStep>(TStep step_id) {
      if (step_id is TStepID) {
        Set_Step((TStepID)(object)step_id);
      }
      else {
        // The message names TPageID although the check is against TStepID.
        throw new ArgumentException(S.Fmt("{0} is not a StepID type of {1}", typeof(TStep).Name, typeof(TPageID).Name));
      }
    }

    public override void Goto(TPageID page_id) {
      base.Goto(page_id);
      Recalc_Step_Order();
    }

    protected virtual void Recalc_Step_Order() {
      ord = Calc_Ordered_Steps();
    }
    public abstract void Set_Step(TStepID step_id);

    protected override void Before_Shown() {
      base.Before_Shown();
      Recalc_Step_Order();
      // Throws if Calc_Ordered_Steps returns an empty list, because First() needs at least one
      // step.
      Set_Step(ord.First());
    }

    protected override async void Page_Control_Loaded(object sender, RoutedEventArgs e) {
      base.Page_Control_Loaded(sender, e);
      await Step_Loaded(Step);
    }
    protected override void Page_Loading() {
      base.Page_Loading();
      Step_Loading(Step);
    }
    protected virtual void Step_Loading(TStepID step_id) { }

    protected virtual async Task Step_Loaded(TStepID step_id){ }


    protected override bool On_Transition(WizardTransitionType transition_type) {
      bool handled = base.On_Transition(transition_type);
      if ((transition_type == WizardTransitionType.Previous || transition_type == WizardTransitionType.Next) && (!handled)) {

        Recalc_Step_Order();
        // Recalculated just before the lookup, so a step missing from the new order gives null and
        // the step stays put.
        TStepID? step_id = (transition_type == WizardTransitionType.Previous) ? Prev_Step(Step) : Next_Step(Step);
        if (step_id != null) {
          Set_Step(step_id.Value);
        }
        // Set to handled even at the first or last step, so Previous and Next never fall through
        // to a page change here.
        handled = true;
      }
      return handled;
    }

    protected virtual TStepID? Prev_Step(TStepID current_step) {
      int i = Step_Index(current_step);
      if (i == -1)
        return null;
      if (i == 0)
        return null;
      return ord[i - 1];
    }

    protected virtual TStepID? Next_Step(TStepID current_step) {
      int i = Step_Index(current_step);
      if (i == -1)
        return null;
      if (i == (ord.Count-1))
        return null;
      return ord[i + 1];
    }

    protected int Step_Index() {
      return Step_Index(Step);
    }
    /// <summary>
    /// Returns -1 before the order is first calculated and for a step not in the list.
    /// </summary>
    protected int Step_Index(TStepID step_id) {
      if (ord != null)
        return ord.IndexOf(step_id);
      return -1;
    }
  }
}
