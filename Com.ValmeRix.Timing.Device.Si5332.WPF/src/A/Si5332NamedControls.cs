using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.UI;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages;

namespace A
{
    /// <summary>
    /// A design view that a tab shows (Si5332AdvancedClockPanelHost, the advanced clock panel): Bind binds it to the design.
    /// </summary>
    public interface ISi5332DesignView
    {
        void Bind(Si5332Design design);
    }

    /// <summary>
    /// The divider features of the outputs OutputDividerSelector edits together: each output's name and divider.
    /// </summary>
    public class LBA : StackPanel
    {
        public void RZ(params Si5332ClockOutputConfig[] outputs)
        {
            this.Children.Clear();
            foreach (Si5332ClockOutputConfig output in outputs)
                this.Children.Add(new TextBlock() { Text = output.User_Name + ": " + (output.Divider.HasValue ? output.Divider.Value.ToString() : "Auto") });
        }
    }

    /// <summary>
    /// The frequency of one crystal input (XA, XB), found by its name: DZ binds it.
    /// </summary>
    public class VGA : Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl
    {
        public void DZ(Si5332Design design, string clock_name)
        {
            Bind(design, clock_name);
        }
    }
}

namespace A
{
    /// <summary>
    /// The ball count of the input panel: the design's package, or the not-applicable caption
    /// (Caption_NA) that Show_Caption_NA shows.
    /// </summary>
    public class BallCountText : TextBlock
    {
        public string Caption_NA { get; set; }

        public void Show_Package_Type(Si5332Design design)
        {
            this.Text = design.Config.Misc.Package_Type.ToString();
        }

        public void Show_Caption_NA()
        {
            this.Text = this.Caption_NA;
        }
    }
}
