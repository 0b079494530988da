using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Si535xCBPro.WizardPages.PR535x;

namespace Si535X
{
    /// <summary>
    /// The drawing of the part on the notes page (Page_Notes), which this code lacks: a blank
    /// placeholder that keeps the design it shows.
    /// </summary>
    internal class NoteDiagram : UserControl
    {
        public Si535xDesign Design { get; private set; }

        public void SetDesign(Si535xDesign design)
        {
            this.Design = design;
        }
    }

    /// <summary>
    /// A pin marker of the notes page's drawing: a blank placeholder.
    /// </summary>
    internal class NoteMarker : UserControl
    {
    }

    /// <summary>
    /// Binds the clock controls of a page to the design: TimingUIUtils.Bind_Clock_Controls under
    /// the name the notes page calls.
    /// </summary>
    internal static class WizardPageHost
    {
        public static void Attach<TDesign>(TDesign design, Panel parent_panel) where TDesign : ISingleDeviceDesign
        {
            TimingUIUtils.Bind_Clock_Controls(design, parent_panel);
        }
    }

    /// <summary>
    /// The wizard pages the notes page links to, as the Si535x wizard's page IDs: the pin
    /// selection is the input pin page, the outputs the output frequency page.
    /// </summary>
    internal static class Page
    {
        public const PR535xWizardPage PINCONFIG = PR535xWizardPage.InputPins;
        public const PR535xWizardPage OUTPUTS = PR535xWizardPage.OutputFrequencies;
    }
}
