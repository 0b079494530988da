using FlexCel.Pdf;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x;

using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using FlexCel.Core;

namespace Com.ValmeRix.Timing.Device.Si538x.PTENVMFileUpdate
{
    public partial class Si538xJuly2017PTENVMFileUpdater : Si538xPTENVMFileUpdater
    {
        public Si538xJuly2017PTENVMFileUpdater()
            : base()
        {                
        }

        /// <summary>
        /// Applies register patches depending on the variant and returns one note per patch that
        /// was applied. An empty list means nothing changed.
        /// </summary>
        protected override IEnumerable<string> Adjust_Registers(Si538xPTENVMFile nvm, Si538xEasyDUT edut)
        {
            var notes = new PelsaRel<string>();

            if (nvm.Header.Variant_ID == Si538xVariantID.Si5341)
            {
                edut.Set(JULY_2017_FIELD_NVM_RESET_PRIV_READ, 1);
                edut.Set(JULY_2017_FIELD_NVM_RESET_PRIV_WRITE, 1);
                edut.Set(JULY_2017_FIELD_SYSINCAL_INTOSCEN, 1);
                edut.Set(JULY_2017_FIELD_PTFE_INTOSCEN, 0);

                notes.Add("Field-revisioning si5341 API to NOT calibrate internal clock on NVM Load, and re-enable NVM read and write access" + NL + 
                          "secured by your shell script");
            }
            else if (nvm.Header.Variant_ID == Si538xVariantID.Si5347)
            {
                edut.Set(JULY_2017_FIELD_NVM_RESET_PRIV_WRITE, 1);
                notes.Add("Field-revisioning si5341 API to NOT calibrate internal clock on NVM Load, and re-enable NVM read and write access" + NL + 
                          "secured by your shell script");
            }

            if (nvm.Header.Variant_ID == Si538xVariantID.Si5341 || nvm.Header.Variant_ID == Si538xVariantID.Si5345)
            {
                // The output-buffer patch applies only to Si5341 and Si5345 at regmap revision B
                // or later.
                if (nvm.Regmap_Revision >= Si538xRegmapRevision.B)
                {
                    var i_have_the_ports_flag = false;

                    // Outputs 0 to 4 are checked. Outputs missing the N setting are skipped.
                    for (var i = 0; i <= 4; i++)
                    {
                        var port_n_m = JULY_2017_PREFIX_OUT + i + JULY_2017_SUFFIX_N;
                        var port_n_d = JULY_2017_PREFIX_OUT + i + JULY_2017_SUFFIX_D;

                        if (!edut.Has_Setting(port_n_m))
                            continue;

                        var n = edut.Get(port_n_m).Value;
                        var d = edut.Get(port_n_d).Value;

                        // A zero denominator means the output divider is unused, so it is skipped.
                        if (d == 0)
                        {
                            //  It's not set
                            continue;
                        }

                        var ratio = new RationalFraction(n, d);

                        //  Hardware Only Defect.doc
                        if (
                             (ratio.N < 10 && ratio.D == 1)
                             ||
                             (ratio.N == 15 && ratio.D == 2)
                           )
                        {
                            var ibufen_key = JULY_2017_PREFIX_IBUF + i + JULY_2017_SUFFIX_EN;

                            // The buffer is written only when it is currently disabled. Enabled
                            // buffers are left alone and produce no note.
                            if (edut.Get(ibufen_key).Value == 0)
                            {
                                //  Only count as an unwritten change (i.e. the affected ports)
                                //  if we actually have to make the change.
                                i_have_the_ports_flag = true;

                                //  Need to enable the differential input buffer, else the
                                //  + side will be incorrectly loaded.
                                edut.Set(ibufen_key, 1);
                            }
                        }
                    }

                    if (i_have_the_ports_flag)
                    {
                        notes.Add("Field-revisioning si5341B+/si5345B+ API to enable the differential input buffers on all outputs that are using them");
                    }
                }
            }

            return notes;
        }
    }
}
