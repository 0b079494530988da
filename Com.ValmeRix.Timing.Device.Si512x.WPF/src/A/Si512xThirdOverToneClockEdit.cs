/*
 * Code-behind for a XAML user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace A
{
	/// <summary>
	/// Si512xThirdOverToneClockEdit.xaml 的互動邏輯
	/// </summary>
	public partial class Si512xThirdOverToneClockEdit : UserControl
	{
		public Si512xThirdOverToneClockEdit()
		{
			InitializeComponent();
		}
	}
}
