using System;
using System.Linq;
using System.Threading;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.USBXp;
using CRB = global::A.CRB;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// Encapsulates a Si538x EEVB on a connected MCU board or
    /// offline simulated EEVB
    /// </summary>
    public class Si538xEEVB :
        CommonEEVB1<Si538xDesign, Si538xEEVB.RegulatorID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary, CommonEEVB1.DUTBoardInfo, CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo>,
        ISi538xEVB,
        ISi538xEEVB
    {
        // The names this board's signal table gives the two logic modes.
        private static class LogicMode
        {
            public const Com.ValmeRix.Timing.Misc.LogicMode PositiveLogic = Com.ValmeRix.Timing.Misc.LogicMode.Active_High;
            public const Com.ValmeRix.Timing.Misc.LogicMode NegativeLogic = Com.ValmeRix.Timing.Misc.LogicMode.Active_Low;
        }

        /// <summary>
        /// Constructor to hook up with an instance of MCU
        /// </summary>
        /// <param name="mcu"></param>
        public Si538xEEVB(Si538xMCU mcu) : base(mcu) { Construct2(); }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="part_id"></param>
        public Si538xEEVB(PartID part_id) : this(new CommonMCU1(true), part_id) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mcu"></param>
        /// <param name="part_id"></param>
        public Si538xEEVB(CommonMCU1 mcu, PartID part_id) : base(mcu)
        {
            // The family service is registered before anything else in this constructor, so it is
            // in place before the board table is searched and before Construct2 runs.
            PartFamilyService ctrl = PartFamilyServices.Register<Si538xPartFamilyService>();

            // Find returns null when no board entry has this part. Some parts appear more than
            // once in the table with different ID voltages. For those, the first entry added wins
            // here, e.g. Si5351 resolves to the 0.05 entry, not the 0.465 one.
            CommonEEVB1.DUTBoardInfo dut = Tables.DUT_Boards.Find(x => x.Part_ID == part_id);
            // An unknown part is tolerated only offline. On a connected board it throws, because
            // there is no ID voltage to construct with.
            if (dut == null)
            {
                // Offline, the Si5345 board entry is borrowed only to supply an ID voltage for
                // Construct2. Part_ID below still takes the requested part.
                if (mcu.Is_Offline)
                    dut = Tables.DUT_Boards.Find(x => x.Part_ID == PartID.Si5345);
                else throw new AGLException(CRB.Format(198882), part_id);
            }

            // Construct2 receives the nominal ID voltage of the matched or fallback board entry.
            // This constructor depends on dut being non-null at this point, which the checks above
            // ensure.
            Construct2(dut.ID_Voltage_Nominal);

            // This is set after Construct2, so the requested part overrides whatever the
            // construction step derived. Part_ID_Or_Fallback is also set because
            // Do_Define_DUT_Signals switches on it.
            Part_ID = Part_ID_Or_Fallback = part_id;
        }

        /// <summary>
        /// True if MAX14661 mux chips are used to switch various
        /// DUT related signals to MCU side
        /// </summary>
        public override Boolean Has_MAX14661_Mux { get { return base.Has_MAX14661_Mux; } }

        /// <summary>
        /// Returns part family supported by this instance
        /// </summary>
        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.Si538x_4x; } }

        /// <summary>
        /// The USBHID helper to manage bridging, GPIO port extender etc.
        /// </summary>
        public Si538xEVBHelper Helper { get; private set; }

        /// <summary>
        /// True if the DUT Board has an I2C_SEL pin on DUT socket;
        /// this determines how bus_locking_i2c_goto_slave_addr,
        /// bus_locking_i2c_pull_sda_low, bus_locking_i2c_read, and
        /// bus_locking_i2c_stop should behave.
        /// </summary>
        public override Boolean DUT_Board_Has_I2C_SEL
        {
            // This follows the signal table of the current part rather than a fixed board
            // property. Parts that reuse the I2C_SEL position for something else report false.
            // Examples are the Si5345, Si5346 and Si5348 groups, where the same position is OE_2,
            // and the _Alm boards.
            get { return Tables.DUT_Signals.ContainsKey(Si538xPinID.I2C_SEL); }
        }

        /// <summary>
        /// True if the connected DUT board requires some kind of
        /// indirect SPI (such as registers of I2C GPIO expander)
        /// </summary>
        public override Boolean Is_I2C_Indirect_Based
        {
            // Helper is only assigned in Detect_DUT_And_Configure_Comms. Reading this before
            // detection has run dereferences a null Helper.
            get { return Helper.Is_I2C_Indirect_Based; }
        }

        /// <summary>
        /// True if the connected DUT requires some kind of
        /// indirect SPI (such as Registers of I2C GPIO expander
        /// or bridging through EFM8)
        /// </summary>
        public override Boolean Is_SPI_Indirect_Based
        {
            // This has the same dependency on Helper as Is_I2C_Indirect_Based. It is also read
            // during detection to decide whether BSPI is created.
            get { return Helper.Is_SPI_Indirect_Based; }
        }

        /// <summary>
        /// True if setting the regulators to their values causes not only
        /// damage to the device but also any other device attached to the 
        /// same VDD. The design file is used to override other regulator
        /// settings such as those of code banks.
        /// </summary>
        public override Boolean Skip_Regulator_Setup_In_Design_Sync
        {
            // Board_ID is used instead of Part_ID. With no DUT board identified, Board_ID falls
            // back to Si5338, so regulator setup is then not skipped.
            get
            {
                // Only the two _Alm boards skip design-driven regulator setup. Si5328_Alm and
                // Si5359_Alm share signal layouts with these but are not listed here.
                return this.Board_ID == PartID.Si5358_Alm || this.Board_ID == PartID.Si5338_Alm;
            }
        }

        /// <summary>
        /// Sets the specified VDD Regulator to specific voltage
        /// </summary>
        /// <param name="regulator"></param>
        /// <param name="voltage"></param>
        /// <param name="enable_after_set"></param>
        /// <param name="pause_for_settle_time"></param>
        public void Set_Voltage_Regulator_Level(RegulatorID regulator, RegulatorVoltageID voltage, Boolean enable_after_set = true, Boolean pause_for_settle_time = false)
        {
            // Both enums are cast by numeric value. RegulatorID and RegulatorVoltageID must keep
            // the same numbering as their common counterparts, or the wrong regulator or level is
            // set.
            base.Set_Voltage_Regulator_Level((CommonEEVB1.RegulatorID)regulator, (CommonEEVB1.RegulatorVoltageID)voltage, enable_after_set, pause_for_settle_time);
        }

        /// <summary>
        /// Number of address 
        /// </summary>
        protected override int Num_Address_Bytes
        {
            // Device register addresses are sent as two bytes on the bus.
            get { return 2; }
        }

        /// <summary>
        /// Returns the board ID
        /// </summary>
        public override PartID Board_ID
        {
            // This reflects the inserted board, not the requested Part_ID. The two can differ
            // until detection adjusts Part_ID.
            get
            {
                if (this.DUT_Board != null) return this.DUT_Board.Part_ID;
                // With no identified DUT board, Si5338 is reported.
                // Skip_Regulator_Setup_In_Design_Sync is therefore false in that state.
                return PartID.Si5338;
            }
        }

        /// <summary>
        /// Translates from device-specific Regulator-ID to its common counterpart
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public override CommonEEVB1.RegulatorID? Map_Regulator_ID(Si538xEEVB.RegulatorID regulator_id)
        {
            // This is a plain numeric cast and never returns null here. It relies on each
            // RegulatorID value equalling the common value of the same name.
            return (CommonEEVB1.RegulatorID)regulator_id;
        }

        /// <summary>
        /// Translates from common Regulator-ID to its to its device-specific counterpart
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public override Si538xEEVB.RegulatorID? Map_Regulator_ID(CommonEEVB1.RegulatorID regulator_id)
        {
            // This is the reverse numeric cast, also never null. A common ID with no device
            // counterpart still yields an unnamed RegulatorID value, not null.
            return (Si538xEEVB.RegulatorID)regulator_id;
        }

        /// <summary>
        /// Defines the whole list of known DUT_Boards;
        /// </summary>
        protected override void Define_DUT_Boards()
        {
            // Each entry gives the part, two display strings, the nominal ID voltage and its
            // tolerance. For example, 0.05 with 0.02 accepts about 0.03 to 0.07, and the next
            // entry, 0.1 with 0.02, accepts about 0.08 to 0.12. A new entry should keep its window
            // clear of its neighbours'.
            Tables.DUT_Boards.Add_Voltage(PartID.Si5351, CRB.Format(187579), CRB.Format(198168), 0.05, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5340, CRB.Format(187579), CRB.Format(198207), 0.1, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5341, CRB.Format(187579), CRB.Format(198246), 0.145, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5345, CRB.Format(187579), CRB.Format(198285), 0.195, 0.02);
            // The _Alm entries use a wider tolerance of 0.025. For example, 0.24 accepts about
            // 0.215 to 0.265.
            Tables.DUT_Boards.Add_Voltage(PartID.Si5358_Alm, CRB.Format(187579), CRB.Format(198324), 0.24, 0.025);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5342, CRB.Format(198363), CRB.Format(198374), 0.33, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5347, CRB.Format(198363), CRB.Format(198413), 0.375, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5316, CRB.Format(198363), CRB.Format(198452), 0.42, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5338_Alm, CRB.Format(198491), CRB.Format(198502), 0.95, 0.025);
            // This is the second Si5351 entry, at a different ID voltage. Lookups by part return
            // the earlier entry, while detection by voltage can match either one.
            Tables.DUT_Boards.Add_Voltage(PartID.Si5351, CRB.Format(187579), CRB.Format(198541), 0.465, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5340, CRB.Format(187579), CRB.Format(198580), 0.51, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5341, CRB.Format(187579), CRB.Format(198619), 0.55, 0.02);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5346, CRB.Format(187579), CRB.Format(198658), 0.59, 0.02);
            // Tolerance narrows to 0.015 here. 0.675 accepts about 0.66 to 0.69, which stays clear
            // of 0.705's window starting near 0.69.
            Tables.DUT_Boards.Add_Voltage(PartID.Si5342, CRB.Format(198363), CRB.Format(198697), 0.675, 0.015);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5347, CRB.Format(198363), CRB.Format(198736), 0.705, 0.015);
            Tables.DUT_Boards.Add_Voltage(PartID.Si5366, CRB.Format(198775), CRB.Format(198786), 1.26, 0.02);

            // Validate runs after every entry is added, so new boards must be added above this
            // call.
            Tables.DUT_Boards.Validate();
        }

        /// <summary>
        /// Detect DUT and its board and sets-up communications (SPI or I2C)
        /// accordingly. Throws exception if DUT not found or is not supported.
        /// </summary>
        protected override void Detect_DUT_And_Configure_Comms()
        {
            // Helper must exist first. BSPI, firmware validation, comms setup and the indirect-bus
            // properties all read it.
            this.Helper = new Si538xEVBHelper(this);

            // A bridged SPI helper is only created for indirect SPI boards. Otherwise BSPI is
            // cleared to null, so it does not carry over from an earlier detection.
            this.BSPI = Helper.Is_SPI_Indirect_Based ? new BridgedSPIHelper(this.MCU) : null;

            // Firmware is checked before the DUT is powered. A failure here throws before any
            // regulator is touched.
            Helper.Validate_Firmware();

            // a-la unified API for client software: set-up power, but just in case it fails,
            // do not get knocked out and isntead pretend as if it succeeded.
            try
            {
                // The 3.3 V rail is enabled before the core rail, and neither waits on its own
                // (the last argument is false). The single sleep below covers both.
                Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDD_DUT_3P3V, true, false);
                Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDD_DUT_CORE, true, false);
                // This waits once for both rails to settle before comms are configured. Talking to
                // an unpowered or unsettled DUT could make Configure_Comms or board detection
                // fail.
                Thread.Sleep(Regulator_Settle_Time(true));
            }
            catch (Exception ex)
            {
                // Only a warning is logged, and detection continues as if power came up. Later
                // comms or detection steps are then the ones that fail if the DUT is really
                // unpowered.
                Report.WARNING(CRB.Format(186914), ex.Message);
            }

            // Comms are configured after power and settle. The board can only be detected once the
            // bus is configured.
            Helper.Configure_Comms();

            // Part_ID is replaced by what the inserted board reports. Any part passed to the
            // constructor is overridden once detection runs.
            this.Part_ID = Si538xUtils.Detect_Board(this).Part_ID;

            // This must follow detection because it works from the detected Part_ID.
            Adjust_Part_ID_And_Set_DUT_ID();
        }

        /// <summary>
        /// Defines the set of DUT signals for given Part_ID using provided table
        /// </summary>
        /// <param name="table"></param>
        protected override void Do_Define_DUT_Signals(Si538xDUTSignalDictionary table)
        {
            // This switches on Part_ID_Or_Fallback, not Part_ID. Each case lists the column layout
            // as byte, bit, a connector number and a hex code, followed by direction, logic sense
            // and output mode. Parts grouped in one case share one layout.
            switch (Part_ID_Or_Fallback)
            {
                case PartID.Si5351:
                case PartID.Si5356:
                    // The four serial pins sit on byte 0, bits 0 to 3, in every case except the
                    // Si5328_Alm/Si5338_Alm group, which has none.
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    // Byte 2 bit 3 and onward are the control and status pins. NegativeLogic
                    // entries are active low, and Board2DUT entries are outputs of the DUT that
                    // the board reads.
                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.PDN, CRB.Format(187239), 2 /*byte o*/, 7, 31, 0x17, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL0, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL1, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.SYNC, CRB.Format(187325), 3 /*byte o*/, 3, 27, 0x1f, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    break;

                case PartID.Si5341:
                case PartID.Si5344:
                case PartID.Si5392:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/ , 0, 6, 0x01, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 0x03, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 0x05, SignalDirection.Bidirection);
                    // Only this group gives A0_CS an explicit push-pull output mode. The null
                    // logic mode passes no logic sense, as the other groups do by omission.
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output, default(Com.ValmeRix.Timing.Misc.LogicMode?), GPOMode.PushPull);

                    // FDEC and FINC take bits 0 and 2 of byte 2. Bit 1 is left unassigned in this
                    // group.
                    table.Add(Si538xPinID.FDEC, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.FINC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL0, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL1, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);

                    // The S0 to S3 status pins occupy byte 3, bits 4 to 7, in order.
                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S1, CRB.Format(187480), 3 /*byte o*/, 5, 25, 0x23, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S2, CRB.Format(187411), 3 /*byte o*/, 6, 24, 0x25, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S3, CRB.Format(187434), 3 /*byte o*/, 7, 23, 0x27, SignalDirection.Input, LogicMode.NegativeLogic);

                    break;

                case PartID.Si5340:
                case PartID.Si5349:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.FDEC, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.FINC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL0, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL1, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.SYNC, CRB.Format(187325), 3 /*byte o*/, 3, 27, 0x1f, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    // This group has only S0 to S2, so byte 3 bit 7 stays unassigned.
                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S1, CRB.Format(187480), 3 /*byte o*/, 5, 25, 0x23, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S2, CRB.Format(187411), 3 /*byte o*/, 6, 24, 0x25, SignalDirection.Input, LogicMode.NegativeLogic);

                    break;

                case PartID.Si5342:
                case PartID.Si5343:
                case PartID.Si5395:
                case PartID.Si5398:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 0x01, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 0x03, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 0x05, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL0, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL1, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);

                    break;

                case PartID.Si5347:
                case PartID.Si5397:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    // This part exposes two LOL outputs and two OE inputs. They reuse the
                    // positions that other groups give to LOL, PDN, OE and SYNC.
                    table.Add(Si538xPinID.LOL_A, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_B, CRB.Format(187239), 2 /*byte o*/, 7, 31, 0x17, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE_0, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE_1, CRB.Format(187325), 3 /*byte o*/, 3, 27, 0x1f, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    break;

                case PartID.Si5345:
                case PartID.Si5394:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    // In this group, byte 2 bit 0 is a status input (S4), not FDEC.
                    table.Add(Si538xPinID.S4, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.OE_3, CRB.Format(187369), 2 /*byte o*/, 1, 37, 0x0b, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    // FINC and FDEC are both mapped to byte 2 bit 2 with the same code, so driving
                    // either one drives the same line.
                    table.Add(Si538xPinID.FINC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.FDEC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.LOL_A, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    // OE_2 occupies the position that other groups use for I2C_SEL. Because of
                    // that, DUT_Board_Has_I2C_SEL is false for this group.
                    table.Add(Si538xPinID.OE_2, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_B, CRB.Format(187239), 2 /*byte o*/, 7, 31, 0x17, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE_0, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    // LOL_C and LOL_D take the byte 3 bits that other groups use for IN_SEL0 and
                    // IN_SEL1.
                    table.Add(Si538xPinID.LOL_C, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_D, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE_1, CRB.Format(187325), 3 /*byte o*/, 3, 27, 0x1f, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S1, CRB.Format(187480), 3 /*byte o*/, 5, 25, 0x23, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S2, CRB.Format(187411), 3 /*byte o*/, 6, 24, 0x25, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S3, CRB.Format(187434), 3 /*byte o*/, 7, 23, 0x27, SignalDirection.Input, LogicMode.NegativeLogic);
                    break;

                case PartID.Si5324:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL0, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL1, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    break;

                case PartID.Si5316:
                case PartID.Si5315:
                case PartID.Si5328:
                case PartID.Si5396:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.S4, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S5, CRB.Format(187369), 2 /*byte o*/, 1, 37, 0x0b, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.I2C_SEL, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL0, CRB.Format(187281), 3 /*byte o*/, 1, 29, 0x1b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.IN_SEL1, CRB.Format(187302), 3 /*byte o*/, 2, 28, 0x1d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S1, CRB.Format(187480), 3 /*byte o*/, 5, 25, 0x23, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S2, CRB.Format(187411), 3 /*byte o*/, 6, 24, 0x25, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S3, CRB.Format(187434), 3 /*byte o*/, 7, 23, 0x27, SignalDirection.Input, LogicMode.NegativeLogic);
                    break;

                case PartID.Si5346:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.FDEC, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.S5, CRB.Format(187369), 2 /*byte o*/, 1, 37, 0x0b, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.FINC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    // LOL_T0 and LOL_T4 are the only status pins on the LOL positions for this
                    // part.
                    table.Add(Si538xPinID.LOL_T0, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE_2, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_T4, CRB.Format(187239), 2 /*byte o*/, 7, 31, 0x17, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE_0, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE_1, CRB.Format(187325), 3 /*byte o*/, 3, 27, 0x1f, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S1, CRB.Format(187480), 3 /*byte o*/, 5, 25, 0x23, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S2, CRB.Format(187411), 3 /*byte o*/, 6, 24, 0x25, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S3, CRB.Format(187434), 3 /*byte o*/, 7, 23, 0x27, SignalDirection.Input, LogicMode.NegativeLogic);
                    break;

                case PartID.Si5348:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 1, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 3, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 5, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.S4, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S5, CRB.Format(187369), 2 /*byte o*/, 1, 37, 0x0b, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.FINC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    // As in the Si5345 group, FDEC shares FINC's byte 2 bit 2.
                    table.Add(Si538xPinID.FDEC, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.LOL, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.RST, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE_2, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE_0, CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE_1, CRB.Format(187325), 3 /*byte o*/, 3, 27, 0x1f, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    table.Add(Si538xPinID.S0, CRB.Format(187457), 3 /*byte o*/, 4, 26, 0x21, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S1, CRB.Format(187480), 3 /*byte o*/, 5, 25, 0x23, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S2, CRB.Format(187411), 3 /*byte o*/, 6, 24, 0x25, SignalDirection.Input, LogicMode.NegativeLogic);
                    table.Add(Si538xPinID.S3, CRB.Format(187434), 3 /*byte o*/, 7, 23, 0x27, SignalDirection.Input, LogicMode.NegativeLogic);
                    break;

                case PartID.Si5358_Alm:
                case PartID.Si5359_Alm:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 0x01, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 0x03, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 0x05, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    table.Add(Si538xPinID.FDEC, CRB.Format(187348), 2 /*byte o*/, 0, 38, 0x09, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    // In this group, byte 2 bits 1 to 4 carry FINC, RST, INTR and OE. Those are
                    // positions that other groups use for different signals, so the layout must
                    // not be merged with theirs.
                    table.Add(Si538xPinID.FINC, CRB.Format(187369), 2 /*byte o*/, 1, 37, 0x0b, SignalDirection.Output, LogicMode.NegativeLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.RST, CRB.Format(187390), 2 /*byte o*/, 2, 36, 0x0d, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.INTR, CRB.Format(187155), 2 /*byte o*/, 3, 35, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.OE, CRB.Format(187176), 2 /*byte o*/, 4, 34, 0x11, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);

                    // Only Si5358_Alm gets LOL_A. On Si5359_Alm, byte 2 bit 7 stays unassigned.
                    if (this.Part_ID_Or_Fallback == PartID.Si5358_Alm)
                    {
                        table.Add(Si538xPinID.LOL_A, CRB.Format(187239), 2 /*byte o*/, 7, 31, 0x17, SignalDirection.Input, LogicMode.PositiveLogic);
                    }

                    // This Add call takes an extra leading string compared to the others in this
                    // group.
                    table.Add(Si538xPinID.LOL_B, CRB.Format(187503), CRB.Format(187260), 3 /*byte o*/, 0, 30, 0x19, SignalDirection.Input, LogicMode.PositiveLogic);

                    // LOL_C is also Si5358_Alm only. On Si5359_Alm, byte 2 bit 5 stays unassigned.
                    if (this.Part_ID_Or_Fallback == PartID.Si5358_Alm)
                    {
                        table.Add(Si538xPinID.LOL_C, CRB.Format(187197), 2 /*byte o*/, 5, 33, 0x13, SignalDirection.Input, LogicMode.PositiveLogic);
                    }

                    table.Add(Si538xPinID.LOL_D, CRB.Format(187218), 2 /*byte o*/, 6, 32, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);

                    // Both flags are cleared for this group. Mode configuration and SPI to the DUT
                    // are not offered for these parts.
                    Supports_DUT_Mode_Config = false;
                    Supports_DUT_SPI = false;
                    break;

                case PartID.Si5328_Alm:
                case PartID.Si5338_Alm:
                    // This group uses empty names and a different connector numbering in the third
                    // numeric column, e.g. RST is 4 here versus 34 elsewhere. Byte, bit and code
                    // still follow the common scheme.
                    table.Add(Si538xPinID.RST, "", 2 /*byte o*/, 4, 4, 17, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    // BOOTLOADER exists only in this group, at byte 3 bit 7.
                    table.Add(Si538xPinID.BOOTLOADER, "", 3 /*byte o*/, 7, 15, 0x27, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.OE, "", 3 /*byte o*/, 0, 8, 0x19, SignalDirection.Output, LogicMode.PositiveLogic, GPOMode.PushPull);
                    table.Add(Si538xPinID.LOL_A, "", 3 /*byte o*/, 1, 9, 0x1b, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_B, "", 3 /*byte o*/, 2, 10, 0x1d, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_C, "", 2 /*byte o*/, 7, 7, 0x17, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.LOL_D, "", 2 /*byte o*/, 3, 3, 0x0f, SignalDirection.Input, LogicMode.PositiveLogic);
                    table.Add(Si538xPinID.INTR, "", 2 /*byte o*/, 6, 6, 0x15, SignalDirection.Input, LogicMode.PositiveLogic);

                    // SPI is explicitly enabled and I2C disabled for this group.
                    // DUT_Board_Has_I2C_SEL is also false here.
                    Supports_DUT_Mode_Config = false;
                    Supports_DUT_SPI = true;
                    Supports_DUT_I2C = false;
                    break;

                // Si5338 defines only the serial pins. It is also the Board_ID reported when no
                // board is identified.
                case PartID.Si5338:
                    table.Add(Si538xPinID.SCLK, CRB.Format(187123), 0 /*byte o*/, 0, 6, 0x01, SignalDirection.Output);
                    table.Add(Si538xPinID.A1_SDO, CRB.Format(187132), 0 /*byte o*/, 1, 5, 0x03, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.SDA_SDIO, CRB.Format(187141), 0 /*byte o*/, 2, 4, 0x05, SignalDirection.Bidirection);
                    table.Add(Si538xPinID.A0_CS, CRB.Format(187150), 0 /*byte o*/, 3, 3, 7, SignalDirection.Output);

                    break;

                // For an unlisted part, a warning is logged and GPIO and I2C support are turned
                // off, leaving the signal table empty.
                default:
                    Report.WARNING(CRB.Format(198825), Part_ID_Or_Fallback);

                    this.Supports_DUT_GPIO = false;
                    this.Supports_DUT_I2C = false;
                    break;
            }
        }

        /// <summary>
        /// Reads firmware version of attached MCU board
        /// </summary>
        System.Version ISi538xEEVB.Read_Firmware_Version()
        {
            // Returns the version the base class already holds rather than querying the board
            // again.
            return base.MCU_Firmware_Version;
        }

        /// <summary>
        /// Reads serial number of attached MCU board
        /// </summary>
        String ISi538xEEVB.Read_MCU_Board_Serial_Number()
        {
            return base.MCU_Board_Serial_Number;
        }

        /// <summary>
        /// Reads serial number of attached DUT Board
        /// </summary>
        string ISi538xEEVB.Read_DUT_Board_Serial_Number()
        {
            return base.DUT_Board_Serial_Number;
        }

        /// <summary>
        /// Returns details ABOUT the DUT board currently inserted into EEVB, if any.
        /// Returns null if there is no DUT board inserted or it could not be identified.
        /// </summary>
        CommonEEVB1.DUTBoardActualInfo ISi538xEEVB.DUT_Board
        {
            get { return base.DUT_Board; }
        }
        
        /// <summary>
        /// Returns table for construction
        /// </summary>
        CommonEEVB1<Si538xDesign, RegulatorID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary, CommonEEVB1.DUTBoardInfo, CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo>.InfoTables ISi538xEEVB.Tables
        {
            get { return base.Tables; }
        }

        /// <summary>
        /// Simulates detection of Part-ID by panel button
        /// </summary>
        PartID ISi538xEEVB.Part_ID
        {
            // Setting this only replaces Part_ID. The signal table and board entry are not rebuilt
            // by this setter.
            get { return Part_ID; }
            set { Part_ID = value; }
        }

        /// <summary>
        /// Sets I2C speed down to stabilize communications
        /// </summary>
        int ISi538xEEVB.Fast_Mode
        {
            get
            {
                return Fast_Mode;
            }
            set
            {
                Fast_Mode = value;
            }

        }

        /// <summary>
        /// Sets specified DUT signal to desired label. It cannot be arbitrary voltage.
        /// Rather, it must be either logic high or logic low.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="on"></param>
        void ISi538xEEVB.Set_DUT_Signal(Si538xPinID signal, Boolean on)
        {
            base.Set_DUT_Signal(signal, on);
        }

        /// <summary>
        /// Sets specified DUT signal to desired level
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="on"></param>
        void ISi538xEEVB.Set_DUT_Signal(Si538xPinID signal, SignalState on)
        {
            base.Set_DUT_Signal(signal, on);
        }

        /// <summary>
        /// Returns state of the specified DUT signal
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        SignalState ISi538xEEVB.Read_DUT_Signal(Si538xPinID signal)
        {
            return base.Read_DUT_Signal(signal);
        }

        /// <summary>
        /// Device-specific voltage regulators
        /// </summary>
        [Serializable]
        public enum RegulatorID
        {
            /// <summary>
            /// These numbers are cast directly to CommonEEVB1.RegulatorID. Do not reorder them or
            /// insert values.
            /// </summary>
            VDD_DUT_CORE = 0,
            VDD_AUX = 1,
            VDD_0 = 2,
            VDD_1 = 3,
            VDD_2 = 4,
            VDD_3 = 5,
            VDD_4 = 6,
            VDD_5 = 7,
            VDD_6 = 8,
            VDD_7 = 9,
            VDD_8 = 10,
            VDD_9 = 11,
            /// <summary>
            /// VDD_DUT_3P3V and VDD_DUT_CORE are the two rails that detection powers before setting
            /// up comms.
            /// </summary>
            VDD_DUT_3P3V = 12,
            VDD_REFCLK = 13,
        }

        /// <summary>
        /// Device-specific regulator voltage levels
        /// </summary>
        [Serializable]
        public enum RegulatorVoltageID
        {
            /// <summary>
            /// The values are in ascending voltage order and are cast by number to the common
            /// voltage enum. Inserting a level shifts every later value.
            /// </summary>
            V0P90 = 0,
            V0P95 = 1,
            V1P00 = 2,
            V1P05 = 3,
            V1P10 = 4,
            V1P35 = 5,
            V1P42 = 6,
            V1P50 = 7,
            V1P57 = 8,
            V1P62 = 9,
            V1P65 = 10,
            V1P71 = 11,
            V1P80 = 12,
            V1P89 = 13,
            V1P98 = 14,
            V2P25 = 15,
            V2P37 = 16,
            V2P50 = 17,
            V2P62 = 18,
            V2P75 = 19,
            V2P97 = 20,
            V3P14 = 21,
            V3P30 = 22,
            V3P46 = 23,
            V3P63 = 24,
        }
    }
}
