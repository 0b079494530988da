using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using StatusType = Com.ValmeRix.Timing.Device.IO.StatusSnapshot.StatusType;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>A control that shows a DUT's registers once bound to it.</summary>
	public interface IDUTBindable
	{
		void Bind(IDUT dut);
		void Unbind();
	}

	/// <summary>The status snapshot's level filter (all, primary or secondary groups), bound to the user prefs.</summary>
	public class LevelFilterComboBox : EnumComboEditControl<StatusSnapshotControl.LevelFilter>
	{
		public LevelFilterComboBox()
		{
			Add(StatusSnapshotControl.LevelFilter.All, "All");
			Add(StatusSnapshotControl.LevelFilter.PrimaryOnly, "Primary Only");
			Add(StatusSnapshotControl.LevelFilter.SecondaryOnly, "Secondary Only");
		}
	}

	/// <summary>The header of a section of the status snapshot.</summary>
	public class StatusSectionHeaderRow : TextBlock
	{
		public StatusSectionHeaderRow(string section_name)
		{
			Text = section_name;
			FontWeight = FontWeights.Bold;
			Margin = new Thickness(0, 6, 0, 2);
		}
	}

	/// <summary>One status group of the snapshot: its live state and its sticky flag side by side.</summary>
	public class StatusRow : StackPanel
	{
		readonly StatusSnapshotGroupItemControl Live = new StatusSnapshotGroupItemControl();
		readonly StatusSnapshotGroupItemControl Sticky = new StatusSnapshotGroupItemControl();

		public StatusRow()
		{
			Orientation = Orientation.Horizontal;
			Children.Add(Live);
			Children.Add(Sticky);
		}

		public void Update(StatusSnapshotControl.GlobalOptions opts, StatusSnapshotControl.UserPrefs prefs, IStatusGroupSnapshot group_snapshot)
		{
			Live.Update(opts, prefs, group_snapshot, StatusType.Live);
			Sticky.Update(opts, prefs, group_snapshot, StatusType.Flag);
		}
	}
}
