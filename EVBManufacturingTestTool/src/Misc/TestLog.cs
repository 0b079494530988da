using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace EVBManufacturingTestTool
{
	/// <summary>
	/// One test's record, saved as an XML file in the log folder and listed by the log manager.
	/// </summary>
	[Serializable]
	public class TestLog : XmlSerializableClass<TestLog>
	{
		public DateTime Session_Start { get; set; }
		public DateTime Start_Time { get; set; }
		public DateTime End_Time { get; set; }
		public string Test { get; set; }
		public string Part_Family { get; set; }
		public string Board { get; set; }
		public string Serial_Number { get; set; }
		public bool Passed { get; set; }
		public string Operator { get; set; }
		public string Machine { get; set; }
		public List<string> Messages { get; set; } = new List<string>();
	}
}
