/*
 * Describes a timing part: its identity, family, PLL, input and output counts, frequency ranges,
 * jitter figures, field programmer socket and wizard settings, plus small helpers that read these.
 * Family and Num_Address_Bytes look up TimingDeviceGlobals.Families by Family_ID, FP_Socket
 * searches FieldProgrammer.Sockets by FP_Socket_ID, and Service asks API.PartFamilyServices by ID,
 * so none of these keep their own copy. Base_Clone lets subclasses copy the shared fields into a
 * new instance of their own runtime type. ToHtmlTable renders a short summary as an HTML fragment.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using Newtonsoft.Json;
namespace Com.ValmeRix.Timing.Device.Misc
{
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.Device.IO;
    using PelsaRel = A.MultiLineText;
    using System;

    //----------------------------------------------------------------------
    public class Part
    //----------------------------------------------------------------------
    {
        //---------------------------------------------------------
        #region Basic Part Info

        public Part()
        {
            // Shared_Outputs, Corners and Documents start as empty collections, while Inputs,
            // Outputs, Applications and the ID lists stay null until set; Num_Inputs, Num_Outputs
            // and ToString read Inputs and Outputs, so those must be assigned first.
            Shared_Outputs = new SharedOutputList();
            Corners = new PelsaRel();
            Documents = new InternetDocumentList();
            // New parts default to Public, which Show_In_Wizard_To_Current_User tests against the
            // Valmerix flag.
            Restrict = UserAccounts.UserGroupFlags.Public;
            FP_Socket_ID = FieldProgrammer.SocketID.None;
        }

        public PartID ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Starts true for every new part, and Base_Clone does not copy it, so a clone is true
        /// whatever the source held.
        /// </summary>
        public bool Supports_Setting_Overrides { get; set; } = true;

        public string Name_For_Sort
        {
            get
            {
                // The greedy \d+ takes every digit that follows the prefix, and only that digit
                // count goes into the key.
                var m = Regex.Match(this.Name, @"^Si55(\d+)");  // Handle 5xxx families differently.
                if (m.Success)
                {
                    // With five digits after the prefix the key is "05 " plus the name, so
                    // matching names sort first by digit count and then by name, and the "99 "
                    // fallback puts every other name after them.
                    return m.Result("$1").Length.ToString("00") + " " + Name;
                }
                return "99" + " " + Name;
            }
        }
        public virtual string Name_Friendly => Name;

        public PartFamilyID Family_ID { get; set; }
        public PartFamily Family => TimingDeviceGlobals.Families[Family_ID];

        public string Short_Description { get; set; }

        public int Num_PLLs { get; set; }
        public int Num_User_PLLs { get; set; }
        /// <summary>
        /// Entries flagged Exclude_From_Count are skipped, so this can be less than Inputs.Count;
        /// Num_Outputs counts the same way. Being virtual, a subclass can count differently.
        /// </summary>
        public virtual int Num_Inputs => Inputs.Count(i => !i.Exclude_From_Count);
        public virtual int Num_Outputs => Outputs.Count(o => !o.Exclude_From_Count);

        public TimingApplicationIDList Application_Ids { get; set; }
        public TimingFunctionIDList Function_Ids { get; set; }

        public bool Has_Shared_Output_Drivers { get; set; }

        public A.FrequencyRangeList Freq_In_Ranges { get; set; }
        public A.FrequencyRangeList Freq_Out_Ranges { get; set; }

        public double RMS_Integer_Phase_Jitter { get; set; }
        public double RMS_Fractional_Phase_Jitter { get; set; }

        public HertzRangeDouble PLL_Bandwidth_Range { get; set; }


        public virtual ClockInputList Inputs
        {
            get;
            set;
        }

        public ClockOutputList Outputs
        {
            get;
            set;
        }

        public PelsaRel Corners
        {
            get;
            set;
        }

        public SharedOutputList Shared_Outputs
        {
            get;
            set;
        }

        //---------------------------------------------------------
        // FieldProgrammer Socket Configuration
        //
        public string Package_Label
        {
            get;
            set;
        }

        public FieldProgrammerDeviceFamilyID FP_Family_ID;
        public bool Is_Firmware_Based;

        public FieldProgrammer.SocketID FP_Socket_ID
        {
            get;
            set;
        }

        /// <summary>
        /// Searched on every read; yields the default value when no socket in
        /// FieldProgrammer.Sockets carries FP_Socket_ID.
        /// </summary>
        public FieldProgrammer.SocketInfo FP_Socket => FieldProgrammer.Sockets.FirstOrDefault(s => s.ID == this.FP_Socket_ID);


        //---------------------------------------------------------
        // Wizard Configuration
        //
        public PelsaRel Applications { get; set; }
        public InternetDocumentList Documents { get; set; }

        public bool Supported_By_Wizard { get; set; }

        // The part will not show in the Wizard unless this flag is set to true.
        public bool Show_In_Wizard { get; set; }

        // Whether the base part be created with all bandwidths rather than one bandwidth for each variant.
        public bool Create_Base_Part { get; set; }

        public bool Show_In_Wizard_To_Current_User
        {
            get
            {
                // A part hidden from the wizard stays hidden whatever Restrict holds. Restrict
                // equal to NONE shows it to everyone, and any other value, the Public default
                // included, is decided by Restrict.Contains on the flag in the last line.
                if (!this.Show_In_Wizard)
                {
                    return false;
                }
                if (this.Restrict == UserAccounts.UserGroupFlags.NONE)
                {
                    return true;
                }
                return this.Restrict.Contains(UserAccounts.UserGroupFlags.Valmerix);
            }
        }

        public UserAccounts.UserGroupFlags Restrict { get; set; }

        public string Applications_As_Text_Bullets
        {
            get
            {
                return Applications_Formatted($"{((char)0x2022)} ");
            }
        }

        //---------------------------------------------------------
        // Input selection
        //
        public bool Has_Input_Select_Pins { get; set; }

        public bool Automatic_Input_Switching { get; set; }

        #region For creating ClockBuilder Files

        /// <summary>
        /// Delegates to the family entry found through Family_ID, so that family must be registered
        /// in TimingDeviceGlobals.Families.
        /// </summary>
        public virtual int Num_Address_Bytes { get { return Family.Num_Address_Bytes; } }

        #endregion

        //---------------------------------------------------------
        // Information about Grading Scheme
        //
        public DeviceGradeScheme Grading_Scheme { get; set; }

        public SupportsOPN Supports_OPN { get; set; }

        public bool Supports_In_System_Programming { get; set; }
        public bool Supports_Phase_Noise_Measurement_Service { get; set; }

        #region Design creation services

        public API.PartFamilyService Service => API.PartFamilyServices.Service(ID);

        /// <summary>
        /// Get-only virtual auto-properties, so the base class reports false and null.
        /// Import_Source_Long falls back to Import_Source, so a subclass that overrides only
        /// Import_Source changes both.
        /// </summary>
        public virtual bool Supports_Design_Import { get; }

        public virtual string Import_Source { get; }

        public virtual string Import_Source_Long => Import_Source;

        #endregion

        public string Applications_Formatted(string prefix_before_each_app)
        {
            // Null and empty lists both give an empty string rather than a lone prefix.
            if (this.Applications == null || this.Applications.Count == 0)
            {
                return "";
            }
            // The prefix is written once in front and again after each newline in the separator
            // handed to ToXstrings. With prefix "- " and applications A and B the result is "- A",
            // a newline, then "- B".
            return prefix_before_each_app + this.Applications.ToXstrings(Environment.NewLine + prefix_before_each_app);
        }

        /// <summary>
        /// If output is part of a SharedOutput group, return the first output of that group.
        /// Otherwise, return the output unchanged.
        /// </summary>
        public string Primary_Output(string output)
        {
            // Find gives null when the output is in no shared group. Shared_Outputs must be
            // non-null here; the constructor provides it unless it is later set to null.
            var so = Shared_Outputs.Find(output);
            if (so == null)
            {
                return output;
            }
            return so.Edited_Master_Name;
        }

        protected Part Base_Clone()
        {
            // CreateInstance needs a public parameterless constructor on the runtime type. Running
            // it gives the clone fresh Shared_Outputs, Corners and Documents and the Public
            // default for Restrict before the copies below.
            var p = (Part)Activator.CreateInstance(this.GetType());
            // Values are assigned directly, so any that are reference types are shared with the
            // source rather than copied. Documents, Shared_Outputs, Supports_Setting_Overrides and
            // FP_Family_ID are not copied and keep what the constructor and initializers give.
            p.ID = this.ID;
            p.Name = this.Name;
            p.Short_Description = this.Short_Description;
            p.Family_ID = this.Family_ID;
            p.Grading_Scheme = this.Grading_Scheme;
            p.Num_PLLs = this.Num_PLLs;
            p.Num_User_PLLs = this.Num_User_PLLs;
            p.Package_Label = this.Package_Label;
            p.Freq_In_Ranges = this.Freq_In_Ranges;
            p.Freq_Out_Ranges = this.Freq_Out_Ranges;
            p.PLL_Bandwidth_Range = this.PLL_Bandwidth_Range;
            p.RMS_Integer_Phase_Jitter = this.RMS_Integer_Phase_Jitter;
            p.RMS_Fractional_Phase_Jitter = this.RMS_Fractional_Phase_Jitter;
            p.Automatic_Input_Switching = this.Automatic_Input_Switching;
            p.Show_In_Wizard = this.Show_In_Wizard;
            p.Supported_By_Wizard = this.Supported_By_Wizard;
            p.Has_Shared_Output_Drivers = this.Has_Shared_Output_Drivers;
            p.Has_Input_Select_Pins = this.Has_Input_Select_Pins;
            p.Create_Base_Part = this.Create_Base_Part;
            p.Supports_OPN = this.Supports_OPN;
            p.Supports_In_System_Programming = this.Supports_In_System_Programming;
            p.Supports_Phase_Noise_Measurement_Service = this.Supports_Phase_Noise_Measurement_Service;
            p.Is_Firmware_Based = Is_Firmware_Based;
            p.FP_Socket_ID = this.FP_Socket_ID;
            p.Restrict = this.Restrict;

            // Each collection is copied only when the source has one; otherwise the clone keeps
            // what its constructor set, which for Corners is a new empty collection. Inputs and
            // Outputs use CloneDepth.Minimal; the ID lists and Corners use CloneDepth.Shallow.
            if (this.Outputs != null)
            {
                p.Outputs = (ClockOutputList)this.Outputs.Clone(CloneDepth.Minimal);
            }

            if (this.Inputs != null)
            {
                p.Inputs = (ClockInputList)this.Inputs.Clone(CloneDepth.Minimal);
            }

            if (this.Applications != null)
            {
                p.Applications = this.Applications.Clone();
            }

            if (this.Application_Ids != null)
            {
                p.Application_Ids = (TimingApplicationIDList)this.Application_Ids.Clone(CloneDepth.Shallow);
            }

            if (this.Function_Ids != null)
            {
                p.Function_Ids = (TimingFunctionIDList)this.Function_Ids.Clone(CloneDepth.Shallow);
            }
            if (this.Corners != null)
            {
                p.Corners = (PelsaRel)this.Corners.Clone(CloneDepth.Shallow);
            }

            return p;
        }

        public override string ToString()
        {
            return string.Format("ID={0},Num_Inputs={1},Num_Outputs={2},Num_PLLs={3}", this.ID, Num_Inputs, Num_Outputs, this.Num_PLLs);
        }

        #endregion

        #region HTML Reporting

        //-------------------------------------------------------------
        public string ToHtmlTable(bool include_stylesheet)
        //-------------------------------------------------------------
        {
            var sb = new StringBuilder();

            // With include_stylesheet the style block comes first, so the fragment carries its own
            // font rule.
            if (include_stylesheet)
            {
                sb.Append(Html_Table_Stylesheet());
            }

            var sbr = "<br/>";

            sb.AppendLine(@"
<div style='padding-left  : 3em;
            padding-right : 3em;
            padding-top   : 2em;
            border : 1px solid #AAA'>
");
            // Each label line is followed by a br tag, and the range lists are written through
            // their ToString.
            sb.AppendFormat("<h3>{0}</h3>", this.ID);
            sb.Append(sbr);
            sb.AppendFormat("<b>Number of PLL's:</b> {0}", this.Num_PLLs);
            sb.Append(sbr);
            sb.AppendFormat("<b>Number of Outputs:</b> {0}", this.Num_Outputs);
            sb.Append(sbr);
            sb.AppendFormat("<b>Input Frequency Ranges:</b> {0}", this.Freq_In_Ranges);
            sb.Append(sbr);
            sb.AppendFormat("<b>Output Frequency Ranges:</b> {0}", this.Freq_Out_Ranges);
            sb.Append(sbr);
            sb.AppendLine("<b>Typical Applications:</b>");
            sb.AppendLine("<ul>");
            // A null Applications leaves an empty list element, and items are written with no line
            // break between them.
            if (this.Applications != null)
            {
                foreach (string a in this.Applications)
                {
                    sb.AppendFormat("  <li>{0}</li>", a);
                }
            }
            sb.AppendLine("</ul>");
            sb.Append(sbr);
            sb.AppendFormat("<b>Package:</b> {0}", this.Package_Label);
            sb.Append("</div>");
            return sb.ToString();
        }

        public string Html_Table_Stylesheet( string font_name = "Sans-Serif", string font_size  = "medium") 
        {
            // With the defaults the body rule reads font-family Sans-Serif and font-size medium.
            return @"
<style type='text/css'>
  body { font-family: " + font_name + @"; font-size: " + font_size + @"; }
</style>
";
        }

        #endregion
    }
}
