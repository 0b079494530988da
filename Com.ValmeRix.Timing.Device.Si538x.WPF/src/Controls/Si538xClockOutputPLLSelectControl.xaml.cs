/*
 * Offers a drop-down of the DSPLLs that one Si538x output clock may be assigned to, and writes the
 * user's pick back to that output's config. Bind stores the design and clock name, fills the list,
 * then listens weakly to the clock's property changes and to the PLL list. Either event calls
 * Reload, which rebuilds the items only when the joined assigned-PLL names differ from the last
 * build. Reload_Depth marks rebuilds so the selection changes they cause are not written back to
 * the clock.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public class Si538xClockOutputPLLSelectControl
		: EnumComboEditControl<Si538xPLLID?>,
			  ISi538xBindClock,
			  IInputNeeded
	{
		public static System.Windows.DependencyProperty Compact_Property =
			System.Windows.DependencyProperty.Register(
				nameof(Compact),
				typeof(bool),
				typeof(Si538xClockOutputPLLSelectControl), new FrameworkPropertyMetadata(false));

		[Category("ValmeRix"), Description("If true, just show 'A' instead of 'DSPLL A'")]
		public bool Compact
		{
			get { return (bool)GetValue(Compact_Property); }
			set { SetValue(Compact_Property, value); }
		}

		/// <summary>
		/// Above zero while Reload runs; the selection handler ignores any change made then.
		/// </summary>
		private int Reload_Depth = 0;

		public Si538xClockOutputPLLSelectControl()
		{
			if ((UIUtils.Is_Design_Time(this)))
			{
				//default design-time
				Add(new Si538xPLLID?(Si538xPLLID.A), "design-time");
			}
			else //runtime
			{
				SelectedItemChanged += Si538xClockOutputPLLSelectControl_SelectedItemChanged;
			}
		}

		private Si538xDesign Design;
		private string Clock_Name;

		private Si538xClockOutputConfig Clock_Config
		{
			get
			{
				// Looked up by name on each access, so Bind must run before any handler or Reload
				// uses it.
				return (Si538xClockOutputConfig)Design.Config.Outputs[Clock_Name];
			}
		}

		public override void Bind(
			object obj,
			string property)
		{
			// This control works only through the design-and-clock overload; the generic overload
			// always throws.
			throw new Exception("f0o924g39482342234");
		}

		public void Bind(
			Si538xDesign design,
			string clock_name)
		{
			Design = design;
			Clock_Name = clock_name;
			// Resets the cached name list so the Reload below rebuilds items for the newly bound
			// clock instead of returning early.
			PLL_Names_Last = "none";

			Reload();

			// Weak subscriptions keep the clock and PLL list from holding this control alive; an
			// empty property name delivers every property change.
			PropertyChangedEventManager.AddHandler(Clock_Config, CLock_PropertyChanged, string.Empty);
			CollectionChangedEventManager.AddHandler(Design.Config.PLLs, PLL_Config_List_CollectionChanged);
		}

		private void Si538xClockOutputPLLSelectControl_SelectedItemChanged(
			object sender,
			EventArgs e)
		{
			if (0 == Reload_Depth)
			{
				// Only FLO and NCLK modes take a PLL; in any other mode, such as Ignore, a pick
				// leaves the config unchanged.
				if (Clock_Config.Mode == ClockConfigMode.FLO)
					Clock_Config.PLL = this.Selection.Item;
				else if (Clock_Config.Mode == ClockConfigMode.NCLK)
					Clock_Config.PLL = this.Selection.Item;
			}
		}

		private void CLock_PropertyChanged(
			object sender,
			PropertyChangedEventArgs e)
		{
			Reload();

			// The input-needed flag depends on the stored PLL, so it is refreshed on every clock change.
			Update_Enablement();

			if (e.PropertyName == Si538xClockOutputConfig.Mode_Key)
			{
				// Ignore shows no selection even if a PLL is still stored on the clock.
				if (Clock_Config.Mode == ClockConfigMode.Ignore)
					this.Selection = null;
				else
					this.Selection = Clock_Config.PLL;

				Update_Enablement();
			}
		}

		private void PLL_Config_List_CollectionChanged(
			object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			Reload();
		}

		private void Update_Enablement()
		{
			if (Clock_Config.Mode == ClockConfigMode.Ignore)
			{
				this.Caption_None = "clock is off, select a PLL to turn on clock";
				this.IsEnabled = false;
				this.Input_Needed = false;
			}
			else
			{
				this.Caption_None = "pick DSPLLs with valid input";
				this.Input_Needed = null == Clock_Config.PLL;

				//if <2 disable it
				this.IsEnabled = 1 < Design.Meta.Num_PLLs_Avail_For_Output(Clock_Config.Index);
			}
		}

		private string PLL_Names_Last;
		private void Reload()
		{
			// The joined names act as a change key: if the assigned PLL names and their order
			// match the last build, the items, enablement and selection are all left as they are.
			var s = Design.Meta.Assigned_PLL_Names().Join(", ");

			if (PLL_Names_Last == s)
				return;

			PLL_Names_Last = s;

			Reload_Depth++;

			Clear_Items();

			for (int index = 0; index < Design.Part.Num_PLLs; index++)
			{
				Si538xPLLConfig pll = Design.Config.PLLs[index];

				// Only used PLLs that support output clock assignment are offered, and the loop
				// index serves as the Si538xPLLID value.
				if (pll.Is_Used)
				{
					if (pll.Is_Feature_Available(Si538xPLLFeature.OutputClockAssignment))
					{
						Si538xPLLID pllid = (Si538xPLLID)index;
						string display_name = Compact ? pll.Name : pll.User_Name;
						Add(new Si538xPLLID?(pllid), display_name);
					}
				}
			}

			Finished_Adding();

			Update_Enablement();

			// Reapplied after the items were cleared, still inside the depth guard, so restoring
			// the selection is not written back to the clock.
			this.Selection = Clock_Config.Mode == ClockConfigMode.Ignore ? (Si538xPLLID?)null : Clock_Config.PLL;

			Reload_Depth--;
		}
	}
}
