/*
 * Adds the package register to the shared part-and-grade decoding, so the part ID depends on both
 * the part-name register and the package register.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.Misc {
	using System;

	using Com.ValmeRix.Timing.Core.Misc;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Si5332.IO;

	public class Si5332PartAndGradeInfo : PartAndGradeInfo {

		public byte Register_Package;

		public Si5332PartAndGradeInfo() : base() { }

		public Si5332PartAndGradeInfo(UInt64 device_pn_base, byte device_grade_register, byte device_package_register) : base(device_pn_base, device_grade_register)
		{
			Register_Package = device_package_register;
		}

		protected override FromLetterResult From_Letter(string device_pn_base, DeviceGradeLetter grade_letter)
		{
			var result = new FromLetterResult();

			// The grade letter does not affect the part ID. Plan_Grade is set only when no grade
			// letter is present and is left untouched otherwise.
			result.Part_ID = Si5332Utils.OZ((int)Part_Name_Register, Register_Package);

			if(grade_letter == DeviceGradeLetter.None)
			{
				result.Plan_Grade = PlanGrade.Grade_1;
			}

			return result;
		}

		protected override string Decode_Part_Number_Base(UInt64 device_pn_base)
		{
			return Si5332Utils.LZ((int)device_pn_base);
		}
	}
}
