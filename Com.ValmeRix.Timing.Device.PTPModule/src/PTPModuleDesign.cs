/*
 * Describes a PTP module design: it supplies the part, the default revision, per-part document
 * links, reports and a description drawn from the config's clock profile. Construction builds a
 * meta object and then a PTPModuleConfig bound to this design. After XML loading, the config's
 * design reference is restored, meta is rebuilt and the config's own post-load setup runs. Text
 * reports come from the config's Design_Report and leave out the frequency plan.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.LimitedDesign;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

#pragma warning disable CS1591 //xml header

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable, A.VM]
    public class PTPModuleDesign : LimitedSingleDeviceDesign<PTPModulePartFamilyService, 
        PTPModuleDesign, PTPModuleConfig, PTPModuleDesignMeta, 
        PTPModuleDeviceRevision, PTPModulePart>, ICloneable
    {
        public PTPModuleDesign() : base() { }

        /// <summary>
        /// Recreate_Plan_Summary runs only after the base constructor has finished with this part
        /// ID.
        /// </summary>
        public PTPModuleDesign(PartID part_id) : base(part_id)
        {
            this.Recreate_Plan_Summary();
        }

        public override Boolean Has_No_Freq_Plan_Inputs_And_Outputs => true;

        public override PTPModulePart Part => PTPModuleGlobals.Parts[Part_ID];
        public override PTPModuleDeviceRevision Default_Device_Revision => PTPModuleDeviceRevision.A;

        [XmlIgnore]
        public override InternetDocumentList Documents
        {
            get
            {
                var lis = new InternetDocumentList();

                // Three part IDs get a hand-built list; two share the same two entries and the
                // third adds a datasheet in front. Any other part returns the base list, and lis
                // is discarded.
                switch (Part_ID)
                {
                    case PartID.M88LP:
                    case PartID.M88KV:
                        lis.Add(InternetDocumentType.Other, "Disclaimer, for LP and KV, we are accessing the M88 documents", "Disclaimer", InternetDocumentAccess.Public);
                        lis.Add(InternetDocumentType.Schematic, "KV EVB Rev 0.2 S+PCB Fab+GND Shorted Jumper.PDF", "KV EVB Rev 0.2 S+PCB Fab+GND Shorted Jumper", InternetDocumentAccess.Public);
                        break;
                    case PartID.M88YJ:
                        lis.Add(InternetDocumentType.Datasheet, "M88YJ0xxxx_Rev 0.1_Internal.pdf", "M88YJ0xxxx Rev 0.1 (Internal)", InternetDocumentAccess.Public);
                        lis.Add(InternetDocumentType.Other, "Disclaimer, for LP and KV, we are accessing the M88 documents", "Disclaimer", InternetDocumentAccess.Public);
                        lis.Add(InternetDocumentType.Schematic, "KV EVB Rev 0.2 S+PCB Fab+GND Shorted Jumper.PDF", "KV EVB Rev 0.2 S+PCB Fab+GND Shorted Jumper", InternetDocumentAccess.Public);
                        break;
                        default:
                        return base.Documents;
                        }

            return lis;
            }
        }

        public override string ToString() => Config.Design_Report();

        public override string Description(DescriptionMode mode)
        {
            // A null Config gives null, which fails the pattern and falls through to the base
            // description.
            if (Config?.Role_Config.Clock_Profile is PTPClockProfile profile)
            {
                // Reflection finds the enum member named by the profile value and reads its
                // Display attribute, so a member whose Display Name is X yields "<part name> (X)".
                DisplayAttribute display = profile.GetType().GetMember(profile.ToString()).FirstOrDefault(e => e.DeclaringType == typeof(PTPClockProfile))
                           .GetCustomAttribute<DisplayAttribute>();

                return $"{Part.Name} ({display.Name})";
            }
            else
            {
                return base.Description(mode);
            }
        }

        /// <summary>
        /// True when PTPModuleUtils.Check, started at root with its flag false, reports no error.
        /// </summary>
        public Boolean Is_Valid_At_Or_Below(Object root) => !PTPModuleUtils.Check(root, false).Has_Error;

        protected override void Construct_New_Design()
        {
            // Meta first, then a fresh config bound to this design; the meta helper is reused
            // after deserialization.
            Construct_New_Meta();
            Config = new PTPModuleConfig(this);
        }

        void Construct_New_Meta()
        {
            Meta = new PTPModuleDesignMeta(this);
        }

        protected override void Add_Before_Design_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
        {
            // Banner and the config's design report go ahead of the base detailed text.
            sb.AppendLine("******************");
            sb.AppendLine("*** CONFIG SUMMARY ***");

            sb.AppendLine(this.ToString());
        }

        public override string ToDetailedString(DesignTextReportOpts opts)
        {
            // Forced off on every call, whatever the caller set, matching
            // Has_No_Freq_Plan_Inputs_And_Outputs being true.
            opts.Include_Frequency_Plan = false;
            return base.ToDetailedString(opts);
        }

        // Let's not redundantly include two design reports.
        protected override Boolean Add_Design_Header => false;

        /// <summary>
        /// A deserialized config does not carry its design back-reference, so it is set here before
        /// meta is rebuilt and the config's Post_XML_Setup runs.
        /// </summary>
        protected override void Perform_Post_Deserialize_Tasks()
        {
            ((DesignNotifyPropertyChanged<PTPModuleDesign>)Config).Design = this;
            Construct_New_Meta();
            Config.Post_XML_Setup();
        }
    }
}
