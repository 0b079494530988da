using FlxSerializeObjectAttribute = global::A.VTAttribute;
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.Si538x.IO;
	using Com.ValmeRix.Timing.Device.Si538x.Misc;
	using Com.ValmeRix.Timing.Misc;

	using FlexCel.Core;
	
	


	[Serializable]
	[FlxSerializeObject]
	public class Si538xDesignClockInputConfigList
		: DesignClockInputConfigList<Si538xClockInputConfig, Si538xDesign>
	{
		/* * * * *
		 * 
		 * C T O R S
		 * 
		 */

		#region Ctors

		public Si538xDesignClockInputConfigList()
			: base()
		{

		}

		public Si538xDesignClockInputConfigList(Si538xDesign design)
			: base(design)
		{

		}

		#endregion



		/* * * * *
		 * 
		 * P R O P E R T I E S
		 * 
		 */

		#region Properties

		public int Num_Non_ZDB_Included_In_Freq_Plan
		{
			get
			{
				// Inputs assigned to ZDB are left out of the count even when included in the
				// frequency plan.
				return base.Items.Count(input => input.Include_In_Freq_Plan && (!input.Is_Assigned_To_ZDB));
			}
		}

		#endregion



		/* * * * *
		 * 
		 * M E T H O D S
		 * 
		 */

		#region Methods

		public IEnumerable<Si538xClockInputConfig> Find_By_PLL(int pll_index)
		{
			// Disabled inputs are excluded even if assigned to the PLL.
			return this.Items.Where(input => (input.Is_Assigned_To_PLL(pll_index) && (input.Mode != ClockConfigMode.Disabled)));
		}

		public override void Post_Deserialize(Si538xDesign design)
		{
			Si538xUtils.Purge_Extra_Inputs(design.Part, this);

			// After purging, a list of exactly three entries is short the input at index 3, so one
			// is added from the part's input table; any other count is left as it stands.
			if (base.Count == 3)
			{
				// need to add missing named input
				base.Add(new Si538xClockInputConfig(design, 3, design.Part.Inputs[3].Name));
			}

			// The base step runs after the list is purged and completed, so it sees the final set
			// of inputs.
			base.Post_Deserialize(design);
		}

		public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult result = base.Check(ignore_incomplete_data_entry);

#pragma warning disable 612, 618
			// need to make sure that no 1.0 Hz inputs are used for ref/doubler/ or fracref
			foreach (Si538xPLLConfig pll in base.Design.Meta.Assigned_PLLs(true, false))
			{
				// The error is raised only when one PLL has both a 1.0 Hz input and an input at
				// another frequency, and some configured input has a frequency range that contains
				// 1.0 Hz.
				if (pll.Assigned_Inputs.Any(input => input.Frequency_Double == 1.0))
				{
					// need to check for 1.0 input assigned to ref/doubler
					if (pll.Assigned_Inputs.Any(input => input.Frequency_Double != 1.0))
					{
						// PLL is using 1.0 Hz for ref/doubler and weird input w/ Pfd outside of recommended range
						if (base.Design.Config.Inputs.Items.Any(input => input.Frequency_Ranges().Any(range => range.Contains(1.0))))
						{
							result.Add_Error(
								PlanCalc.CFG_INPUT_DESIGN, 
								global::A.XDF.ZZ(272966),
								pll.User_Name);
						}
					}
				}
			}
#pragma warning restore 612, 618

			return result;
		}

		public void Write(Si538xEasyDUT edut)
		{
			foreach (var input in this)
			{
				// On Si5348 designs inputs with index 3 or above are skipped and never written;
				// every other architecture writes all inputs.
				if (input.Index >= 3)
				{
					switch (base.Design.Arch_ID)
					{
						case Si538xArchID.Si5348:
							continue;
					}
				}

				input.Write(edut);
			}
		}


		#endregion

		



		/* * * * *
		 * 
		 * P R O T E C T E D   M E T H O D S
		 * 
		 */
		
		#region Protected Methods

		protected override Si538xClockInputConfig Default(int index, string name)
		{
			return new Si538xClockInputConfig(base.Design, index, name);
		}

		#endregion
	}
}
