using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF {
    
    internal partial class DesignOverviewOutput : System.Windows.Controls.UserControl {
        
        public DesignOverviewOutput() {
            this.InitializeComponent();
        }
        
        public void Update(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design) {
            OutputHeader.Update(design);

            XAMLWriter design_overview = new XAMLWriter();
            design_overview.AppendLine("<!--Start Si5383 DesignOverviewOutput template " + design.Part_Name_Ungraded +" -->");
            design_overview.AppendLine("<!--#-->");
            design_overview.AppendLine("<!--#-->");
            design_overview.AppendLine("<!--Demo-->");
            design_overview.AppendLine("<!--Header-->");
            design_overview.AppendLine("<Paragraph Foreground=\"Black\" FontWeight=\"Normal\" FontSize=\"14\">");
            design_overview.AppendLine("  Contoso ClockBuilder Pro ("+ design.Part_Name_Ungraded + " Device Family Part Definition) Output");
            design_overview.AppendLine("</Paragraph>");

            OutputDocument.Markup = design_overview.ToString();
        }
    }
}
