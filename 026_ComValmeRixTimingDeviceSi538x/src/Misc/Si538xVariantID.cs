namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Members take implicit values from zero in declaration order, so inserting or reordering
    /// shifts every later value; append new variants before Custom with care.
    /// </summary>
    public enum Si538xVariantID { Unknown, Si5341, Si5345, Si5349, Si5380, Si5347, Si5348, Si5383, Si5388, Si5381, Custom, /* Names the Si538x code uses: the same value where only the spelling differs, else a value of its own */ Si5382, Si5389 };
}
