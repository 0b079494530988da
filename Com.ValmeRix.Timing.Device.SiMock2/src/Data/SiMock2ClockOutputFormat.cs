/*
 * Declares the SiMock2 clock output format as a serializable subclass of ClockOutputFormat that
 * adds no members. It serves only as the device-specific format type.
 */
using System;

using Com.ValmeRix.Timing.ApiDef;

using U16 = System.UInt16;
using U8 = System.Byte;
using U32 = System.UInt32;
using I16 = System.Int16;
using I32 = System.Int32;
using I64 = System.Int64;
using F64 = System.Double;
using I8 = System.SByte;
using MUL = System.Numerics.BigInteger;
using MUT = System.Numerics.BigInteger;
using MSC = System.Int64;
using MSU = System.UInt64;
using BOL = System.Boolean;
using STR = System.String;

using The = Com.ValmeRix.Timing.ApiDef.ConstructionHelpers;
using The_Attr = Com.ValmeRix.Timing.ApiDef.ConstructionHelpers_Attribution;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.USBXp.IO;
using Com.ValmeRix.Timing.Controls.IO;
using Com.ValmeRix.Timing.Api.Data;
using Com.ValmeRix.Timing.Api;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    /// <summary>
    /// Supplied as the format type argument to the base class of SiMock2ClockOutputConfig.
    /// </summary>
    [Serializable()]
    public class SiMock2ClockOutputFormat : ClockOutputFormat
    {
        /// <summary>
        /// Public parameterless constructor with an empty body; all state comes from
        /// ClockOutputFormat.
        /// </summary>
        public SiMock2ClockOutputFormat() { }
    }
}
