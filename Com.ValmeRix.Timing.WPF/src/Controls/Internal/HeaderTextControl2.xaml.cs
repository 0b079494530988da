/*
 * Implements HeaderControl.ITextControl explicitly, so code holding an ITextControl can read and
 * write the Text_Block text without knowing which header variant it has.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for HeaderTextControl2.xaml
    /// </summary>
    internal partial class HeaderTextControl2 : UserControl, HeaderControl.ITextControl
    {
        public HeaderTextControl2()
        {
            InitializeComponent();
        }

        string HeaderControl.ITextControl.Text
        {
            get { return Text_Block.Text; }
            set { Text_Block.Text = value; }
        }
    }
}
