using System;
using System.Collections.Generic;

namespace Free.Misc
{
	/// <summary>How SettingsXmlBuilder renders the settings: ZZ for the disassembler's own page (with its indicator), WZ plain.</summary>
	public enum SettingsRenderMode
	{
		WZ,
		ZZ,
	}

	/// <summary>A display style that a settings group offers as a choice (BeginOption).</summary>
	public enum SettingsDisplayStyle
	{
		Tree,
		List,
		Flat,
	}

	/// <summary>What a switch takes: WZ nothing (a flag), ZZ free text, FZ on or off (shown as Un...able when off).</summary>
	public enum SwitchValueKind
	{
		WZ,
		ZZ,
		FZ,
	}

	/// <summary>The settingswitch value that names a switch kind (ValueName).</summary>
	public static class SwitchValueKindNames
	{
		public static string ValueName(SwitchValueKind kind)
		{
			switch (kind)
			{
				case SwitchValueKind.WZ: return "flag";
				case SwitchValueKind.ZZ: return "text";
				default: return "toggle";
			}
		}
	}

	/// <summary>
	/// One switch of the settings: its group path, what it takes, its one-letter names, its long
	/// names, the type of its value, its default, the description of its value and its label.
	/// </summary>
	public class SettingsSwitch
	{
		public string GroupPath;
		public SwitchValueKind Kind;
		public char[] ShortNames = new char[0];
		public string[] LongNames = new string[0];
		public Type DataType;
		public object DefaultValue;
		public string Description;
		public string Label;
	}

	/// <summary>The switches of a settings group (Switches lists them).</summary>
	public class SettingsSwitchGroup
	{
		private readonly List<SettingsSwitch> switches = new List<SettingsSwitch>();

		public void Add(SettingsSwitch option) { switches.Add(option); }

		public SettingsSwitch[] Switches() { return switches.ToArray(); }
	}
}
