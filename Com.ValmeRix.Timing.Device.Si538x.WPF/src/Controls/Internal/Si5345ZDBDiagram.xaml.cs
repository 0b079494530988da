namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si5345ZDBDiagram.xaml
    /// </summary>
    public partial class Si5345ZDBDiagram
    {
        /// <summary>
        /// Builds the block diagram declared in the matching XAML; there is no other setup.
        /// </summary>
        public Si5345ZDBDiagram()
        {
            InitializeComponent();
        }
    }
}
