namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Members take implicit values from zero in declaration order, so inserting or reordering
    /// shifts every later value; append new variants before Custom with care.
    /// </summary>
    public enum Si538xVariantID { Unknown, Si5341, Si5345, Si5349, Si5380, Si5347, Si5348, Si5383, Si5388, Si5381, Custom, /* Names the Si538x code uses: values of their own */ Si5382,
        A, B,
        // The Si5388 mode view's replacement variant: a value of its own
        A8_ReplaceB,
        /* The Si538x wizard helper's and communication page's variants: values of their own */ Si5384_NonADPLL = A8_ReplaceB + 1, Si5389 };
}
