using System.IO;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using EVBManufacturingTestTool;
using Xunit;

namespace Tests
{
	// The EVB manufacturing test tool (029): what its log manager lists and compiles.
	public class TestToolTests
	{
		// G2: a finished test's record goes to the log folder, and is read back as the log manager lists it.
		[Fact]
		public void G2_finished_test_is_logged_and_listed()
		{
			EVBTestLogger.Log_Path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			var logger = new EVBTestLogger();
			logger.Start_New_Test();
			logger.Add("Regulators on");
			logger.Log_Test("Regulators: 1/2", new TestOpts { Part_Family = PartFamilyID.Si5332 }, false);

			var log = XmlSerializableClass<TestLog>.From_String(Directory.GetFiles(EVBTestLogger.Log_Path, "*.xml").Single());
			Assert.Equal("Regulators: 1/2", log.Test);
			Assert.False(log.Passed);
			Assert.Equal(new[] { "Regulators on" }, log.Messages);
		}
	}
}
