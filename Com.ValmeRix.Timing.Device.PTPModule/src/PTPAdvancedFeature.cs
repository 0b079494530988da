/*
 * Marker attribute with no data that tags enums, properties or fields as advanced PTP features; it
 * may be applied more than once.
 */
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Property |
    AttributeTargets.Field,
    AllowMultiple = true)]
public class PTPAdvancedFeature : Attribute {
    public PTPAdvancedFeature() {}
}
