/*
 * Wizard page that runs a design check for the order target each time it is shown. With no counted
 * issues, it hides the issue panel and enables Next. Otherwise it shows a summary and a full text
 * report, and Next waits for the acknowledgement checkbox. The same report text is what the Copy
 * to Clipboard button copies.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Misc;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
    /// <summary>
    /// Interaction logic for ReviewDRCPageControl.xaml
    /// </summary>
    public partial class ReviewDRCPageControl : OPNWizardPageControl
    {
        public ReviewDRCPageControl()
        {
            InitializeComponent();
        }


        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header("Review and Acknowledge Design Check");

            // The check runs on every show, so the result matches the design at the moment the
            // page appears.
            Wizard2.Design.Check(DeviceTarget.Order, true);
            DesignCheckResultSaved drc = Wizard2.Design.Check_Result;

            // Ignored issues are left out of both counts, so a design whose only issues are
            // ignored takes the no-issues path.
            int num_warnings = drc.Num_Issues(DesignCheckCategory.Warning, DesignCheckIgnoreFilter.ExcludeIgnored);
            int num_errors = drc.Num_Issues(DesignCheckCategory.Error, DesignCheckIgnoreFilter.ExcludeIgnored);

            bool is_some_issues = num_warnings > 0 || num_errors > 0;
            
            YesNo_TB.SetVisible(!is_some_issues);
            Issues_StackPanel.SetVisible(is_some_issues);

            if (is_some_issues)
            {
                PelsaRel<string> ls = new PelsaRel<string>();

                if (num_warnings > 0)
                {
                    // With 2 warnings and 1 error, the list gets the warning phrase first and then
                    // the error phrase, and Comma_And joins them into the summary sentence.
                    ls.Add(StringUtil.Str_Plural(num_warnings, "warning", true));
                }

                if (num_errors > 0)
                {
                    ls.Add(StringUtil.Str_Plural(num_errors, "error", true));
                }

                Summary_TB.Text = "We found some issues, including " + ls.Comma_And() + ".";


                DynamicFlowDocumentBuilder2 b = new DynamicFlowDocumentBuilder2();

                b.Start_Line("Design Check Results");
                b.Start_Line();

                foreach (DesignCheckSavedIssue issue in drc.Saved_Issues_Sorted())
                {
                    // One line per issue: category and message, then "(Ignored)" if flagged, then
                    // the footnote number in brackets when it is above zero.
                    b.Append("{0}: {1}", issue.Category, issue.Message);

                    if (issue.Ignore)
                    {
                        b.Append(" (Ignored)");
                    }

                    if (issue.Footnote_Num > 0)
                    {
                        b.Append(" [{0}]", issue.Footnote_Num);
                    }

                    b.Start_Line();
                }

                // The footnote section appears only when the result has footnotes, set off by a
                // blank line and a heading.
                if (drc.Footnotes.Count >  0)
                {
                    b.Start_Line();
                    b.Start_Line("Footnotes");
                    b.Start_Line();

                    foreach (DesignCheckFootnote fn in drc.Footnotes)
                    {
                        b.Start_Line("{0}: {1}", fn.Number, fn.Message);
                    }
                }


                // Trim removes leading and trailing whitespace from the built text, so the box and
                // the clipboard get the same text.
                RA_TB.Text = b.ToString().Trim();

                Wizard[WizardButtonID.CopyToClipboard] = WizardButtonState.Enabled;

                // The acknowledgement resets only on first display; on later shows, an earlier
                // tick is kept.
                if (mode == WizardShowPageMode.FirstTime)
                {
                    Ack_Check.IsChecked = false;
                }

                Update_Next();
            }
            else
            {
                // With no issues there is nothing to copy or acknowledge, so Next is enabled
                // outright.
                Wizard[WizardButtonID.CopyToClipboard] = WizardButtonState.Hidden;
                Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
            }

            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;
        }


        public override bool Copy_To_Clipboard_Clicked()
        {
            UIUtils.Copy_Text_To_Clipboard(RA_TB.Text);
            return true;
        }


        void Check_Acknowledge_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            Update_Next();
        }


        void Update_Next()
        {
            // Nullable IsChecked: only an explicit true enables Next.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Ack_Check.IsChecked == true);
        }
    }
}
