namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si5380ZDBDiagram.xaml
    /// </summary>
    public partial class Si5380ZDBDiagram
    {
        /// <summary>
        /// Builds the block diagram declared in the matching XAML; there is no other setup.
        /// </summary>
        public Si5380ZDBDiagram()
        {
            InitializeComponent();
        }
    }
}
