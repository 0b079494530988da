using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
    /// <summary>
    /// Lists a design's design rule check (DRC) issues as saved in its Check_Result, read-only, and
    /// marks them seen; the window has no markup, so its one text box is made here.
    /// </summary>
    public class DesignCheckResultWindow : Window
    {
        public DesignCheckResultWindow(ISingleDeviceDesign design)
        {
            Title = design.Meta.Type_Label + " DRCs";
            Icon = SiApp.Engine.Icon;
            Width = 800;
            Height = 600;
            Content = new TextBox
            {
                Text = design.Check_Result.ToString(),
                IsReadOnly = true,
                TextWrapping = TextWrapping.Wrap,
                FontFamily = new FontFamily("Consolas"),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            Closed += (s, e) => design.Check_Result.Mark_Issues_Seen();
        }
    }
}
