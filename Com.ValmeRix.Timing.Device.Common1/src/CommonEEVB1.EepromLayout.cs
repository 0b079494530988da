/*
 * Builds a board EEPROM address map by registering named locations in Tables.Eeprom. Each location
 * gets a key from CommonEEVB1.EepromLoc, a first address, a last address and a description text.
 * The map starts with a flag byte at 0, then fourteen blocks of fifteen one-byte entries from 1 to
 * 210, eight two-byte entries from 211 to 226, five groups of four one-byte entries from 227 to
 * 246, and a revision byte at 250. The method keeps no state of its own; everything it produces is
 * held by the Tables.Eeprom object it fills. Calls run in ascending address order and no address
 * is registered twice.
 */
namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    #region Directives

    using System.Collections.Generic;

    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Misc;

    #endregion
    /// <summary>
    /// This class defines a base device EEVB.
    /// Currently used as the specialized classes for the SiLL01 and SiLL02.
    /// </summary>
    /// <typeparam name="TDesign">Generic type for the design of the specific device.</typeparam>
    /// <typeparam name="TDUTSignalID">Generic type for the DUT Signal ID.  Used for pin enable/disable configuration.</typeparam>
    /// <typeparam name="TDUTSignal">Generic type for the DUT Signal for the pin enable/disable configuration.</typeparam>
    /// <typeparam name="TDUTSignalDictionary">Generic type for the DUT Signal Dictionary for pin enable/disable configuration.</typeparam>
