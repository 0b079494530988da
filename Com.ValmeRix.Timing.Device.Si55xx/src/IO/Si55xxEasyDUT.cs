using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Offline model of the chip. Its die revision always defaults to A0 and is never read from
    /// hardware.
    /// </summary>
    public class Si55xxEasyDUT : CommonOfflineDUT1<Si55xxRegmapRevision, Si5500Field, Si55xxDieRevision, Si55xxRegmapSetting, Si55xxRegmapRegister>
    {
        public Si55xxEasyDUT(PartID part_id, Si55xxDieRevision rev)
            : base(part_id, rev, Si55xxGlobals.Reg_Map(Si55xxGlobals.Parts[part_id].Regmap, rev))
        {
        }

        /// <summary>
        /// Copies the part ID, die revision and register map from a live device, so the live
        /// device's revision should be refreshed first.
        /// </summary>
        public Si55xxEasyDUT(Si55xxDUT dut)
            : base(dut.Part_ID, dut.Die_Revision, dut.Reg_Map)
        {
        }

        /// <summary>
        /// Takes the register map for the given part but the die revision from the live device.
        /// That part's regmap must exist for that revision.
        /// </summary>
        public Si55xxEasyDUT(PartID part_id, Si55xxDUT dut)
            : base(part_id, dut.Die_Revision, Si55xxGlobals.Reg_Map(Si55xxGlobals.Parts[part_id].Regmap, dut.Die_Revision))
        {
        }

        protected override Si55xxDieRevision Default_Die_Revision { get { return Si55xxDieRevision.A0; } }
        internal void Log_Message(string format, params object[] args)
        {
            TimingLogger.Log_Message(format, args);
        }
        
        protected override Si55xxDieRevision Read_Die_Revision(IDUT dut)
        {
            return Si55xxDieRevision.A0;
        }
        /// <summary>
        /// Groups addresses into bursts of at most 128, leaving out the addresses that the full
        /// read also skips.
        /// </summary>
        protected override IEnumerable<AddressRange> Make_Burst_Blocks(IDUT dut, IEnumerable<uint> addresses)
        {
            return TimingUtils.Make_Burst_Blocks(addresses, 128, Ignore_When_Making_Program_Blocks).ToList();
        }

        internal static bool Ignore_When_Making_Program_Blocks(uint address)
        {
            return Si55xxUtils.Skip_Register_In_Full_Read(address);
        }
    }
}
