using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Newtonsoft.Json;
using GE = Com.ValmeRix.Timing.CommonExtensions;

namespace Com.ValmeRix.Timing.Device.IO {
	/// <summary>
	/// Base class for a DUT's Register Map.
	/// </summary>
	/// <typeparam name="TRegmapRevision">The type of the revision to instantiate this object as.</typeparam>
	/// <typeparam name="TSetting">An enum of the settings for the DUT.</typeparam>
	/// <typeparam name="TRegmapSetting">The type of the setting.</typeparam>
	/// <typeparam name="TRegmapRegister">The type of the register.</typeparam>
	public abstract class DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
		: IDUTRegisterMap
		where TRegmapRevision : struct
		where TSetting : struct
		where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
		where TRegmapRegister : RegmapRegister, new() {

		/// <summary>
		/// Maps the name of a setting to its <see cref="RegmapSetting"/>.
		/// </summary>
		protected Dictionary<string, TRegmapSetting> Setting_Name_To_Info = new Dictionary<string, TRegmapSetting>();

		/// <summary>
		/// Stores the address to all the registers that exist as a list for all addresses.
		/// </summary>
		private Dictionary<uint, List<TRegmapRegister>> addresses_to_registers = new Dictionary<uint, List<TRegmapRegister>>();

		/// <summary>
		/// Stores the address to all the settings that exist as a list for all addresses.
		/// </summary>
		private Dictionary<uint, List<TRegmapSetting>> addresses_to_settings = new Dictionary<uint, List<TRegmapSetting>>();

		/// <summary>
		/// The revision of this regmap.  This is a way to make subclasses of this object and still fit easily into the library.
		/// </summary>
		public readonly TRegmapRevision Revision;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="revision">The revision of this regmap.</param>
		protected DUTRegisterMap(TRegmapRevision revision) {
			Revision = revision;
		}

		/// <summary>
		/// Returns the setting details about <paramref name="setting_id"/>.
		/// </summary>
		/// <param name="setting_id">The setting to return.</param>
		/// <returns>The <see cref="RegmapSetting"/> of the setting.</returns>
		public TRegmapSetting this[TSetting setting_id] => this[setting_id.ToString()];

		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <value>
		/// The <see cref="IList{TSetting}" /> of all the settings.
		/// </value>
		public IList<TRegmapSetting> Settings { get; private set; }

		/// <summary>
		/// Gets the number of settings.
		/// </summary>
		/// <value>
		/// The number of settings.
		/// </value>
		public int Num_Settings => Settings.Count();

		/// <summary>
		/// Returns the setting details about <paramref name="setting_name"/>.
		/// </summary>
		/// <param name="setting_name">Name of the setting to return.  Not case sensitive.</param>
		/// <returns>The <see cref="RegmapSetting"/> of the setting.</returns>
		/// <exception cref="System.ArgumentException">Thrown if <paramref name="setting_name"/> is not a valid setting name.</exception>
		public TRegmapSetting this[string setting_name] {
			get {
				// Names are upper-cased here because Construct stores keys upper-cased; a null
				// name throws NullReferenceException before validation runs.
				setting_name = setting_name.ToUpper();
				// An unknown name throws ArgumentException here instead of KeyNotFoundException
				// from the dictionary.
				Validate_Setting_Name(setting_name);
				return this.Setting_Name_To_Info[setting_name];
			}
		}

		/// <summary>
		/// Returns the setting information about setting at index <paramref name="setting_index"/>.
		/// </summary>
		/// <param name="setting_index">The index of the setting to return.</param>
		/// <returns>The <see cref="RegmapSetting"/> of the setting.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The setting index is out of range.</exception>
		public TRegmapSetting this[int setting_index] {
			get {
				// Num_Settings and Settings both throw NullReferenceException if no XML has been
				// loaded yet, since Settings is only set in Construct.
				if (setting_index < 0 || setting_index >= Num_Settings) {
					throw new ArgumentOutOfRangeException("setting_index");
				}

				return Settings[setting_index];
			}
		}

		/// <summary>
		/// Gets the starting address.
		/// </summary>
		/// <value>
		/// The starting address.
		/// </value>
		public uint Start_Address { get; private set; }

		/// <summary>
		/// Gets the ending address.
		/// </summary>
		/// <value>
		/// The ending address.
		/// </value>
		public uint End_Address { get; private set; }

		/// <summary>
		/// Gets the part family's unique ID.
		/// </summary>
		/// <value>
		/// The part family's unique ID.
		/// </value>
		public abstract PartFamilyID Part_Family_ID { get; }

		/// <summary>
		/// Gets the part family.
		/// </summary>
		/// <value>
		/// The part family.
		/// </value>
		public PartFamily Part_Family => TimingDeviceGlobals.Families[Part_Family_ID];

		/// <summary>
		/// Gets the report formats.
		/// </summary>
		public LineOutputFormat[] Report_Formats => new[] { LineOutputFormat.HTML, LineOutputFormat.CSV, LineOutputFormat.Text };

		/// <summary>
		/// Results in the setting information for the setting the customer would name <paramref name="cust_setting_name" />.
		/// </summary>
		/// <param name="cust_setting_name">Name of the customer setting.</param>
		/// <returns></returns>
		public TRegmapSetting Find_By_Customer_Name(PartID part_id, string cust_setting_name) {
			// A null customer name throws here, unlike Find_By_Engineering_Name, which returns
			// null for null.
			cust_setting_name = cust_setting_name.ToUpper();
			var eng_setting_name = Engineering_Name(part_id, cust_setting_name);
			// A customer name with no engineering match gives null; a non-empty engineering name
			// that is not in the map still throws ArgumentException from the indexer.
			if (string.IsNullOrEmpty(eng_setting_name)) {
				return null;
			}
			return this[eng_setting_name];
		}

		/// <summary>
		/// Results in the setting info of the setting the engineering would name <paramref name="eng_setting_name" />.
		/// </summary>
		/// <param name="eng_setting_name">Name of the engineering setting.</param>
		public TRegmapSetting Find_By_Engineering_Name(string eng_setting_name) {
			if (eng_setting_name == null) {
				return null;
			}
			eng_setting_name = eng_setting_name.ToUpper();
			// Returns null on unknown or null names instead of throwing, unlike the string
			// indexer.
			return Setting_Name_To_Info.ContainsKey(eng_setting_name) ? Setting_Name_To_Info[eng_setting_name] : null;
		}

		/// <summary>
		/// Determines whether this regmap has the specified setting.
		/// </summary>
		/// <param name="eng_setting_name">Name of the setting.  Not case sensitive.</param>
		/// <returns>
		///   <c>true</c> if this regmap has setting <paramref name="eng_setting_name"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Has_Setting(string eng_setting_name) {
			// Throws NullReferenceException on a null name.
			return Setting_Name_To_Info.ContainsKey(eng_setting_name.ToUpper());
		}

