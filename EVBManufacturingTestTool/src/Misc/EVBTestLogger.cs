using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EVBManufacturingTestTool
{
	/// <summary>
	/// Writes one XML record per test run into the log folder that the log manager reads.
	/// Messages added while a test runs go into that test's record.
	/// </summary>
	public class EVBTestLogger
	{
		/// <summary>
		/// The folder of the test records.
		/// </summary>
		public static string Log_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValmeRix", "EVBManufacturingTestTool", "Logs");

		public DateTime Session_Start;

		/// <summary>
		/// Messages of the whole run, since All_Tests_Starting.
		/// </summary>
		public List<string> Session_Messages = new List<string>();

		TestLog _current;

		public static void Attempt_Directory_Creation(string path)
		{
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
		}

		public void All_Tests_Starting()
		{
			Session_Messages.Clear();
			_current = null;
		}

		public void Start_New_Test()
		{
			_current = new TestLog()
			{
				Session_Start = Session_Start,
				Start_Time = DateTime.Now,
				Operator = Environment.UserName,
				Machine = Environment.MachineName,
			};
		}

		public void Add(string message)
		{
			Session_Messages.Add(message);
			if (_current != null)
				_current.Messages.Add(message);
		}

		/// <summary>
		/// Completes the current test's record with its result and saves it to the log folder.
		/// </summary>
		public void Log_Test(string label, TestOpts opts, bool passed)
		{
			if (_current == null)
				Start_New_Test();
			var log = _current;
			_current = null;

			log.End_Time = DateTime.Now;
			log.Test = label;
			log.Passed = passed;
			log.Part_Family = opts.Part_Family.ToString();
			log.Board = opts.API != null ? opts.API.Board_Label_Long : (opts.USB != null ? opts.USB.ToString() : "");
			log.Serial_Number = opts.API != null && opts.API.USB != null ? opts.API.USB.ToString() : (opts.USB != null ? opts.USB.ToString() : "");

			Attempt_Directory_Creation(Log_Path);
			var name = log.Start_Time.ToString("yyyyMMdd_HHmmss_fff") + "_" + new string(label.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()) + ".xml";
			log.Save(Path.Combine(Log_Path, name), false);
		}
	}
}
