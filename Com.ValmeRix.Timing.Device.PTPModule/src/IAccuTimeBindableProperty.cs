/*
 * Declares Bind, which takes the module configuration a setting works within.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public interface IAccuTimeBindableProperty
    {
        void Bind(PTPModuleConfig config);
    }
}
