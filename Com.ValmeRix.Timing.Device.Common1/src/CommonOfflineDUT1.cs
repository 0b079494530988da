/*
 * Gives an offline device a die revision when it is built. The revision is either a fixed default,
 * a value the caller passes in, or one read from a live device through the abstract
 * Read_Die_Revision. A failed read falls back to the default only when that device reports itself
 * offline. It also writes a tool-version sum into the register setting a subclass names.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public abstract class CommonOfflineDUT1<TRegmapRevision, TSetting, TDieRevision, TRegmapSetting, TRegmapRegister>
        : OfflineDUT<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
        where TRegmapRevision : struct
        where TSetting : struct
        where TDieRevision : struct
        where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
        where TRegmapRegister : RegmapRegister, new()
    {
        public CommonOfflineDUT1(PartID part_id, DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> regmap)
             : base(part_id, regmap)
        {
            Die_Revision = Default_Die_Revision;
        }

        public CommonOfflineDUT1(PartID part_id, TDieRevision rev, DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> regmap)
            : base(part_id, regmap)
        {
            Die_Revision = rev;
        }

        public CommonOfflineDUT1(PartID part_id, IDUT dut, DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> regmap)
            : base(part_id, regmap)
        {
            if (dut == null) { throw new ArgumentNullException("dut"); }

            try
            {
                // Any exception from the subclass read is caught here, so a read failure never
                // escapes unwrapped.
                Die_Revision = Read_Die_Revision(dut);
            }
            catch (Exception e)
            {
                // Offline devices cannot answer, so the default stands in; on a connected device
                // the failure is rethrown wrapped with the original as inner exception.
                if (dut.Is_Offline)
                {
                    Die_Revision = Default_Die_Revision;
                }
                else
                {
                    throw new AnnotatedException(e, "Failed ot read die revision");
                }
            }
        }

        public TDieRevision Die_Revision { get; protected set; }

        /// <summary>
        /// The zero value of the struct unless a subclass overrides it; both the one-argument and
        /// offline fallback paths use it.
        /// </summary>
        protected virtual TDieRevision Default_Die_Revision { get { return default(TDieRevision); } }

        protected abstract TDieRevision Read_Die_Revision(IDUT dut);

        /// <summary>
        /// Set_Tool_Version calls this, so any subclass that uses it must override or the call
        /// throws NotImplementedException.
        /// </summary>
        protected virtual TSetting Tool_Version_Setting_ID { get { throw new NotImplementedException(); } }

        public virtual void Set_Tool_Version()
        {
            var view = TimingToolVersion.Data.To_Ushort();
            // The setting receives one summed value, not the individual values.
            var version = view.Sum();
            Set(Tool_Version_Setting_ID, version);
        }
    }
}
