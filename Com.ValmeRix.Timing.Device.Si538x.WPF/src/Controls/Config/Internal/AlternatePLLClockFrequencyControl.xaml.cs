/*
 * Builds the panel that lists alternate PLL clock frequency items for a design. Bind sets up the
 * header, trims the note paragraphs by architecture on the first call only, and then rebuilds one
 * item control for each supported PLL in the design's hitless-switching helper. The stored design
 * field is what tells later calls that the notes have already been handled.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using static Com.ValmeRix.Timing.Device.Si538x.Data.Si538xHitlessSwitchingHelper;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary>
    /// Interaction logic for AlternatePLLClockFrequencyControl.xaml
    /// </summary>
    internal partial class AlternatePLLClockFrequencyControl : UserControl
    {
        #region Variables

        /// <summary>
        /// Stays null until the first Bind finishes, so it marks whether the one-time note removal
        /// has already happened.
        /// </summary>
        private Si538xDesign design;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiates a new instance of AlternatePLLClockFrequencyControl.
        /// </summary>
        public AlternatePLLClockFrequencyControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Function

        public void Bind(Si538xDesign design)
        {
            AlternatePLLClockFrequencyItemControl.SetupHeader(design, HeaderGrid);
            // The notes are trimmed only once, because a paragraph that has been removed is no
            // longer in its section and could not be removed a second time.
            if (this.design == null)
            {
                if (design.Arch_ID == Si538xArchID.Si5388)
                {
                    Note1Paragraph.Set_Text(Si538xUIUtils.DSPLLB_Input_Switch_Impacts_DSPLLACD_Note);
                }
                else if (design.Arch_ID == Si538xArchID.Si5386)
                {
                    RemoveParagraph(Note1Paragraph);
                    // For Si5386 the second note paragraph stays in the document but its span is
                    // emptied.
                    Note2Span.Set_Text("");
                }
                else
                {
                    RemoveParagraph(Note1Paragraph);
                    RemoveParagraph(Note2Paragraph);
                }
            }
            // Removes any items from an earlier Bind so that rebinding does not add duplicates.
            PLLsStackPanel.Clear_Children();
            foreach (PLLConfig pll in design.Config.HSW_Helper.PLLs.Where(p => p.Supported))
            {
                AlternatePLLClockFrequencyItemControl control = new AlternatePLLClockFrequencyItemControl();
                // The flag is true only for the first supported PLL, because the count is still
                // zero before the first item is added.
                control.Bind(pll, PLLsStackPanel.Children.Count == 0);
                PLLsStackPanel.Children.Add(control);
            }
            this.design = design;
        }

        /// <summary>
        /// Expects the paragraph's parent to be a Section; otherwise the cast gives null and the
        /// call throws.
        /// </summary>
        private void RemoveParagraph(Paragraph paragraph)
        {
            (paragraph.Parent as Section).Blocks.Remove(paragraph);
        }

        #endregion
    }
}
