/*
 * Describes one Si538x-family part: its identifiers, evaluation-board and bootloader settings,
 * grades, firmware releases and the die variants it does or does not support, plus derived
 * capability flags. The die variant arrays hold only IDs. The *_Info properties resolve those IDs
 * against the global revision tables. Supported_Device_Revisions follows the chain from variant to
 * die revision to device revision for this part's ID. Several flags are fixed switch tables over
 * the part ID or architecture ID. Clone_Part fills the object returned by Base_Clone with this
 * part's fields, copying the variant arrays and the grade list but sharing the byte and firmware
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xPart : Part
    {

        public Si538xPart()
        {
            Family_ID = PartFamilyID.Si538x_4x;
            FP_Family_ID = FieldProgrammerDeviceFamilyID.Si538xStandard;
            // The variant ID lists start empty, so the lookups and Clone_Part have arrays to work
            // on until a definition assigns them.
            Supported_Die_Variants = new Si538xDieVariant[] { };
            Unsupported_Die_Variants = new Si538xDieVariant[] { };
        }

        public Si538xGenerationID Gen_ID;
        public Si538xArchID Arch_ID;
        public Si538xVariantID Variant_ID;
        public byte EVB_DUT_I2C_Address;
        public FieldProgrammerCommMode EVB_DUT_Comms_Mode;        
        public ushort Send_To_Bootloader_Reg_Addr;
        public byte[] Send_To_Bootloader_Sequence;
        public bool Supports_Bootloader_ID_Scan;
        public byte[] Bootloader_ID_Sequence;
        public Si538xDeviceGradeInfoList Grades = new Si538xDeviceGradeInfoList();
        public ProcessorID Processor;                
        public bool Is_Mixed_PLL_Arch_Part;        
        public Si538xFirmwareRelease[] Firmware_Releases;
        public bool Exclude_From_DUT_Lookup;
        public bool Supports_R_Equals_1;
        public bool Is_New_Wireless;

        /// <summary>
        /// Returns true only when both hold: the part's own flag is set, and the link is Direct or
        /// REG_SPI. A part with the flag set still returns false over any other comm mode.
        /// </summary>
        public bool Does_Supports_Bootloader_ID_Scan(FieldProgrammerCommMode comms_mode)
        {
            return (comms_mode == FieldProgrammerCommMode.Direct || comms_mode == FieldProgrammerCommMode.REG_SPI) && Supports_Bootloader_ID_Scan;
        }

        public string Name_Base
        {
            get
            {
                // Strips a trailing "AA" or "AZ" from Name, so "Si5380AA" gives "Si5380". A name
                // ending in a single "A", such as "Si5383A", is left unchanged.
                return Regex.Replace(Name, @"A[ZA]$", "");
            }
        }

        public string Firmware_Setting_Prefix
        {
            get
            {
                // Only the Si5380 and Si5381 IDs, with or without the extra A, have a prefix.
                // Every other part returns null, and Is_Firmware_Setting treats that as having no
                // firmware settings.
                switch (ID)
                {

                    case PartID.Si5380A:
                    case PartID.Si5380AA:
                        return "Firmware.Si5380.";

                    case PartID.Si5381A:
                    case PartID.Si5381AA:
                        return "Firmware.Si5381.";

                    default:
                        return null;

                }
            }
        }

        private Si538xDieVariant[] supported_Die_Variants;

        public Si538xDieVariant[] Supported_Die_Variants
        {
            get
            {
                return supported_Die_Variants;
            }
            internal set
            {
                supported_Die_Variants = value;
            }
        }

        private Si538xDieVariant[] unsupported_Die_Variants;

        public Si538xDieVariant[] Unsupported_Die_Variants
        {
            get
            {
                return unsupported_Die_Variants;
            }
            internal set
            {
                unsupported_Die_Variants = value;
            }
        }

        public override string Name_Friendly
        {
            get
            {
                // Si5383A is mapped to a fixed label. Every other part falls back to the base
                // Name.
                if(ID == PartID.Si5383A)
                {
                    return "Si5383A";
                }
                return Name;
            }
        }

        internal Si538xPart Clone_Part()
        {
            var part = (Si538xPart)Base_Clone();
            part.Gen_ID = Gen_ID;
            part.Arch_ID = Arch_ID;
            part.Variant_ID = Variant_ID;
            // Firmware_Releases, Send_To_Bootloader_Sequence and Bootloader_ID_Sequence are
            // assigned by reference, so the clone shares those arrays with this part.
            part.Firmware_Releases = Firmware_Releases;
            part.Is_Mixed_PLL_Arch_Part = Is_Mixed_PLL_Arch_Part;
            part.Supports_R_Equals_1 = Supports_R_Equals_1;
            part.Is_New_Wireless = Is_New_Wireless;
            part.Grades = Grades.Clone();
            part.Exclude_From_DUT_Lookup = Exclude_From_DUT_Lookup;
            part.FP_Family_ID = FP_Family_ID;
            // Array.Clone makes a new array holding the same IDs, so assigning into the clone's
            // variant lists does not touch this part's arrays.
            part.Supported_Die_Variants = (Si538xDieVariant[])Supported_Die_Variants.Clone();
            part.Unsupported_Die_Variants = (Si538xDieVariant[])Unsupported_Die_Variants.Clone();
            part.EVB_DUT_I2C_Address = EVB_DUT_I2C_Address;
            part.EVB_DUT_Comms_Mode = EVB_DUT_Comms_Mode;
            part.Send_To_Bootloader_Reg_Addr = Send_To_Bootloader_Reg_Addr;
            part.Send_To_Bootloader_Sequence = Send_To_Bootloader_Sequence;
            part.Supports_Bootloader_ID_Scan = Supports_Bootloader_ID_Scan;
            part.Bootloader_ID_Sequence = Bootloader_ID_Sequence;
            part.Processor = Processor;
            return part;
        }

        private bool Is_Supported_Variant(Si538xDieVariantInfo variant)
        {
            return Supported_Die_Variants.Contains(variant.ID);
        }

        private bool Is_Unsupported_Variant(Si538xDieVariantInfo variant)
        {
            return Unsupported_Die_Variants.Contains(variant.ID);
        }

        public IEnumerable<Si538xDieVariantInfo> Supported_Die_Variants_Info
        {
            get
            {
                // Filters the global variant table, so results follow the global order, not this
                // part's array order. An ID that is missing from the global table yields nothing.
                // The query is lazy and runs again on each enumeration.
                return Si538xGlobals.Revisions.Die_Variants.Where(Is_Supported_Variant);
            }
        }

        public IEnumerable<Si538xDieVariantInfo> Unsupported_Die_Variants_Info
        {
            get
            {
                return Si538xGlobals.Revisions.Die_Variants.Where(Is_Unsupported_Variant);
            }
        }

        public IEnumerable<Si538xDieVariantInfo> Die_Variants_Info
        {
            get
            {
                // Union drops duplicates, so a variant listed as both supported and unsupported
                // appears once.
                return Supported_Die_Variants_Info.Union(Unsupported_Die_Variants_Info);
            }
        }

        public IEnumerable<Si538xDieRevision> Supported_Die_Revisions
        {
            get
            {
                return Supported_Die_Variants_Info
                    .Select(variant => variant.Revision);
            }
        }

        private Si538xDeviceRevision To_Device_Revision(Si538xDieRevision revision)
        {
            // The device revision depends on both this part's ID and the die revision, so the same
            // die revision can map differently for different parts.
            return Si538xGlobals.Revisions.Device_Rev(ID, revision);
        }

        public IEnumerable<Si538xDeviceRevision> Supported_Device_Revisions
        {
            get
            {
                return Supported_Die_Revisions
                    .Select(To_Device_Revision);
            }
        }

        public bool Supports_Embedded_XAXB
        {
            get
            {
                // Returns true if at least one grade uses an internal reference location. An empty
                // grade list gives false.
                return Grades
                    .Any(grade => grade.Ref_Loc == Si538xXAXBConfig.LocationID.Internal);
            }
        }

        public bool Is_Wireless
        {
            get
            {
                // This checks only the architecture ID. It is independent of the Is_New_Wireless
                // field.
                switch (Arch_ID)
                {
                    case Si538xArchID.Si5380:
                    case Si538xArchID.Si5381:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool Supports_ZDB
        {
            get
            {
                switch (ID)
                {

                    case PartID.Si5382A:
                    case PartID.Si5382AA:
                    case PartID.Si5386A:
                    case PartID.Si5386AA:
                    case PartID.Si5390A:
                    case PartID.Si5390AA:
                    case PartID.Si5391A:
                    case PartID.Si5391AA:
                    case PartID.Si5392A:
                    case PartID.Si5392AA:
                    case PartID.Si5393A:
                    case PartID.Si5380A:
                    case PartID.Si5380AA:
                    case PartID.Si5381A:
                    case PartID.Si5381AA:
                    case PartID.Si5344A:
                    case PartID.Si5345A:
                        return false;

                    case PartID.Si5340A:
                    case PartID.Si5341A:
                    case PartID.Si5342A:
                    case PartID.Si5346A:
                    case PartID.Si5347A:
                    case PartID.Si5348A:
                    case PartID.Si5384A:
                    case PartID.Si5384AA:
                    case PartID.Si5387A:
                    case PartID.Si5387AA:
                    case PartID.Si5389A:
                    // The listed true cases share the default branch, so any part ID not named in
                    // the false list also reports ZDB support.
                    default:
                        return true;

                }
            }
        }

        public Si538xDesignImporter.PartInfo Import_Info
        {
            get
            {
                // Returns the first importer entry whose target is this part's ID, or null if
                // there is none. Each read of this property runs the search again.
                return Si538xDesignImporter.Parts
                    .FirstOrDefault(info => info.To_Part_ID == ID);
            }
        }

        public override bool Supports_Design_Import
        {
            get
            {
                // Import is offered only when a mapping exists and its target part is shown in the
                // wizard to the current user.
                return Import_Info != null && Import_Info.To_Part.Show_In_Wizard_To_Current_User;
            }
        }

        public override string Import_Source
        {
            get
            {
                if (Import_Info != null)
                {
                    // Appends "(dev)" with no space, so a source named "X" gives "X(dev)". With no
                    // mapping, the result is an empty string rather than null.
                    return Import_Info.From_Part.Name_Friendly + "(dev)";
                }
                else
                {
                    return "";
                }
            }
        }

        public override string Import_Source_Long
        {
            get
            {
                return Import_Source;
            }
        }

        public bool EVB_May_Have_XTAL_Or_XO
        {
            get
            {
                // Returns true only for the five Si534x IDs listed below. Every other part returns
                // false.
                switch (ID)
                {
                    case PartID.Si5340A:
                    case PartID.Si5341A:
                    case PartID.Si5342A:
                    case PartID.Si5344A:
                    case PartID.Si5345A:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool Is_Firmware_Setting(string id)
        {
            var prefix = Firmware_Setting_Prefix;
            // A null prefix returns false before id is touched. When a prefix exists, id must be
            // non-null, or StartsWith throws. The match is a plain prefix test, e.g.
            // "Firmware.Si5381.X" matches for Si5381A.
            return prefix != null && id.StartsWith(prefix);
        }


        /// <summary>
        /// Whether the part is offered in grade G.
        /// </summary>
        public bool IsGPart() => Grades.Any(g => g.Grade == "G");
    }

}
