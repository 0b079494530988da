using System;
using System.Linq;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.ValmeRix.Timing.WPF.Windows;


namespace Com.ValmeRix.Timing.WPF.Wizard {
  /// <summary>
  /// A wizard that moves Previous and Next through pages in order, skipping pages whose Visible
  /// flag is false.
  /// </summary>
  public abstract class PageListWizardEngine<TPageID> : WizardEngine<TPageID> where TPageID : struct {

    public PageListWizardEngine(IWizardControl host, bool prefer_dashboard_style_reveal) : base(host, prefer_dashboard_style_reveal) { }

    public override void Goto(TPageID page_id) {
      Simple_Goto(page_id);
    }
    public void Simple_Goto(TPageID page_id) {
      base.Goto(page_id);
    }

    protected override bool On_Transition(WizardTransitionType transition_type) {
      bool handled = base.On_Transition(transition_type);
      if (transition_type == WizardTransitionType.Previous || transition_type == WizardTransitionType.Next) {
        PageListWizardPageControl pc = Get_Page_Control<PageListWizardPageControl>(Current_Page_ID);
        if (pc != null) {
          // A page control returning false blocks the move. Pages not of this control type never
          // block.
          if(!Allow_Flow_On_Transition(pc, transition_type))
            handled = true;
        }

        if (!handled) { // normal sequential navigation
          // get list of visible page_ids
          var order = Peek_Page_Order().Where(o => o.Visible).Select(o => o.Page_ID).ToList();

          int d = (transition_type == WizardTransitionType.Previous) ? -1 : +1;

          int i = order.IndexOf(Current_Page_ID);
          int j = i + d;

          if (i > -1) {
            // Only moves when j is inside 0..Count-1. At the first or last visible page nothing
            // happens and the transition stays unhandled. A current page that is hidden (i == -1)
            // also does not move.
            if (j == Num.Clamp(0, j, order.Count-1)) {
              Goto(order[j]);
              handled = true;
            }
          }
        }
      }
      return handled;
    }
    private bool Allow_Flow_On_Transition(PageListWizardPageControl page_control, WizardTransitionType transition_type) {
      // Defaults to false, but the only caller passes a non-null control, so Previous and Next
      // always reach the switch.
      bool s = false;
      if (page_control != null) {
        switch (transition_type) {
          case WizardTransitionType.Previous:
            s = page_control.Before_Handle_Prev_Clicked();
            break;

          case WizardTransitionType.Next:
            s = page_control.Before_Handle_Next_Clicked();
            break;
        } //switch
      }
      return s;
    }
  }
}
