/*
 * Pairs exported solution data with a PTPModuleConfig: Bind stores the configuration and runs
 * Update_Bindings, and Post_Deserialize runs the same step after loading, so both paths end in the
 * same binding hook.
 */
using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public class PTPModuleSolution : VersionedExportData<PTPModuleSolution>
    {
        public PTPModuleConfig Config;
        public PTPModuleSolution() { }
        
        public void Bind(PTPModuleConfig config)
        {
            this.Config = config;
            Update_Bindings();
        }

        private void Update_Bindings()
        {
        }

        protected override void Post_Deserialize()
        {
            Update_Bindings();
        }
    }
}
