using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
	/// <summary>
	/// The offline register image of an Si5302. The plan's writes name input (P), N and output (R)
	/// dividers and the output-to-N assignment; the Si5302 register map names no such fields, so
	/// those writes are refused rather than guessed.
	/// </summary>
	public class Si5302EasyDUT : CommonOfflineDUT1<Si5302RegmapRevision, Si5302Field, Si5302DieRevision, StandardRegmapSetting, StandardRegmapRegister>
	{
		public Si5302EasyDUT(PartID part_id)
			: base(part_id, Si5302Globals.Reg_Map)
		{
		}

		public Si5302EasyDUT(PartID part_id, Si5302DieRevision rev)
			: base(part_id, rev, Si5302Globals.Reg_Map)
		{
		}

		public Si5302EasyDUT(PartID part_id, Si5302DUT dut)
			: base(part_id, dut, Si5302Globals.Reg_Map)
		{
		}

		protected override Si5302DieRevision Default_Die_Revision
		{
			get { return Si5302DieRevision.A0; }
		}

		protected override Si5302DieRevision Read_Die_Revision(IDUT dut)
		{
			return Si5302DieRevision.A0;
		}

		/// <summary>A comment line of the write.</summary>
		internal void RA(string comment)
		{
			A.EPK.BZ(comment, new object[0]);
		}

		/// <summary>Input divider P of an input.</summary>
		internal void DA(int input_index, RationalFraction p)
		{
			throw No_Field("P" + input_index);
		}

		/// <summary>An input left out of the plan.</summary>
		internal void QA(int input_index, bool enabled)
		{
			throw No_Field("P" + input_index);
		}

		/// <summary>The N divider an output takes.</summary>
		internal void IA(int output_index, int n_index)
		{
			throw No_Field("OUT" + output_index);
		}

		/// <summary>Value of an N divider.</summary>
		internal void JA(int n_index, RationalFraction n)
		{
			throw No_Field("N" + n_index);
		}

		/// <summary>Output divider R of an output.</summary>
		internal void TA(int output_index, uint r)
		{
			throw No_Field("R" + output_index);
		}

		private static NotSupportedException No_Field(string divider)
		{
			return new NotSupportedException("The Si5302 register map has no field for divider " + divider + ".");
		}
	}
}
