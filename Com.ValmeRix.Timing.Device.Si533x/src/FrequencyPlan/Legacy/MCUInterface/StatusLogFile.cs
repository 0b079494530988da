/*
 * Appends timestamped lines to a single log file, whose name is set by SetLogFileName. It can log
 * plain messages, exceptions with their stack trace, and byte packets dumped as hex. Every write
 * method, and ClearLogFile, returns without doing anything unless a non-empty file name has been
 * set and EnableLogging is true. Each call opens the file, writes, and closes it in a finally
 * block. An IOException is reported on the console instead of being thrown.
 */
using System;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
	/// <summary>
	/// Simple class to handle status file I/O.
	/// </summary>
	public class StatusLogFile
	{
		public StatusLogFile()
		{
		}

		static string LogFileName = "";
		static public bool EnableLogging = false;

		static public void SetLogFileName(string fileName)
		{
			// Null is rejected, but an empty name is accepted and simply keeps every later write
			// switched off.
			if (fileName != null)
				LogFileName = fileName;
			else
				throw new ArgumentException("(#Sta#,38141)Log file must be specified for method SetLogFile.");
		}

		/// <summary>
		/// Write the string to the log file.
		/// </summary>
		/// <param name="message"></param>
		static public void WriteLine(string message)
		{
			if (LogFileName.Length == 0 || !EnableLogging)
				return;

			StreamWriter sw = null;
			DateTime dt = DateTime.Now;

			try
			{
				// Opening with append set to true keeps earlier lines. Opening the file anew on
				// every call means no handle stays open between writes.
				sw = new StreamWriter(LogFileName, true);
			
				sw.WriteLine(dt.ToShortDateString() + ":" + dt.ToLongTimeString() + ", " + message);
			}
			catch (IOException ioexLogFile)
			{
				// Only IOException is caught here; other exception types raised while opening or
				// writing reach the caller.
				Console.WriteLine("(#Sta#,38240)Failure to write to log file (check that the directory exists). Verify permissions on the log file if problem persists. Error: " + ioexLogFile.Message);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}

		/// <summary>
		/// Write a message using the provided exception class
		/// </summary>
		/// <param name="ex"></param>
		static public void WriteLine(Exception ex)
		{
			if (LogFileName.Length == 0 || !EnableLogging)
				return;

			StreamWriter sw = null;
			DateTime dt = DateTime.Now;

			try
			{
				sw = new StreamWriter(LogFileName, true);
			
				sw.WriteLine(dt.ToShortDateString() + ":" + dt.ToLongTimeString() + ", " +ex.Message+ex.StackTrace);
			}
			catch (IOException ioexLogFile)
			{
				Console.WriteLine("(#Sta#,38240)Failure to write to log file (check that the directory exists). Verify permissions on the log file if problem persists. Error: " + ioexLogFile.Message);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}
		/// <summary>
		/// Write a formatted list of data to the log file.
		/// </summary>
		/// <param name="commandType"></param>
		/// <param name="packet"></param>
		static public void WriteLine(string commandType, byte[] packet)
		{
			if (LogFileName.Length == 0 || !EnableLogging)
				return;

			StreamWriter writeStream = null;
			DateTime dt = DateTime.Now;

			try
			{
				writeStream = new StreamWriter(LogFileName, true);
			
				writeStream.Write(dt.ToShortDateString() + ":" + dt.ToLongTimeString() + ", [" + commandType + "] ");

				// Dump the packet out
				for(int i=0; i<packet.Length; i++)
					writeStream.Write(packet[i].ToString("X").PadLeft(2,'0') + ":");

				// Ends the line after the dump. For example, a packet of 0x20, 0x05 is written as
				// "20:05:", with each byte padded to two hex digits and a trailing colon after the
				// last byte.
				writeStream.WriteLine();
			}
			catch (IOException ioexLogFile)
			{
				Console.WriteLine("(#Sta#,38240)Failure to write to log file (check that the directory exists). Verify permissions on the log file if problem persists. Error: " + ioexLogFile.Message);
			}
			finally
			{
				if (writeStream != null)
					writeStream.Close();
			}
		}

		/// <summary>
		/// Ahhh ... nothing like a clean slate.
		/// </summary>
		static public void ClearLogFile()
		{
			if (LogFileName.Length == 0 || !EnableLogging)
				return;
			
			StreamWriter sw = null;

			try
			{
				// Opening with append set to false truncates the file, so writing an empty string
				// leaves it empty.
				sw = new StreamWriter(LogFileName, false);
				sw.Write("");
			}
			catch (IOException ioexLogFile)
			{
				Console.WriteLine("(#Sta#,38240)Failure to write to log file (check that the directory exists). Verify permissions on the log file if problem persists. Error: " + ioexLogFile.Message);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}
	}
}
