/*
 * Describes one dynamic grid column: a header label, a width given as a string, an optional
 * tooltip, and a Vertical_Header flag.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using System.Windows;

	public class GridDynamicColumnDefinition {
		public GridDynamicColumnDefinition() {
		}
		public GridDynamicColumnDefinition(string label, string width, string tooltip = "") {
			Label = label;
			Width = width;
			Tooltip = tooltip;
		}

		public string Label;
		public string Width;
		public string Tooltip;
		public bool Vertical_Header;
	}
}
