using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xPartAndGradeInfo : PartAndGradeInfo
    {
        public Si538xPartAndGradeInfo() : base() { }
        public Si538xPartAndGradeInfo(ulong device_pn_base, byte device_grade_register) : base(device_pn_base, device_grade_register) { }
        public Si538xPartAndGradeInfo(string device_pn_base, string sgrade_letter) : base(device_pn_base, sgrade_letter) { }

        //
        // Overrides for the abstract methods in the base class
        //
        protected override string Decode_Part_Number_Base(ulong device_pn_base)
        {
            // Only the low 16 bits of the base are kept; on little-endian hosts byte 1 is the high
            // byte and byte 0 the low byte.
            byte[] name_bytes = BitConverter.GetBytes((ushort) device_pn_base);
            return Si538xUtils.Decode_DEVICE_PN_BASE_To_Part_Name(name_bytes[1], name_bytes[0]);
        }

        /*
         * Get the part with the specified name base, and the specified grade letter. Note that multiple parts can have the
         * same name_base such as:
         * 
         * Si5380A - {-G, -H, -I, -J}
         * Si5380B - {-K, -L}
         * Si5380C - {-M, -N}
         * Si5380D - {-O, -P}
         * 
         * So this method returns the first look-up on (name_base, grade_letter), preferring the part with the shortest ID.
         */
        protected override FromLetterResult From_Letter(string device_pn_base, DeviceGradeLetter grade_letter)
        {
            FromLetterResult res = new FromLetterResult();

            // Excluded parts never match, even when name base and grade agree.
            IEnumerable<Si538xPart> parts_and_grades = from part in Si538xGlobals.Parts.Values
                                                       where part.Exclude_From_DUT_Lookup == false &&
                                                       part.Name_Base == device_pn_base &&
                                                       part.Grades.Any(grd => grd.Grade == grade_letter.ToString())
                                                       select part;

            if (parts_and_grades.Count() > 0)
            {
                // Several parts can share a name base and grade, so the shortest ID wins; OrderBy
                // is stable, so ties keep the order of Parts.Values.
                Si538xPart part_grade = parts_and_grades.OrderBy(item => item.ID.ToString().Length).First();
                res.Part_ID = part_grade.ID;
                // A grade with no plan grade falls back to the enum default instead of staying
                // null.
                res.Plan_Grade = part_grade.Grades.First(grd => grd.Grade == grade_letter.ToString()).Plan_Grade ?? default(Device.Misc.PlanGrade);
            }
            else if (parts_and_grades.Count() == 0)
            {
                try
                {
                    // With no table match, the name base itself is tried as a PartID name, so only
                    // exact enum names parse.
                    res.Part_ID = (PartID) Enum.Parse(typeof(PartID), device_pn_base);
                }
                catch
                {
                    // Any parse failure warns the user and falls back to Si5380A, so a result is
                    // always returned.
                    UIMisc.ShowWarningMessage("Error parsing device part number base {0} to a PartID.", device_pn_base);
                    res.Part_ID = PartID.Si5380A;
                }
            }

            return res;
        }
    }
}