		/// <summary>
		/// Determines whether this regmap has the specified setting.
		/// </summary>
		/// <param name="setting_id">The setting to check for.</param>
		/// <returns>
		///   <c>true</c> if this regmap has setting <paramref name="setting_id"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Has_Setting(TSetting setting_id) {
			return Has_Setting(setting_id.ToString());
		}

		/// <summary>
		/// Determines whether this regmap has the specified register at all.
		/// </summary>
		/// <param name="address">The address of the register to check for.</param>
		/// <returns>
		///   <c>true</c> if this regmap has address <paramref name="address"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Has_Register(uint address) => Addresses().Any(r => r == address);

		/// <summary>
		/// Returns a <see cref="List{RegmapSetting}" /> of settings that exist at <paramref name="address"/>.
		/// </summary>
		/// <param name="address">The address to check for settings.</param>
		/// <returns></returns>
		public List<TRegmapSetting> Settings_For_Address(uint address) =>
			addresses_to_settings.ContainsKey(address) ? addresses_to_settings[address] : new List<TRegmapSetting>();

		/// <summary>
		/// Results in the list of registers that are at <paramref name="address" />.
		/// </summary>
		/// <param name="address">The address to check for registers.</param>
		public List<TRegmapRegister> Registers_For_Address(uint address) =>
			addresses_to_registers.ContainsKey(address) ? addresses_to_registers[address] : new List<TRegmapRegister>();

		#region Report Related Methods
		/// <summary>
		/// Results in all the settings sorted by their name.
		/// </summary>
		public IEnumerable<TRegmapSetting> Settings_By_Name() {
			return Settings.OrderBy(s => s.Name);
		}

		/// <summary>
		/// Results in all the settings sorted by their customer name.
		/// This WILL NOT list settings without a name.
		/// </summary>
		public IEnumerable<string> Customer_Names_By_Name(PartID part_id) {
			// Settings whose customer name is null or empty are dropped, so the count can be
			// smaller than Num_Settings.
			return Settings.Select(s => Customer_Name(part_id, s.Name)).Where(n => !string.IsNullOrEmpty(n)).OrderBy(n => n);
		}

		/// <summary>
		/// Results in all the settings sorted by their engineering name.
		/// </summary>
		public IEnumerable<string> Engineering_Names_By_Name() {
			return Settings_By_Name().Select(s => s.Name);
		}

		/// <summary>
		/// Results in all the settings sorted by address, and highest bit within that address.
		/// </summary>
		public IEnumerable<TRegmapSetting> Settings_By_Address() {
			return Settings_By_Address(Settings);
		}

		/// <summary>
		/// Results in all the settings sorted by address, and highest bit within that address.
		/// </summary>
		/// <param name="settings">The settings to sort.</param>
		public IEnumerable<TRegmapSetting> Settings_By_Address(IEnumerable<TRegmapSetting> settings) {
			// Within one start address, settings are ordered by the start bit of their first
			// register, highest bit first; a setting with no registers throws here.
			return settings.OrderBy(s => s.Start_Addr).ThenByDescending(s => s.Registers[0].Start_Bit);
		}

		public string Display_Name(PartID part_id, string eng_setting_name) {
			// Checked before the name mode is chosen so an unknown name fails the same way in both
			// branches.
			if (!Has_Setting(eng_setting_name)) {
				throw new ArgumentException(string.Format(Resources.ARE_RMAP_Bad_Setting_Name, eng_setting_name));
			}
			return TDExperimental.DisplayEngineeringNames ? eng_setting_name.ToUpper() : Customer_Display_Name(part_id, eng_setting_name);
		}

		/// <summary>
		/// Results in the customer name of <paramref name="eng_setting_name" />.
		/// Note if the setting doesn't have a real customer name, it'll return the engineering name.
		/// </summary>
		/// <param name="eng_setting_name">Name of the setting.</param>
		/// <returns></returns>
		public virtual string Customer_Name(PartID part_id, string eng_setting_name)
		{
			return eng_setting_name;
		}

		/// <summary>
		/// Results in the customer name of <paramref name="eng_setting_name" />.
		/// 
		/// Only will return actual customer names that aren't just the engineering name.
		/// </summary>
		/// <param name="eng_setting_name">Name of the setting.</param>
		public virtual string Customer_Name_Real(PartID part_id, string eng_setting_name)
		{
			return "";
		}

		/// <summary>
		/// Results in the Customer name or if that's not supported it just results in the engineering name.
		/// It is up to the individual subclasses to decide the logic for what should be used for the most
		/// relevant name to the customer.
		/// 
		/// This is how the setting should actually be named in favor in outward facing situations.
		/// </summary>
		/// <param name="eng_setting_name">Name of the setting.</param>
		public virtual string Customer_Display_Name(PartID part_id, string eng_setting_name)
		{
			return eng_setting_name;
		}

		/// <summary>Results in the engineering name of <paramref name="customer_setting_name" />.
		/// This gets expensive cause it searches the whole setting list. Please don't call repeatedly</summary>
		/// <param name="customer_setting_name">Name of the customer-provided setting.</param>
		/// <returns>The equivalent engineering name for this customer name, or empty string if not found</returns>
		public virtual string Engineering_Name(PartID part_id, string customer_setting_name)
		{
			return customer_setting_name;
		}

		/// <summary>
		/// Results in the string conversion of <paramref name="eng_setting_name"/>.
		/// </summary>
		/// <param name="eng_setting_name">Name of the setting.</param>
		/// <returns>The <typeparamref name="TSetting"/> that represents the setting.</returns>
		public TSetting Setting_ID(string eng_setting_name)
		{
			try
			{
				// Parsing follows GE.Parse_Enum; any failure is rethrown as a plain Exception with
				// the name appended, losing the original exception.
				return GE.Parse_Enum<TSetting>(eng_setting_name);
			}
			catch
			{
				throw new Exception(Resources.ARE_RMAP_Bad_Setting_Name + eng_setting_name + ".");
			}
		}

		/// <summary>
		/// Determines whether [is setting show to customer] [the specified part_id].
		/// </summary>
		/// <param name="part_id"></param>
		/// <param name="eng_setting_name"></param>
		public bool Show_To_Customer(PartID part_id, string eng_setting_name)
		{
			// -1 asks about the whole setting rather than one bit.
			return Show_To_Customer(part_id, eng_setting_name, -1);
		}

		/// <summary>
		/// Determines whether [is setting show to customer] [the specified part_id].
		/// </summary>
		/// <param name="part_id"></param>
		/// <param name="eng_setting_name"></param>
		/// <param name="bit_index">-1 means not a specific bit: entire setting</param>
		public virtual bool Show_To_Customer(PartID part_id, string eng_setting_name, int bit_index)
		{
			return true;
		}

		/// <summary>
		/// Determines whether this regmap has Customer Name Map
		/// </summary>
		public virtual bool Has_Customer_Name_Map(PartID part_id)
		{
			return false;
		}

		/// <summary>
		/// Find the "real" name mode, a potentially superposition of the name that best matches customer vs. engineering expectations AND the availability of a map from customer to engineering names
		/// </summary>
		/// <param name="name_mode"></param>
		/// <returns>real settings name mode, which will be Engineering if transform not available</returns>
		public virtual SettingNameMode Real_Settings_Name_Mode(PartID part_id, SettingNameMode name_mode)
		{
			// The combined mode is resolved first from the experimental flag, then a Customer
			// result still falls back to Engineering when the part has no name map.
			if (name_mode == SettingNameMode.EngineeringIfAllowedElseCustomer) {
				name_mode = TDExperimental.DisplayEngineeringNames ? SettingNameMode.Engineering : SettingNameMode.Customer;
			}
			if (name_mode != SettingNameMode.Engineering) {
				if (!Has_Customer_Name_Map(part_id)) {
					name_mode = SettingNameMode.Engineering;
				}
			}
			return name_mode;
		}

		#endregion Report Related Methods

		/// <summary>
		/// Results in the location of the setting.
		/// </summary>
		/// <param name="setting_id">The setting to get the location of.</param>
		/// <returns>The string representing the setting's location.</returns>
		public string Location(string setting_id) => this[setting_id].Location_Label();

		/// <summary>
		/// Results in the string representation of the hex value of <paramref name="setting_id" />.
		/// </summary>
		/// <param name="setting_id"></param>
		public string Format_Value_As_Hex(string setting_id, ulong value) {
			// One hex digit per four bits, rounded up: a 10-bit setting gives 3 digits, so the
			// value 5 prints as 0x005.
			int num_hex = (int)Math.Ceiling(this[setting_id].Num_Bits / 4.0);
			return string.Format("0x{0:X" + num_hex.ToString() + "}", value);
		}

		/// <summary>
		/// Results in a list of all the addresses in this register map.
		/// </summary>
		/// <value>
		/// All the addresses.
		/// </value>
		public IEnumerable<uint> Addresses() {
			return addresses_to_registers.Keys.OrderBy(k => k);
		}

		/// <summary>
		/// Saves the register report of every part with a customer name map to the specified folder.
		/// </summary>
		/// <param name="format">The format of the report.</param>
		/// <param name="output_folder">folder to which to save report files</param>
		public void Save_Regmap_Reports(LineOutputFormat format, string output_folder, bool include_eng_setting_names, bool include_hidden_settings) {
			// Only parts with a customer name map get a file; one file per part, named after the
			// part ID and the format's extension, overwriting any existing file.
			foreach (var part_id in TimingDeviceGlobals.Parts.Keys) {
				if (Has_Customer_Name_Map(part_id)) {
					var contents = Regmap_Report(format, part_id, include_eng_setting_names, include_hidden_settings);
					var filename = Path.Combine(output_folder, "RegmapReport_" + part_id.ToString() + "." + LineOutput.File_Extension(format));
					TimingLogger.OnMiscMessage((USBXpressDevice)null, "Saving report: {0}", new object[] { filename });
					File.WriteAllText(filename, contents);
				}
			}
		}

		/// <summary>
		/// Saves the register reports in all report formats to the specified folder.
		/// </summary>
		/// <param name="output_folder">folder to which to save report files</param>
		public void Save_Regmap_Reports(string output_folder, bool include_eng_setting_names, bool include_hidden_settings) {
			foreach (var format in Report_Formats)
				Save_Regmap_Reports(format, output_folder, include_eng_setting_names, include_hidden_settings);
		}

		#region Things To Override For A Specific Regmap
		/// <summary>
		/// Indicates whether or not the passed register map setting should be included in customer reports.
		/// This is virtual in case exceptions need to be made for when to include/exclude a setting.
		/// </summary>
		/// <param name="setting_id">Name of the setting.</param>
		public virtual bool Include_Setting_In_Reports(PartID part_id, string setting_id) {
			return true;
		}

		/// <summary>
		/// Results in whether or not a setting should be included in a full DUT register read.
		/// By default it checks if the setting is set to <see cref="RegmapSetting.Is_Self_Clearing"/>.
		/// </summary>
		/// <param name="setting_id">The seting to check.</param>
		/// <returns></returns>
		public virtual bool Include_Setting_In_Customer_Full_DUT_Read(PartID part_id, string setting_id) {
			// Unknown names and self-clearing settings are excluded before asking whether the
			// customer may see the setting.
			var setting = Find_By_Engineering_Name(setting_id);
			if (setting == null || setting.Is_Self_Clearing) {
				return false;
			}
			return Show_To_Customer(part_id, setting_id);
		}

		/// <summary>
		/// Always excludes the setting from full DUT read (but allows if specfically called out for in setting map).
		/// By default it always results in <code>false</code>.
		/// </summary>
		/// <param name="part_id">The part identifier.</param>
		/// <param name="setting_id">The seting to check.</param>
		/// <returns></returns>
		public virtual bool Always_Exclude_Setting_In_Full_DUT_Read(PartID part_id, string setting_id) {
			return false;
		}

		/// <summary>
		/// Results in the part of the dut specific C header file.
		/// </summary>
		public virtual string Export_Customer_C_Code(CustomerCCodeOptions opts) {
			var defines = new StringBuilder();
			var non_defines = new StringBuilder();
			int num_customer_settings = 0;
			int longest_cust_setting_name_len = 0;
			int total_num_real = 0;
			string first_macro_name = null;
			// Queried once so the NVM line in each struct entry and the template's NVM macros
			// agree.
			bool has_NVM_type = Include_NVM_Type_In_Reports(opts.Part_ID);

			// Settings are walked in load order, not address order, so the macro numbers follow
			// the XML order.
			foreach (var setting in Settings) {
				if (!Include_Setting_In_Reports(opts.Part_ID, setting.Name)) {
					continue;
				}
				// Only customer-visible settings get a macro and a struct entry; the macro value
				// is the running count, so the first emitted setting is 0u and they stay dense
				// with no gaps.
				if (Show_To_Customer(opts.Part_ID, setting.Name)) {
					total_num_real++;
					string cust_name = Customer_Name(opts.Part_ID, setting.Name);
					longest_cust_setting_name_len = Math.Max(longest_cust_setting_name_len, cust_name.Length);

					string c_macro_name = opts.C_Macro_Prefix + cust_name;
					if (first_macro_name == null) {
						first_macro_name = c_macro_name;
					}

					// The macro uses the customer name as is; names that are not valid C
					// identifiers produce an invalid header.
					defines.AppendFormat("#define {0}          {1}u\n", c_macro_name, num_customer_settings++);

					non_defines.AppendLine();
					non_defines.AppendFormat("  /* {0} */\n", cust_name);
					non_defines.Append("  {\n");
					non_defines.AppendFormat("    {0},   /* Setting Name */\n", cust_name);
					var perm = setting.Is_Read_Only ? "READ_ONLY" : Resources.ARE_CCODE_READ_WRITE;
					// Only argument {2}, the READ_ONLY_TRUE/FALSE token, reaches the C line; {0}
					// is the comment text.
					non_defines.AppendFormat("    {2},   /* {0} */\n", perm, perm, setting.Is_Read_Only ? "READ_ONLY_TRUE" : "READ_ONLY_FALSE");
					perm = setting.Is_Self_Clearing ? "READ_ONLY" : Resources.ARE_CCODE_READ_WRITE;
					non_defines.AppendFormat("    {2},   /* {0} */\n", perm, perm, setting.Is_Self_Clearing ? "SELF_CLEARING_TRUE" : "SELF_CLEARING_FALSE");
					if (has_NVM_type) {
						// Uses the NVM type of the first register only, so a setting spanning
						// registers with different types reports the first one.
						var cat_info = NVM_Category_Info(opts.Part_ID, setting.Registers[0].NVM_Type);
						non_defines.AppendFormat("    NVM_{0},    /* {1} */\n", cat_info.Variable, cat_info.Descr);
					}

					non_defines.AppendFormat("    {0},   /* Setting Width */\n", setting.Num_Bits, setting.Num_Bits); // Number of bits (uint8_t)
					// The bit position written is the first register's start bit, and the two
					// following format arguments are unused extras.
					non_defines.AppendFormat("    {0},   /* Setting Bit Position */\n", setting.Registers[0].Start_Bit, setting.Registers[0].Start_Bit); // Bit position of lowest bit (uint8_t)
					non_defines.AppendFormat("    {0},   /* Number of register writes */\n", setting.Registers.Count, setting.Registers.Count); // Number of registers needed (uint8_t)

					string addr_label = "";
					string mask_label = "";
					int comment_num = 0;
					foreach (var reginfo in setting.Registers) {
						// Addresses and masks print as at least two hex digits with a u suffix,
						// e.g. address 0x1A4 prints 0x1A4u and 0x7 prints 0x07u; entry i of each
						// list belongs to the same register.
						addr_label += string.Format("      0x{0:X2}u, /* Register {1} */{2}", reginfo.Addr, comment_num, Environment.NewLine);
						mask_label += string.Format("      0x{0:X2}u, /* Register {1} */{2}", reginfo.Mask, comment_num, Environment.NewLine);
						comment_num++;
					}

					non_defines.AppendLine("    {");
					non_defines.Append(addr_label);
					non_defines.AppendLine("    },");

					non_defines.AppendLine("    {");
					non_defines.Append(mask_label);
					non_defines.AppendLine("    },");
					non_defines.AppendLine("  },");
				}
			}
			var struct_content = non_defines.ToString();
			var str = GeneratedFileInfo.Timestamp();
			var tool_info = TDExperimental.Summary;
			// The customer CSV report is embedded in the header with commas replaced by spaces.
			var full_part_str = Regmap_Report(LineOutputFormat.CSV, opts.Part_ID, false, false);
			full_part_str = Regex.Replace(full_part_str, @",", " ", RegexOptions.Multiline);
			var full_regmap_contents = Resources.Customer_Regmap_C_Header_Template;
			// The settings-count macro gets total_num_real, which equals the number of emitted
			// macros.
			full_regmap_contents = full_regmap_contents.Replace("<*RegmapCCH_Num_Settings_Macro*>", total_num_real.ToString()).
																	Replace("<*RegmapCCH_End_Addr_Macro*>", string.Format("0x{0:X4}", End_Address)).
																	Replace("<*RegmapCCH_Max_CustName_Len_Macro*>", longest_cust_setting_name_len.ToString()).
																	Replace("<*RegmapCCH_Bus_Unit_Prefix*>", opts.C_Macro_Prefix).
																	Replace("<*RegmapCCH_Has_NVM_Type*>", has_NVM_type ? Gen_NVM_Type_C_Macros(opts.Part_ID) : "").
																	Replace("<*RegmapCCH_First_Macro*>", first_macro_name ?? "").
																	Replace("<*RegmapCCH_Identifier_Prefix*>", opts.C_Identifier_Prefix).
																	Replace("<*RegmapCCH_StructType_Identifier*>", tool_info).
																	Replace("<*RegmapCCH_Date*>", str).
																	Replace("<*RegmapCCH_Setting_Content*>", struct_content).
																	Replace("<*RegmapCCH_Defines*>", defines.ToString()).
																	Replace("<*RegmapCCH_Part_Description*>", opts.Part_Description).
																	Replace("<*RegmapCCH_Full_Part_Regmap*>", full_part_str);
			// Without NVM types, the template's leftover NVM line is removed together with the
			// whitespace around it.
			if (!has_NVM_type) {
				// remove extra line at indicated tag location
				full_regmap_contents = Regex.Replace(full_regmap_contents, @"\s+RegmapCCH_NVM_Type,\s+$", "", RegexOptions.Multiline);
			}
			// collapse runs of three newlines into one
			return full_regmap_contents.Replace(Environment.NewLine + Environment.NewLine + Environment.NewLine, Environment.NewLine);
		}

		/// <summary>
		/// Results in the customer C file.
		/// </summary>
		public virtual void Export_Customer_C_Code(CustomerCCodeOptions opts, string outfile) {
			var data = Export_Customer_C_Code(opts);

			File.WriteAllText(outfile, data);
		}

		/// <summary>
		/// Determines whether [include nvm type in reports] [the specified part_id].
		/// </summary>
		/// <param name="part_id">The part_id.</param>
		/// <returns>
		///   <c>true</c> if [include nvm type in reports] [the specified part_id]; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool Include_NVM_Type_In_Reports(PartID part_id) {
			return false;
		}

		/// <summary>
		/// Results in additional header columns for a DUT dump. None by default.
		/// </summary>
		/// <param name="format">The format of the dump.</param>
		/// <param name="eng_mode">Whether the dump is in engineering mode.</param>
		public virtual IEnumerable<string> DUT_Dump_Extra_Headers(LineOutputFormat format, bool eng_mode) {
			return Enumerable.Empty<string>();
		}

		/// <summary>
		/// Results in additional fields of a setting for a DUT dump. None by default.
		/// </summary>
		/// <param name="setting_info">The setting being dumped.</param>
		/// <param name="value">The value of the setting.</param>
		/// <param name="format">The format of the dump.</param>
		/// <param name="eng_mode">Whether the dump is in engineering mode.</param>
		public virtual IEnumerable<string> DUT_Dump_Extra_Fields(TRegmapSetting setting_info, ulong value, LineOutputFormat format, bool eng_mode) {
			return Enumerable.Empty<string>();
		}
		#endregion Things To Override For A Specific Regmap

		/// <summary>
		/// Results in the register report.
		/// </summary>
		/// <param name="format">The format of the report.</param>
		/// <param name="part_id"></param>
		public string Regmap_Report(LineOutputFormat format, PartID part_id, bool include_eng_setting_names, bool include_hidden_settings) {
			var output = new LineOutput(LineOutput.LineOutputType.GeneralReport, format);

			var header_row = new List<string>();
			header_row.AddRange(include_eng_setting_names ?
				new[] { Resources.ARE_RMAP_Setting_Name, Resources.ARE_RMAP_Customer_Name } :
				new[] { Resources.ARE_RMAP_Customer_Name });
			header_row.AddRange(new[] { Resources.Report_Col_Location, Resources.Report_Col_Address, Resources.Report_Col_Start_Bit, Resources.Report_Col_Num_Bits });
			if (Include_NVM_Type_In_Reports(part_id)) {
				header_row.Add(Resources.Report_Col_NVM_Type);
			}

			header_row.Add(Resources.ARE_RMAP_setting_type);
			output.Post_Headers(header_row);

			// sort all settings by address and starting bit. 
			foreach (var setting in Settings_By_Address()) {
				// Hidden settings appear only when include_hidden_settings is set, but report
				// exclusion still applies to them.
				if (Show_To_Customer(part_id, setting.Name) || include_hidden_settings) {
					if (!Include_Setting_In_Reports(part_id, setting.Name)) {
						continue; // report-only exclusion
					}

					var location_str = Location(setting.Name);
					var start_addr_str = Format_Address(setting.Start_Addr);

					var row = new List<string>();
					if (include_eng_setting_names) {
						row.Add(setting.Name);
					}
					// With engineering names shown, the customer column holds only a real customer
					// name and may be empty; otherwise it holds the display name.
					var custname = include_eng_setting_names ? Customer_Name_Real(part_id, setting.Name) : Customer_Display_Name(part_id, setting.Name);
					row.AddRange(new[] { custname, location_str, start_addr_str, setting.Registers[0].Start_Bit.ToString(), setting.Num_Bits.ToString() });

					if (Include_NVM_Type_In_Reports(part_id)) {
						row.Add(setting.NVM_Type_Label(part_id));
					}
					row.Add(setting.Type_Label(true /* customer is not usre programming */));

					output.Add_Line(row);
				}
			}
			output.Finish_Output_Construction();

			return output.String_Builder.ToString();
		}

		/// <summary>
		/// Results in the register report.
		/// </summary>
		/// <param name="format">The format of the report.</param>
		/// <param name="part_id"></param>
		public string Regmap_Report(LineOutputFormat format, PartID part_id, IEnumerable<TRegmapSetting> settings, bool include_eng_setting_names) {
			var output = new LineOutput(LineOutput.LineOutputType.GeneralReport, format);

			var header_row = new List<string>();
			header_row.AddRange(include_eng_setting_names ?
				new[] { Resources.ARE_RMAP_Setting_Name, Resources.ARE_RMAP_Customer_Name } :
				new[] { Resources.ARE_RMAP_Customer_Name });
			header_row.AddRange(new[] { Resources.Report_Col_Location, Resources.Report_Col_Address, Resources.Report_Col_Start_Bit, Resources.Report_Col_Num_Bits });
			if (Include_NVM_Type_In_Reports(part_id)) {
				header_row.Add(Resources.Report_Col_NVM_Type);
			}
			header_row.Add(Resources.ARE_RMAP_setting_type);
			output.Post_Headers(header_row);

			// sort all settings by address and starting bit. 
			foreach (var setting in Settings_By_Address(settings)) {
				string loc_str = Location(setting.Name);
				var start_addr_str = Format_Address(setting.Start_Addr);

				var row = new List<string>();
				if (include_eng_setting_names) {
					row.Add(setting.Name);
				}
				var custname = include_eng_setting_names ? Customer_Name_Real(part_id, setting.Name) : Customer_Display_Name(part_id, setting.Name);
				// First() throws on a setting with no registers, the same as Registers[0]
				// elsewhere.
				row.AddRange(new[] { custname, loc_str, start_addr_str, setting.Registers.First().Start_Bit.ToString(), setting.Num_Bits.ToString() });

				if (Include_NVM_Type_In_Reports(part_id)) {
					row.Add(setting.NVM_Type_Label(part_id));
				}
				row.Add(setting.Type_Label(true /* customer is not usre programming */));

				output.Add_Line(row);
			}
			output.Finish_Output_Construction();

			return output.String_Builder.ToString();
		}

		/// <summary>
		/// Results in the formatted address based on the part family.
		/// </summary>
		/// <param name="addr">Address to format.</param>
		public virtual string Format_Address(uint addr) {
			return TimingUtils.Format_Address(Part_Family, addr);
		}

		/// <summary>
		/// Results in an Engineering Regmap report in the specified format
		/// NOTE: uses DUT-independent data from register map
		/// </summary>
		/// <param name="part_id">The part_id</param>
		/// <param name="format">The format of the report.</param>
		/// <param name="include_callback">an optional report inclusion callback, called once for each regmap setting</param>
		public virtual string Eng_Regmap_Report(PartID part_id, LineOutputFormat format, Func<IRegmapSetting, bool> include_callback = null) {
			bool has_nvm_type = Include_NVM_Type_In_Reports(part_id);

			var output = new LineOutput(LineOutput.LineOutputType.GeneralReport, format);

			var headers = new[] { Resources.Report_Col_Setting_Name, Resources.Report_Col_Location, Resources.Report_Col_Address, Resources.Report_Col_Start_Bit, Resources.Report_Col_Num_Bits };
			var header_list = new List<string>(headers);
			if (has_nvm_type) {
				header_list.Add(Resources.Report_Col_NVM_Type);
			}
			header_list.Add(Resources.ARE_RMAP_setting_type);
			output.Post_Headers(header_list);

			// sort all settings by address and starting bit. 
			foreach (var setting in Settings_By_Address()) {
				// A null callback includes every setting.
				if (include_callback == null || include_callback(setting)) {

					var row = new List<string>();
					string loc_str = Location(setting.Name);
					var addr_str = Format_Address(setting.Start_Addr);
					row.AddRange(new List<string>(new[] { setting.Name, loc_str, addr_str,
														setting.Registers[0].Start_Bit.ToString(),
														setting.Num_Bits.ToString()}));
					if (has_nvm_type) {
						row.Add(setting.NVM_Type_Label(part_id));
					}
					row.Add(setting.Type_Label(true /* customer is not usre programming */));

					output.Add_Line(row);
				}
			}
			output.Finish_Output_Construction();

			return output.String_Builder.ToString();
		}

		/// <summary>
		/// Saves the engineering regmap report to the specified outfile
		/// </summary>
		/// <param name="format">The format of the report.</param>
		/// <param name="part_id"></param>
		/// <param name="outfile">path including file name to save the report to</param>
		/// <param name="include_callback">an optional inclusion callback, since different reports
		/// may want only a subset of settings to be included</param>
		public virtual void Save_Eng_Regmap_Report(PartID part_id, LineOutputFormat format, string outfile, Func<IRegmapSetting, bool> include_callback = null)
		{
			var contents = Eng_Regmap_Report(part_id, format, include_callback);

			File.WriteAllText(outfile, contents);
		}

		/// <summary>
		/// Saves the customer name report to the specified outfiles
		/// </summary>
		/// <param name="output_folder">folder to which to save report files</param>
		public void Save_Customer_Name_Report(
			LineOutputFormat format,
			string output_folder
		)
		{
			string filename;

			filename = Path.Combine(output_folder, "CustomerNameReport." + LineOutput.File_Extension(format));
			TimingLogger.OnMiscMessage((USBXpressDevice)null, "Saving report: {0}", new object[] { filename });
			File.WriteAllText(filename, Customer_Name_Report_For_All_Parts(format, false));

			filename = Path.Combine(output_folder, "CustomerNameReport_OnlyWithCustomerNames." + LineOutput.File_Extension(format));
			TimingLogger.OnMiscMessage((USBXpressDevice)null, "Saving report: {0}", new object[] { filename });
			File.WriteAllText(filename, Customer_Name_Report_For_All_Parts(format, true));
		}

		public void Save_Customer_Name_Reports(
			string output_folder
		)
		{
			foreach (var format in Report_Formats)
				Save_Customer_Name_Report(format, output_folder);
		}

		/// <summary>
		/// Constructs a very lengthy report showing all customer name transforms for all parts.
		/// Assumes that setting names are sufficiently unique that knowing where they are is unimportant
		/// </summary>
		/// <param name="format">report format</param>
		/// <param name="only_with_cust_name">if true, only include setting names with a name that is different from the engineering name</param>
		/// <returns></returns>
		public string Customer_Name_Report_For_All_Parts(LineOutputFormat format, bool only_with_cust_name) {
			// include every part for which we have an actual name map
			var parts = TimingDeviceGlobals.Families[Part_Family_ID].Parts.Where(ppp => Has_Customer_Name_Map(ppp.ID)).Select(ppp => ppp.ID);

			var ret = new LineOutput(LineOutput.LineOutputType.GeneralReport, format);

			var header = new List<string>{Resources.Report_Col_Location, Resources.Report_Col_Setting_Name, Resources.Report_Col_NVM_Type, "Flags", "Differs"};
			header.AddRange(parts.Select(p => p.ToString()));

			ret.Post_Headers(header);

			foreach (var setting in Settings_By_Address())
			{
				// A setting is skipped only if every part excludes it from reports; with no parts,
				// All is true and every setting is skipped.
				if (parts.All(p => !Include_Setting_In_Reports(p, setting.Name)))
					continue;

				var row_summary = "";

				var row = new List<string>();
				bool differs = false;
				var location_str = Location(setting.Name);
				var flags = new List<string>();
				if (setting.Is_Locked)
					flags.Add("L");
				if (setting.Is_Read_Only)
					flags.Add("RO");
				if (setting.Is_Self_Clearing)
					flags.Add("SC");
				var nvm_type = setting.NVM_Type_Label();
				row.AddRange(new List<string>{location_str, setting.Name, nvm_type, string.Join("/", flags), ""});
				bool found = false;
				foreach (var part in parts)
				{
					// Hidden settings get an empty cell for that part.
					var cust_name = Show_To_Customer(part, setting.Name) ? Customer_Name(part, setting.Name) : "";
					found |= !string.IsNullOrEmpty(cust_name);
					// Only adjacent non-empty names are compared, and row_summary is overwritten
					// even with an empty name, so names separated by a hidden part are not
					// compared.
					if (cust_name != "")
					{
						if (row_summary != "")
						{
							if (cust_name != row_summary)
								differs = true;
						}
					}
					row_summary = cust_name;

					row.Add(cust_name);
				}
				if (found || !only_with_cust_name)
				{
					// Column 4 is the empty "Differs" placeholder set up in the first row entries.
					if (differs)
						row[4] = "DIFFER";
					if (differs)
						ret.Add_Line(Color.Black, Color.Yellow, row);
					else
						ret.Add_Line(row);
				}
			}
			ret.Finish_Output_Construction();

			return ret.String_Builder.ToString();
		}

		protected class NVMCategoryInfo {
			public string Variable;
			public string Descr;
		}

		/// <summary>
		/// Virtual function that triggers when an XML file is loaded into the regmap.
		/// </summary>
		/// <typeparam name="TRegmapData">The type of the regmap data to parse the XML file as.</typeparam>
		/// <param name="file">The XML file path.</param>
		protected virtual void Load_From_XML_File<TRegmapData>(string file) where TRegmapData : IRegmapData {
			UXmlSerializer<TRegmapData> xml = new UXmlSerializer<TRegmapData>(false);
			// Only the Settings of the deserialized data are used.
			this.Construct(xml.Deserialize(file).Settings);
		}

		/// <summary>
		/// Virtual function that triggers when an XML file is loaded into the regmap.
		/// </summary>
		/// <typeparam name="TRegmapData">The type of the regmap data to parse the XML file as.</typeparam>
		/// <param name="regmap_xml_stream">Regmap XML stream</param>
		public virtual void Load_From_XML_Stream<TRegmapData>(Stream regmap_xml_stream) where TRegmapData : IRegmapData
		{
			UXmlSerializer<TRegmapData> xml = new UXmlSerializer<TRegmapData>(false);
			this.Construct(xml.Deserialize(regmap_xml_stream).Settings);
		}

		/// <summary>
		/// Constructs this register map based on the settings passed to it.
		/// </summary>
		/// <param name="settings">The settings.</param>
		protected virtual void Construct(IEnumerable<IRegmapSetting> settings) {
			// The cast throws InvalidCastException if any deserialized setting is not a
			// TRegmapSetting, and it happens before any state is touched except Settings itself.
			this.Settings = settings.Cast<TRegmapSetting>().ToList();
			// Start and end begin at the opposite extremes so the first setting always replaces
			// both; with no settings they stay at uint.MaxValue and 0.
			Start_Address = uint.MaxValue;
			End_Address = uint.MinValue;

			var output = new List<string>();
			// Settings are grouped by exact name, but the lookup map keys on the upper-cased name,
			// so two settings differing only in case pass this check and the later one silently
			// replaces the earlier in Setting_Name_To_Info.
			foreach (var dupe in Settings.GroupBy(s => s.Name).Where(g => g.Count() > 1)) {
				var count = Settings.Count(s => s.Name == dupe.First().Name);
				if (count > 1) {
					output.Add(string.Format(Resources.ARE_RMAP_Find_Duplicates_Msg, dupe.First().Name, count));
				}
			}
			if (output.Count > 0) {
				// All duplicate names are reported in one exception, one per line with the
				// resource prefix, and no name or address map is filled in that case.
				throw new Exception(Resources.ARE_RMAP_Find_Duplicates_Title + Environment.NewLine + 
					Resources.ARE_RMAP_Find_Duplicates_Prefix + string.Join(Environment.NewLine + Resources.ARE_RMAP_Find_Duplicates_Prefix, output));
			}

			// Construct adds to the existing dictionaries without clearing them, so loading a
			// second XML into the same object keeps registers and name entries from the first
			// load.
			foreach (var setting in Settings) {
				// Keys are stored upper-cased; every name lookup in this class upper-cases its
				// input first to match.
				Setting_Name_To_Info[setting.Name.ToUpper()] = setting;

				if (setting.Start_Addr < Start_Address) {
					Start_Address = setting.Start_Addr;
				}
				if (setting.End_Addr > End_Address) {
					End_Address = setting.End_Addr;
				}
				foreach (var register in setting.Registers) {
					// Each register is stamped with its owning setting name and this regmap so it
					// can be traced back from an address lookup.
					register.Setting_Name = setting.Name;
					register.Regmap = this;

					if (!addresses_to_registers.ContainsKey(register.Addr)) {
						addresses_to_registers[register.Addr] = new List<TRegmapRegister>();
					}
					addresses_to_registers[register.Addr].Add(register);

					if (!addresses_to_settings.ContainsKey(register.Addr)) {
						addresses_to_settings[register.Addr] = new List<TRegmapSetting>();
					}
					// A setting spanning several registers at the same address is added once per
					// register, so this list can hold the same setting more than once.
					addresses_to_settings[register.Addr].Add(setting);
				}
			}
		}
		
		/// <summary>
		/// Validates that <paramref name="setting_name" /> is a valid setting name.
		/// </summary>
		/// <param name="setting_name">Name of the setting.</param>
		/// <exception cref="System.ArgumentException">Thrown if <paramref name="setting_name"/> is not a valid setting name.</exception>
		protected void Validate_Setting_Name(string setting_name) {
			if (!Setting_Name_To_Info.ContainsKey(setting_name)) {
				throw new ArgumentException(Resources.ARE_RMAP_Bad_Setting_Eng_Name + setting_name + ".");
			}
		}

		/// <summary>
		/// Determines whether the specified setting name should be included in the Customer's C-file.
		/// This defaults to using the Include_Setting_In_Reports() method results, but can be individually
		/// overridden by regmaps to exclude additional settings beyond what is excluded in the reports
		/// </summary>
		/// <param name="part_id">The part_id</param>
		/// <param name="setting_name">Name of the setting</param>
		/// <returns></returns>
		protected virtual bool Include_Setting_In_PTE_C_File_Creation(PartID part_id, string setting_name) {
			return Include_Setting_In_Reports(part_id, setting_name);
		}

		/// <summary>
		/// Returns the NVM_Category_Info for the provided part and nvm type
		/// </summary>
		/// <param name="part_id">The part_id</param>
		/// <param name="nvm_type">The nvm_type</param>
		/// <returns></returns>
		protected virtual NVMCategoryInfo NVM_Category_Info(PartID part_id, NVMType nvm_type) {
			// Any NVM type other than the two listed throws, which stops the whole C export when
			// NVM types are included.
			switch (nvm_type) {
				case NVMType.CustomerReadOnly: return new NVMCategoryInfo {Variable = "CustomerReadOnly", Descr = "not user programmable" };
				case NVMType.User: return new NVMCategoryInfo { Variable = "User", Descr = "user programmable" };
				default:
					throw new ArgumentException(string.Format("Wrong nvm_type specified: {0}", nvm_type));
			}
		}

		/// <summary>
		/// Generates the DUT-specific C-macro for each type of the nvm type
		/// </summary>
		/// <param name="part_id">The part_id</param>
		/// <returns></returns>
		protected virtual string Gen_NVM_Type_C_Macros(PartID part_id) {
			// These values must match what the template and the NVM_ tokens in struct entries
			// expect.
			return "#define NVMType_CustomerReadOnly 0" + Environment.NewLine + "#define NVMType_User 1";
		}

		#region Interface Implementation
		IEnumerable<string> IDUTRegisterMap.DUT_Dump_Extra_Fields(IRegmapSetting setting_info, ulong value, LineOutputFormat format, bool eng_mode) {
			// The cast throws InvalidCastException if the setting comes from another regmap type.
			return DUT_Dump_Extra_Fields((TRegmapSetting)setting_info, value, format, eng_mode);
		}

		IRegmapSetting IDUTRegisterMap.Find_By_Engineering_Name(string eng_name) {
			return Find_By_Engineering_Name(eng_name);
		}

		IEnumerable<IRegmapRegister> IDUTRegisterMap.Registers_For_Address(uint address) {
			return this.Registers_For_Address(address);
		}

		IEnumerable<IRegmapSetting> IDUTRegisterMap.Settings {
			get { return this.Settings; }
		}

		IEnumerable<IRegmapSetting> IDUTRegisterMap.Settings_By_Address() {
			return this.Settings_By_Address();
		}

		IEnumerable<IRegmapSetting> IDUTRegisterMap.Settings_By_Address(IEnumerable<IRegmapSetting> settings) {
			// Throws on enumeration if any element is not a TRegmapSetting.
			return this.Settings_By_Address(settings.Cast<TRegmapSetting>());
		}

		IEnumerable<IRegmapSetting> IDUTRegisterMap.Settings_By_Name() {
			return Settings_By_Name();
		}

		IEnumerable<IRegmapSetting> IDUTRegisterMap.Settings_For_Address(uint address) {
			return Settings_For_Address(address);
		}

		IRegmapSetting IDUTRegisterMap.this[int setting_index] {
			get {
				return this[setting_index];
			}
		}

		IRegmapSetting IDUTRegisterMap.this[string setting_name] {
			get {
				return this[setting_name];
			}
		}

		IRegmapSetting IDUTRegisterMap.Find_By_Customer_Name(PartID part_id, string cust_name) {
			return Find_By_Customer_Name(part_id, cust_name);
		}

		string IDUTRegisterMap.Regmap_Report(LineOutputFormat format, PartID part_id, IEnumerable<IRegmapSetting> settings, bool include_eng_setting_names) {
			return this.Regmap_Report(format, part_id, settings.Cast<TRegmapSetting>(), include_eng_setting_names);
		}
		#endregion Interface Implementation
	}
}
