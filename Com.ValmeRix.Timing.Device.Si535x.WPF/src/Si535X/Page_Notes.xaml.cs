/*
 * Code-behind for a wizard notes page that reflects the Si535x design's output-enable (OE) pin
 * state and output modes. SetDesign attaches the design, subscribes to Config property changes and
 * then calls UpdateNotes. UpdateNotes shows or hides the OE labels and rectangles and the note
 * borders, and swaps note paragraphs in and out of the FlowDocument through Remove and Attach.
 * UpdateNotes reads _Design without a null check, so it runs only after SetDesign. The hyperlink
 * handlers navigate through the Wizard property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Si535X
{
    internal partial class Page_Notes : UserControl
    {
        private Com.ValmeRix.Timing.WPF.Wizard.IWizard _Wizard;
        private Si535xDesign _Design;

        public Page_Notes()
        {
            InitializeComponent();
        }

        public Com.ValmeRix.Timing.WPF.Wizard.IWizard Wizard
        {
            get { return _Wizard; }
            set { _Wizard = value; }
        }
        
        public void SetDesign(Si535xDesign design)
        {
            WizardPageHost.Attach(design, Root);

            Control0.SetDesign(design);
            _Design = design;
            // Any Config property change re-runs UpdateNotes. Meta is only read, so a change that
            // reaches Meta alone triggers no refresh.
            _Design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            UpdateNotes();
        }

        private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            UpdateNotes();
        }
        
        private void UpdateNotes()
        {
            // Each flag set to true hides the matching pin label and rectangle; a false flag shows
            // them.
            bool Is_OE0_Enabled = _Design.Meta.Is_OE0_Enabled;
            bool Is_OE1_Enabled = _Design.Meta.Is_OE1_Enabled;
            bool Is_OE2_Enabled = _Design.Meta.Is_OE2_Enabled;

            Label_IP_OE0.Visibility = Is_OE0_Enabled ? Visibility.Collapsed : Visibility.Visible;
            Label_IP_OE1.Visibility = Is_OE1_Enabled ? Visibility.Collapsed : Visibility.Visible;
            Label_IP_OE2.Visibility = Is_OE2_Enabled ? Visibility.Collapsed : Visibility.Visible;
            Rectangle_IP_OE0.Visibility = Is_OE0_Enabled ? Visibility.Collapsed : Visibility.Visible;
            Rectangle_IP_OE1.Visibility = Is_OE1_Enabled ? Visibility.Collapsed : Visibility.Visible;
            Rectangle_IP_OE2.Visibility = Is_OE2_Enabled ? Visibility.Collapsed : Visibility.Visible;

            // A QFN package hides the OE2 label whatever its flag says, and hides Control3.
            // Rectangle_IP_OE2 keeps the visibility set above.
            if (_Design.Config.Package_Type == Si535xPackageType.QFN)
            {
                Label_IP_OE2.Visibility = Visibility.Collapsed;
                Control3.Visibility = Visibility.Collapsed;
            }
            else
            {
                Control3.Visibility = Visibility.Visible;
            }

            // True when at least one OE flag is true.
            bool haveOEDisabled = Is_OE0_Enabled || Is_OE1_Enabled || Is_OE2_Enabled;
            // True when any output is in a mode other than Enabled; an empty Items list gives
            // false.
            bool haveOutputsDisabled = _Design.Config.Outputs.Items.Any(it => it.Mode != ClockConfigMode.Enabled);
            // When both conditions hold, only the mixed note border is shown and the paragraph set
            // is left as it was.
            if (haveOutputsDisabled && haveOEDisabled)
            {
                Border_NoteMixedDisabled.Visibility = Visibility.Visible;
                Border_Note.Visibility = Visibility.Collapsed;
            }
            else
            {
                Border_NoteMixedDisabled.Visibility = Visibility.Collapsed;
                Border_Note.Visibility = Visibility.Visible;

                // The three branches cover the remaining combinations. For example, outputs
                // [Enabled, Disabled] with all OE flags false give haveOutputsDisabled true and
                // haveOEDisabled false, so only Paragraph_NoOuputsNotes stays attached.
                if (haveOutputsDisabled && !haveOEDisabled)
                {
                    Remove(Paragraph_OE_Notes_1);
                    Remove(Paragraph_OE_Notes_2);
                    Attach(Paragraph_NoOuputsNotes);

                    Rectangle_Note_Dots.Visibility = Visibility.Visible;
                }
                else if (!haveOutputsDisabled && !haveOEDisabled)
                {
                    Remove(Paragraph_NoOuputsNotes);
                    Remove(Paragraph_OE_Notes_2);
                    Attach(Paragraph_OE_Notes_1);

                    Rectangle_Note_Dots.Visibility = Visibility.Visible;
                }
                else if (!haveOutputsDisabled && haveOEDisabled)
                {
                    Remove(Paragraph_NoOuputsNotes);
                    Remove(Paragraph_OE_Notes_1);
                    Attach(Paragraph_OE_Notes_2);
                    
                    Rectangle_Note_Dots.Visibility = Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// The Contains check makes removal a no-op when the paragraph is already absent, so
        /// repeated refreshes are harmless.
        /// </summary>
        private void Remove(Paragraph paragraph)
        {
            if (FlowDocument.Blocks.Contains(paragraph))
                FlowDocument.Blocks.Remove(paragraph);
        }
        /// <summary>
        /// Appends at the end of the FlowDocument only when the paragraph is absent, so a refresh
        /// never adds the same paragraph twice.
        /// </summary>
        private void Attach(Paragraph paragraph)
        {
            if (!FlowDocument.Blocks.Contains(paragraph))
                FlowDocument.Blocks.Add(paragraph);
        }


        /// <summary>
        /// Relies on Wizard having been assigned before the link is clicked.
        /// </summary>
        private void Hyperlink_Pin_Selection_OnClick(object sender, RoutedEventArgs e)
        {
            Wizard.Goto(Page.PINCONFIG);
        }

        private void Hyperlink_Outputs_Page_OnClick(object sender, RoutedEventArgs e)
        {
            Wizard.Goto(Page.OUTPUTS);
        }
    }
}
