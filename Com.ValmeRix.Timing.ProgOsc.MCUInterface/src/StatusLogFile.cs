using System;
using System.IO;

namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	/// <summary>
	/// A process-wide logger. Nothing is written until a file name is set and EnableLogging is
	/// true.
	/// </summary>
	public class StatusLogFile
	{
		private static string logFileName = "";
        public static bool EnableLogging = false;

		public StatusLogFile()
		{
		}
		
		/// <summary>
		/// Sets the filename to write log file data to
		/// </summary>
		/// <param name="fileName">File name to write the log file data to</param>
		public static void SetLogFileName(String fileName)
		{
			// An empty name is allowed and quietly turns logging off through the length check in
			// each WriteLine.
			if (fileName != null)
			{
				logFileName = fileName;
			} else { throw new ArgumentException("fileName cannot be null"); }
		}
		
		/// <summary>
		/// Write a string followed by a new line
		/// </summary>
		/// <param name="message">Message to write</param>
		public static void WriteLine (String message)
		{
			//FOR SPEED
			if (logFileName.Length == 0 || !EnableLogging) return;
			
			StreamWriter labFile = null;
			DateTime time = DateTime.Now;
			try
			{
				// The file is opened for append and closed on every line, so nothing is buffered
				// between calls. This is slow, but it survives a crash.
				labFile = new StreamWriter(logFileName, true);
				labFile.WriteLine(time.ToShortDateString() + " " + time.ToLongTimeString() + ", " + message);
			}					
			catch (IOException e)
			{
				// Only IOException is caught. Other errors, such as access denied, reach the
				// caller of the packet method.
				Console.WriteLine("An IO Exception occurred while attempting to write to the Log file.  " + e.Message);
			}
			finally
			{
				if (labFile != null) labFile.Close(); // Shutdown the lab file
			}

		}
		
		public static void WriteLine(Exception ex)
		{
			//FOR SPEED
			if (logFileName.Length == 0 || !EnableLogging) return;

			StreamWriter labFile = null;
			DateTime time = DateTime.Now;
			try
			{
				labFile = new StreamWriter(logFileName, true);
				labFile.WriteLine(time.ToShortDateString() + " " + time.ToLongTimeString() + ", " + ex.Message + ex.StackTrace);
			}					
			catch (IOException e)
			{
				Console.WriteLine("An IO Exception occurred while attempting to write to the Log file.  " + e.Message);
			}
			finally
			{
				if (labFile != null) labFile.Close(); // Shutdown the lab file
			}

		}


		/// <summary>
		/// Write a string followed by a more detailed message, in this case, a byte[] representation of a packet.
		/// </summary>
		/// <param name="commandType">Type of command sent to the MCU</param>
		/// <param name="packet">Operation-specific packet representation</param>
	    public static void WriteLine (String commandType, byte[] packet)
		{
			//FOR SPEED
			if (logFileName.Length == 0 || !EnableLogging) return;

			StreamWriter labFile = null;
			DateTime time = DateTime.Now;
			try
			{
				labFile = new StreamWriter(logFileName, true);
				labFile.Write(time.ToShortDateString() + " " + time.ToLongTimeString() + ", Pkt type: " + commandType + ", Bytes: ");
				for (int i = 0; i < packet.Length; i++)
				{
					// Each byte is written as two-digit hex followed by a space, for example 0x0a
					// becomes "0a ".
					labFile.Write(packet[i].ToString("x").PadLeft(2, '0') + " ");
				}
				labFile.WriteLine();
			}					
			catch (IOException e)
			{
				Console.WriteLine("An IO Exception occurred while attempting to write to the Log file.  " + e.Message);
			}
			finally
			{
				if (labFile != null) labFile.Close(); // Shutdown the lab file
			}
		}
		
		
		/// <summary>
		/// Clear the log file so that it contains only new data
		/// </summary>
		public static void ClearLogFile ()
		{
			//FOR SPEED
			if (logFileName.Length == 0 || !EnableLogging) return;

			StreamWriter labFile = null;
			try
			{
				// The false flag truncates the file.
				labFile = new StreamWriter(logFileName, false);
				labFile.Write("");
			}					
			catch (IOException e)
			{
				Console.WriteLine("An IO Exception occurred while attempting to write to the Log file.  " + e.Message);
			}
			finally
			{
				if (labFile != null) labFile.Close(); // Shutdown the lab file
			}
		}
	}
		
}
