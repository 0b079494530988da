/*
 * A hyperlink that handles its own navigation request by passing the target's absolute URI to
 * CommonUtil.Browse.
 */
namespace Com.ValmeRix.Timing.WPF.Controls
{
 using System;
 using System.Windows.Documents;
 using System.Windows.Navigation;
 using Com.ValmeRix.Timing.Core.Misc;

 public class AutoHyperlink : Hyperlink
 {
  public AutoHyperlink()
  {
   RequestNavigate += new RequestNavigateEventHandler( ( s ,e ) => CommonUtil.Browse( e.Uri.AbsoluteUri ));
  }
 }
}
