/*
 * Collects a Si538x DUT's identity: part and grade, die and device revisions, temperature grade,
 * package, VCO variant, OPN and design IDs, baseline, tool version, and the firmware release for
 * firmware-based parts. The DUT constructor makes every read inside a logger batch that is closed
 * in finally. It then builds a part number from the base name, grade letter, device revision and
 * OPN ID. The dump constructor wraps a register dump in a DUT and reuses that path, while the
 * parameterless constructor leaves every field unset.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public class Si538xIdentifierSettings
    {
        public byte VCO_VARIANT;
        public Si538xDieRevision? DIE_REV;
        public PartAndGradeInfo Part_And_Grade;
        public Si538xDeviceRevision? DEVICE_REV;
        public TimingToolVersion TOOL_VERSION;
        public Si538xTemperatureGrade? TEMP_GRADE;
        public Si538xPackageID? PKG_ID;
        public string DESIGN_ID;
        public string OPN_ID;
        public byte OPN_REVISION;
        public byte BASELINE_ID;
        public Si538xFirmwareSpecification Firmware_Release;

        public enum PartType
        {
            Unknown,
            BasePart,
            OPN  //OPN or customized parts will have an OPN ID register that will differentiate the individual parts
        }

        /// <summary>
        /// Stays Unknown, with Part_Number left null, when the grade letter is empty or DEVICE_REV
        /// is null.
        /// </summary>
        public PartType Part_Type;
        public string Part_Number;
        public string Part_Number_With_Revision;

        /// <summary>
        /// Set only by the DUT constructor, so Lookup works only during construction from a DUT.
        /// </summary>
        private Si538xDUT p_DUT;

        public Si538xIdentifierSettings()
        {
            //default constructor
        }

        public Si538xIdentifierSettings(Si538xDUT dut)
        {
            //note: this will make several reads, so cache the settings we retrieve
            p_DUT = dut;

            try
            {
                TimingLogger.OnStartBatchProcess(LogSource.APP, dut.USB, false, "Read identifier settings");
                Part_And_Grade = dut.Read_Part_And_Grade();
                // Null arises only when the enum conversion throws; undefined numeric values are
                // kept as enum values.
                DIE_REV = (Si538xDieRevision?) Lookup(Si5380Field.DIE_REV, typeof(Si538xDieRevision));
                DEVICE_REV = (Si538xDeviceRevision?) Lookup(Si5380Field.DEVICE_REV, typeof(Si538xDeviceRevision));
                TEMP_GRADE = (Si538xTemperatureGrade?) Lookup(Si5380Field.TEMP_GRADE, typeof(Si538xTemperatureGrade));
                PKG_ID = (Si538xPackageID?) Lookup(Si5380Field.PKG_ID, typeof(Si538xPackageID));
                VCO_VARIANT = (byte) dut.Read_Setting(Si5380Field.VCO_VARIANT);
                OPN_REVISION = dut.Read_OPN_REVISION();
                BASELINE_ID = dut.Read_BASELINE_ID();
                DESIGN_ID = dut.Read_DESIGN_ID();
                OPN_ID = dut.Read_OPN_ID();
                TOOL_VERSION = dut.Read_TOOL_VERSION();

                if (dut.Is_Firmware_Based)
                {
                    Firmware_Release = dut.Read_Firmware_Release();
                }

                // With base "B", grade "G" and revision "R", Part_Number is "BG-R". With OPN ID
                // "12" it becomes "BG-R12xxx", and Part_Number_With_Revision becomes
                // "BG-R12xxx-REV3" for OPN revision 3. Without an OPN ID it is "BG-Rxxx" for both.
                if (!string.IsNullOrEmpty(Part_And_Grade.Grade_Letter_String) && DEVICE_REV != null)
                {
                    Part_Number = Part_And_Grade.Part_Name_Base + Part_And_Grade.Grade_Letter_String + "-" + DEVICE_REV.ToString();

                    if (!string.IsNullOrEmpty(OPN_ID))
                    {
                        Part_Number += OPN_ID + "xxx";
                        Part_Type = PartType.OPN;
                        Part_Number_With_Revision = Part_Number + "-REV" + OPN_REVISION.ToString();
                    }
                    else
                    {
                        Part_Number += "xxx";
                        Part_Number_With_Revision = Part_Number;
                        Part_Type = PartType.BasePart;
                    }
                }
            }
            finally
            {
                // The logger batch is ended even when a read throws partway.
                TimingLogger.OnEndBatchProcess(dut.USB);
            }
        }

        public Si538xIdentifierSettings(Si538xDUTDump dump) : this(new Si538xDUT(dump))
        {
            //construct virtually from the register space of a DUT
        }

        public string DEVICE_PN_BASE
        {
            get
            {
                return Part_And_Grade.Part_Name_Base;
            }
        }

        public string DEVICE_GRADE
        {
            get
            {
                return Part_And_Grade.Grade_Letter_String;
            }
        }

        public PartID Part_ID
        {
            get
            {
                return Part_And_Grade.Part_ID;
            }
        }

        private object Lookup(Si5380Field field, Type e)
        {
            return EnumValue(p_DUT.Read_Setting(field), e);
        }

        /// <summary>
        /// Enum.ToObject does not reject values that have no defined name, so null is returned only
        /// when the conversion itself throws, such as for a non-enum type.
        /// </summary>
        private object EnumValue(ulong value, Type e)
        {
            try
            {
                return Enum.ToObject(e, value);
            }
            catch
            {
                return null;
            }
        }
    }
}
