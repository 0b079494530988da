/*
 * Keeps the SiMock1 design's clock inputs. Default builds each entry bound to the design, Check
 * adds one rule to the base checks, and Write passes the device writer to every input in order.
 */
using Com.ValmeRix.Timing.Core.Extensions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Additional list processing of the inputs for the <see cref="SiMock1Design"/>. 
    /// </summary>
    [ Serializable]
    public class SiMock1ClockInputConfigList : DesignClockInputConfigList<SiMock1ClockInputConfig, SiMock1Design> 
    {
        public SiMock1ClockInputConfigList() : base() { }
        public SiMock1ClockInputConfigList(SiMock1Design design) : base(design) { }


        protected override SiMock1ClockInputConfig Default(Int32 index, String name)
        {
            return new SiMock1ClockInputConfig(Design, index, name);
        }

        public override DesignCheckResult Check(Boolean ignore_incomplete_data_entry)
        {
            var rv = base.Check(ignore_incomplete_data_entry);

            // The rule is skipped for designs without frequency-plan inputs and outputs, and while
            // incomplete entry is tolerated. For example, zero enabled inputs with the flag false
            // adds one PLL frequency plan error.
            if(!Design.Has_No_Freq_Plan_Inputs_And_Outputs)
            {
                if (Num_Enabled == 0 && !ignore_incomplete_data_entry)
                {
                    var c4 = rv.Add_Error(PlanCalc.PLL_Freq_Plan, "At least one input must be enabled.");
                }
            }
            return rv;
        }

        public void Write(SiMock1EasyDUT edut)
        {
            this.Items.ForEach(x => x.Write(edut));
        }

    }
}
