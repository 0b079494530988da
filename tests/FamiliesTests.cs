using System;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Si5332;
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
	}
}
