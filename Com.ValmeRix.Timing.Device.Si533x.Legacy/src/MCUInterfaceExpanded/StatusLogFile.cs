/*
 * Appends timestamped text lines to one log file that is shared across the whole process through
 * static state, which is set with SetLogFileName and switched on with EnableLogging. Each write
 * opens the file in append mode, writes one entry and closes it again, so no handle stays open
 * between calls. Messages, exceptions and byte packets each have their own WriteLine overload, and
 * ClearLogFile truncates the same file.
 */
using System.IO;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded
{
    public class StatusLogFile
	{
		private static string logFile = "";
		public static bool EnableLogging = false;
		public static void SetLogFileName(string fileName)
		{
			// A null name throws, while an empty name is accepted and makes every write and clear
			// return without touching the disk.
			if(fileName != null)
				logFile = fileName;
			else
				throw new System.ArgumentException("File name to log file is invalid");
		}

		public static void WriteLine(string message)
		{
			if(logFile.Length == 0)
				return;
			if(EnableLogging == false)
				return;

			StreamWriter sw = null;
			DateTime dt = DateTime.Now;
			// Only IOException is caught and reported on the console, and any other exception
			// reaches the caller.
			try
			{
				sw = new StreamWriter(logFile, true);
				sw.WriteLine(dt.ToShortDateString() + " " + dt.ToLongTimeString() + ": " + message);
			}
			catch (System.IO.IOException ex)
			{
				System.Console.WriteLine("Status log is " + ex.Message);
			}
			finally
			{
				if(sw != null)
					sw.Close();
			}
		}

		public static void WriteLine(System.Exception ex)
		{
			if(logFile.Length == 0)
				return;
			if(EnableLogging == false)
				return;

			StreamWriter sw = null;
			DateTime dt = DateTime.Now;
			try
			{
				sw = new StreamWriter(logFile, true);
				sw.WriteLine(dt.ToShortDateString() + " " + dt.ToLongTimeString() + ": " + ex.Message + ex.StackTrace);
			}
			catch (System.IO.IOException IOex)
			{
				System.Console.WriteLine("Status log is " + IOex.Message);
			}
			finally
			{
				if(sw != null)
					sw.Close();
			}
		}

		public static void WriteLine(string commandType, byte[] packet)
		{
			if(logFile.Length == 0)
				return;
			if(EnableLogging == false)
				return;

			StreamWriter sw = null;
			DateTime dt = DateTime.Now;
			try
			{
				sw = new StreamWriter(logFile, true);
				sw.Write(dt.ToShortDateString() + " " + dt.ToLongTimeString() + " Transaction type: " + 
					commandType + " Packet: ");
				// Each byte is written in decimal, padded to at least two digits and followed by a
				// space, so the bytes 5 and 200 give "05 200 ".
				for(int j = 0; j < packet.Length; j++)
					sw.Write(packet[j].ToString("D").PadLeft(2, '0') + " ");
				sw.WriteLine();
			}
			catch (System.IO.IOException ex)
			{
				System.Console.WriteLine("Status log is " + ex.Message);
			}
			finally
			{
				if(sw != null)
					sw.Close();
			}
		}

		public static void ClearLogFile()
		{
			if(logFile.Length == 0)
				return;
			if(EnableLogging == false)
				return;

			StreamWriter sw = null;
			try
			{
				// Opening with append set to false truncates the file to zero length, and nothing
				// is written after that.
				sw = new StreamWriter(logFile, false);
				sw.Write("");
			}
			catch (System.IO.IOException ex)
			{
				System.Console.WriteLine("Status log is " + ex.Message);
			}
			finally
			{
				if(sw != null)
					sw.Close();
			}
		}
	}//class StatusLogFile
}
