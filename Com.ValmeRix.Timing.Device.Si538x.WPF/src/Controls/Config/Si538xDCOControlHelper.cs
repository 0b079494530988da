/*
 * Gathers the logic behind the DCO configuration controls, reading everything from the
 * Si538xDesign given at construction. It fills the DCO mode radio buttons and binds both to the
 * same mode setting. It also shows or empties the app note link and opens document links, with an
 * info dialog when the DCO document URL is empty. Its last step builds a DCO usage text report and
 * shows it in a modal window, unless the frequency plan is missing or has errors.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.FrequencyPlan.External;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Properties;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
  /// <summary>
  /// Controls call these methods from their event handlers; the only state kept is the design
  /// reference.
  /// </summary>
  internal class Si538xDCOControlHelper
  {
    //=============================================================
    // DATA
    //=============================================================
    private readonly Si538xDesign Design;

    //=============================================================
    // CONSTRUCTORS
    //=============================================================
    public Si538xDCOControlHelper(UserControl owner, Si538xDesign design)
    {
      Design = design;
    }

    //=============================================================
    // METHODS
    //=============================================================
    internal void Get_DCO_Mode_UI(RadioButtonWithTextWrap radio_FEC_Digits, RadioButtonWithTextWrap radio_FINC_FDEC)
    {
      // Line breaks are written as <LineBreak/> markers inside the string, not as newline
      // characters.
      string text = "Usual configuration method: DCO is indirectly programmed via writing each DCO FEC field of SS_CFG register. Not available after DCO_PROGRAMMING_KEY(s) are used";

      // The FINC/FDEC paragraph is appended only when the part metadata reports support for that
      // pin method.
      if (Design.Meta.Supports_DCO_FINC_FDEC_Pin)
        text += "<LineBreak/><LineBreak/>DCO_FINC/DCO_FDEC (P4 pin of the chip) provides an additional alternative method for changing of DCO.<LineBreak/>" +
        "This method comes with its own app note and custom hardware requirements.";

      text += "<LineBreak/>";

      radio_FEC_Digits.Text1 = text;

      Si538xDCOConfig cfg = Design.Config.DCO;
      // Both radios bind to the same Mode property, each with its own value, so checking one sets
      // Mode to DirectWrite or FincFdec.
      radio_FEC_Digits.Bind(cfg, nameof(cfg.Mode), Si538xDCOMode.DirectWrite);
      radio_FINC_FDEC.Bind(cfg, nameof(cfg.Mode), Si538xDCOMode.FincFdec);
    }

    internal void Update_App_Note_Link(TextBlock TextBlockWithLink, Span hyperlink)
    {
      // A null or empty app note name disables the link.
      bool Do_Enable = !string.IsNullOrEmpty(Design.Meta.DCO_App_Note_Name);
      if (Do_Enable)
      {
        TextBlockWithLink.Text = Design.Meta.DCO_App_Note_Name;
      }
      else
      {
        // Clearing the span's inlines leaves no link text to click.
        hyperlink.Inlines.Clear();
      }
    }

    internal void DCO_App_Note_Name_Hyperlink_Request_Navigate()
    {
      UIUtils.Launch_URL(Design.Meta.DCO_App_Note_URL);
    }

    internal void DCO_KF_URL_MouseDown()
    {
      // A null or empty DCO document URL shows an info dialog with Strings.Get_DCO_MISSING instead
      // of launching anything.
      string url = Design.Documents.URL(InternetDocumentType.DCO);
      if (string.IsNullOrEmpty(url))
      {
        MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Info, Strings.Get_DCO_MISSING, "", "");
      }
      else
      {
        UIUtils.Launch_URL(url);
      }
    }

    internal void Additional_Info_Link_MouseLeftButtonDown()
    {
      // Opens the fixed address held in Strings.Bih_Shanyrak; the design is not consulted.
      UIUtils.Launch_URL(Strings.Bih_Shanyrak);
    }

    internal void Button_Plan_Info_Click()
    {
      // The report is built only for an existing plan with no errors; otherwise an error dialog is
      // shown and nothing else happens.
      if (Design.Plan == null || Design.Plan.Has_Error)
      {
        MessageWindow.Do_Show_Error_Dialog(Strings.Cant_Analyze_Bad_Plan, "Issues found:", "");
        return;
      }

      string dcoreport;
      try
      {
        // If ToTextReport throws, the catch puts the error message in the report text, so the
        // window still opens with an explanation.
        dcoreport = Design.Config.DCO.ToTextReport();
      }
      catch (Exception ex)
      {
        dcoreport = "!!! " + ex.Get_Error_Message() + Environment.NewLine + Environment.NewLine + "The design likely contains non-synthesizable settings. Please fix!";
      }

      // Opens modally at 770 by 675, owned by the active window; the file name argument is
      // Other_Filename plus " - DCO Usage.txt", e.g. "board" gives "board - DCO Usage.txt".
      _ = new SimpleTextWindow(Design.Part_Name + " DCO Usage:", dcoreport, Design.Other_Filename + " - DCO Usage.txt", "", "", null)
      {
        Width = 770,
        Height = 675,
        Owner = UIUtils.Get_Active_Window()
      }.ShowDialog();
    }
  }
}
