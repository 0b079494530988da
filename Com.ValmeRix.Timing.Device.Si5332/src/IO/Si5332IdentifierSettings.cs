/*
 * Reads a clock device's identity registers and turns them into display strings and a composed
 * part number. The constructor wraps all reads in a logging batch on the device's USB connection
 * and closes the batch even when a read fails. The raw base and package codes are each read once
 * and reused for several conversions. The part number is the base, grade and revision, then either
 * the OPN ID and package code (giving an OPN part) or just the package code (giving a base part).
 * Any exception resets the identity fields to placeholder values instead of propagating.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332IdentifierSettings
    {
        /// <summary>
        /// Unknown means no part number was composed; OPN and BasePart tell whether an OPN ID was
        /// found.
        /// </summary>
        public enum PartType { Unknown, BasePart, OPN }

        public PartType Part_Type;
        public string DEVICE_PN_BASE;
        public string DEVICE_GRADE;
        public string DEVICE_REV;
        public string DEVICE_PACKAGE;
        public Si5332DeviceBase DEVICE_PN_BASE_ENUM;
        public Si5332DeviceGrade DEVICE_GRADE_ENUM;
        public Si5332PackageType DEVICE_PACKAGE_ENUM;
        public string DESIGN_ID;
        public string OPN_ID;
        public string OPN_REVISION;
        public string Part_Number;
        public string Part_Number_With_Revision;
        public PartID Part_ID;
        public TimingToolVersion TOOL_VERSION;

        public Si5332IdentifierSettings(Si5332DUT dut)
        {
            DUT = dut;
            try
            {                
                // Paired with the end call in the finally block, so the batch is closed on every
                // path.
                TimingLogger.OnStartBatchProcess(LogSource.GUI, dut.USB);
                int pnBase = (int)dut.Read_Setting(Si5332Field.DEVICE_PN_BASE);
                int pkgType = (int)dut.Read_Setting(Si5332Field.DEVICE_PACKAGE);
                DEVICE_PN_BASE = Si5332Utils.Device_PN_To_Part_Num(pnBase);
                DEVICE_PN_BASE_ENUM = (Si5332DeviceBase)pnBase;
                DEVICE_GRADE_ENUM = (Si5332DeviceGrade)(int)dut.Read_Setting(Si5332Field.DEVICE_GRADE);
                DEVICE_GRADE = DEVICE_GRADE_ENUM.ToString();
                DEVICE_REV = ((Si5332DeviceRevision)(int)dut.Read_Setting(Si5332Field.DEVICE_REV)).ToString();
                DEVICE_PACKAGE_ENUM = (Si5332PackageType)pkgType;
                DEVICE_PACKAGE = Si5332Utils.Register_To_Package(pkgType).ToString();
                DESIGN_ID = dut.Read_DESIGN_ID();
                OPN_ID = dut.Read_OPN_ID();
                OPN_REVISION = dut.Read_Setting(Si5332Field.FACTORY_OPN_REVISION).ToString();
                TOOL_VERSION = dut.Read_TOOL_VERSION();
                Part_ID = Si5332Utils.PN_To_PartID(pnBase, pkgType);

                // When base and grade are both empty, the part number is not built: Part_Number
                // stays null and Part_Type stays Unknown.
                if (string.IsNullOrEmpty(Part_And_Grade) == false)
                {
                    switch (DEVICE_REV)
                    {
                        case null:
                            break;
                        default:
                            // For base "B", grade "G", revision "R" and OPN ID "N", this gives
                            // "BGRN-" plus the package code, and the revisioned form appends "-"
                            // and the OPN revision.
                            Part_Number = Part_And_Grade + DEVICE_REV;
                            if (string.IsNullOrEmpty(OPN_ID) == false)
                            {
                                Part_Number += OPN_ID + "-" + Si5332Utils.Package_To_OPN_Package((uint)pkgType);
                                this.Part_Type = PartType.OPN;
                                Part_Number_With_Revision = Part_Number + "-" + OPN_REVISION;
                            }
                            else
                            {
                                // Without an OPN ID the package code still follows a dash, and the
                                // revisioned number equals the plain one.
                                Part_Number += "-" + Si5332Utils.Package_To_OPN_Package((uint)pkgType);
                                this.Part_Type = PartType.BasePart;
                                Part_Number_With_Revision = Part_Number;
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Enum fields assigned before the failure keep their values, because only the
                // string, ID and type fields are reset here.
                DEVICE_PN_BASE = "UnknowedDevice";
                DEVICE_GRADE = "UnknowedGrade";
                DEVICE_REV = "UnknowedRev";
                DEVICE_PACKAGE = "UnknowedPackage";
                DESIGN_ID = "";
                OPN_ID = "";
                OPN_REVISION = "";
                TOOL_VERSION = null;
                Part_ID = PartID.Unknown;
                Part_Number = "";
                Part_Type = PartType.Unknown;
                Part_Number_With_Revision = "";
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(dut.USB);
            }
        }

        /// <summary>
        /// String concatenation treats a null part as empty, so this is empty only when both parts
        /// are null or empty.
        /// </summary>
        public string Part_And_Grade { get { return DEVICE_PN_BASE + DEVICE_GRADE; } }
        private Si5332DUT DUT { get; set; }
    }
}
