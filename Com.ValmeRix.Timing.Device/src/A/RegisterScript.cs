using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// One step of a register script (DUTRegisterScriptComponent,
	/// HexFileScriptCommand): a register write, a comment, a setting label or a wait. The kind is
	/// AZ; Type and Script_Command_Type are its other names, and the nested RScriptType,
	/// RegisterScriptItemType and ScriptCommandType name its values as each caller does.
	/// </summary>
	[Serializable]
	public class RegisterScriptItem
	{
		public enum ItemKind { Execute, Annotation, Plan_Setting, Wait }

		public static class RScriptType
		{
			public const ItemKind Register = ItemKind.Execute, Annotation = ItemKind.Annotation, Plan_Setting = ItemKind.Plan_Setting, Wait = ItemKind.Wait;
		}

		public static class RegisterScriptItemType
		{
			public const ItemKind WRITE_REG = ItemKind.Execute, COMMENT = ItemKind.Annotation, SETTING = ItemKind.Plan_Setting, WAIT = ItemKind.Wait;
		}

		public static class ScriptCommandType
		{
			public const ItemKind Write = ItemKind.Execute, Comment = ItemKind.Annotation, Setting = ItemKind.Plan_Setting, Wait = ItemKind.Wait;
		}

		/// <summary>
		/// A masked write keeps the register's bits outside Mask.
		/// </summary>
		public enum RegWriteOperation { DIRECT_WRITE, MASKED_WRITE, NO_OPERATION }

		public ItemKind AZ;
		public ItemKind Type { get { return AZ; } set { AZ = value; } }
		public ItemKind Script_Command_Type { get { return AZ; } }
		public ItemKind Kind { get { return AZ; } }

		/// <summary>
		/// Register address (32 bits, as the design hash stores it) and value of a write.
		/// </summary>
		public uint WZ;
		public byte ZZ;
		public uint Address { get { return WZ; } set { WZ = value; } }
		public uint Start_Addr { get { return WZ; } }
		// The kind under the Si5363 prototype export's names.
		public ItemKind Item { get { return AZ; } }
		public static class ItemID
		{
			public const ItemKind Write = ItemKind.Execute, Annotation = ItemKind.Annotation, Setting = ItemKind.Plan_Setting, Wait = ItemKind.Wait;
		}
		public byte Value { get { return ZZ; } set { ZZ = value; } }
		public byte Data_Value { get { return ZZ; } }
		public byte Mask = 0xFF;
		public RegWriteOperation Op = RegWriteOperation.DIRECT_WRITE;

		public string Comment;
		public string Annotation_Text { get { return Comment; } set { Comment = value; } }
		public string Setting_Name;
		/// <summary>
		/// Milliseconds.
		/// </summary>
		public int WaitTime;

		public static RegisterScriptItem Annotation(string text) { return new RegisterScriptItem { AZ = ItemKind.Annotation, Comment = text }; }
		public static RegisterScriptItem Setting(string name) { return new RegisterScriptItem { AZ = ItemKind.Plan_Setting, Setting_Name = name }; }
		public static RegisterScriptItem Wait(int milliseconds) { return new RegisterScriptItem { AZ = ItemKind.Wait, WaitTime = milliseconds }; }
		public static RegisterScriptItem Delay(int milliseconds) { return Wait(milliseconds); }

		public override string ToString()
		{
			switch (AZ)
			{
				case ItemKind.Execute: return string.Format(CultureInfo.InvariantCulture, "0x{0:X4} = 0x{1:X2}", WZ, ZZ);
				case ItemKind.Wait: return "Wait " + WaitTime + " ms";
				case ItemKind.Plan_Setting: return Setting_Name;
				default: return Comment;
			}
		}
	}

	/// <summary>
	/// A register write step (DUTRegisterScriptRegister, Register).
	/// </summary>
	[Serializable]
	public class RegisterScriptWrite : RegisterScriptItem
	{
		public RegisterScriptWrite() { AZ = ItemKind.Execute; }

		public RegisterScriptWrite(uint address, byte value) : this()
		{
			WZ = address;
			ZZ = value;
		}

		// The Si5332 NVM export's names for the address and data.
		public uint Register_Address { get { return WZ; } }
		public byte Data { get { return ZZ; } }

		/// <summary>
		/// A write read back as a register of an image (Fill_From_Register_Script).
		/// </summary>
		public static explicit operator RegisterAddrValuePair(RegisterScriptWrite write)
		{
			return new RegisterAddrValuePair { Address = write.WZ, Value = write.ZZ };
		}
	}

	/// <summary>
	/// A register script (DUTRegisterScript, HexFileScript, RegisterList): the steps that load a
	/// design into a device, in order.
	/// </summary>
	[Serializable]
	public class RegisterScript : List<RegisterScriptItem>
	{
		public RegisterScript() { }

		public RegisterScript(IEnumerable<RegisterScriptItem> steps) : base(steps) { }

		public RegisterScript(IEnumerable<RegisterScriptWrite> registers)
		{
			foreach (var r in registers) Add(r);
		}

		/// <summary>
		/// Adds the write of a register read back from an image.
		/// </summary>
		public void Grow(RegisterAddrValuePair register)
		{
			Add(new RegisterScriptWrite(register.Address, register.Value));
		}

		// The Si538x write tasks' names.
		public string Desc;

		/// <summary>The writes of the task: the script itself.</summary>
		public RegisterScript Registers_Set_To_Write_Level { get { return this; } }

		public void Add(RegisterAddrValuePair register) { Grow(register); }

		public void AddRange(RegisterAddrValuePair register) { Grow(register); }

		/// <summary>Adds a text line (a comment step) and returns it.</summary>
		public RegisterScriptItem Add_Text(string text)
		{
			var step = RegisterScriptItem.Annotation(text);
			Add(step);
			return step;
		}

		/// <summary>The steps stay in the order they are added, so a block's start and end and the
		/// script's finish mark nothing more.</summary>
		public void Begin_Block() { }
		public void End_Block() { }
		public void Finish() { }

		/// <summary>
		/// The script as text: one "address,value" line per write, with the address as wide as the
		/// part's addresses; comments, setting labels and waits follow the comment characters when
		/// include_comments is set.
		/// </summary>
		public string Format(bool include_comments, string comment_chars, HexFormat hex_format, int num_address_bytes, AddressFormat address_format)
		{
			var sb = new StringBuilder();
			string address_fmt = address_format == AddressFormat.Decimal ? "{0}" : "0x{0:X" + (2 * Math.Max(1, num_address_bytes)) + "}";
			foreach (var step in this)
			{
				switch (step.AZ)
				{
					case RegisterScriptItem.ItemKind.Execute:
						sb.Append(string.Format(CultureInfo.InvariantCulture, address_fmt, step.WZ));
						sb.Append(string.Format(CultureInfo.InvariantCulture, ",0x{0:X2}", step.ZZ));
						sb.AppendLine();
						break;
					case RegisterScriptItem.ItemKind.Wait:
						if (include_comments) sb.AppendLine(comment_chars + "Wait " + step.WaitTime + " ms");
						break;
					case RegisterScriptItem.ItemKind.Plan_Setting:
						if (include_comments) sb.AppendLine(comment_chars + step.Setting_Name);
						break;
					default:
						if (include_comments) sb.AppendLine(comment_chars + step.Comment);
						break;
				}
			}
			return sb.ToString();
		}

		// The Si5332 design's pre- and post-write tasks build their scripts with these.
		// A comment and a blank line are annotations; a page step writes its value to the page
		// register with the mask given. The section markers (Begin, End, Exit; Finish above) and the
		// wait have no form stated in the code (no text, no wait length), so they add no step.
		public RegisterScriptItem Comment(string text)
		{
			RegisterScriptItem step = RegisterScriptItem.Annotation(text);
			Add(step);
			return step;
		}

		public RegisterScriptItem Blank() { return Comment(string.Empty); }

		public RegisterScriptItem Page(uint address, byte value, byte mask)
		{
			RegisterScriptWrite step = new RegisterScriptWrite(address, value) { Mask = mask };
			Add(step);
			return step;
		}

		public void Begin() { }
		public void End() { }
		public void Exit() { }
		public void Wait() { }
	}
}
