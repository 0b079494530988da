/*
 * Declares the enums that name an edit's target kind, its target ID and how a run handles files.
 * It also has an iterator that builds the lines of a control explanation, one at a time, from the
 * base project, the design and the given plans.
 */
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public partial class Si538xFOTF
    {
        public enum EditTargetType
        {
            DSPLL,
            NDivider,
            // Names the Si538x code uses: values of their own
            Plan,
            PIBYP,
        }

        public enum EditTargetID
        {
            DSPLLA, //00
            DSPLLB,//01
            DSPLLC,//02
            DSPLLD,//03
            /// <summary>
            /// DSPLL IDs run from 0 to 3 and N dividers restart at 10, so N0 to N4 take the values
            /// 10 to 14 and the two groups never overlap.
            /// </summary>
            N0 = 10, //10
            N1,
            N2,
            N3,
            N4,
        }

        public enum RunMode
        {
            NoFiles,
            OutputFilesOnly,
            InputAndOutputFiles,
            // Names the Si538x code uses: a value of its own
            InputFileOnly,
        }

        /// <summary>
        /// Lazily yields six lines, each made of a string from A.XDF.ZZ followed by a value;
        /// nothing is read until the result is enumerated, so Design and the plans are read at that
        /// time.
        /// </summary>
        IEnumerable<string> Get_Control_Explanation(IEnumerable<AltPlan> plans)
        {
            yield return A.XDF.ZZ(306374) + Base_Project;

            yield return A.XDF.ZZ(306403) + Design.Part_Name;

            // A blank or whitespace-only Design_ID is replaced by a fixed text rather than printed
            // empty.
            yield return A.XDF.ZZ(306416) + (string.IsNullOrWhiteSpace(Design.Design_ID) ? A.XDF.ZZ(157440) : Design.Design_ID);

            yield return A.XDF.ZZ(306439) + A.IBL.VK(Get_Plan_Designs(plans));

            yield return A.XDF.ZZ(306494) + A.ZRL.KZ;

            yield return A.XDF.ZZ(306519) + A.BAL.YZ();
        }
    }
}
