/*
 * Code-behind for an OOF diagram control that only loads its XAML layout; it holds no state,
 * bindings or logic.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Si538xOOFDiagram : UserControl
    {
        #region Constructors

        public Si538xOOFDiagram()
        {
            InitializeComponent();
        }

        #endregion
    }
}
