using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Helper for TextBlocks that show
	/// textual statuses that won't change
	/// until the person presses a button
	/// or something - also can be
	/// red/black if you need
	/// </summary>
	/// <remarks>
	/// NOT AN USER CONTROL - just a class that
	/// you stick in the code behind
	/// </remarks>
	public class TextBlockForStatusHelper
	{
		/// <summary>
		/// Textblock to write the status out to
		/// </summary>
		public readonly TextBlock TB;

		/// <summary>
		/// Text to show in the TextBlock
		/// </summary>
		public string Text;

		/// <summary>
		/// If null, this doesn't affect
		/// the forecolor of the TextBlock
		/// It's up to the user to set this,
		/// otherwise, we assume it's interpreded
		/// as false and the forecolor is Red
		/// if it's true, black
		/// </summary>
		public bool? State;

		/// <summary>
		/// If State == null, then this is the visibility
		/// of the TextBlock
		/// </summary>
		public Visibility Visibility_State_Null = Visibility.Collapsed;

		/// <summary>
		/// Color of the TextBlock if the State is true (default = Black)
		/// </summary>
		public Color Color_State_True = Colors.Black;

		/// <summary>
		/// Color of the TextBlock if the State is false (default = Red)
		/// </summary>
		public Color Color_State_False = Colors.Red;

		/// <summary>
		/// Writes nothing to the TextBlock until Update is called.
		/// </summary>
		public TextBlockForStatusHelper(TextBlock tb) { TB = tb; }
		public TextBlockForStatusHelper(TextBlock tb, Color color_state_true) { TB = tb; Color_State_True = color_state_true; }
		public void Update(string text) { Text = text; this.Update(); }
		public void Update(string text, bool state) { Text = text; State = state; this.Update(); }
		public void Update()
		{
			TB.Text = Text;
			// A null State leaves the foreground as it is. Visibility then comes from
			// Visibility_State_Null, which is collapsed by default.
			if (State != null)
			{
				Color c = ((State == true) ? Color_State_True : Color_State_False);
				// A new brush is made on every call with a colour state.
				TB.Foreground = new SolidColorBrush(c);
				TB.Visibility = Visibility.Visible;
			}
			else
			{
				TB.Visibility = Visibility_State_Null;
			}
		}
	}
}
