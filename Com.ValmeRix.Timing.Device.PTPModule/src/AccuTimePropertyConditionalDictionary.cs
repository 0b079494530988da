/*
 * Maps property names to conditions under which they are disabled, reading the bound
 * PTPModuleConfig each time a condition is evaluated rather than once at construction.
 */
using System;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class AccuTimePropertyConditionalDictionary : ConditionalDictionary<String>
    {
        private PTPModuleConfig Config;

        public AccuTimePropertyConditionalDictionary(PTPModuleConfig config)
            : base(EvaluationStrategy.OneOrMoreTrue)
        {
            this.Config = config;

            Func<bool> Is_M68_Or_M64_Board = () =>
            {
                return (this.Config.Module_Selection == MxxBoardType.M68) ||
                        (this.Config.Module_Selection == MxxBoardType.M64);
            };

            Func<bool> Not_Advanced_Feature = () => { return this.Config.Advanced_Mode_Enabled == false; };

            // These three network settings are disabled while the selected module is an M68 or M64
            // board.
            this.Add(Names.PTPModuleConfig_Network_Config.Enable_9558, Is_M68_Or_M64_Board);
            this.Add(Names.PTPModuleConfig_Network_Config.Servo_Lock, Is_M68_Or_M64_Board);
            this.Add(Names.PTPModuleConfig_Network_Config.AutoLearnBaseLatencies, Is_M68_Or_M64_Board);

            // Scans, once at construction, only the public properties of the PTPModuleConfig type
            // itself; each marked PTPAdvancedFeature is disabled while advanced mode is off, and
            // properties of nested objects are not reached here.
            foreach (var propinfo in typeof(PTPModuleConfig).GetProperties())
            {
                if (propinfo.GetCustomAttribute<PTPAdvancedFeature>() != null)
                {
                    this.Add(propinfo.Name, Not_Advanced_Feature);
                }
            }
        }
    }
}
