/*
 * Fills a clock-inputs panel from a Si538xDesign when Bind is called. The clock grid is bound
 * first, then one of three diagram controls is picked by part ID, given the ungraded part name and
 * placed in gridDiagram. Last, part-specific elements are shown or hidden and part-name text is
 * set.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [DesignTimeVisible(false)] // Define this to false so the Designer implicitly ignores the control and all derived classes where this attribute is not overridden.
    public partial class Si5348ClockInputsControl : UserControl, ISi538xBindDesign
    {
        public Si5348ClockInputsControl()
        {
            this.InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            Si538xUIUtils.Bind_Clock_Controls(design, this.gridClockInputs);
            UserControl diagram;
            // Si5384 and Si5388 get their own diagrams; any other part ID falls through to the
            // Si5348 diagram.
            switch (design.Part_ID)
            {
                case PartID.Si5384:
                    diagram = new Si5384InputDSPLLDiagram();
                    break;
                case PartID.Si5388:
                    diagram = new Si5388InputDSPLLDiagram();
                    break;
                default:
                    diagram = new Si5348InputDSPLLDiagram();
                    break;
            }
            diagram.Replace_Part_Num(design.Part_Name_Ungraded);
            // Cleared before adding so that calling Bind again does not leave an older diagram
            // beside the new one.
            gridDiagram.Clear_Children();
            gridDiagram.Children.Add(diagram);

            // Exactly one of these three elements is made visible: for Si5384, spa5384RejPower is
            // shown while spa5388RejPower and tblRej are hidden; any other part besides Si5388
            // shows only tblRej.
            this.spa5388RejPower.SetVisible(design.Part_ID == PartID.Si5388);
            this.spa5384RejPower.SetVisible(design.Part_ID == PartID.Si5384);
            this.tblRej.SetVisible((design.Part_ID != PartID.Si5388) && (design.Part_ID != PartID.Si5384));

            UIUtils.Set_Text(this.spanPart, design.Part_Name);
            UIUtils.Set_Text(this.spanRejPart, design.Part_Name);
            // There is no else branch, so when 1 Hz input is supported the text keeps whatever it
            // already held.
            if (!design.Meta.Supports_1Hz_Input) UIUtils.Set_Text(this.spanRej1Hz, "");
        }
    }
}
