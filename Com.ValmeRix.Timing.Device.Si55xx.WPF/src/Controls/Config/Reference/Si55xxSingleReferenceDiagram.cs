using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Reference
{
    public partial class Si55xxSingleReferenceDiagram : UserControl
    {
        /// <summary>
        /// Static diagram with no code behind beyond its markup.
        /// </summary>
        public Si55xxSingleReferenceDiagram()
        {
            InitializeComponent();
        }
    }
}
