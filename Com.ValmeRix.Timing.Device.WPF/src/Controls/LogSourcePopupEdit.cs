/*
 * Popup editor whose caption summarises a LogSource property and whose popup holds a
 * LogSourceControl bound to the same object and property. Bind must be called before the popup
 * control is created, since Manager_CreatedControl reads Member.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Free.Misc;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	public class LogSourcePopupEdit: PopupEditControlWithManager<LogSourceControl>
	{
		public LogSourcePopupEdit()
		{
			Manager.CreatedControl += Manager_CreatedControl;

			Caption = "Select log source(s)";
		}

		BindingRecord Member;

		public void Bind(object obj, string property)
		{
			Member = new BindingRecord(obj, property, Bound_PropertyChanged);

			Update_Caption();
		}

		private void Manager_CreatedControl(object sender, EventArgs e)
		{
			if (Manager == null)
			{
				throw new Exception ("Need to set manager before showing UI");
			}

			Manager.Control.Bind(Member.Object, Member.Property);
		}

		private void Bound_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update_Caption();
		}

		private void Update_Caption()
		{
			if (Member == null)
			{
				Caption = "";
				return;
			}
			// Only LogSource.All gives the neutral prompt; any narrower set of sources shows
			// "Sources selected!".
			if (Member.Get<LogSource>() == LogSource.All)
			{
				Caption = "Select log source(s)";
			}
			else
			{
				Caption = "Sources selected!";
			}
		}





	}
}
