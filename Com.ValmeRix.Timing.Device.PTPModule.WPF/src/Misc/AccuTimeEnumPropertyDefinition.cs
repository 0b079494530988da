using DevExpress.Xpf.PropertyGrid;
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc
{
    /// <summary>
    /// Property grid definition for the enum rows of the module's config (the pin settings); bound
    /// to the config and grid like AccuTimeFrequencyStringPropertyDefinition.
    /// </summary>
    public class AccuTimeEnumPropertyDefinition : PropertyDefinition
    {
        private Com.ValmeRix.Timing.Device.PTPModule.Data.PTPModuleConfig _config;
        private Com.ValmeRix.Timing.WPF.Misc.DevExPropertyGridWithIndents _grid;

        public AccuTimeEnumPropertyDefinition()
        {
            this.Type = typeof(Enum);
            this.TypeMatchMode = TypeMatchMode.Extended;
        }

        public void Bind(Com.ValmeRix.Timing.Device.PTPModule.Data.PTPModuleConfig config, Com.ValmeRix.Timing.WPF.Misc.DevExPropertyGridWithIndents grid)
        {
            this._config = config;
            this._grid = grid;
        }
    }
}
