/*
 * Code-behind for a user control with no logic of its own; its constructor only loads the content
 * defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OOF
{
	//***********************************************************************************************************
	// Si55xxOOFDiagram
	//***********************************************************************************************************
	public partial class Si55xxOOFDiagram : UserControl
	{
		#region Constructors

		public Si55xxOOFDiagram()
		{
			InitializeComponent();
		}

		#endregion
	}

}
