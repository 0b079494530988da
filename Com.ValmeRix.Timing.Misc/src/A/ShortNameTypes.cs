// The design objects name INotifyingObject MAL, the binding classes OL.
global using MAL = A.INotifyingObject;
global using OL = A.INotifyingObject;
// The parts' files name these without importing A.
global using MGL = A.MGL;
global using FirmwareImage = A.FirmwareImage;
global using NamedMutex = A.NamedMutex;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Remoting.Channels;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>A picked value seen without its type (Picked&lt;T&gt;): Q the value.</summary>
	public interface EY
	{
		object Q { get; }
	}

	/// <summary>An engine that a host loads from a source directory (P).</summary>
	public interface AY
	{
		void P(string directory);
	}

	/// <summary>A host of an engine in this or a helper process.</summary>
	public interface KY
	{
	}

	/// <summary>The base of a host whose calls reach an engine of type T across a remoting boundary.</summary>
	public abstract class NU<T> : MarshalByRefObject where T : MarshalByRefObject, new()
	{
	}

	/// <summary>A collection that reports changes of its items (JV).</summary>
	public interface HY
	{
	}

	/// <summary>
	/// The limits a byte buffer is checked against (BufferValidator): its length in bytes and its
	/// value as an unsigned number; a zero limit is no limit.
	/// </summary>
	public class KLL
	{
		public int Min_Num_Bytes;
		public int Max_Num_Bytes;
		public ulong Minimum;
		public ulong Maximum;

		public KLL() { }

		public KLL(int min_num_bytes, int max_num_bytes, ulong minimum = 0, ulong maximum = 0)
		{
			Min_Num_Bytes = min_num_bytes;
			Max_Num_Bytes = max_num_bytes;
			Minimum = minimum;
			Maximum = maximum;
		}
	}

	/// <summary>KLL under the short names MibEntryValidator uses: K and Q the byte counts, E and H the values.</summary>
	public class RJ : KLL
	{
		public int K { get { return Min_Num_Bytes; } set { Min_Num_Bytes = value; } }
		public int Q { get { return Max_Num_Bytes; } set { Max_Num_Bytes = value; } }
		public ulong E { get { return Minimum; } set { Minimum = value; } }
		public ulong H { get { return Maximum; } set { Maximum = value; } }
	}

	/// <summary>A process begins (EventSender): Minimum and Maximum the progress range, Description what it does.</summary>
	public class ProcessBegunEventArgs : EventArgs
	{
		public double Minimum;
		public double Maximum;
		public string Description;
	}

	/// <summary>Progress of a process (EventSender): Position the position within Minimum .. Maximum.</summary>
	public class ProcessProgressEventArgs : EventArgs
	{
		public double Position;
		public double Minimum;
		public double Maximum;
	}

	/// <summary>A new status of a process (EventSender): Status its text.</summary>
	public class StatusChangedEventArgs : EventArgs
	{
		public string Status;
	}

	/// <summary>How a shared object is stored: ZZ binary, WZ XML text.</summary>
	public enum NOL
	{
		ZZ,
		WZ,
	}

	/// <summary>How a shared memory object is stored.</summary>
	public enum SerializerMode
	{
		Binary,
		Xml,
	}

	/// <summary>A direction to step a value in: WZ up, ZZ down.</summary>
	public enum YXK
	{
		ZZ,
		WZ,
	}

	/// <summary>A range of values: WZ the lower end, ZZ the upper; FZ tells if a value lies in it.</summary>
	public class GXK
	{
		public double WZ;
		public double ZZ;

		public GXK() { }

		public GXK(double minimum, double maximum)
		{
			WZ = minimum;
			ZZ = maximum;
		}

		public bool FZ(double value)
		{
			return value >= WZ && value <= ZZ;
		}

		public override string ToString()
		{
			return WZ + " .. " + ZZ;
		}
	}

	/// <summary>SerializableDictionary under the short name its callers use.</summary>
	public class ZGL<TKey, TValue> : SerializableDictionary<TKey, TValue>
	{
		/// <summary>The key's value, or the given default where the key is missing.</summary>
		public TValue YZ(TKey key, TValue @default) { return GetValueOrDefault(key, @default); }
		public TValue Get_Value_Or_Default(TKey key, TValue @default) { return YZ(key, @default); }
	}

	/// <summary>
	/// A held lock, released when disposed: of a named mutex (NamedMutex), or the cross-process lock of
	/// the USB bridge that a device API hands on.
	/// </summary>
	public class JUK : IDisposable
	{
		private NamedMutex mutex;
		private IDisposable held;

		public JUK(NamedMutex mutex)
		{
			this.mutex = mutex;
		}

		protected JUK(IDisposable held)
		{
			this.held = held;
		}

		public static implicit operator JUK(Com.ValmeRix.Misc.Singleton<Com.ValmeRix.Timing.USBXp.USBXpressCrossProcessSingleton>.WriteLock held)
		{
			return new JUK(held);
		}

		public void Dispose()
		{
			if (mutex != null)
			{
				mutex.KZ();
				mutex = null;
			}
			if (held != null)
			{
				held.Dispose();
				held = null;
			}
		}
	}

	/// <summary>JUK under the name IG's holders use.</summary>
	public class HE : JUK
	{
		public HE(IG mutex) : base(mutex) { }
	}

	/// <summary>NamedMutex under the short names of its other callers: Q takes it, U releases it, K tries it.</summary>
	public class IG : NamedMutex
	{
		public IG(string name) : base(name) { }

		public HE Q()
		{
			AZ(int.MaxValue);
			return new HE(this);
		}

		public void U()
		{
			KZ();
		}

		public bool K(int timeout)
		{
			return AZ(timeout);
		}
	}

	/// <summary>
	/// The settings of one remoting singleton (RemotingSingleton): its name, the mutexes that guard
	/// it and pick the server, and the channel and instance once made.
	/// </summary>
	public class SFL
	{
		public static readonly Dictionary<string, SFL> YZ = new Dictionary<string, SFL>();

		/// <summary>The lock held while the instance is made or reset.</summary>
		public NamedMutex AZ;
		/// <summary>The mutex that the server holds for as long as it runs.</summary>
		public NamedMutex ZZ;
		/// <summary>True in the process that serves the instance.</summary>
		public bool GZ;
		/// <summary>The instance or the proxy to it.</summary>
		public object WZ;
		/// <summary>True when the instance is made in this process and never shared.</summary>
		public bool RZ;
		/// <summary>The name of the server's IPC channel.</summary>
		public string KZ;
		/// <summary>The channel's priority.</summary>
		public int FZ;
		/// <summary>The URI the instance is published under.</summary>
		public string LZ;
		/// <summary>The channel registered by this process.</summary>
		public IChannel OZ;

		public SFL(string name, bool noRemoting)
		{
			RZ = noRemoting;
			KZ = name;
			LZ = name + ".rem";
			AZ = new NamedMutex(name + "_lock");
			ZZ = new NamedMutex(name + "_server");
		}
	}

	/// <summary>SFL under the short names RemoteSingleton uses.</summary>
	public class UT : SFL
	{
		public static readonly Dictionary<string, UT> F = new Dictionary<string, UT>();

		private readonly IG lock_;
		private readonly IG server;

		public UT(string name, bool noRemoting) : base(name, noRemoting)
		{
			lock_ = new IG(name + "_lock");
			server = new IG(name + "_server");
		}

		public IG K { get { return lock_; } }
		public IG H { get { return server; } }
		public bool J { get { return GZ; } set { GZ = value; } }
		public object E { get { return WZ; } set { WZ = value; } }
		public bool V { get { return RZ; } }
		public string U { get { return KZ; } }
		public string Q { get { return KZ; } }
		public string L { get { return LZ; } }
		public object T { get { return OZ; } set { OZ = (IChannel)value; } }
	}

	/// <summary>Event data carrying a message, as the serial port monitors raise it.</summary>
	public class SerialPortMessageEventArgs : MessageEventArgs
	{
	}

	/// <summary>A register write with the mask of the bits it sets (O makes one from a register and a mask).</summary>
	public class MaskedRegisterData : RegisterData
	{
		public byte Mask { get; set; }

		public MaskedRegisterData() { }

		public MaskedRegisterData(uint address, byte value, byte mask) : base(address, value)
		{
			Mask = mask;
		}

		public static MaskedRegisterData O(RegisterData register, byte mask)
		{
			return new MaskedRegisterData(register.Address, register.Value, mask);
		}
	}

	/// <summary>Serialization_Helper under the short names its callers use: I saves to a file, P reads, MX writes to a string.</summary>
	public class DZ<T> : Serialization_Helper<T>
	{
		public DZ(bool Auto_Serialize_Exported_Types) : base(Auto_Serialize_Exported_Types) { }

		public void I(T value, string filename) { Save(value, filename); }
		public T P(string filename) { return Restore(filename); }
		public T P(System.IO.Stream stream) { return Restore(stream); }
		public string MX(T value) { return Save_To_String(value); }
	}
}

