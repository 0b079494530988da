using System;
using System.Collections.Specialized;
using System.Text;

namespace Free.Misc
{
	/// <summary>
	/// Builds key/value line items for usage text. The item keys depend on IsOption.
	/// </summary>
	[Obsolete("Use UsageBuilder instead")]
	public class Usage : UsageBuilder
	{
		private NameValueCollection _nameAndValue = new NameValueCollection();

		/// <summary>
		/// To construct comments by adding single command in Strings[]. Use this constructor to create comments about single command
		/// Ex. for: Command:      Comments:
		///          -a            Option for -a
		/// Strings[] will be like this {"-a","Option for -a"}
		/// </summary>
		/// <param name="usage"></param>
		/// <param name="description"></param>
		/// <param name="IsOption"></param>
		/// <param name="commands_description"></param>
		public Usage(string usage, string description, bool IsOption,params string[] commands_description) {
			// A null or empty list adds the item without a per-command table.
			if (commands_description == null || commands_description.Length == 0) {
				add_line_item(usage, description, IsOption,null);
			}
			else {
			NameValueCollection cmd_desc = new NameValueCollection();
			for (int i = 0; i < commands_description.Length; i += 2)
			{
				// With an odd count, the last name is paired with an empty description.
				if (i + 1 == commands_description.Length)
					cmd_desc.Add(commands_description[i], string.Empty);
				else
					cmd_desc.Add(commands_description[i], commands_description[i + 1]);
			}
			add_line_item(usage, description, IsOption, cmd_desc);
		}
		}
		/// <summary>
		/// To construct comments by passing command's desciption table. Use this constructor to create comments about commands with multi-line descriptions.
		/// Ex. for: Command:   Comments:
		///          		+----------+
		///          -a      | Option   |
		///                  | for      |
		///          		|          |
		///          		| -a       |
		///          		+----------+
		/// NameValueCollection will be like this,
		///     NameValueCollection nvc = new NameValueCollection();
		///     nvc.Add("-a", "Option\n" +
		///                   "for\n" +
		///                   "+-----------+\n" +
		///                   "|Option     |\n" +
		///                   "|for        |\n" +
		///                   "|           |\n" +
		///                   "| -a        |\n" +
		///                   "+-----------+\n");
		/// </summary>
		/// <param name="usage"></param>
		/// <param name="description"></param>
		/// <param name="IsOption"></param>
		/// <param name="commands_description"></param>

		public Usage(string usage, string description, bool IsOption, NameValueCollection commands_description) {
			add_line_item(usage, description, IsOption, commands_description);
		}

		private void add_line_item(string usage, string description, bool IsOption, NameValueCollection commands_description)
		{
			// NameValueCollection appends under an existing key, so repeated items merge into
			// comma-joined values.
			this._nameAndValue.Add(IsOption ? "usage" : "input_file", usage);
			this._nameAndValue.Add(IsOption ? "description" : "input_file_type", description);
			if (commands_description == null)
				this._nameAndValue.Add(IsOption? "description_col_4" : "description_col_2", string.Format(UPL.ZZ(6200), usage));
			else
				this._nameAndValue.Add(IsOption? "description_col_4" : "description_col_2", string.Format(UPL.ZZ(6227), usage));

			this._nameAndValue.Add(IsOption ? "range" : "type", string.Empty);

			if (commands_description != null)
			{
				StringBuilder col_3 = new StringBuilder();

				// Each command is written on its own line, followed by its description indented by
				// four tabs.
				for (int i = 0; i < commands_description.Count; i++)
				{
					col_3.Append(commands_description.GetKey(i));
					col_3.Append(Environment.NewLine);
					col_3.Append("\t\t\t\t");
					col_3.Append(commands_description[i]);
					col_3.Append(Environment.NewLine);
				}

				this._nameAndValue.Add(IsOption ? UPL.ZZ(6330) : UPL.ZZ(6311), col_3.ToString());
			}
		}
		public string[] LineItems { get { return this._nameAndValue.AllKeys; } }
		public bool IsOption(string item)
		{
			// Matches only the "range" and "type" keys.
			return item == "range" || item == "type";
		}

		public string GetValue(string item)
		{
			return this._nameAndValue[item];
		}
	}
}
