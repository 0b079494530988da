using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard
{
    // The pages of the second page set (ucControlID) that no file holds, in their plainest views: each shows the
    // control of the first page set (WizardPageID) or of this part that does the job its title names.

    /// <summary>
    /// The wizard overview: the new-design introduction, as on the first page set's overview.
    /// </summary>
    public class OverviewPage : Base_ucControl
    {
        private readonly NewDesignIntroControl Intro = new NewDesignIntroControl();

        public OverviewPage()
        {
            this.Content = this.Intro;
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.Intro.Init(this.Design);
        }
    }

    /// <summary>
    /// The design's notes.
    /// </summary>
    public class DesignNotesPage : Base_ucControl
    {
        private readonly DesignNotesControl Notes = new DesignNotesControl();

        public DesignNotesPage()
        {
            this.Content = this.Notes;
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.Notes.Bind(this.Design);
        }
    }

    /// <summary>
    /// The PLL's jitter mode (JitterControl), bound to the design's configuration once per design.
    /// </summary>
    public class JitterCriteriaPage : Base_ucControl
    {
        private readonly JitterControl Jitter = new JitterControl();
        private Si512xConfig Bound_Config;

        public JitterCriteriaPage()
        {
            this.Content = this.Jitter;
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            if (this.Bound_Config != this.Config)
            {
                this.Bound_Config = this.Config;
                this.Jitter.BindData(this.Config);
            }
        }
    }

    /// <summary>
    /// The pins and their clocks: one pin panel (A.Si512xPinPanel) per pin of the design, built once per design.
    /// </summary>
    public class PinClockConfigurationPage : Base_ucControl
    {
        private readonly StackPanel Pins = new StackPanel();
        private Si512xDesign Bound_Design;

        public PinClockConfigurationPage()
        {
            this.Content = new ScrollViewer { Content = this.Pins, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            if (this.Bound_Design != this.Design)
            {
                this.Bound_Design = this.Design;
                Show_Pins(this.Pins, this.Design);
            }
        }

        /// <summary>Fills the panel with one pin panel (A.Si512xPinPanel) per pin of the design, in place of those it held.</summary>
        internal static void Show_Pins(StackPanel pins, Si512xDesign design)
        {
            pins.Children.Clear();
            foreach (Si512xIOPin pin in design.Config.IO_Pins)
            {
                var row = new A.Si512xPinPanel();
                row.Bind(design, pin.Name);
                pins.Children.Add(row);
            }
        }
    }

    /// <summary>
    /// The block diagram and supply voltages of the design: the pins and supplies panel (A.InputOutputPinsDesign,
    /// whose SetDesign shows the part's pin drawing and binds its VDD and VDDO supplies).
    /// </summary>
    public class FrameworkControl : A.InputOutputPinsDesign
    {
    }
}
