/*
 * Output clock mode popup editor. When ZDB is enabled, it locks the output that carries ZDB and
 * labels it "Own ZDB" without binding it. It enables and binds other outputs normally.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    public class Si538xOutputClockConfigStatePopupEdit : ClockOutputConfigModeControl {

        public Si538xOutputClockConfigStatePopupEdit() {
        }
        
        public override void Bind(IClockConfig output) {
            Si538xDesign design = (Si538xDesign) Design;
            if (design.Meta.Is_ZDB_Enabled && output.Name == design.Config.ZDB.Output) {
                IsEnabled = false;
                Caption = "Own ZDB";
            } else {
                // Needed because one control can be bound to the ZDB output first and to another
                // output later.
                IsEnabled = true;
                base.Bind(output);
            }
        }

    }

}
