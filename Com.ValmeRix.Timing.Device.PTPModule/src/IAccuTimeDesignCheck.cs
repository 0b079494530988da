/*
 * Contract for settings that take part in design checks: an error category, a check switch, a
 * per-property disable test and a validator.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public interface IAccuTimeDesignCheck
    {
        string Design_Error_Category { get; set; }

        bool Should_Check();
        bool Prop_Disabled(string prop_name);
        PTPModuleConfigDynamicPropertyValidator Validator { get; set; }
    }
}
