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

	/// <summary>The settingswitch value that names a switch kind (WZ).</summary>
	public static class SwitchValueKindNames
	{
		public static string WZ(SwitchValueKind kind)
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
	/// One switch of the settings: IZ its group path, QZ what it takes, SZ its one-letter names,
	/// HZ its long names, DZ the type of its value, YZ its default, MZ the description of its
	/// value, EZ its label.
	/// </summary>
	public class SettingsSwitch
	{
		public string IZ;
		public SwitchValueKind QZ;
		public char[] SZ = new char[0];
		public string[] HZ = new string[0];
		public Type DZ;
		public object YZ;
		public string MZ;
		public string EZ;
	}

	/// <summary>The switches of a settings group (EZ lists them).</summary>
	public class SettingsSwitchGroup
	{
		private readonly List<SettingsSwitch> switches = new List<SettingsSwitch>();

		public void Add(SettingsSwitch option) { switches.Add(option); }

		public SettingsSwitch[] EZ() { return switches.ToArray(); }
	}
}
