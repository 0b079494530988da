/*
 * Maps I2C device IDs to their bus and 7-bit address; derived dictionaries fill it through the
 * protected Add overloads, with a numeric or seven-digit binary address.
 */
using Com.ValmeRix.Timing.Device.IO;
using System;
using System.Collections.Generic;
#pragma warning disable CS0169

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public class I2CDeviceDictionary<TI2CDeviceID, TI2CDeviceInfo> : Dictionary<TI2CDeviceID, TI2CDeviceInfo>
        where TI2CDeviceID : struct
        where TI2CDeviceInfo : I2CDeviceInfo<TI2CDeviceID>, new()
    {
        #region Constructors

        public I2CDeviceDictionary() : base() { }

        #endregion

        #region Custom constructors

        protected void Add(I2CBus bus, TI2CDeviceID id, byte address)
        {
            // Addresses are 7-bit, so 0 to 127 pass; 128 and above are rejected.
            if (address >= 128)
                throw new ArgumentException($"The address, {address} [dec] must have fewer than 8 bits.");

            var key = id;
            var value = new TI2CDeviceInfo
            {
                Bus = bus,
                ID = id,
                Address = address
            };
            // Indexer assignment replaces an entry for a repeated ID instead of throwing as
            // Dictionary.Add would.
            this[key] = value;
        }

        protected void Add(I2CBus bus, TI2CDeviceID id, string binary_address)
        {
            if (binary_address.Length != 7)
                throw new Exception("Address length msut 7 bits");

            // For example "1010000" parses to 80 and then passes the range check.
            Add(bus, id, Convert.ToByte(binary_address, fromBase: 2));
        }

        #endregion
    }

    public class I2CDeviceInfo<TI2CDeviceID> where TI2CDeviceID : struct
    {
        public I2CBus Bus;
        public TI2CDeviceID ID;
        public byte Address;
    }
}
