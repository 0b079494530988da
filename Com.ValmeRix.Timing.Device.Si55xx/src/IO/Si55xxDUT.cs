using System;
using System.Diagnostics;
using System.Threading;
using Stopwatch = System.Diagnostics.Stopwatch;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Live chip reached through an evaluation board. The register map, status map and device
    /// revision are all looked up from the die revision, so that must be refreshed before they are
    /// used.
    /// </summary>
    public class Si55xxDUT : DUT<Si55xxRegisterMap, Si55xxRegmapRevision, Si55xxDeviceRevision, Si5500Field, Si55xxRegmapSetting, Si55xxRegmapRegister>, INVMReloadDetectDUT
    {
        private Si55xxDieRevision _Die_Revision;

        public Si55xxDUT(ICommonEVB1 evb)
            : base(PartFamilyID.Si55xx, evb)
        {
            Part_ID = evb.Part_ID_Or_Fallback;
            EVB = evb;
            // Reads the die revision at construction. Reg_Map and Status_Map depend on it.
            Refresh_Die_Revision();
        }
        /// <summary>
        /// Field-programmer path. The part ID starts as Unknown and the die revision is not read
        /// here. Create_Field_Programmer_DUT fills both in when a scan is requested.
        /// </summary>
        internal Si55xxDUT(IFieldProgrammerDeviceAPI api)
            : base(PartFamilyID.Si55xx, api.Programmer)
        {
            Part_ID = PartID.Unknown;
            // EVB is null when the API's EVB is not an ICommonEVB1.
            EVB = api.EVB as ICommonEVB1;
        }

        public override string Chip_Type { get { return ""; } }
        public override Si55xxRegisterMap Reg_Map { get { return Si55xxGlobals.Reg_Map(Part.Regmap, Die_Revision); } }
        public override IStatusMap Status_Map { get { return Si55xxGlobals.Status_Map(Die_Revision); } }

        public override Si55xxDeviceRevision Device_Revision
        {
            get
            {
                return Si55xxGlobals.Revisions.Device_Rev(Part_ID, Die_Revision);
            }
        }
        
        public override bool Supports_Easy_Muti_Byte_Programming { get { return true; } }
        public override bool Treat_Dont_Care_Bits_As_Zero_On_Write { get { return true; } }
        public override int Status_Register_Polling_Interval { get { return 1000; } }

        public Si55xxDieRevision Die_Revision
        {
            get { return _Die_Revision; }
            protected set { _Die_Revision = value; }
        }

        /// <summary>
        /// Always resolves to the Si550 entry, whatever Part_ID holds.
        /// </summary>
        public Si55xxPart Part
        {
            get
            {
                return Si55xxGlobals.Parts[PartID.Si550];
            }
        }
        
        public override void Soft_Reset()
        {
            Write_Setting(Si5500Field.CFG_RESET, 1);
        }
        
        public ICommonEVB1 EVB { get; private set; }

        protected Si55xxDieRevision Offline_Die_Revision { get { return Si55xxDieRevision.A0; } }

        // --------------------------------------------------------------
		public static Si55xxDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
		{
			Si55xxDUT ret = new Si55xxDUT(api);

            // With scan None, the returned object keeps an Unknown part ID and a default die
            // revision. With any other scan, unknown values are only fatal under
            // RequireKnownPartNo.
            if (scan != ReadyForProgrammingScan.None)
            {
                ret.Refresh_Part_ID_And_Device_Grade();
                if (ret.Part_ID == PartID.Unknown && scan == ReadyForProgrammingScan.RequireKnownPartNo)
                    throw new Exception("Unknown part number scanned from the DUT");

                ret.Refresh_Die_Revision();
                if (ret.Die_Revision == Si55xxDieRevision.Unknown && scan == ReadyForProgrammingScan.RequireKnownPartNo)
                    throw new Exception("Unknown die revision scanned from the DUT");
            }

            return ret;
		}

        //---------------------------------------------------------------
        public bool Is_NVM_Reloaded()
        {
            return false;
        }
        public void Setup_For_NVM_Reload_Detect()
        {
        }

        /// <summary>
        /// Never throws. Any read or parse failure is logged and leaves Die_Revision as Unknown, so
        /// callers must check for Unknown.
        /// </summary>
        public Si55xxDieRevision Refresh_Die_Revision()
        {
            if (Is_Offline)
            {
                Die_Revision = Offline_Die_Revision;
                return Die_Revision;
            }
            try
            {
                MajorMinorVersion VR = Read_Version_From_DUT_Register(28);

                // A zero major nibble in register 28 means no ROM revision is present, so the
                // version is read from register 35 instead. It fails only if both nibbles there
                // are zero.
                if (VR.Major == 0)
                {
                    VR = Read_Version_From_DUT_Register(35);

                    if (VR.Major == 0 && VR.Minor == 0)
                        throw new Exception("ROM revision is missing, and the OEMINFO dword at 0x1017C is zero, so the part number cannot be identified");
                }

                // The nibble pair is turned into a revision name, which must match a
                // Si55xxDieRevision member name exactly, or it is reported as unsupported.
                string rev = TimingUtils.Version_To_Revision(VR);

                try { Die_Revision = (Si55xxDieRevision)Enum.Parse(typeof(Si55xxDieRevision), rev); }
                catch { throw new Exception(string.Format("Part's version {0} translated to revision '{1}' isn't supported", VR, rev)); }
            }
            catch (Exception e)
            {
                TimingLogger.Log_Message("Failed to scan the version from the target. " + Helper.Dig_Inner_Exception_Message(e));
                Die_Revision = Si55xxDieRevision.Unknown;
            }
            return Die_Revision;
        }

        public PartID Refresh_Part_ID_And_Device_Grade()
        {
            try
            {
                Part_ID = PartID.Si550;
                return Part_ID;
            }
            catch (Exception e)
            {
                TimingLogger.Log_Message("Failed to scan the part number from the target. " + Helper.Dig_Inner_Exception_Message(e));
                Part_ID = PartID.Unknown;
                Device_Grade = string.Empty;
                return Part_ID;
            }
        }
        public override Si55xxDeviceRevision Read_Device_Revision()
        {
            return Si55xxDeviceRevision.A;
        }

        public override IOfflineDUT Create_Offline_DUT()
        {
            return new Si55xxEasyDUT(this);
        }

        /// <summary>
        /// Values other than 1, 2 or 3 skip the switch but still perform the writes that follow it.
        /// </summary>
        public void Unlock_DUT(uint locklevel)
        {
            // The begin and end batch calls are paired through finally, so a failed write still
            // closes the logging batch.
            TimingLogger.OnStartBatchProcess(LogSource.Si55xx, USB, true, "Unlocking DUT");
            try
            {
                switch (locklevel)
                {
                    case 1 :
                        Write_Setting(Si5500Field.BUS_LOCK1_KEY, 2587147521ul);
                        break;
                    case 2 :
                        Write_Setting(Si5500Field.BUS_LOCK2_KEY, 4103779676ul);
                        break;
                    case 3 :
                        Write_Setting(Si5500Field.BUS_LOCK3_KEY, 1863951833ul);
                        break;
                }
                Write_Setting(Si5500Field.BUS_UNLOCK, 1);
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(USB);
            }
        }
        public void Relock_DUT(uint locklevel)
        {
            TimingLogger.OnStartBatchProcess(LogSource.Si55xx, USB, true, "Unlocking DUT");
            try
            {
                switch (locklevel)
                {
                    case 1 :
                        Write_Setting(Si5500Field.BUS_LOCK1_KEY, 2478252554ul);
                        break;
                    case 2 :
                        Write_Setting(Si5500Field.BUS_LOCK2_KEY, 3423475248ul);
                        break;
                    case 3 :
                        Write_Setting(Si5500Field.BUS_LOCK3_KEY, 1417490274ul);
                        break;
                }
                Write_Setting(Si5500Field.BUS_UNLOCK, 1);
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(USB);
            }
        }

        /// <summary>
        /// Polls every 100 ms until the boot state reaches at least min_state. With the default of
        /// 3000 ms that is about 30 reads. If max_msec is 0 or less, no read happens and it throws
        /// with boot state 0.
        /// </summary>
        public byte Wait_For_Bootstate(byte min_state, int max_msec = 3000)
        {
            Stopwatch timer = Stopwatch.StartNew();
            TimeSpan max_time = TimeSpan.FromMilliseconds(max_msec);

            byte bootstate = 0;
            while (timer.Elapsed < max_time)
            {
                bootstate = (byte)Read_Setting(Si5500Field.MCU_BOOTSTATE);
                if (bootstate >= min_state)
                {
                    return bootstate;
                }
                Thread.Sleep(100);
            }
            throw new Exception(string.Format("Bootstate was only {0}, but expected {1} after {2} ms", bootstate, min_state, max_msec));
        }

        private MajorMinorVersion Read_Version_From_DUT_Register(uint address)
        {
            // The high nibble is the major number and the low nibble the minor. For example, 0x21
            // gives 2.1.
            byte VR = Read_Register(address);
            return new MajorMinorVersion()
            {
                Major = VR.Extract_Bits(7, 4),
                Minor = VR.Extract_Bits(3, 0)
            };
        }

        public Si55xxStatusSnapshot Take_Status_Snapshot()
        {
            return (Si55xxStatusSnapshot)Status_Map.Take_Snapshot(this);
        }
    }
}
