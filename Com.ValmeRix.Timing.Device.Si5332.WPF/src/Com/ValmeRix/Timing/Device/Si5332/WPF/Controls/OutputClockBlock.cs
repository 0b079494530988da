/*
 * Binds the six output-clock frequency-select editors of one block to a shared design. Each editor
 * gets the output names that the design's package type assigns to bank index 0 through 5.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
internal partial class OutputClockBlock : UserControl
{
    Si5332Design Design ;

    public OutputClockBlock()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Call this only after InitializeComponent has created the six named children. The design is
    /// stored first because each argument reads the package type through this.Design, so a null
    /// design fails on the first call.
    /// </summary>
    public void Bind(Si5332Design design)
    {
        this.Design = design ;

        ClockBlock_Out1_FSel.Bind(design, Si5332Utils.Get_Bank_Output_Names(this.Design.Config.Misc.Package_Type,0));
        ClockBlock_Out2_FSel.Bind(design, Si5332Utils.Get_Bank_Output_Names(this.Design.Config.Misc.Package_Type,1));
        ClockBlock_Out3_FSel.Bind(design, Si5332Utils.Get_Bank_Output_Names(this.Design.Config.Misc.Package_Type,2));
        ClockBlock_Out4_FSel.Bind(design, Si5332Utils.Get_Bank_Output_Names(this.Design.Config.Misc.Package_Type,3));
        ClockBlock_Out5_FSel.Bind(design, Si5332Utils.Get_Bank_Output_Names(this.Design.Config.Misc.Package_Type,4));
        ClockBlock_Out6_FSel.Bind(design, Si5332Utils.Get_Bank_Output_Names(this.Design.Config.Misc.Package_Type,5));
    }
}
}
