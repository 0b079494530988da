using System;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>The kinds of datasheet addendum.</summary>
    public enum DatasheetAddendumType
    {
        Draft_Dist
    }

    /// <summary>
    /// The datasheet addendum's PDF writer. The addendum's content is not stated in the code: writing
    /// refuses, and the caller reports that the addendum could not be made.
    /// </summary>
    public static class DatasheetAddendumPDF
    {
        public static void Write_PDF(ISingleDeviceDesignWithPlan design, string filename, DatasheetAddendumType type)
        {
            throw new NotSupportedException("No PDF writer is available to create the datasheet addendum.");
        }
    }
}
