/*
 * Supplies a register map built on revision None, which the limited part family service returns;
 * reading its part family ID throws NotSupportedException.
 */
using System;
using Newtonsoft.Json;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class DummyDUTRegisterMap : DUTRegisterMap<DummyDUTRegmapRevision, DummyDUTSettingID, StandardRegmapSetting, StandardRegmapRegister>
    {
        public DummyDUTRegisterMap() : base(DummyDUTRegmapRevision.None)
        {

        }

        public override Misc.PartFamilyID Part_Family_ID { get { throw new NotSupportedException(); } }
    }
}
