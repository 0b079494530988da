namespace App.Crystal
{
	/// <summary>
	/// The names the tuner fills the record by: each is the readable field the reports print.
	/// Start plan: RFREQ register (U) and value (H), N1 code (T) and value (Q), HS_DIV code (L) and
	/// value (K), registers (J), fxtal (XM), start frequency (E). New plan: DCO frequency (MM),
	/// frequency (KX), HS_DIV (QX, code w), N1 (UX, code JX), RFREQ (YX, register LX), registers
	/// (CX). AM: the low-ppm register bank (13 to 18).
	/// </summary>
	public partial class TuningRecord
	{
		public ulong U { get { return Serial; } set { Serial = value; } }
		public decimal H { get { return Voltage; } set { Voltage = value; } }
		public byte T { get { return State; } set { State = value; } }
		public int Q { get { return Warnings; } set { Warnings = value; } }
		public byte L { get { return Mode; } set { Mode = value; } }
		public int K { get { return Errors; } set { Errors = value; } }
		public byte[] J { get { return ActiveBytes; } }
		public long XM { get { return SkewMs; } set { SkewMs = value; } }
		public bool AM { get { return HighMode; } set { HighMode = value; } }
		public long MM { get { return IntervalSec; } set { IntervalSec = value; } }
		public long E { get { return DelayMs; } set { DelayMs = value; } }
		public long KX { get { return JitterMs; } set { JitterMs = value; } }
		public int QX { get { return Rejects; } set { Rejects = value; } }
		public int UX { get { return Unlocks; } set { Unlocks = value; } }
		public decimal YX { get { return Ratio; } set { Ratio = value; } }
		public byte w { get { return Index; } set { Index = value; } }
		public byte JX { get { return Code; } set { Code = value; } }
		public ulong LX { get { return Lifetime; } set { Lifetime = value; } }
		public byte[] CX { get { return StoredBytes; } }
		public string KM() { return BuildLongReport(); }
	}

	/// <summary>
	/// The names the Si514 planner fills the solution by: output (x_MHz), VCO (FvcoHz) and crystal
	/// (Fxtal) frequencies, HS_DIV and LS_DIV (and as read back), M as a value and as the register
	/// word (FMHZ), the loop settings R1 and R3, and the registers read back (Reg).
	/// </summary>
	public partial class FrequencySolution
	{
		public long FvcoHz { get { return IntervalSec; } set { IntervalSec = value; } }
		public long x_MHz { get { return TimeMs; } set { TimeMs = value; } }
		public long Fxtal { get { return OffsetMs; } set { OffsetMs = value; } }
		public int HS_DIV { get { return Count; } set { Count = value; } }
		public int LS_DIV { get { return Page; } set { Page = value; } }
		public int HS_DIV_Read { get { return Bank; } set { Bank = value; } }
		public byte LS_DIV_Read { get { return Code; } set { Code = value; } }
		public decimal M { get { return Scale; } set { Scale = value; } }
		public long FMHZ { get { return Window; } set { Window = value; } }
		public int R1 { get { return Depth; } set { Depth = value; } }
		public int R3 { get { return Limit; } set { Limit = value; } }
		public byte[] Reg { get { return DataBytes; } }
		public string CRLF() { return BuildSummary(); }
	}
}
