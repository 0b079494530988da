/*
 * Header text variant whose explicit ITextControl.Text forwards both get and set to Text_Block, so
 * the element is the only place the text lives.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for HeaderTextControl3.xaml
    /// </summary>
    internal partial class HeaderTextControl3 : UserControl, HeaderControl.ITextControl
    {
        public HeaderTextControl3()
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
