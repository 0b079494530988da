using System;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Xunit;

namespace Tests
{
	// The device families 018, 020, 023, 033, 008 and 015.
	public class FamiliesTests
	{
		// Si5332: the register setting names the baseline and the exports look fields up by.
		[Fact]
		public void Si5332_every_field_names_its_own_setting_and_the_name_constants_agree()
		{
			foreach (Si5332Field f in Enum.GetValues(typeof(Si5332Field)))
				Assert.Equal(f.ToString(), Si5332FieldName.GetSetting(f));

			var constants = typeof(Si5332FieldName).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Where(fi => fi.FieldType == typeof(string)).ToList();
			Assert.Equal(Enum.GetNames(typeof(Si5332Field)).OrderBy(n => n), constants.Select(fi => fi.Name).OrderBy(n => n));
			foreach (var fi in constants)
				Assert.Equal(fi.Name, (string)fi.GetValue(null));
		}

		// Si535x: the unit scales of its frequencies are the powers of ten their values name.
		[Fact]
		public void Si535x_scales_are_powers_of_ten_up_and_down()
		{
			Assert.Equal(1e12, Scale.Tera.ToDouble());
			Assert.Equal(1e3, Scale.Kilo.ToDouble());
			Assert.Equal(1.0, Scale.None.ToDouble());
			Assert.Equal(1e-6, Scale.Micro.ToDouble(), 15);
			Assert.Equal(1.0, Scale.Femto.ToDouble() * 1e15, 12);
		}
	}
}