namespace A
{
	/// <summary>
	/// A call of a named function from an evaluated expression: FZ the name, LZ its arguments, KZ
	/// the value the handler gives back.
	/// </summary>
	public class FunctionCallEventArgs : EventArgs
	{
		private readonly object[] arguments;

		public FunctionCallEventArgs(string name, object[] arguments)
		{
			FZ = name;
			this.arguments = arguments ?? new object[0];
		}

		public string FZ { get; private set; }

		public object KZ { get; set; }

		public object[] LZ()
		{
			return arguments;
		}
	}
}

namespace A
{
	/// <summary>Where EPK's log entries go: ZZ the console, WZ the trace listeners, AZ a file.</summary>
	public enum JPK
	{
		ZZ,
		WZ,
		AZ,
	}

	/// <summary>A target of EPK's log entries: OZ writes one, BZ flushes.</summary>
	public interface TPK
	{
		void OZ(SPK entry);
		void BZ();
	}

	/// <summary>A value made of bit fields (members marked with UPK) that XPK packs into a number.</summary>
	public interface PPK
	{
	}

	/// <summary>
	/// An install found on this machine by NPK: WZ the file that marks it, ZZ its version (from the
	/// file's version resource), by which NPK sorts the installs newest first.
	/// </summary>
	public class XAL
	{
		public string WZ { get; private set; }
		public Version ZZ { get; private set; }

		public XAL(string file)
		{
			WZ = file;
			var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(file);
			ZZ = new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
		}

		public override string ToString()
		{
			return WZ + " (" + ZZ + ")";
		}
	}
}

namespace A
{
	/// <summary>A part of an evaluated expression (ExpressionEvaluator and its sub-expressions): I its text, P its value.</summary>
	public interface IExpressionPart
	{
		string I { get; set; }
		object P();
	}
}
