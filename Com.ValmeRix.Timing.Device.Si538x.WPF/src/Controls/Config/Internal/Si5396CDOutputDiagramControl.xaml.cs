/*
 * Code-behind for a user control that only loads its XAML-defined content in the constructor and
 * has no logic of its own.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary>
    /// Si5396CD のクロック出力ブロック図のロジックです。
    /// </summary>
    public partial class Si5396CDOutputDiagramControl : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Si5396CDOutputDiagramControl()
        {
            InitializeComponent();
        }
    }
}
