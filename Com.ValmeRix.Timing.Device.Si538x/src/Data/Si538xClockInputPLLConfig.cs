/*
 * Holds one clock input's selection settings for a PLL (priority, deselect on loss of signal or
 * out of frequency, and whether it is assigned) and writes them to a device. The four settings are
 * stored in the base class by key, while Name and Design come from the linked Clock. Name and
 * Design read Clock without a null check, so Clock must be set first, through the one-argument
 * constructor or Copy_From. Write picks a port index, may remap it through override fields, then
 * writes the priority and auto-select enables.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	using System;
	using Si538x;
	using Si538x.IO;
	using Si538x.Misc;
	using System.Linq;
	using Com.ValmeRix.Timing.Device;
	using Com.ValmeRix.Timing.Device.Si538x;
	using Com.ValmeRix.Timing.Device.Si538x.Misc;
	using Com.ValmeRix.Timing.Device.Si538x.IO;
	using Com.ValmeRix.Timing.Device.Si538x.Data;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Data;
	using System.Xml.Serialization;
	using System.ComponentModel.DataAnnotations;

	[Serializable]
	public class Si538xClockInputPLLConfig : Si538xNotifyPropertyChanged
	{
		/// <summary>
		/// These keys name each setting in the base class's keyed get/set store.
		/// </summary>
		public static readonly String Priority_Key = "Priority";
		public static readonly String Deselect_On_OOF_Key = "Deselect_On_OOF";
		public static readonly String Deselect_On_LOS_Key = "Deselect_On_LOS";
		public static readonly String Assigned_Key = "Assigned";

		public int Priority
		{
			get { return get<int>(Priority_Key); }
			set { set(Priority_Key, value); }
		}

		public bool Deselect_On_OOF
		{
			get { return get<bool>(Deselect_On_OOF_Key); }
			set { set(Deselect_On_OOF_Key, value); }
		}

		public bool Deselect_On_LOS
		{
			get { return get<bool>(Deselect_On_LOS_Key); }
			set { set(Deselect_On_LOS_Key, value); }
		}

		public bool Assigned
		{
			get { return get<bool>(Assigned_Key); }
			set { set(Assigned_Key, value); }
		}

		[XmlIgnore]	// Work around: could not serialize -- is not an assignable type exception.
		public ISi538xRefOrInputConfig Clock { get; internal set; }

		public String Name
		{
			get
			{
				return Clock.Name;
			}

			set
			{
			}
		}


		/// <summary>
		/// Write casts this to Byte, so only values 0 to 255 are written unchanged.
		/// </summary>
		internal int DUT_Priority;

		[XmlIgnore]
		public override Si538xDesign Design
		{
			get
			{
				return Clock.Design2;
			}
			set
			{
			}
		}

		public Si538xClockInputPLLConfig()
		{
		}

		/// <summary>
		/// A new entry starts assigned, with both loss-of-signal and out-of-frequency deselect
		/// turned on.
		/// </summary>
		public Si538xClockInputPLLConfig(ISi538xRefOrInputConfig clock)
		{
			Clock = clock;
			Assigned = true;
			Deselect_On_LOS = true;
			Deselect_On_OOF = true;
		}

		internal void Copy_From(Si538xClockInputConfig clock)
		{
			Clock = clock;
		}

		public void Write(int pll_i, bool auto_select, Si538xEasyDUT edut)
		{
			// Write clock assignment
			int availablePortIndex = Clock.Index;

			var assignedInputsEnum = Design.Meta.Assigned_Inputs(pll_i, true);
			// Counts this PLL's assigned inputs whose index is 3 or more.
			int assignedUpperInputCount = assignedInputsEnum.Count(x => x.Index >= 3);

			// Remapping only happens for Si5348 on PLL 3 with at least one upper input assigned;
			// in every other case the port is the clock's own index.
			if (Design.Arch_ID == Si538xArchID.Si5348 && pll_i == 3 && assignedUpperInputCount > 0)
			{
				if (Clock.Is_Enabled)
				{
					if (Assigned && Clock.Is_CMOS_Only)
					{
						if (assignedInputsEnum.Count() <= 4)
						{
							// Workaround chip bug -- last input does not keep its assignment
							if ((int)Design.Die_Revision_For_Write >= 4)
							{
								edut.Set(Si5380Field.OLD_CLKIN3_OV_EN, 1);

								// With one upper input, both inputs 3 and 4 share port 3; for
								// example, clock index 4 sets OV_SEL to true and writes its
								// priority at port 3.
								if (assignedUpperInputCount == 1)
								{
									edut.Set(Si5380Field.OLD_CLKIN3_OV_SEL, Clock.Index == 4);
									availablePortIndex = 3;
								}
								else
								{
									// With two upper inputs, input 4 borrows the first lower port
									// (index 0 to 2) that is disabled or not assigned to this PLL,
									// while input 3 keeps port 3.
									var previous_input = Design.Meta.Inputs_And_Ref().FirstOrDefault(x => x.Index <= 2 && (x.Is_Enabled == false || x.Is_Assigned_To_PLL(pll_i) == false));

									if (previous_input == null)
									{
										throw new Exception("Design has compatible clock input. Check table.");
									}

									edut.Set(Si5380Field.OLD_CLKIN3_OV_SEL, 0);
									edut.Set(Si5380Field.OLD_CLKIN012_OV_EN, 1);
									edut.Set(Si5380Field.OLD_CLKIN012_OV_SEL, (UInt64)previous_input.Index);
									availablePortIndex = Clock.Index == 3 ? 3 : previous_input.Index;
								}
							}
							else
							{
								// Returning here skips the priority and auto-select writes for
								// this entry.
								return;
							}
						}
						else
						{
							return;
						}
					}
				}
			}

			if (Assigned && Clock.Is_Enabled && auto_select)
			{
				edut.Set_Input_Priority(pll_i, availablePortIndex, (Byte)DUT_Priority);
				edut.Set_Input_Auto_Select_LOS_Enable(pll_i, availablePortIndex, Deselect_On_LOS);
				// Out-of-frequency deselect is only written as true when the clock also has an
				// enabled OOF monitor.
				edut.Set_Input_Auto_Select_OOF_Enable(pll_i, availablePortIndex, Deselect_On_OOF && Clock.OOF != null && Clock.OOF.Is_OOF_Enabled);
			}
		}

		internal void VY(Si538xClockInputConfig clock) => Copy_From(clock);

		/// <summary>The OOF monitor settings of the entry's clock.</summary>
		[XmlIgnore]
		public Si538xOOFConfig.InputConfig OOF => Clock?.OOF;
	}
}
