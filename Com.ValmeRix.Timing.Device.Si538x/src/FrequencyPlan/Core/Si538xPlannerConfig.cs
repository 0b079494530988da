/*
 * Configures the frequency planner for Si538x designs: it declares which planner properties each
 * part supports, supplies default XA/XB frequency limits from the design, and supplies the solver
 * and new config instances the generic base class asks for. Define_Properties registers each
 * property in one of two ways: for every part of the listed architectures, through
 * Update_For_Archs filtering the global part table, or for an explicit list of part IDs through
 * the base Update. Get_Default_Value answers only the XAXB_Min and XAXB_Max ids and reports every
 * other id as unhandled. Create and Create_Solver_For_Actual_Design are factory overrides that let
 * the generic base build objects for this design type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	/// <summary>
	/// Serializable marks the type for runtime serialization; the generic arguments bind the
	/// planner base to Si538x designs, property IDs and overrides, and the last argument is this
	/// class itself.
	/// </summary>
	[Serializable]
	public class Si538xPlannerConfig
		: FreqPlannerConfig<Si538xDesign, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig>
	{
		/// <summary>
		/// Passes the design to the base; Get_Default_Value later reads Design.Config, so the XAXB
		/// defaults come from this design.
		/// </summary>
		public Si538xPlannerConfig( Si538xDesign design )
			: base( design )
		{
		}

		/// <summary>
		/// Builds a config without a design argument, running the parameterless base constructor.
		/// </summary>
		public Si538xPlannerConfig( )
		{
		}

		/// <summary>
		/// Turns architecture IDs into the part IDs of every known part with a matching Arch_ID,
		/// then registers the property for exactly those parts. A null or empty archIDs list
		/// selects all parts. For example, Tone_Score_Version passes no architectures, so the
		/// params array is empty and every part in Si538xGlobals.Parts receives that property.
		/// </summary>
		private void Update_For_Archs( FreqPlannerPropertyDataType dataType, Si538xFreqPlannerPropertyID id, string description, params Si538xArchID[] archIDs )
		{
			// Parts is cast to a Dictionary keyed by PartID, and the cast throws
			// InvalidCastException if its runtime type is anything else. Only Values are walked,
			// so the ID order follows the dictionary's enumeration. For example, archIDs {Si5347,
			// Si5348} keeps a part whose Arch_ID is Si5348 and drops one whose Arch_ID is Si5341.
			PartID[] partIDs = ( (Dictionary<PartID, Si538xPart>)Si538xGlobals.Parts ).Values
				.Where( part => archIDs == null || !archIDs.Any( ) || archIDs.Any( archID => archID == part.Arch_ID ) )
				.Select( part => part.ID )
				.ToArray( );
			// An architecture with no parts in the table yields an empty array, which is still
			// passed to Update.
			Update( dataType, id, description, partIDs );
		}

		/// <summary>
		/// Supplies defaults only for the two XA/XB frequency limits; each case builds a result
		/// whose Handled flag tells the base whether Value carries a default.
		/// </summary>
		protected override FreqPlannerConfig<Si538xDesign, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig>.GetDefaultValueResult Get_Default_Value( Si538xFreqPlannerPropertyID id )
		{
			switch( id )
			{
				case Si538xFreqPlannerPropertyID.XAXB_Min:
					// The minimum comes from the design's XA_XB config as a double, passed through
					// RationalFraction.OA and wrapped in a ClockFrequency.
					return
						new FreqPlannerConfig<Si538xDesign, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig>.GetDefaultValueResult( )
							{
								Value = new ClockFrequency( Timing.Misc.RationalFraction.OA( Design.Config.XA_XB.Default_Frequency_Double_Min ) ),
								Handled = true
							};

				// Same conversion as the minimum, using the config's maximum.
				case Si538xFreqPlannerPropertyID.XAXB_Max:
					return
						new FreqPlannerConfig<Si538xDesign, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig>.GetDefaultValueResult( )
							{
								Value = new ClockFrequency( Timing.Misc.RationalFraction.OA( Design.Config.XA_XB.Default_Frequency_Double_Max ) ),
								Handled = true
							};

				// Every other property id is reported unhandled and Value is left at its default,
				// so a caller has to check Handled before reading it.
				default:
					return
						new FreqPlannerConfig<Si538xDesign, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig>.GetDefaultValueResult( )
							{
								Handled = false
							};
			}
		}

		/// <summary>
		/// Solver construction is delegated entirely to Si538xFreqPlanSolver.Create_Solver for the
		/// given design.
		/// </summary>
		protected override IFreqPlanSolver Create_Solver_For_Actual_Design( Si538xDesign design )
		{
			return Si538xFreqPlanSolver.Create_Solver( design );
		}

		/// <summary>
		/// Factory override that yields a config of this concrete type for another design, going
		/// through the design-taking constructor.
		/// </summary>
		protected override FreqPlannerConfig<Si538xDesign, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig> Create( Si538xDesign design )
		{
			return new Si538xPlannerConfig(design);
		}

		/// <summary>
		/// Registers every planner property with its data type, description and the parts that
		/// support it. Architecture-based calls cover every part of a family. Explicit PartID lists
		/// are used where support differs between parts of the same family. Many properties are
		/// registered with an empty description string.
		/// </summary>
		protected override void Define_Properties()
		{
			// Fin_Min_FracP and the next property share the same six architectures.
			Update_For_Archs( 
				FreqPlannerPropertyDataType.Frequency, 
				Si538xFreqPlannerPropertyID.Fin_Min_FracP,
				"The minimum allowed frequency at a FinP and FinN of an N divider.",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5380,
				Si538xArchID.Si5348, Si538xArchID.Si5381
			);

			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fin_Min_FracP_With_HS_Or_Hold,
				"The minimum allowed frequency at a FinP and FinN when N divider is using a HS or Hold divider.",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5380,
				Si538xArchID.Si5348, Si538xArchID.Si5381
			);

			// Fpfd_Min
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfd_Min,
				"",
				Si538xArchID.Si5347, Si538xArchID.Si5345, Si538xArchID.Si5348, Si538xArchID.Si5380, Si538xArchID.Si5381
			);
			// The PLL A comparison limits use an explicit list of 17 part IDs rather than an
			// architecture filter. The Max call below repeats the same list, so a part added to
			// one list should be checked against the other.
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fpfd_Min_PLLA,
				"The minimum allowable comparison frequency of PLL A of any N-divider.",
				PartID.Si53344_B03312_GM,
				PartID.Si53344_B03312_GM_Production,
				PartID.Si53345_B04328_GM,
				PartID.Si53456_B04328_GM_Engr_2,
				PartID.Si53456_B05091_GM,
				PartID.Si53456_B05091_GM_Engr,

				PartID.Si5341_B02638_GM_Engr,
				PartID.Si5341_B02638_GM_Engr_2,
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,

				PartID.Si5342_B03331_GM,
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5342_B03331_GM_Engr_3,
				PartID.Si5345_B03331_GM_Engr_4,
				PartID.Si5345_B03331_GM_Engr_5,
				PartID.Si5345_B03331_GM_Engr_6
			);
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fpfd_Max_PLLA,
				"The maximum allowable comparison frequency of PLL A of any N-divider.",
				PartID.Si53344_B03312_GM,
				PartID.Si53344_B03312_GM_Production,
				PartID.Si53345_B04328_GM,
				PartID.Si53456_B04328_GM_Engr_2,
				PartID.Si53456_B05091_GM,
				PartID.Si53456_B05091_GM_Engr,

				PartID.Si5341_B02638_GM_Engr,
				PartID.Si5341_B02638_GM_Engr_2,
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,

				PartID.Si5342_B03331_GM,
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5342_B03331_GM_Engr_3,
				PartID.Si5345_B03331_GM_Engr_4,
				PartID.Si5345_B03331_GM_Engr_5,
				PartID.Si5345_B03331_GM_Engr_6
			);
			// The PLL B limits apply to the Si5347, Si5348 and Si5381 families by architecture,
			// unlike the part lists used for PLL A, C and D.
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfd_Min_PLLB,
				"The minimum allowable comparison frequency of PLL B of any N-divider.",
				Si538xArchID.Si5347, Si538xArchID.Si5348, Si538xArchID.Si5381
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfd_Max_PLLB,
				"The maximum allowable comparison frequency of PLL B of any N-divider.",
				Si538xArchID.Si5347, Si538xArchID.Si5348, Si538xArchID.Si5381
			);
			// The PLL C min and max share an 11-part list, and every part in it also appears in
			// the PLL A list.
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fpfd_Min_PLLC,
				"The minimum allowable comparison frequency of PLL C of any N-divider.",
				PartID.Si53344_B03312_GM_Production,
				PartID.Si53345_B04328_GM,
				PartID.Si53456_B05091_GM_Engr,
				PartID.Si5341_B02638_GM_Engr,
				PartID.Si5341_B02638_GM_Engr_2,
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5345_B03331_GM_Engr_4,
				PartID.Si5345_B03331_GM_Engr_6
			);
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fpfd_Max_PLLC,
				"The maximum allowable comparison frequency of PLL C of any N-divider.",
				PartID.Si53344_B03312_GM_Production,
				PartID.Si53345_B04328_GM,
				PartID.Si53456_B05091_GM_Engr,
				PartID.Si5341_B02638_GM_Engr,
				PartID.Si5341_B02638_GM_Engr_2,
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5345_B03331_GM_Engr_4,
				PartID.Si5345_B03331_GM_Engr_6
			);

			// The PLL D lists extend the PLL C list with Si5345_B04232_GM_Engr and
			// Si5345_B03331_GM_Engr_5, 13 parts in all. Si5345_B04232_GM_Engr appears in no other
			// PLL list here.
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fpfd_Min_PLLD,
				"The minimum allowable comparison frequency of PLL D of any N-divider.",
				PartID.Si53344_B03312_GM_Production,
				PartID.Si53345_B04328_GM,
				PartID.Si53456_B05091_GM_Engr,
				PartID.Si5341_B02638_GM_Engr,
				PartID.Si5341_B02638_GM_Engr_2,
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5345_B03331_GM_Engr_4,
				PartID.Si5345_B04232_GM_Engr,
				PartID.Si5345_B03331_GM_Engr_5,
				PartID.Si5345_B03331_GM_Engr_6
			);
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fpfd_Max_PLLD,
				"The maximum allowable comparison frequency of PLL D of any N-divider.",
				PartID.Si53344_B03312_GM_Production,
				PartID.Si53345_B04328_GM,
				PartID.Si53456_B05091_GM_Engr,
				PartID.Si5341_B02638_GM_Engr,
				PartID.Si5341_B02638_GM_Engr_2,
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5345_B03331_GM_Engr_4,
				PartID.Si5345_B04232_GM_Engr,
				PartID.Si5345_B03331_GM_Engr_5,
				PartID.Si5345_B03331_GM_Engr_6
			);

			// Registered for Si5341, Si5345 and Si5380 only; Fpfd_Min above leaves out Si5341 and
			// includes Si5347, Si5348 and Si5381.
			Update_For_Archs( 
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfd_Min_With_ZDB,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5380
			);

			// Fpfd_Min_IntP
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfd_Min_IntP,
				"The minimum allowable comparison frequency of PLL A when VCO is set to 1/3 FinP",
				Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5348, Si538xArchID.Si5380, Si538xArchID.Si5381
			);
			// Fpfd_Max uses the same five architectures as Fpfd_Min, so Si5341 has neither.
			Update_For_Archs( FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfd_Max,
				"",
				Si538xArchID.Si5347, Si538xArchID.Si5345, Si538xArchID.Si5348, Si538xArchID.Si5380, Si538xArchID.Si5381
			);

			// Fpfdi_Min and Fpfdi_Max cover all six architectures.
			Update_For_Archs( FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfdi_Min,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5380, Si538xArchID.Si5348, Si538xArchID.Si5381
			);
			Update_For_Archs( FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fpfdi_Max,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5380, Si538xArchID.Si5348, Si538xArchID.Si5381
			);

			// Fvco_Min and Fvco_Max are registered by architecture here and again below for
			// explicit parts. Fvco_Max adds Si5347 and Si5348 to the architecture set that
			// Fvco_Min uses.
			Update_For_Archs( FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fvco_Min,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5380
			);
			Update_For_Archs( FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fvco_Max,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5380, Si538xArchID.Si5348
			);
			// Its description makes zero the value that turns off forcing the VCO frequency, so
			// zero has to be accepted as a valid setting.
			Update_For_Archs( FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fvco_Set,
				"The VCO will be forced to operate at Fvco_Set. Set to zero to disable.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);

			// Repeats Fvco_Min for four explicit part IDs, in addition to the architecture-based
			// registration above.
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fvco_Min, "",
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,
				PartID.Si5342_B03331_GM
			);
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fvco_Max, "",
				PartID.Si5341_B02638_GM_Engr2,
				PartID.Si5341_B02638_GM_Engr3,
				PartID.Si5341_B02638_GM_Engr4,
				PartID.Si5342_B03331_GM
			);
			// Fvco_Set is additionally registered for two Si5342 parts by ID.
			Update( FreqPlannerPropertyDataType.Frequency, Si538xFreqPlannerPropertyID.Fvco_Set, "",
				PartID.Si5342_B03331_GM_Engr_2,
				PartID.Si5342_B03331_GM_Engr_3
			);

			// The N = 5 VCO limits apply only to the Si5341 and Si5345 architectures, like the
			// N-prime count, Min_N, Min_Frac_N and Allow_R_Equals_1 below.
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency, 
				Si538xFreqPlannerPropertyID.Fvco_Min_For_N_Equals_5,
				"If N > 5, Fvco cannot exceed this frequency.",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fvco_Max_For_N_Equals_5,
				"If N > 5, Fvco cannot exceed this frequency.",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);

			// An Integer search limit; the Fid limits that follow add Si5380 to the same two
			// architectures.
			Update_For_Archs(
				FreqPlannerPropertyDataType.Integer,
				Si538xFreqPlannerPropertyID.Max_Num_N_Primes_To_Try,
				"Planning speed can be improved by increasing this value. Values greater than 3 should be unnecessary.",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);

			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fid_Min,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5380
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fid_Max,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5380
			);

			// The DCO limits split by family: the 1pps limits are only for Si5348, the IO delay
			// minimum only for Si5347, and the separate PLL B and PLL A/C/D limits only for
			// Si5381.
			Update_For_Archs( 
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Min_1pps,
				"",
				Si538xArchID.Si5348
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Max_1pps,
				"",
				Si538xArchID.Si5348
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Min_With_HS,
				"The minimum allowed frequency of the DCO when using HS dividers.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Min_With_IO_Delay,
				"The minimum allowed frequency of the DCO when using input delay buffer or output delay buffers.",
				Si538xArchID.Si5347
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Min,
				"The minimum allowed frequency of the DCO when not using input or output delay buffers.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Max,
				"",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Min_PLLB,
				"",
				Si538xArchID.Si5381
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Min_PLLACD,
				"",
				Si538xArchID.Si5381
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Max_PLLB,
				"",
				Si538xArchID.Si5381
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.Fdco_Max_PLLACD,
				"",
				Si538xArchID.Si5381
			);

			// Min_N and Min_N_When_R_Equals_1 are UnsignedInteger, Min_Frac_N is Double and
			// Allow_R_Equals_1 is Bool, so an override must match each of these data types.
			Update_For_Archs( FreqPlannerPropertyDataType.UnsignedInteger,
				Si538xFreqPlannerPropertyID.Min_N,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);
			Update_For_Archs( FreqPlannerPropertyDataType.UnsignedInteger,
				Si538xFreqPlannerPropertyID.Min_N_When_R_Equals_1,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Double,
				Si538xFreqPlannerPropertyID.Min_Frac_N,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);
			Update_For_Archs( FreqPlannerPropertyDataType.Bool,
				Si538xFreqPlannerPropertyID.Allow_R_Equals_1,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345
			);

			// XAXB_Min and XAXB_Max cover all six architectures, and they are the two ids that
			// Get_Default_Value fills from the design's XA_XB config.
			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.XAXB_Min,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5348, Si538xArchID.Si5380, Si538xArchID.Si5381
			);

			Update_For_Archs(
				FreqPlannerPropertyDataType.Frequency,
				Si538xFreqPlannerPropertyID.XAXB_Max,
				"",
				Si538xArchID.Si5341, Si538xArchID.Si5345, Si538xArchID.Si5347, Si538xArchID.Si5348, Si538xArchID.Si5380, Si538xArchID.Si5381
			);

			// The four variation counts that follow are Integer search limits for Si5347 and
			// Si5348 only.
			Update_For_Archs(
				FreqPlannerPropertyDataType.Integer,
				Si538xFreqPlannerPropertyID.Max_Num_Fdco_Variations,
				"Planning speed can be improved by reducing this value. Values greater than 100 should be unnecessary.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);
			Update_For_Archs(
				FreqPlannerPropertyDataType.Integer,
				Si538xFreqPlannerPropertyID.Max_Num_Fpfd_Variations,
				"Planning speed can be improved by reducing this value. Values greater than 10 should be unnecessary.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);

			Update_For_Archs(
				FreqPlannerPropertyDataType.Integer,
				Si538xFreqPlannerPropertyID.Max_Num_MXAXB_Variations,
				"Planning speed can be improved by reducing this value. Values greater than 100 should be unnecessary.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);

			Update_For_Archs(
				FreqPlannerPropertyDataType.Integer,
				Si538xFreqPlannerPropertyID.Max_Num_Int_Mx_Variations,
				"Planning speed can be improved by reducing this value. Values greater than 5 should be unnecessary.",
				Si538xArchID.Si5347, Si538xArchID.Si5348
			);

			// No architectures are passed, so Update_For_Archs registers this String property for
			// every part in the global part table.
			Update_For_Archs(
				FreqPlannerPropertyDataType.String,
				Si538xFreqPlannerPropertyID.Tone_Score_Version,
				""
			);
		}
	}
}
