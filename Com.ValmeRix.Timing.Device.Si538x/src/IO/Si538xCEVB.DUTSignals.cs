/*
 * Fills the board's DUT signal table with the signals for the part that Part_ID_Or_Fallback names.
 * Initialize_DUT_Signals reads that value in one switch and runs the matching case. Each case
 * appends its signals one dutSignals.Add call at a time. Each call passes a pin ID, a Q.FL value,
 * four numbers, a direction and, in the longer form, a logic mode and an output mode. The
 * dictionary comes from base.Tables, so the entries end up in state that the rest of the class
 * reads. A part with no case reaches the default branch, which throws before adding anything, and
 * the Si5397 case also clears base.Supports_DUT_SPI.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xCEVB : Com.ValmeRix.Timing.Device.Common1.IO.CommonCEVB1WithTablesAndFourStateRegulators<Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB, Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.InfoTables, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.BoardInfo, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.I2CDevice, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.RegulatorVoltageID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.RegulatorInfo, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.RegulatorInfoDictionary, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.VoltageMuxChannel, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.VoltageMuxInfo, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.MCUSignalID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUTSignal, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUTSignalDictionary>, Com.ValmeRix.Timing.Device.Si538x.IO.ISi538xEVB, Com.ValmeRix.Timing.Device.Common1.IO.ICommonEVB1WithTables, Com.ValmeRix.Timing.Device.Common1.IO.ICommonEVB1, Com.ValmeRix.Timing.Device.IO.IEVBWithOutputRegulators, Com.ValmeRix.Timing.Device.IO.IEVB, Com.ValmeRix.Timing.Device.IO.IRequestAPIBase, Com.ValmeRix.Timing.Device.IO.IRegisterProgrammerMultiByte, Com.ValmeRix.Timing.Device.IO.IRegisterProgrammer, Com.ValmeRix.Timing.Device.IO.IBoard
    {
        /// <summary>
        /// Each case lists its signals in full, and stacked case labels are the only sharing. A new
        /// part therefore needs its own complete list, or a label added to an existing case. This
        /// method neither creates nor clears the dictionary. base.Tables must already hold an
        /// EVBInfoTables with a usable DUT_Signals, or the first line fails.
        /// </summary>
        private void Initialize_DUT_Signals()
        {
            // The cast names the EVBInfoTables nested in the generic base CommonEVB1WithTables,
            // built with this board's design, table, device, regulator, pin and signal types. If
            // base.Tables holds any other runtime type, the cast throws InvalidCastException. If
            // it is null, reading DUT_Signals throws NullReferenceException. The entries below go
            // into this existing dictionary, not a copy, so later readers of Tables.DUT_Signals
            // see them.
            Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUTSignalDictionary dutSignals = ((Com.ValmeRix.Timing.Device.Common1.IO.CommonEVB1WithTables<Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.InfoTables, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.I2CDevice, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB.RegulatorVoltageID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUTSignal, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUTSignalDictionary>.EVBInfoTables)base.Tables).DUT_Signals;
            // Rules that hold for every call in this switch: the fourth number is always 0, and
            // every nine-argument call passes Active_High. Every Input passes null as its last
            // argument. Outputs pass PushPull, except I2C_SEL in the Si5342, Si5340-group and
            // Si5388A lists, which pass null. Stacked labels share one list; for example, Si5380
            // and Si5383 both run the thirteen Adds below.
            switch (Part_ID_Or_Fallback)
            {
                // Si5380/Si5383 list, 13 entries. After the four SCLK, A1_SDO, SDA_SDIO and A0_CS
                // entries it registers LOL, RST, I2C_SEL, INTR, PDN, OE, IN_SEL0, IN_SEL1 and
                // SYNC. The later lists are easiest to read as changes against this one.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5380:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5383:
                    // Every list except Si5397 and Si5380A/Si5383A starts with these four
                    // seven-argument calls, identical in each case, with no logic mode or output
                    // mode. Their second and third numbers always sum to 6: 0 with 6, 1 with 5, 2
                    // with 4 and 3 with 3.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    // A0_CS is the only entry in this method registered as Input_Output. Its
                    // neighbours are fixed as Output (SCLK, SDA_SDIO) or Input (A1_SDO).
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    // Rows whose first number is 2 or 3 use the nine-argument form. In every such
                    // row here, the third number equals 54 minus 8 times the first minus the
                    // second. For LOL: 54 − 16 − 3 = 35. For OE two lines down: 54 − 24 − 0 = 30.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // I2C_SEL is a PushPull Output in this list and in the Si5384, Si5395,
                    // Si5393-group and Si5394 lists. The Si5342, Si5340-group and Si5388A lists
                    // pass null instead.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // INTR is the only signal registered in every case, always as an Input with
                    // HWWZ and the numbers 2, 6, 32. Code that depends on one DUT signal existing
                    // for any supported part can rely only on this one.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    // The HWXA slot (2, 7, 31) holds a different pin depending on the part. PDN
                    // sits here only in the Si5380/Si5383 and Si5384/Si5385 lists. The
                    // Si5395/Si538A list puts SYNC here, the Si5393 group LOL_C, and Si5388A
                    // LOS_2.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.PDN, Q.FL.HWXA, 2, 7, 31, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // The HWXB slot (3, 0, 30) is OE here. The Si5393-group, Si5388A and Si5394
                    // lists register it as OE_0 with the same numbers, so code that needs it must
                    // check both pin IDs.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // IN_SEL0 and IN_SEL1 take (3, 1, 29) and (3, 2, 28). The Si5393 group turns
                    // those two slots into LOL_A and LOL_B inputs, and Si5388A into LOL_T0 and
                    // LOL_T4.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL0, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL1, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // SYNC here uses HWXE (3, 3, 27). Most later lists (Si5395, Si5340 group,
                    // Si5393 group, Si5388A, Si5397, Si5380A) give that slot to FINC. For these
                    // two parts, nothing is registered as FINC.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SYNC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5384/Si5385 list, 11 entries. It matches the Si5380/Si5383 list without LOL
                // and SYNC, so the (2, 3, 35) and (3, 3, 27) slots get no entry for these parts,
                // while PDN stays.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5384:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5385:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.PDN, Q.FL.HWXA, 2, 7, 31, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL0, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL1, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5342 list, 11 entries. It drops PDN and SYNC from the Si5380/Si5383 list but
                // keeps LOL. It is also the first list where I2C_SEL passes null as its output
                // mode.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5342:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // Pin, Q.FL value, numbers and direction match the Si5380/Si5383 entry. Only
                    // the last argument differs: null instead of PushPull.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL0, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL1, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5395/Si538A list, 14 entries, the longest of the lists that use plain LOL and
                // OE. It adds FDEC at HWXG (2, 0, 38) and FINC at HWXE (3, 3, 27). SYNC moves to
                // the (2, 7, 31) slot, and there is no PDN entry.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5395:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si538A:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    // FDEC is the first signal with first number 2 and second number 0. Checking
                    // the slot formula: 54 − 16 − 0 = 38.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FDEC, Q.FL.HWXG, 2, 0, 38, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    // SYNC here is registered with HWXA and (2, 7, 31). The Si5380/Si5383 list
                    // registers it with HWXE and (3, 3, 27), so its slot depends on the part ID.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SYNC, Q.FL.HWXA, 2, 7, 31, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL0, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL1, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FINC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5340/Si5341/Si5346/Si5347/Si5348 list, 13 entries. It equals the Si5395/Si538A
                // list without SYNC, and I2C_SEL takes null as its output mode, as in the Si5342
                // list.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5340:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5341:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5346:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5347:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5348:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    // FDEC uses HWXG (2, 0, 38) here and in the Si5395 and Si5388A lists. The
                    // Si5393-group, Si5397 and Si5380A/Si5383A lists register FDEC at HXAL (3, 7,
                    // 23).
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FDEC, Q.FL.HWXG, 2, 0, 38, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // This null output mode on an Output matches the Si5342 and Si5388A lists. The
                    // Si5395/Si538A list, which is otherwise the same apart from SYNC, passes
                    // PushPull.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL0, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.IN_SEL1, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FINC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5383F/Si5384F/Si5393 list, 18 entries, as many as Si5388A and more than any
                // other case. Instead of LOL and OE it registers LOL_A through LOL_D and
                // OE_0/OE_1. It also adds DSPLL_SEL0/DSPLL_SEL1 and LOS_XAXB, and it has no
                // IN_SEL, PDN or SYNC entry.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5383F:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5384F:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5393:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    // HWXG (2, 0, 38) is an Input with null mode here. The Si5395 and Si5340 lists
                    // drive the same slot as a PushPull FDEC Output, so a slot's direction depends
                    // on the part, not the slot.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOS_XAXB, Q.FL.HWXG, 2, 0, 38, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    // DSPLL_SEL0 and DSPLL_SEL1 fill (2, 1, 37) and (2, 2, 36). The slot formula
                    // gives 54 − 16 − 1 = 37 and 54 − 16 − 2 = 36. Si5388A uses the same slots for
                    // OE_1 and OE_2.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.DSPLL_SEL0, Q.FL.HWXH, 2, 1, 37, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.DSPLL_SEL1, Q.FL.HWXI, 2, 2, 36, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // LOL_D takes the HWWW (2, 3, 35) slot that other lists give to plain LOL.
                    // LOL_C at (2, 7, 31) and LOL_A/LOL_B at (3, 1, 29)/(3, 2, 28) make Inputs of
                    // slots that other lists use for Outputs.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_D, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_C, Q.FL.HWXA, 2, 7, 31, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_0, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_A, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_B, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FINC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // OE_1 and FDEC take (3, 6, 24) and (3, 7, 23), with HXAK and HXAL. No list
                    // before this case uses those two slots. The formula gives 54 − 24 − 6 = 24
                    // and 54 − 24 − 7 = 23.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_1, Q.FL.HXAK, 3, 6, 24, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FDEC, Q.FL.HXAL, 3, 7, 23, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5388A list, 18 entries. It has three OE outputs (OE_0 to OE_2), three LOS
                // inputs (LOS_0 to LOS_2), and LOL_T0, LOL_T4 and LOL_A as inputs, besides FDEC,
                // FINC, RST, I2C_SEL and INTR. As in the Si5342 list, I2C_SEL passes null as its
                // output mode.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5388A:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FDEC, Q.FL.HWXG, 2, 0, 38, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_1, Q.FL.HWXH, 2, 1, 37, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_2, Q.FL.HWXI, 2, 2, 36, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // LOS_1 sits in the HWWW (2, 3, 35) slot that the Si5380 list uses for LOL,
                    // and LOS_2 two lines down takes the (2, 7, 31) slot. Both are Inputs with
                    // null mode.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOS_1, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOS_2, Q.FL.HWXA, 2, 7, 31, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_0, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_T0, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_T4, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FINC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // LOL_A and LOS_0 use HXAN (3, 4, 26) and HXAO (3, 5, 25). Of the earlier
                    // cases, only this one reaches those slots; Si5397 below also uses them.
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_A, Q.FL.HXAN, 3, 4, 26, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOS_0, Q.FL.HXAO, 3, 5, 25, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    break;
                // Si5397 list, 8 entries, with no SCLK, A1_SDO, SDA_SDIO or A0_CS entry and an
                // order that starts with FINC and FDEC. LOL_A through LOL_D sit at different slots
                // than in the Si5393 group. For example, LOL_C here is at (2, 3, 35), not (2, 7,
                // 31).
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5397:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FINC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FDEC, Q.FL.HXAL, 3, 7, 23, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_A, Q.FL.HXAO, 3, 5, 25, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_B, Q.FL.HZSF, Q.FL.HXAK, 3, 6, 24, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_C, Q.FL.HWWW, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_D, Q.FL.HXAN, 3, 4, 26, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    // This is the only assignment to Supports_DUT_SPI in the method, and it only
                    // ever sets false. For every other part the flag keeps whatever value the base
                    // held before this call.
                    base.Supports_DUT_SPI = false;
                    break;
                // Si5380A/Si5383A list, five entries: FINC, FDEC, LOL, INTR and OE. LOL is
                // registered at HXAK (3, 6, 24), not the HWWW (2, 3, 35) slot the Si5380/Si5383
                // list uses.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5380A:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5383A:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FINC, Q.FL.HWXE, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.FDEC, Q.FL.HXAL, 3, 7, 23, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL, Q.FL.HXAK, 3, 6, 24, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Si5394 list, 12 entries. It has the four leading serial entries plus LOS_XAXB,
                // RST, I2C_SEL with PushPull, INTR, OE_0, LOL_A, LOL_B and OE_1. It has no LOL,
                // FINC, FDEC or SYNC entry.
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5394:
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SCLK, Q.FL.HWWS, 0, 0, 6, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A1_SDO, Q.FL.HWWT, 0, 1, 5, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.SDA_SDIO, Q.FL.HWWU, 0, 2, 4, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.A0_CS, Q.FL.HWWV, 0, 3, 3, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input_Output);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOS_XAXB, Q.FL.HWXG, 2, 3, 35, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.RST, Q.FL.HWWX, 2, 4, 34, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.I2C_SEL, Q.FL.HWWY, 2, 5, 33, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.INTR, Q.FL.HWWZ, 2, 6, 32, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_0, Q.FL.HWXB, 3, 0, 30, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_A, Q.FL.HWXC, 3, 1, 29, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.LOL_B, Q.FL.HWXD, 3, 2, 28, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Input, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, null);
                    dutSignals.Add(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPinID.OE_1, Q.FL.HXAK, 3, 3, 27, 0, Com.ValmeRix.Timing.Device.Misc.SignalDirection.Output, Com.ValmeRix.Timing.Misc.LogicMode.Active_High, Com.ValmeRix.Timing.Device.IO.GPOMode.PushPull);
                    break;
                // Any part ID without a case lands here, including values the PartID enum may hold
                // that this switch does not name. The throw comes before any Add, so DUT_Signals
                // is left untouched by this call. The caller's initialization stops unless it
                // catches the throw. Part_ID_Or_Fallback is read again and passed into the thrown
                // object.
                default:
                    throw new A.AGL(Q.FL.HWWR, Part_ID_Or_Fallback);
            }
            return;
        }
    }
}
