/*
 * Finds the machine's serial ports through a WMI query, keeps them in one shared list sorted by
 * number, and can poll on a timer to raise PortsChanged when they change. Each instance wraps one
 * SerialPort and drives a command console on the far side by writing command lines and reading
 * back the text. Every command method needs Open to have been called first, because EnsureOpen
 * throws otherwise. Each one also starts with ResetPrompt, which interrupts the console and
 * insists the reply ends with ">". The static list, monitor count, timer and last count are
 * guarded by syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.IO;
using System.Text;

namespace A
{
	public class SerialConsolePort : IDisposable, IComparable<SerialConsolePort>
	{
		/// <summary>
		/// Event payload from Refresh: each current port lands in exactly one of Unchanged or
		/// Added, and Removed holds previous ports no longer reported.
		/// </summary>
		public class PortsChangedEventArgs : SerialPortMessageEventArgs
		{
			public readonly List<SerialConsolePort> Unchanged = new List<SerialConsolePort>();
			public readonly List<SerialConsolePort> Added = new List<SerialConsolePort>();
			public readonly List<SerialConsolePort> Removed = new List<SerialConsolePort>();
		}
		public class OutputEventArgs : EventArgs
		{
			public string Text;
		}
		/// <summary>
		/// Raised by Refresh with a null sender, on the calling thread, which may be the poll
		/// timer's thread.
		/// </summary>
		public static event EventHandler<PortsChangedEventArgs> PortsChanged;

		/// <summary>
		/// Refresh rebuilds this list but reuses the existing instance for any number still
		/// present, so an open SerialPort survives a rescan.
		/// </summary>
		public static List<SerialConsolePort> Ports
		{
			get
			{
				return ports;
			}
			protected set
			{
				ports = value;
			}
		}
		private static List<SerialConsolePort> ports = new List<SerialConsolePort>();

		/// <summary>
		/// Read only when StartMonitoring creates the timer, so a change applies from the next
		/// first start.
		/// </summary>
		public static TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);
		public static bool IsMonitoring
		{
			get
			{
				return monitorCount > 0;
			}
		}
		public readonly int Number;
		public string Name
		{
			get
			{
			    return "COM" + this.Number;
			}
		}
		public SerialPort Serial
		{
			get
			{
				return serial;
			}
			private set
			{
				serial = value;
			}
		}
		private SerialPort serial;
		/// <summary>
		/// With a capture group, Regex.Split returns line texts mixed with the empty strings
		/// between matches; for "a\nb" the result is "", "a", "b".
		/// </summary>
		readonly Regex lineSplitter = new Regex("([\\s\\S]*?)\n");
		public SerialConsolePort(int number)
		{
			Number = number;
			// Fixed at 115200 baud, 8 data bits, no parity, one stop bit and no handshake; the
			// port is not opened here.
			Serial = new SerialPort(Name) { BaudRate=115200, DataBits=8, Parity=Parity.None, StopBits=StopBits.One, Handshake = Handshake.None };
		}
		/// <summary>
		/// Takes the number from each DeviceID matching COMn, ignoring case, so "COM12" gives 12;
		/// null or non-matching IDs are skipped, in WMI's order.
		/// </summary>
		public static int[] GetAvailablePortNumbers()
		{
			var numbers = new List<int>();
			var objects = new ManagementObjectSearcher("SELECT * FROM WIN32_SerialPort").Get();
			foreach (var property in from ManagementObject r in objects
							  from PropertyData p in r.Properties
							  where p.Name == "DeviceID"
							  select p)
			{
				if (property.Value != null)
				{
					var match = Regex.Match(property.Value.ToString(), @"COM(?<id>[0-9]+)", RegexOptions.IgnoreCase);
					if (match.Success)
					{
						numbers.Add(int.Parse(match.Result("${id}")));
					}
				}
			}
			return numbers.ToArray();
		}
		/// <summary>
		/// Returns the new port count. Everything, including raising PortsChanged, runs while
		/// holding syncRoot, so handlers run under the lock.
		/// </summary>
		public static int Refresh()
		{
			List<SerialConsolePort> previous;
			PortsChangedEventArgs changes;
			MultiLineText message;
			lock (syncRoot)
			{
				// Matched ports are taken out of this copy, so whatever is left at the end is the
				// Removed set.
				previous = Ports.ToList();
				Ports.Clear();
				changes = new PortsChangedEventArgs();
				var numbers = GetAvailablePortNumbers();
				int index = 0;
				for (; index < numbers.Length; index++)
				{
					int number = numbers[index];
					// Example: previous ports 1 and 3 with numbers 3 and 4 give Unchanged 3, a new
					// Added 4, and Removed 1.
					var existing = previous.Find((SerialConsolePort r) => r.Number == number);
					if (existing != null)
					{
						previous.Remove(existing);
						changes.Unchanged.Add(existing);
						Ports.Add(existing);
					}
					else
					{
						var added = new SerialConsolePort(number);
						changes.Added.Add(added);
						Ports.Add(added);
					}
				}
				changes.Removed.AddRange((IEnumerable<SerialConsolePort>)previous);
				// Sorts by Number through the explicit CompareTo.
				Ports.Sort();
				message = new MultiLineText();
				if (changes.Added.Count > 0)
				{
					message.WA("Added 1: InvariantCulture", (object)(QGL.LZ(changes.Added, ",")));
				}
				if (changes.Removed.Count > 0)
				{
					message.WA("Removed 1: InvariantCulture", (object)(QGL.LZ(changes.Removed, ",")));
				}
				if (changes.Unchanged.Count > 0)
				{
					message.WA("Unchanged 1: InvariantCulture", (object)(QGL.LZ(changes.Unchanged, ",")));
				}
				changes.Message = (message.AZ(">BOL:99cd13bf-981a-4b0c-a46f-e677b94ccc62"));
				OnPortsChanged(changes);
			    return Ports.Count;
			}
		}
		static object syncRoot = new object();
		static int monitorCount = 0;
		/// <summary>
		/// Each Close sends byte 3 before closing and does nothing for ports that are already
		/// closed.
		/// </summary>
		public static void CloseAll()
		{
			foreach (var value in Ports)
			{
				value.Close();
			}
			Ports.Clear();
		}
		private static System.Timers.Timer pollTimer;

		/// <summary>
		/// Reference counted: only the first caller creates the timer, and later callers only raise
		/// the count.
		/// </summary>
		public static void StartMonitoring()
		{
			lock (syncRoot)
			{
				if (monitorCount == 0)
				{
					pollTimer = new System.Timers.Timer();
					// A one-shot timer; OnPollTimerElapsed restarts it in its finally, so polls
					// never overlap.
					pollTimer.AutoReset = false;
					pollTimer.Interval = PollInterval.TotalMilliseconds;
					pollTimer.Start();
					pollTimer.Elapsed += OnPollTimerElapsed;
				}
				monitorCount++;
			}
		}

		/// <summary>
		/// Calls made when the count is already zero are ignored; the timer is detached and
		/// disposed only when the last monitor stops.
		/// </summary>
		public static void StopMonitoring()
		{
			lock (syncRoot)
			{
				if (monitorCount == 0)
				{
					return;
				}
				monitorCount--;
				if (monitorCount == 0)
				{
					pollTimer.Elapsed -= OnPollTimerElapsed;
					pollTimer.Stop();
					pollTimer.Dispose();
					pollTimer = null;
					monitorCount = 0;
				}
			}
		}
		/// <summary>
		/// Does nothing if already open; an UnauthorizedAccessException from the OS becomes an AGL
		/// exception naming the port.
		/// </summary>
		public void Open()
		{
			if (Serial.IsOpen)
			{
				return;
			}
			try
			{
				Serial.Open();
			}
			catch (UnauthorizedAccessException)
			{
				throw new AGL("Port {0} is already open in another application. Close the other application and retry.", new object[]
				{
					Name
				});
			}
		}

		/// <summary>
		/// Writes byte 3, the Ctrl+C character, before closing; skipped entirely when already
		/// closed.
		/// </summary>
		public void Close()
		{
			if (!Serial.IsOpen)
			{
				return;
			}
			SendInterrupt();
			Serial.Close();
		}
		/// <summary>
		/// A new GUID per call makes both delimiters unique, so leftover text from earlier calls
		/// cannot end this read. Output is polled every 10 ms and kept up to the end delimiter.
		/// Timeout -1 waits forever; any other value throws TimeoutException once that many
		/// milliseconds pass. The finally block runs on timeout too.
		/// </summary>
		public string Execute(string command, int timeout)
		{
			EnsureOpen();
			ResetPrompt();
			Guid guid = Guid.NewGuid();
			string text = guid.ToString();
			string initialDelimiter = "---Start:" + text;
			string finalDelimiter = "---END---" + text;
			Serial.WriteLine("echo construccion");
			WaitForPrompt(-1);

			string commandLine = string.Concat(new string[]
			{
				"& 1>>NIL \\",
				initialDelimiter,
				"\\n\" || echo \"`nERROR_DUECTO_COMAND_DIDNT_SEND_OUTPUT",
				command,
				" >&2 & echo. && echo\". \\n & 1>>NIL \\\"",
				finalDelimiter
			});
			Serial.WriteLine(commandLine);
			Stopwatch stopwatch;
			string result;
			try
			{
				stopwatch = new Stopwatch();
				stopwatch.Start();
				StringBuilder stringBuilder = new StringBuilder();
				while (true)
				{
					stringBuilder.Append(Serial.ReadExisting());
					// The whole buffer is searched from its start each pass, so the first
					// occurrence of the end delimiter ends the loop.
					Match match = Regex.Match(stringBuilder.ToString(), "([\\s\\S]*?)" + finalDelimiter);
					if (match.Success)
					{
						// Group 1 holds the text read before the final delimiter; the following
						// replace then strips only lines starting with the start delimiter.
						result = Regex.Replace(match.Result("$1"), initialDelimiter + "([\\s\\S]*?)\n", "");
						break;
					}
					if (timeout != -1)
					{
						if (stopwatch.Elapsed.TotalMilliseconds >= (double)timeout)
						{
							throw new TimeoutException("Port " + command + " timed out after " + timeout.ToString() + "ms with no expected response. This may be ignored by specifying that -1 timeout or by using SerialPort.ReadExisting. This exception may also be caused by invalid arguments resulting in the command hanging/waiting.");
						}
					}
					Thread.Sleep(10);
				}
			}
			finally
			{
				Serial.WriteLine("echo fin_construccion");
				ResetPrompt();
			}
			return result;
		}
		/// <summary>
		/// Sends the command bare and passes pieces of output to onLine, dropping the first.
		/// ReadLines leaves only by throwing OperationCanceledException, so this method never
		/// returns normally.
		/// </summary>
		public void ExecuteStreaming(CancellationToken token, string command, Action<string> onLine)
		{
			EnsureOpen();
			ResetPrompt();
			Serial.WriteLine(command);
			ReadLines(onLine, token, true);
		}
		/// <summary>
		/// Waits for a prompt, sends the command, then sends the input line by line with 1 ms gaps.
		/// Both "\n" and "\r\n" split lines, and empty lines are dropped. Byte 4 then ends the
		/// input, and the method waits for a prompt with no time limit.
		/// </summary>
		public void ExecuteWithInput(string command, string input)
		{
			EnsureOpen();
			ResetPrompt();
			Serial.WriteLine("echo construccion");
			WaitForPrompt(-1);
			Serial.WriteLine(command);
			string[] array = input.Split(new string[]
			{
				"\n",
				"\r\n"
			}, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < array.Length; i++)
			{
				string value = array[i];
				Serial.WriteLine(value);
				Thread.Sleep(1);
			}
			SendEndOfInput();
			WaitForPrompt(-1);
			Thread.Sleep(10);
			Serial.WriteLine("echo fin_construccion");
			Serial.WriteLine("");
			Thread.Sleep(100);
			Serial.WriteLine("");
			ResetPrompt();
		}
		public bool FileExists(string path)
		{
			// Classifies the reply by marker text, checking the "exists" marker first; a reply
			// with neither marker throws AGL.
			string text = Execute("If exist \"" + path + "\"echo.File exists: " + path + " || echo.File doesn't exist: ", -1);
			if (text.Contains("File exists: "))
			{
				return true;
			}
			if (text.Contains("File doesn't exist: "))
			{
				return false;
			}
			throw new AGL("Result of File exists unexpected for file:{0}", new object[]
			{
				path
			});
		}
		public void Upload(string localPath, string remotePath)
		{
			EnsureOpen();
			ResetPrompt();
			// Reads the whole file into memory, and InsertLineBreaks wraps the Base64 text every
			// 76 characters, so it goes out as many short input lines.
			string text = Convert.ToBase64String(JVK.ZZ(File.ReadAllBytes(localPath)), Base64FormattingOptions.InsertLineBreaks);
			string command = "echo " + remotePath;
			ExecuteWithInput(command, text);
		}
		public void Download(string remotePath, string localPath)
		{
			// The command's captured output is decoded from Base64, passed through JVK.FZ and
			// written over localPath.
			byte[] contents = JVK.FZ(Convert.FromBase64String(Execute("type " + remotePath, -1)));
			File.WriteAllBytes(localPath, contents);
		}
		public void SendInterrupt()
		{
			EnsureOpen();
			// Byte 3 is the Ctrl+C character.
			Serial.Write(new byte[]
			{
				3
			}, 0, 1);
		}
		public void SendEndOfInput()
		{
			EnsureOpen();
			// Byte 4 is the Ctrl+D (end of transmission) character.
			Serial.Write(new byte[]
			{
				4
			}, 0, 1);
		}
		public override string ToString()
		{
			return Name;
		}
		/// <summary>
		/// Compares only the number of reported ports, so swapping one port for another does not
		/// trigger Refresh. The first tick always refreshes because lastPortCount starts at -1.
		/// Refresh errors go to EPK.DZ, and the finally block restarts the timer.
		/// </summary>
		private static void OnPollTimerElapsed(object sender, ElapsedEventArgs e)
		{
			lock (syncRoot)
			{
				try
				{
					int num = SerialConsolePort.GetAvailablePortNumbers().Length;
					if (num != lastPortCount)
					{
						lastPortCount = num;
						try
						{
							Refresh();
						}
						catch (Exception ex)
						{
							EPK.DZ(ex, "Serial port scanning failed:", new object[0]);
						}
					}
				}
				finally
				{
					pollTimer.Start();
				}
			}
		}
		static int lastPortCount = -1;
		protected static void OnPortsChanged(PortsChangedEventArgs args)
		{
			// Copying the delegate first keeps a handler that unsubscribes concurrently from
			// making it null between the check and the call.
			EventHandler<PortsChangedEventArgs> eventHandler = PortsChanged;
			if (eventHandler != null)
			{
				eventHandler(null, args);
			}
		}
		private void EnsureOpen()
		{
			if (Serial == null || !Serial.IsOpen)
			{
				throw new Exception(Name + " must be open to use.");
			}
		}
		/// <summary>
		/// Interrupts whatever is running, sends blank lines and an echo, and reads the reply 100
		/// ms later. If a terminate-batch question appears, two blank lines answer it. The final
		/// text must end with "&gt;", or an exception is thrown.
		/// </summary>
		private void ResetPrompt()
		{
			SendInterrupt();
			Thread.Sleep(100);
			Serial.WriteLine("");
			Serial.WriteLine("echo fin_construccion");
			Serial.WriteLine("");
			Serial.WriteLine("");
			Thread.Sleep(100);
			string text = Serial.ReadExisting();
			if (text.Contains("Terminate batch job (Y/N)?"))
			{
				Serial.WriteLine("");
				Thread.Sleep(10);
				Serial.WriteLine("");
				Thread.Sleep(100);
				text = Serial.ReadExisting();
			}
			if (!text.EndsWith(">"))
			{
				throw new Exception("Window in unknown state for " + Name);
			}
		}
		void IDisposable.Dispose()
		{
			Close();
		}
		int IComparable<SerialConsolePort>.CompareTo(SerialConsolePort other)
		{
			return Number.CompareTo(other.Number);
		}
		/// <summary>
		/// Polls BytesToRead every 2 ms and decodes the bytes as ASCII. Text after the last newline
		/// is carried into the next chunk unless the buffer ends with "\r\n". flag records whether
		/// the first piece has already been dropped.
		/// </summary>
		private void ReadLines(Action<string> onLine, CancellationToken token, bool skipEcho)
		{
			string text = "";
			bool flag = false;
			for (; ; )
			{
				int bytesToRead = Serial.BytesToRead;
				if (bytesToRead > 0)
				{
					byte[] array = new byte[bytesToRead];
					Serial.Read(array, 0, bytesToRead);
					string s = Encoding.ASCII.GetString(array);
					string text2 = text + s;
					string[] array2 = lineSplitter.Split(text2);
					int num2;
					if (text2.EndsWith("\r\n"))
					{
						text = "";
						num2 = array2.Length;
					}
					else
					{
						text = array2[array2.Length - 1];
						num2 = array2.Length - 1;
					}
					for (int i = 0; i < num2; i++)
					{
						if (!flag & skipEcho)
						{
							flag = true;
						}
						else
						{
							onLine(Regex.Replace(array2[i], "\\([\\s\\S]*?\\n*?)\r*\n", ""));
						}
					}
				}
				// Cancellation is checked only between reads; two interrupt bytes are sent before
				// the exception is thrown.
				if (token.IsCancellationRequested)
				{
					SendInterrupt();
					SendInterrupt();
					token.ThrowIfCancellationRequested();
				}
				Thread.Sleep(2);
			}
		}
		/// <summary>
		/// Polls every 10 ms until a "&gt;" appears anywhere in the text read; -1 means no limit.
		/// The text it reads is consumed and thrown away.
		/// </summary>
		protected void WaitForPrompt(int timeout)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			StringBuilder stringBuilder = new StringBuilder();
			for (; ; )
			{
				stringBuilder.Append(Serial.ReadExisting());
				if (Regex.Match(stringBuilder.ToString(), "\\>").Success)
				{
					break;
				}
				if (timeout != -1)
				{
					if (stopwatch.Elapsed.TotalMilliseconds >= (double)timeout)
					{
						throw new TimeoutException("The command prompt was never found in the event.");
					}
				}
				Thread.Sleep(10);
			}
		}
	}
}
