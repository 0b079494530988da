/*
 * Gives the DCO controls two helpers, each a subclass of Si538xDCOControlHelper that only renames
 * members. Every method forwards straight to one inherited method with the same arguments, and
 * each constructor hands the owner control and design to the base. A change in behaviour therefore
 * belongs in the base class, where it reaches both helpers at once.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
  /// <summary>The DCO links helper under the name the DCO control uses.</summary>
  internal class Si538xLinkButtonHelper : Si538xDCOControlHelper
  {
    public Si538xLinkButtonHelper(UserControl owner, Si538xDesign design) : base(owner, design) { }

    /// <summary>
    /// Both buttons are passed on in the given order, so swapping first and second here swaps them
    /// in the base call as well.
    /// </summary>
    internal void Setup_Radio_Buttons(RadioButtonWithTextWrap first, RadioButtonWithTextWrap second) => Get_DCO_Mode_UI(first, second);
    internal void Process_Links_TextBlock(TextBlock text_block, Span link) => Update_App_Note_Link(text_block, link);
    internal void Run_Si538x_Link_App_Note() => DCO_App_Note_Name_Hyperlink_Request_Navigate();
    internal void Run_Si538x_Link_FRM() => DCO_KF_URL_MouseDown();
    internal void Run_Si538x_Link_Video() => Additional_Info_Link_MouseLeftButtonDown();
    internal void Run_Report_Issue() => Button_Plan_Info_Click();
  }

  /// <summary>The DCO links helper under the name the 1 PPS DCO control uses.</summary>
  internal class Si538xDCOLinks : Si538xDCOControlHelper
  {
    public Si538xDCOLinks(UserControl owner, Si538xDesign design) : base(owner, design) { }

    /// <summary>
    /// This is the same base call as Process_Links_TextBlock in the other helper, so both controls
    /// fill the note and its link the same way.
    /// </summary>
    internal void Init_Do_Not_Modify_Note(TextBlock text_block, Span link) => Update_App_Note_Link(text_block, link);
    internal void Open_App_Note() => DCO_App_Note_Name_Hyperlink_Request_Navigate();
    internal void Open_FRM() => DCO_KF_URL_MouseDown();
    internal void Open_Video() => Additional_Info_Link_MouseLeftButtonDown();
    internal void Open_Mini_Report() => Button_Plan_Info_Click();
  }
}
