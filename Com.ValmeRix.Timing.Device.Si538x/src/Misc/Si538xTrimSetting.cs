/*
 * Holds one trimmed field's read value and checks it against an inclusive Min..Max range.
 */
using System.ComponentModel.DataAnnotations;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using MathNet.Numerics.Interpolation;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xTrimSetting
	{
		public Si5380Field ID;
		public ulong Min;
		/// <summary>
		/// With the defaults Min 0 and Max ulong.MaxValue, any known value passes.
		/// </summary>
		public ulong Max = ulong.MaxValue;
		public ulong? Value = null;

		public Si538xTrimSetting()
		{
		}

		public string Name
		{
			get { return ID.ToString(); }
		}

		public string Value_String
		{
			// Uses at least four hex digits, so 0x1A shows as "Value = 001A".
			get { return Value.HasValue ? @"Value = "+Value.Value.ToString("X4") : "(Value Unknown)"; }
		}

		public bool Pass
		{
			get
			{
				// An unread value always fails, even when the range is unrestricted.
				if (!Value.HasValue) return false;
				return Value >= Min && Value <= Max;
			}
		}
	}
}
