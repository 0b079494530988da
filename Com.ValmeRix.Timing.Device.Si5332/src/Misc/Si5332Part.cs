using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc {
	/// <summary>
	/// Part description for this family. The constructor's defaults apply to every variant unless a
	/// caller overrides them.
	/// </summary>
	public class Si5332Part : Part {

		private bool supports_i2c;

		public Si5332Part()
		{
			this.Family_ID = PartFamilyID.Si5332;
			this.FP_Family_ID = FieldProgrammerDeviceFamilyID.Si5332;
			// Every new part starts with I2C enabled.
			this.Supports_I2C = true;
		}

		/// <summary>Whether a part supports I2C</summary>
		public bool Supports_I2C
		{
			get { return supports_i2c; }
			set { supports_i2c = value; }
		}

		/// <summary>Number of address bytes used to access registers</summary>
		public override int Num_Address_Bytes
		{
			// Registers are addressed with a single byte, whatever the variant.
			get { return 1; }
		}

		/// <summary>Number of clock outputs this part supports</summary>
		public override int Num_Outputs
		{
			get
			{
				// Only the E variant reports 12 outputs. All others use the base count.
				if (ID == PartID.Si5332E) return 12;
				return base.Num_Outputs;
			}
		}

        /// <summary>Create a deep copy of ourselves</summary>
		internal Si5332Part Deep_Clone()
		{
			// Base_Clone copies only the base fields, so the I2C flag has to be carried over here
			// or the copy would lose it.
			var copy = (Si5332Part)this.Base_Clone();
			copy.Supports_I2C = this.Supports_I2C;
			return copy;
		}

    }
}
