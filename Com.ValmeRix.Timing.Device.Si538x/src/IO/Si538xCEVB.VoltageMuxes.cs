/*
 * Supplies the board-specific behaviour of an evaluation-board class. Five setup methods each fill
 * the shared Tables.Voltage_Muxes dictionary, mapping measurement channels to a mux device and
 * input number for one board revision. After the base class runs, Adjust_Part_ID_And_Set_DUT_ID
 * reconciles the DUT's part ID with the board's part ID and picks a fallback ID. Other overrides
 * set how raw ADC readings are scaled into volts, reject direct DUT I2C access, and drive the FINC
 * and FDEC pins low after they are configured. The nested RegulatorInfo lists voltage levels,
 * decides which regulators may be edited, and gives each regulator a display name.
 */
using System;
using Msg = Com.ValmeRix.Timing.Misc.Log;
using FlexCel.Core;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xCEVB
        :
        Common1.IO.CommonCEVB1WithTablesAndFourStateRegulators<Si538xCEVB,Si538xDesign,Si538xCEVB.InfoTables,Si538xCEVB.BoardInfo,
        Si538xCEVB.I2CDevice,Si538xCEVB.RegulatorID,Si538xCEVB.RegulatorVoltageID,
        Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary,Si538xCEVB.VoltageMuxChannel,Si538xCEVB.VoltageMuxInfo,
        Si538xCEVB.MCUSignalID,Si538xPinID,Si538xDUTSignal,Si538xDUTSignalDictionary>,
        ISi538xEVB
    {
        /// <summary>
        /// Uses two muxes. Each REG channel sits on VoltageMux1 and its matching PIN channel on
        /// VoltageMux2 at the same input number. VDD_0 through VDD_3 run backwards, from input 4
        /// down to 1. RAIL_5V has only a Mux1 entry at input 7, so Mux2 input 7 is left unmapped.
        /// </summary>
        private void Setup_Voltage_Muxes_EB4_To_EB7P()
        {
            VoltageMuxInfoDictionary voltage_muxes = this.Tables.Voltage_Muxes;

            voltage_muxes.Add(VoltageMuxChannel.VDD_0_REG          ,I2CDevice.VoltageMux1,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_REG          ,I2CDevice.VoltageMux1,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_REG          ,I2CDevice.VoltageMux1,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_REG          ,I2CDevice.VoltageMux1,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_REG   ,I2CDevice.VoltageMux1,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_REG   ,I2CDevice.VoltageMux1,6);
            voltage_muxes.Add(VoltageMuxChannel.RAIL_5V            ,I2CDevice.VoltageMux1,7);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_PIN          ,I2CDevice.VoltageMux2,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_PIN          ,I2CDevice.VoltageMux2,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_PIN          ,I2CDevice.VoltageMux2,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_PIN          ,I2CDevice.VoltageMux2,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_PIN   ,I2CDevice.VoltageMux2,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_PIN   ,I2CDevice.VoltageMux2,6);
        }

        /// <summary>
        /// Uses four muxes, and every rail number rises with its input number: VDD_0..3 on inputs
        /// 1..4 of Mux1/Mux2, and VDD_4..9 on inputs 1..6 of Mux3/Mux4. RAIL_3P3V goes on Mux3
        /// input 8, so Mux3 input 7 is never selected here.
        /// </summary>
        private void Setup_Voltage_Muxes_EB5P_1()
        {
            VoltageMuxInfoDictionary voltage_muxes = this.Tables.Voltage_Muxes;

            voltage_muxes.Add(VoltageMuxChannel.VDD_0_REG          ,I2CDevice.VoltageMux1,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_REG          ,I2CDevice.VoltageMux1,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_REG          ,I2CDevice.VoltageMux1,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_REG          ,I2CDevice.VoltageMux1,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_REG   ,I2CDevice.VoltageMux1,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_REG   ,I2CDevice.VoltageMux1,6);
            voltage_muxes.Add(VoltageMuxChannel.RAIL_5V            ,I2CDevice.VoltageMux1,7);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_PIN          ,I2CDevice.VoltageMux2,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_PIN          ,I2CDevice.VoltageMux2,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_PIN          ,I2CDevice.VoltageMux2,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_PIN          ,I2CDevice.VoltageMux2,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_PIN   ,I2CDevice.VoltageMux2,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_PIN   ,I2CDevice.VoltageMux2,6);

            voltage_muxes.Add(VoltageMuxChannel.VDD_4_REG          ,I2CDevice.VoltageMux3,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_REG          ,I2CDevice.VoltageMux3,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_6_REG          ,I2CDevice.VoltageMux3,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_7_REG          ,I2CDevice.VoltageMux3,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_8_REG          ,I2CDevice.VoltageMux3,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_9_REG          ,I2CDevice.VoltageMux3,6);
            voltage_muxes.Add(VoltageMuxChannel.RAIL_3P3V          ,I2CDevice.VoltageMux3,8);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_PIN          ,I2CDevice.VoltageMux4,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_PIN          ,I2CDevice.VoltageMux4,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_6_PIN          ,I2CDevice.VoltageMux4,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_7_PIN          ,I2CDevice.VoltageMux4,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_8_PIN          ,I2CDevice.VoltageMux4,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_9_PIN          ,I2CDevice.VoltageMux4,6);
        }

        /// <summary>
        /// Has no RAIL channels and uses no input 2 on any mux. VDD_S takes input 1 of Mux1/Mux2,
        /// and VDD_2 through VDD_6 move to Mux3/Mux4, with VDD_2 on input 1 and the rest on inputs
        /// 3 to 6.
        /// </summary>
        private void Setup_Voltage_Muxes_EB5P_2()
        {
            VoltageMuxInfoDictionary voltage_muxes = this.Tables.Voltage_Muxes;

            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_REG   ,I2CDevice.VoltageMux1,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_REG   ,I2CDevice.VoltageMux1,6);
            voltage_muxes.Add(VoltageMuxChannel.VDD_S_REG          ,I2CDevice.VoltageMux1,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_REG          ,I2CDevice.VoltageMux1,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_REG          ,I2CDevice.VoltageMux1,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_PIN   ,I2CDevice.VoltageMux2,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_PIN   ,I2CDevice.VoltageMux2,6);
            voltage_muxes.Add(VoltageMuxChannel.VDD_S_PIN          ,I2CDevice.VoltageMux2,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_PIN          ,I2CDevice.VoltageMux2,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_PIN          ,I2CDevice.VoltageMux2,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_REG          ,I2CDevice.VoltageMux3,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_REG          ,I2CDevice.VoltageMux3,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_REG          ,I2CDevice.VoltageMux3,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_REG          ,I2CDevice.VoltageMux3,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_6_REG          ,I2CDevice.VoltageMux3,6);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_PIN          ,I2CDevice.VoltageMux4,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_PIN          ,I2CDevice.VoltageMux4,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_PIN          ,I2CDevice.VoltageMux4,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_PIN          ,I2CDevice.VoltageMux4,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_6_PIN          ,I2CDevice.VoltageMux4,6);
        }

        /// <summary>
        /// Input 2 of Mux1/Mux2 is skipped here as well. VDD_S is placed on input 2 of Mux3/Mux4,
        /// between VDD_3 and VDD_4. Both supply rails appear: RAIL_5V on Mux1 input 7 and RAIL_3P3V
        /// on Mux3 input 8.
        /// </summary>
        private void Setup_Voltage_Muxes_EB7_8()
        {
            VoltageMuxInfoDictionary voltage_muxes = this.Tables.Voltage_Muxes;

            voltage_muxes.Add(VoltageMuxChannel.VDD_0_REG          ,I2CDevice.VoltageMux1,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_REG          ,I2CDevice.VoltageMux1,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_REG          ,I2CDevice.VoltageMux1,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_REG   ,I2CDevice.VoltageMux1,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_REG   ,I2CDevice.VoltageMux1,6);
            voltage_muxes.Add(VoltageMuxChannel.RAIL_5V            ,I2CDevice.VoltageMux1,7);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_PIN          ,I2CDevice.VoltageMux2,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_PIN          ,I2CDevice.VoltageMux2,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_PIN          ,I2CDevice.VoltageMux2,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_PIN   ,I2CDevice.VoltageMux2,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_PIN   ,I2CDevice.VoltageMux2,6);

            voltage_muxes.Add(VoltageMuxChannel.VDD_3_REG          ,I2CDevice.VoltageMux3,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_S_REG          ,I2CDevice.VoltageMux3,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_REG          ,I2CDevice.VoltageMux3,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_REG          ,I2CDevice.VoltageMux3,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_6_REG          ,I2CDevice.VoltageMux3,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_7_REG          ,I2CDevice.VoltageMux3,6);
            voltage_muxes.Add(VoltageMuxChannel.RAIL_3P3V          ,I2CDevice.VoltageMux3,8);
            voltage_muxes.Add(VoltageMuxChannel.VDD_3_PIN          ,I2CDevice.VoltageMux4,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_S_PIN          ,I2CDevice.VoltageMux4,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_PIN          ,I2CDevice.VoltageMux4,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_PIN          ,I2CDevice.VoltageMux4,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_6_PIN          ,I2CDevice.VoltageMux4,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_7_PIN          ,I2CDevice.VoltageMux4,6);
        }

        /// <summary>
        /// Swaps the roles of the first two muxes compared with the other layouts: PIN channels go
        /// on VoltageMux1 and REG channels on VoltageMux2. Numbering is reversed, so VDD_3 is on
        /// input 1 and VDD_0 on input 4. Mux3/Mux4 use only inputs 1 to 3, for VDD_6 down to VDD_4.
        /// No RAIL or VDD_S channels are mapped.
        /// </summary>
        private void Setup_Voltage_Muxes_EB8_Rev_1_0()
        {
            VoltageMuxInfoDictionary voltage_muxes = this.Tables.Voltage_Muxes;

            voltage_muxes.Add(VoltageMuxChannel.VDD_3_PIN          ,I2CDevice.VoltageMux1,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_PIN          ,I2CDevice.VoltageMux1,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_PIN          ,I2CDevice.VoltageMux1,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_PIN          ,I2CDevice.VoltageMux1,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_PIN   ,I2CDevice.VoltageMux1,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_PIN   ,I2CDevice.VoltageMux1,6);

            voltage_muxes.Add(VoltageMuxChannel.VDD_3_REG          ,I2CDevice.VoltageMux2,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_2_REG          ,I2CDevice.VoltageMux2,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_1_REG          ,I2CDevice.VoltageMux2,3);
            voltage_muxes.Add(VoltageMuxChannel.VDD_0_REG          ,I2CDevice.VoltageMux2,4);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_CORE_REG   ,I2CDevice.VoltageMux2,5);
            voltage_muxes.Add(VoltageMuxChannel.VDD_DUT_3P3V_REG   ,I2CDevice.VoltageMux2,6);

            voltage_muxes.Add(VoltageMuxChannel.VDD_6_PIN          ,I2CDevice.VoltageMux3,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_PIN          ,I2CDevice.VoltageMux3,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_PIN          ,I2CDevice.VoltageMux3,3);

            voltage_muxes.Add(VoltageMuxChannel.VDD_6_REG          ,I2CDevice.VoltageMux4,1);
            voltage_muxes.Add(VoltageMuxChannel.VDD_5_REG          ,I2CDevice.VoltageMux4,2);
            voltage_muxes.Add(VoltageMuxChannel.VDD_4_REG          ,I2CDevice.VoltageMux4,3);
        }

        protected override void Adjust_Part_ID_And_Set_DUT_ID()
        {
            // Runs the base adjustment first, so every check below sees the IDs it produced.
            base.Adjust_Part_ID_And_Set_DUT_ID();

            // A failure to read the DUT is logged rather than rethrown, so the board-ID
            // corrections and the fallback choice below still run.
            try
            {
                // The && stops the DUT byte from being read unless Part_ID is None. Example:
                // Part_ID None and a byte of 0x05 copies Board_ID into Part_ID; a byte of 0x07 or
                // higher leaves Part_ID at None.
                if (Part_ID == PartID.None && Read_DUT_Byte(0x027E) < 0x07)
                {
                    Part_ID = Board_ID;
                }
            }
            catch (Exception ex)
            {
                Msg.Error("Exception occured in Si538xCEVB.Adjust_Part_ID: {0}",ex.Message);
            }

            // Each block below replaces a generic board ID with the specific part found on the
            // DUT, but only when both IDs match exactly. Example: Board.Part_ID
            // Si5380_B_GM_EVB_DCE with Part_ID Si5380_B_GM_F2C fails the F1C test and then sets
            // the board to F2C. Once the board ID has been replaced, the later EVB_DCE tests no
            // longer match.
            if(Board.Part_ID == PartID.Si5380_B_GM_EVB_DCE)
            {
                if(Part_ID == PartID.Si5380_B_GM_F1C)
                {
                    Board.Part_ID = PartID.Si5380_B_GM_F1C;
                }
            }

            if (Board.Part_ID == PartID.Si5383_A_GM_EVB_DCE && Part_ID == PartID.Si5383_A_GM_F1C)
            {
                Board.Part_ID = PartID.Si5383_A_GM_F1C;
            }

            if (Board.Part_ID == PartID.Si5380_B_GM_EVB_DCE)
            {
                if (Part_ID == PartID.Si5380_B_GM_F2C)
                {
                    Board.Part_ID = PartID.Si5380_B_GM_F2C;
                }
            }

            if (Board.Part_ID == PartID.Si5383_A_GM_EVB_DCE && Part_ID == PartID.Si5383_A_GM_F2C)
            {
                Board.Part_ID = PartID.Si5383_A_GM_F2C;
            }

            if (Board.Part_ID == PartID.Si5380_B_GM_EVB)
            {
                if (Part_ID == PartID.Si5380_B_GM)
                {
                    Board.Part_ID = PartID.Si5380_B_GM;
                }
            }

            // A board still reporting the BoardInfo ID also gets its package and variant fixed,
            // not just its part ID.
            if (Board.Part_ID == PartID.BoardInfo)
            {
                if (Part_ID == PartID.Si5388_B_GM)
                {
                    Board.Part_ID = PartID.Si5388_B_GM;
                    Board.Package = "GM";
                    Board.Variant_ID = Si538xCEVB.BoardVariantID.TenOutput;
                }
            }

            // Part_ID_Or_Fallback gets the DUT's own ID when it is set. When Part_ID is 0 or None,
            // for example because the read above threw, it gets Board_ID instead.
            if (Part_ID != 0 && Part_ID != PartID.None)
            {
                Part_ID_Or_Fallback = Part_ID;
            }
            else
            {
                Part_ID_Or_Fallback = Board_ID;
            }
        }

        /// <summary>
        /// Returns the Off member as this board's off channel for the voltage mux.
        /// </summary>
        protected override VoltageMuxChannel Voltage_Mux_Off_Channel_ID
        {
            get { return VoltageMuxChannel.Off; }
        }

        /// <summary>
        /// Returns the factor that converts one raw ADC reading on the given channel into volts.
        /// </summary>
        protected override double Measure_Voltage_Scaler(Si538xCEVB.VoltageMuxChannel channel_id)
        {
            double result;

            {
                switch (channel_id)
                {
                    case VoltageMuxChannel.MSEL     :
                    // MSEL and RAIL_5V use a factor exactly 1.5 times the default. For example,
                    // a reading of 1000 gives ≈ 7.10 V.
                    case VoltageMuxChannel.RAIL_5V  :
                    {
                        result = 0.007096774193548387;
                        break;
                    }

                    // All other channels, Off included, use the base factor. Example: a reading of
                    // 1000 gives about 4.73 V.
                    default                         :
                    {
                        result = 0.004731182795698925;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Voltage measurements on this board are read from the ADC_IN signal of the MCU.
        /// </summary>
        protected override MCUSignalID Measure_Voltage_ADC_Channel
        {
            get { return MCUSignalID.ADC_IN; }
        }

        protected override void DUT_I2C_Address_Changed(byte address)
        {
            // In indirect mode the new address is accepted with no further action here. In any
            // other mode the change is refused with an exception.
            if (!Is_I2C_Indirect_Based)
            {
                throw new NotSupportedException("Address change not supoorted - must recompile hex file for MCU to appropriate device and page address.");
            }
        }

        /// <summary>
        /// Throws every time, whatever the I2C mode, so direct DUT writes never reach the bus
        /// through this override.
        /// </summary>
        protected override void DUT_I2C_Write(params byte[] data)
        {
            throw new NotSupportedException("Si5388 target does not support direct I2C read/write.");
        }

        /// <summary>
        /// Throws every time, like the write above, so no bytes are ever returned from a direct
        /// read.
        /// </summary>
        protected override byte[] DUT_I2C_Read(byte num_bytes)
        {
            throw new NotSupportedException("Si5388 target does not support direct I2C read/write.");
        }

        /// <summary>
        /// Hands the decision to LL when one is present. With no LL, writes to every address are
        /// allowed.
        /// </summary>
        protected override Boolean Allow_DUT_Write_To_Address(UInt32 address)
        {
            if (LL != null)
            {
                return LL.Allow_Write_To_Address(address);
            }

            return true;
        }

        public override void Configure_DUT_Signal(Si538xPinID signal_id, F32xGPIOMode mode)
        {
            // The base call sets the pin mode first, and the Logic0 drive after it applies to the
            // pin in that new mode.
            base.Configure_DUT_Signal(signal_id,mode);

            // Only FINC and FDEC are forced low after being configured. Every other signal keeps
            // whatever state the base call left.
            if(signal_id == Si538xPinID.FINC || signal_id == Si538xPinID.FDEC)
            {
                Set_DUT_Signal(signal_id,SignalState.Logic0);
            }
        }

        public partial class RegulatorInfo
            :
            Common1.IO.CommonCEVB1WithTables
            <
            Si538xCEVB,Si538xDesign,Si538xCEVB.InfoTables,Si538xCEVB.BoardInfo,
            Si538xCEVB.I2CDevice,Si538xCEVB.RegulatorID,Si538xCEVB.RegulatorVoltageID,
            Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary,Si538xCEVB.VoltageMuxChannel,Si538xCEVB.VoltageMuxInfo,
            Si538xCEVB.MCUSignalID,Si538xPinID,Si538xDUTSignal,Si538xDUTSignalDictionary
            >.Expander2PinBasedRegulatorInfoBase
        {
            public RegulatorInfo()
            {
            }

            /// <summary>
            /// Yields each RegulatorVoltageID from V1P80 through V3P30 inclusive, so it depends on
            /// those enum members being ordered and contiguous. The switch has only a default case,
            /// so every regulator ID gets the same list. The sequence is produced lazily, as it is
            /// enumerated.
            /// </summary>
            public override IEnumerable<RegulatorVoltageID> Levels()
            {
                for (RegulatorVoltageID voltage_id = RegulatorVoltageID.V1P80; voltage_id <= RegulatorVoltageID.V3P30; voltage_id++)
                {
                    switch (ID)
                    {
                        default:
                        {
                            yield return voltage_id;
                            break;
                        }
                    }
                }
            }

            public override bool Allow_Edit(RegulatorEditType edit_type)
            {
                bool result = true;

                // On these four board IDs, VDD_DUT_CORE and VDD_S are locked for every edit type,
                // not only for level changes.
                if(CEVB.Board_ID == PartID.Si5380_B_GM_EVB_DCE || CEVB.Board_ID == PartID.Si538x_EVB_DCE_02_01 || CEVB.Board_ID == PartID.Si5380_B_GM_F1C || CEVB.Board_ID == PartID.Si5380_B_GM_F2C)
                {
                    if(ID == Si538xCEVB.RegulatorID.VDD_DUT_CORE || ID == Si538xCEVB.RegulatorID.VDD_S)
                    {
                        result = false;
                    }
                }

                // A regulator with ID None may not have only its level edited. Other edit types
                // are still left to the checks below.
                if (edit_type == RegulatorEditType.Level_Only && ID == Si538xCEVB.RegulatorID.None)
                {
                    result  = false;
                }

                // The base class is asked only when the local rules allow the edit, so it can add
                // refusals but cannot undo a refusal made here. Example: VDD_S on a
                // Si5380_B_GM_F1C board returns false without calling the base.
                if (result)
                {
                    return base.Allow_Edit(edit_type);
                }

                return result;
            }

            public override string Name
            {
                get
                {
                    var id = this.ID;
                    // Three regulators have fixed display names. Every other ID passes its enum
                    // name through TimingUtils.VDD_To_VDDO.
                    switch (id)
                    {
                    case RegulatorID.VDD_DUT_3P3V:
                        return "VDDA";
                    case RegulatorID.VDD_DUT_CORE:
                        return "VDDD";
                    case RegulatorID.VDD_S:
                        return "VDDS";
                    default:
                        return TimingUtils.VDD_To_VDDO(this.ID.ToString());
                    }
                }
            }
        }
    }
}
