using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>
	/// A status widget of the snapshot's group items: its caption in the true state's colours while the value is
	/// true; engineering-only widgets show only while the engineering names are enabled; a click on a sticky one asks
	/// to clear it.
	/// </summary>
	public class StatusRegisterFieldControl2 : Border
	{
		public enum ColorScheme { Custom }

		readonly TextBlock Caption = new TextBlock { Padding = new Thickness(3, 1, 3, 1) };

		public ColorScheme Color_Scheme { get; set; }
		public Color True_State_FG { get; set; } = Colors.Black;
		public Color True_State_BG { get; set; } = Colors.Transparent;
		public string Customer_Mode_Caption { get; set; } = "";
		public string Engineering_Mode_Caption { get; set; } = "";
		public string Tooltip_Standard { get; set; } = "";
		public bool Enginerring_Only { get; set; }
		public bool Is_Sticky { get; set; }
		public bool? Value { get; set; }

		/// <summary>Raised when a sticky widget is clicked.</summary>
		public event Action Clear_Sticky_Action;

		public StatusRegisterFieldControl2()
		{
			Child = Caption;
			Margin = new Thickness(1);
			MouseLeftButtonUp += (sender, e) => { if (Is_Sticky) Clear_Sticky_Action?.Invoke(); };
		}

		/// <summary>Shows the widget as its properties now say.</summary>
		public void Show_Hide()
		{
			bool eng = TimingAPI.Engineering_Setting_Names_Enable;
			Caption.Text = eng ? Engineering_Mode_Caption : Customer_Mode_Caption;
			bool on = Value == true;
			Caption.Foreground = new SolidColorBrush(on ? True_State_FG : Colors.Black);
			Background = new SolidColorBrush(on ? True_State_BG : Colors.Transparent);
			ToolTip = string.IsNullOrEmpty(Tooltip_Standard) ? null : Tooltip_Standard;
			this.SetVisible(eng || !Enginerring_Only);
		}
	}
}
