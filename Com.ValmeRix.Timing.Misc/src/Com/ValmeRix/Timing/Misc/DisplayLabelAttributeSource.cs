using System.ComponentModel;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Selects which of three labels is used for display.
    /// </summary>
    public enum DisplayLabelAttributeSource
    {
        DisplayName,

        ValueLabel1,

        ValueLabel2,

        // The Si55xx combos' sources: the value's name in the code.
        CODE,
        Enum_Value_Name
    }
}
