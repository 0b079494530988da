/*
 * Code-behind for a fixed phase delay diagram view: the constructor just loads the XAML layout,
 * and the class has no fields or methods.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary> Interaction logic for Si538xPhaseDelay5N6PlusOutputDiagram.xaml </summary>
    public partial class Si538xPhaseDelay5N6PlusOutputDiagram : UserControl
    {
        #region Constructors

        public Si538xPhaseDelay5N6PlusOutputDiagram()
        {
            InitializeComponent();
        }

        #endregion
    }
}