#pragma warning disable 693
    public abstract partial class CommonEEVB1<TDesign,
                                      TRegulatorID,
                                      TDUTSignalID,
                                      TDUTSignal,
                                      TDUTSignalDictionary,
                                      TDUTBoardInfo,
                                      TDUTBoardList,
                                      TDUTBoardActualInfo> :
                          CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign,
                                                                    TRegulatorID,
                                                                    TDUTSignalID,
                                                                    TDUTSignal,
                                                                    TDUTSignalDictionary,
                                                                    TDUTBoardInfo,
                                                                    TDUTBoardList,
                                                                    TDUTBoardActualInfo>.InfoTables,
                                               CommonEEVB1.I2CDevice,
                                               CommonEEVB1.RegulatorID,
                                               CommonEEVB1.RegulatorVoltageID,
                                               TDUTSignalID,
                                               TDUTSignal,
                                               TDUTSignalDictionary>,
                          ICommonEEVB1
        where TDesign : ISingleDeviceDesign
        where TRegulatorID : struct
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
        where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
        where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
        where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
    {
        #region Methods
        // This method name is extremely ugly, but it is reflected and should never be directly called.  
        private void My_Deposit_EEPROM_Default_Values()
        {
            // Address 0 comes before all the blocks and is the only entry with a non-empty
            // description. That text describes the byte bit by bit and stays attached to this
            // location. Start and end are both 0, so it is a single byte, and the bits named in
            // the text, 7 down to 0, cover exactly that byte. Widening this entry would overlap
            // address 1, which the first block below already uses.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.EEPROM_Defaults_Were_Written,0,0,"Bit7: REFB DAC; Bit 6: Software Reset; Bit5: SMBus Address Selection. Bit4: Power Down Control Register Selection (remainder of bits); Bit3: OEB_COMB; Bit[2:0]: Power Down Control Value [Ext_to_USBDebug;Ext_to_MuxB;Ext_to_MuxA]");
            // This starts the first of fourteen blocks of fifteen one-byte entries. Every block
            // uses the same fifteen suffixes in the same order, 1P62V through 3P63V. So with block
            // index g (0 to 13) and suffix index i (0 to 14), an entry's address is 1 + 15*g + i.
            // This VDD_DUT_Core block is g = 0, so 1P62V is at 1 and 3P63V at 15. The blocks that
            // follow are, in order, VDD_AUX, VDDO_0 to VDDO_9, VDD_DUT_3P3V and VDD_REFCLK, for g
            // from 1 to 13.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_1P62V_R1_R2_Offset,1,1,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_1P71V_R1_R2_Offset,2,2,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_1P80V_R1_R2_Offset,3,3,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_1P89V_R1_R2_Offset,4,4,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_1P98V_R1_R2_Offset,5,5,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_2P25V_R1_R2_Offset,6,6,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_2P37V_R1_R2_Offset,7,7,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_2P50V_R1_R2_Offset,8,8,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_2P62V_R1_R2_Offset,9,9,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_2P75V_R1_R2_Offset,10,10,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_2P97V_R1_R2_Offset,11,11,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_3P14V_R1_R2_Offset,12,12,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_3P30V_R1_R2_Offset,13,13,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_3P46V_R1_R2_Offset,14,14,"");
            // This is the last entry of the first block (g = 0, i = 14, so 1 + 0 + 14 = 15). The
            // next block starts at 16 with no gap. Inserting another suffix here would move every
            // later address by one and break the 1 + 15*g + i pattern for all later blocks.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_Core_3P63V_R1_R2_Offset,15,15,"");

            // VDD_AUX is block g = 1, so its addresses are 1 + 15 + i, from 16 for 1P62V to 30 for
            // 3P63V. Its suffix list matches the VDD_DUT_Core block one for one. That match is
            // what keeps each suffix at the same offset inside every block.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_1P62V_R1_R2_Offset,16,16,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_1P71V_R1_R2_Offset,17,17,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_1P80V_R1_R2_Offset,18,18,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_1P89V_R1_R2_Offset,19,19,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_1P98V_R1_R2_Offset,20,20,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_2P25V_R1_R2_Offset,21,21,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_2P37V_R1_R2_Offset,22,22,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_2P50V_R1_R2_Offset,23,23,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_2P62V_R1_R2_Offset,24,24,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_2P75V_R1_R2_Offset,25,25,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_2P97V_R1_R2_Offset,26,26,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_3P14V_R1_R2_Offset,27,27,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_3P30V_R1_R2_Offset,28,28,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_3P46V_R1_R2_Offset,29,29,"");
            // This entry closes the VDD_AUX block: 1 + 15*1 + 14 = 30. The VDDO blocks start right
            // after it at 31.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_AUX_3P63V_R1_R2_Offset,30,30,"");

            // The ten VDDO blocks come next, with VDDO_n at block index g = n + 2. VDDO_0
            // therefore starts at 1 + 15*2 = 31 and ends at 45. Each later VDDO block starts
            // fifteen addresses after the one before.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_1P62V_R1_R2_Offset,31,31,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_1P71V_R1_R2_Offset,32,32,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_1P80V_R1_R2_Offset,33,33,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_1P89V_R1_R2_Offset,34,34,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_1P98V_R1_R2_Offset,35,35,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_2P25V_R1_R2_Offset,36,36,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_2P37V_R1_R2_Offset,37,37,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_2P50V_R1_R2_Offset,38,38,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_2P62V_R1_R2_Offset,39,39,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_2P75V_R1_R2_Offset,40,40,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_2P97V_R1_R2_Offset,41,41,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_3P14V_R1_R2_Offset,42,42,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_3P30V_R1_R2_Offset,43,43,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_3P46V_R1_R2_Offset,44,44,"");
            // This closes VDDO_0 at 45. The entries of one VDDO block never spill into the next,
            // because each block has exactly fifteen single-byte entries.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_0_3P63V_R1_R2_Offset,45,45,"");
            
            // VDDO_1 is block g = 3, so its entries run from 1 + 45 = 46 for 1P62V through 60 for
            // 3P63V.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_1P62V_R1_R2_Offset,46,46,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_1P71V_R1_R2_Offset,47,47,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_1P80V_R1_R2_Offset,48,48,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_1P89V_R1_R2_Offset,49,49,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_1P98V_R1_R2_Offset,50,50,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_2P25V_R1_R2_Offset,51,51,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_2P37V_R1_R2_Offset,52,52,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_2P50V_R1_R2_Offset,53,53,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_2P62V_R1_R2_Offset,54,54,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_2P75V_R1_R2_Offset,55,55,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_2P97V_R1_R2_Offset,56,56,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_3P14V_R1_R2_Offset,57,57,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_3P30V_R1_R2_Offset,58,58,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_3P46V_R1_R2_Offset,59,59,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_1_3P63V_R1_R2_Offset,60,60,"");

            // VDDO_2 is block g = 4, covering 61 to 75. Its 1P80V entry, suffix index 2, is at 1 +
            // 60 + 2 = 63.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_1P62V_R1_R2_Offset,61,61,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_1P71V_R1_R2_Offset,62,62,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_1P80V_R1_R2_Offset,63,63,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_1P89V_R1_R2_Offset,64,64,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_1P98V_R1_R2_Offset,65,65,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_2P25V_R1_R2_Offset,66,66,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_2P37V_R1_R2_Offset,67,67,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_2P50V_R1_R2_Offset,68,68,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_2P62V_R1_R2_Offset,69,69,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_2P75V_R1_R2_Offset,70,70,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_2P97V_R1_R2_Offset,71,71,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_3P14V_R1_R2_Offset,72,72,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_3P30V_R1_R2_Offset,73,73,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_3P46V_R1_R2_Offset,74,74,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_2_3P63V_R1_R2_Offset,75,75,"");

            // VDDO_3 is block g = 5, covering 76 to 90.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_1P62V_R1_R2_Offset,76,76,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_1P71V_R1_R2_Offset,77,77,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_1P80V_R1_R2_Offset,78,78,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_1P89V_R1_R2_Offset,79,79,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_1P98V_R1_R2_Offset,80,80,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_2P25V_R1_R2_Offset,81,81,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_2P37V_R1_R2_Offset,82,82,"");
            // This is a worked check of the block formula. 2P50V is suffix index 7 in block g = 5,
            // so 1 + 75 + 7 = 83, the address given here.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_2P50V_R1_R2_Offset,83,83,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_2P62V_R1_R2_Offset,84,84,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_2P75V_R1_R2_Offset,85,85,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_2P97V_R1_R2_Offset,86,86,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_3P14V_R1_R2_Offset,87,87,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_3P30V_R1_R2_Offset,88,88,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_3P46V_R1_R2_Offset,89,89,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_3_3P63V_R1_R2_Offset,90,90,"");

            // VDDO_4 is block g = 6, covering 91 to 105. The addresses reach three digits inside
            // this block, and the pattern is unchanged.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_1P62V_R1_R2_Offset,91,91,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_1P71V_R1_R2_Offset,92,92,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_1P80V_R1_R2_Offset,93,93,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_1P89V_R1_R2_Offset,94,94,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_1P98V_R1_R2_Offset,95,95,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_2P25V_R1_R2_Offset,96,96,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_2P37V_R1_R2_Offset,97,97,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_2P50V_R1_R2_Offset,98,98,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_2P62V_R1_R2_Offset,99,99,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_2P75V_R1_R2_Offset,100,100,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_2P97V_R1_R2_Offset,101,101,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_3P14V_R1_R2_Offset,102,102,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_3P30V_R1_R2_Offset,103,103,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_3P46V_R1_R2_Offset,104,104,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_4_3P63V_R1_R2_Offset,105,105,"");

            // VDDO_5 is block g = 7, covering 106 to 120.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_1P62V_R1_R2_Offset,106,106,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_1P71V_R1_R2_Offset,107,107,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_1P80V_R1_R2_Offset,108,108,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_1P89V_R1_R2_Offset,109,109,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_1P98V_R1_R2_Offset,110,110,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_2P25V_R1_R2_Offset,111,111,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_2P37V_R1_R2_Offset,112,112,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_2P50V_R1_R2_Offset,113,113,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_2P62V_R1_R2_Offset,114,114,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_2P75V_R1_R2_Offset,115,115,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_2P97V_R1_R2_Offset,116,116,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_3P14V_R1_R2_Offset,117,117,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_3P30V_R1_R2_Offset,118,118,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_3P46V_R1_R2_Offset,119,119,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_5_3P63V_R1_R2_Offset,120,120,"");

            // VDDO_6 is block g = 8, covering 121 to 135.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_1P62V_R1_R2_Offset,121,121,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_1P71V_R1_R2_Offset,122,122,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_1P80V_R1_R2_Offset,123,123,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_1P89V_R1_R2_Offset,124,124,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_1P98V_R1_R2_Offset,125,125,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_2P25V_R1_R2_Offset,126,126,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_2P37V_R1_R2_Offset,127,127,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_2P50V_R1_R2_Offset,128,128,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_2P62V_R1_R2_Offset,129,129,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_2P75V_R1_R2_Offset,130,130,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_2P97V_R1_R2_Offset,131,131,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_3P14V_R1_R2_Offset,132,132,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_3P30V_R1_R2_Offset,133,133,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_3P46V_R1_R2_Offset,134,134,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_6_3P63V_R1_R2_Offset,135,135,"");

            // VDDO_7 is block g = 9, covering 136 to 150.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_1P62V_R1_R2_Offset,136,136,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_1P71V_R1_R2_Offset,137,137,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_1P80V_R1_R2_Offset,138,138,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_1P89V_R1_R2_Offset,139,139,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_1P98V_R1_R2_Offset,140,140,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_2P25V_R1_R2_Offset,141,141,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_2P37V_R1_R2_Offset,142,142,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_2P50V_R1_R2_Offset,143,143,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_2P62V_R1_R2_Offset,144,144,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_2P75V_R1_R2_Offset,145,145,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_2P97V_R1_R2_Offset,146,146,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_3P14V_R1_R2_Offset,147,147,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_3P30V_R1_R2_Offset,148,148,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_3P46V_R1_R2_Offset,149,149,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_7_3P63V_R1_R2_Offset,150,150,"");

            // VDDO_8 is block g = 10, covering 151 to 165.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_1P62V_R1_R2_Offset,151,151,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_1P71V_R1_R2_Offset,152,152,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_1P80V_R1_R2_Offset,153,153,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_1P89V_R1_R2_Offset,154,154,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_1P98V_R1_R2_Offset,155,155,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_2P25V_R1_R2_Offset,156,156,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_2P37V_R1_R2_Offset,157,157,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_2P50V_R1_R2_Offset,158,158,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_2P62V_R1_R2_Offset,159,159,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_2P75V_R1_R2_Offset,160,160,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_2P97V_R1_R2_Offset,161,161,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_3P14V_R1_R2_Offset,162,162,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_3P30V_R1_R2_Offset,163,163,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_3P46V_R1_R2_Offset,164,164,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_8_3P63V_R1_R2_Offset,165,165,"");

            // VDDO_9 is block g = 11, covering 166 to 180, and is the last VDDO block. The VDDO
            // numbering runs 0 to 9, giving ten blocks. An added VDDO block would take 181 onward
            // and push the VDD_DUT_3P3V and VDD_REFCLK blocks, and every later entry, to higher
            // addresses.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_1P62V_R1_R2_Offset,166,166,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_1P71V_R1_R2_Offset,167,167,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_1P80V_R1_R2_Offset,168,168,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_1P89V_R1_R2_Offset,169,169,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_1P98V_R1_R2_Offset,170,170,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_2P25V_R1_R2_Offset,171,171,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_2P37V_R1_R2_Offset,172,172,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_2P50V_R1_R2_Offset,173,173,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_2P62V_R1_R2_Offset,174,174,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_2P75V_R1_R2_Offset,175,175,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_2P97V_R1_R2_Offset,176,176,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_3P14V_R1_R2_Offset,177,177,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_3P30V_R1_R2_Offset,178,178,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_3P46V_R1_R2_Offset,179,179,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDDO_9_3P63V_R1_R2_Offset,180,180,"");

            // VDD_DUT_3P3V is block g = 12, covering 181 to 195. It shares the VDD_DUT prefix with
            // the block at g = 0 but has its own keys and addresses. It uses the same fifteen
            // suffixes as every other block.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_1P62V_R1_R2_Offset,181,181,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_1P71V_R1_R2_Offset,182,182,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_1P80V_R1_R2_Offset,183,183,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_1P89V_R1_R2_Offset,184,184,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_1P98V_R1_R2_Offset,185,185,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_2P25V_R1_R2_Offset,186,186,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_2P37V_R1_R2_Offset,187,187,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_2P50V_R1_R2_Offset,188,188,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_2P62V_R1_R2_Offset,189,189,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_2P75V_R1_R2_Offset,190,190,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_2P97V_R1_R2_Offset,191,191,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_3P14V_R1_R2_Offset,192,192,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_3P30V_R1_R2_Offset,193,193,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_3P46V_R1_R2_Offset,194,194,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_DUT_3P3V_3P63V_R1_R2_Offset,195,195,"");
            
            // VDD_REFCLK is block g = 13, the last of the fourteen, covering 196 to 210. Its final
            // entry, 3P63V, lands at 1 + 15*13 + 14 = 210. That is where the 14 × 15 = 210
            // single-byte entries counted from address 1 end.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_1P62V_R1_R2_Offset,196,196,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_1P71V_R1_R2_Offset,197,197,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_1P80V_R1_R2_Offset,198,198,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_1P89V_R1_R2_Offset,199,199,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_1P98V_R1_R2_Offset,200,200,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_2P25V_R1_R2_Offset,201,201,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_2P37V_R1_R2_Offset,202,202,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_2P50V_R1_R2_Offset,203,203,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_2P62V_R1_R2_Offset,204,204,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_2P75V_R1_R2_Offset,205,205,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_2P97V_R1_R2_Offset,206,206,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_3P14V_R1_R2_Offset,207,207,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_3P30V_R1_R2_Offset,208,208,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_3P46V_R1_R2_Offset,209,209,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.VDD_REFCLK_3P63V_R1_R2_Offset,210,210,"");

            // From here each entry spans two addresses, with the last address one above the first.
            // There are eight such entries, so entry j (0 to 7) occupies 211 + 2j and 212 + 2j.
            // They come in offset then gain order. Voltage internal takes j = 0 and 1, voltage
            // external j = 2 and 3, current internal j = 4 and 5, and current external j = 6 and
            // 7.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Voltage_Measurement_Offset_Correction_Internal,211,212,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Voltage_Measurement_Gain_Correction_Internal,213,214,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Voltage_Measurement_Offset_Correction_External,215,216,"");
            // This ends the voltage pair group at 217 to 218 (j = 3: 211 + 6 = 217). The current
            // entries start at 219.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Voltage_Measurement_Gain_Correction_External,217,218,"");
            // The current entries repeat the voltage pattern exactly: offset then gain, internal
            // then external. So the j-th current entry is four slots, or eight addresses, past the
            // matching voltage entry. For example, this offset at 219 sits eight above the
            // internal voltage offset at 211.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Current_Measurement_Offset_Correction_Internal,219,220,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Current_Measurement_Gain_Correction_Internal,221,222,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Current_Measurement_Offset_Correction_External,223,224,"");
            // Worked example: j = 7 gives 211 + 14 = 225 through 226. This is the last two-byte
            // entry, and the next location starts at 227.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.ADC_Current_Measurement_Gain_Correction_External,225,226,"");
            // Here each value is registered as four separate one-byte locations, Byte_0 to Byte_3,
            // instead of one entry spanning several addresses like the pairs above. Each byte
            // therefore has its own EepromLoc key. The map itself links them only through their
            // shared name prefix and consecutive addresses. There are five such groups. Group k (0
            // to 4) starts at 227 + 4k, and its Byte_n is at 227 + 4k + n.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_0,227,227,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_1,228,228,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_2,229,229,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_3,230,230,"");
            // The Mux_2 group is k = 1, at 231 to 234. Byte_0 is at 227 + 4 = 231.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_0,231,231,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_1,232,232,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_2,233,233,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_3,234,234,"");
            // The Mux_3 group is k = 2, at 235 to 238.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_0,235,235,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_1,236,236,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_2,237,237,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_3,238,238,"");
            // This internal group, with no Mux_ number in its name, is k = 3, at 239 to 242.
            // Worked check: Byte_2 is 227 + 12 + 2 = 241, the address passed two lines below.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_0,239,239,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_1,240,240,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_2,241,241,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_3,242,242,"");
            // The only external group is k = 4, at 243 to 246. Its Byte_3 at 246 ends the run of
            // locations that is unbroken from address 0.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_0,243,243,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_1,244,244,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_2,245,245,"");
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_3,246,246,"");
            // Board_Revision is a single byte at 250, which leaves 247, 248 and 249 with no
            // location registered here. Anything added after 246 has to avoid 250, and adding
            // entries before 246 would need the layout above to be shifted.
            Tables.Eeprom.AddViaEndAddress(CommonEEVB1.EepromLoc.Board_Revision, 250, 250, "");
        }
        #endregion
    }
}
