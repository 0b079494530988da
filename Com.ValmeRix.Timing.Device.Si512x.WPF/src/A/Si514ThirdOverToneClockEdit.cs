/*
 * Code-behind for a XAML user control with no logic of its own. The constructor only calls
 * InitializeComponent to build the elements declared in the markup.
 */
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace A
{
	/// <summary>
	/// Si514ThirdOverToneClockEdit.xaml 的互動邏輯
	/// </summary>
	public partial class Si514ThirdOverToneClockEdit : UserControl, IComponentConnector
	{
		public Si514ThirdOverToneClockEdit()
		{
			InitializeComponent();
		}
	}
}
