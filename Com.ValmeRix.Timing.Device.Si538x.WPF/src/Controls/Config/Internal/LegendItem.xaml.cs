/*
 * A legend row: once the XAML layout is loaded, the constructor fills the name and description
 * text blocks and hands show_marker to the marker's SetVisible call.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	internal partial class LegendItem : UserControl
	{
		internal LegendItem(string name, string description, bool show_marker)
		{
			// Must run first, because R_Marker, T_Name and T_Description are only assigned by the
			// generated InitializeComponent.
			InitializeComponent();
			R_Marker.SetVisible(show_marker);
			T_Name.Text = name;
			T_Description.Text = description;
		}
	}
}
