/*
 * Drives a Si538x evaluation board through its MCU. Every constructor path ends in
 * Initialize_Board, which does the following in order: creates the helper, identifies the board,
 * sets up communications, reads the part ID and picks the DUT signal and voltage-mux setup for
 * that board. It then builds the device and regulator tables, powers the DUT supplies and checks
 * the MCU firmware. Power-on and power-off orders and the VDDO regulator list depend on the board
 * variant and on the regulator table built during that initialization.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    using A;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Misc;
    using System;
    using System.Linq;
    using System.Threading;

    public partial class Si538xCEVB : CommonCEVB1WithTablesAndFourStateRegulators<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>, ISi538xEVB
    {
        public static int MUX_SETTLE_TIME;

        private Si538xEVBHelper helper;

        private Si538xAPI api;

        /// <summary>
        /// Chains to the MCU constructor, so the whole board initialization runs while the api
        /// field is still null; it is assigned only afterwards.
        /// </summary>
        public Si538xCEVB(Si538xAPI api) : this(api.MCU)
        {
            this.api = api;
        }

        public Si538xCEVB(Si538xMCU mcu) : base(mcu)
        {
            this.KF = new FGF();
            this.OG = 10;
            // Tables must exist before Initialize_Board, which later fills in its Devices and
            // Regulators entries.
            base.Tables = new InfoTables();
            this.Initialize_Board(null);
        }

        private FGF KF;
        private byte OG;

        /// <summary>
        /// Builds a new Si538xMCU and hands it, with the part ID, to the constructor that takes
        /// both.
        /// </summary>
        public Si538xCEVB(PartID part_id) : this(new Si538xMCU(true), part_id)
        {
        }

        public override PartFamilyID Part_Family_ID =>
            PartFamilyID.Si538x_4x;

        /// <summary>
        /// The board supplies come up first, then the output rails. OneOutput boards list VDD_0
        /// through VDD_9, and other variants list only VDD_0 through VDD_3.
        /// </summary>
        public override RegulatorID[] Regulator_Power_On_Order
        {
            get
            {
                if (base.Board.Variant_ID == BoardVariantID.OneOutput)
                {
                    return new RegulatorID[] { RegulatorID.VDD_DUT_3P3V, RegulatorID.VDD_DUT_CORE, RegulatorID.VDD_0, RegulatorID.VDD_1, RegulatorID.VDD_2, RegulatorID.VDD_3, RegulatorID.VDD_4, RegulatorID.VDD_5, RegulatorID.VDD_6, RegulatorID.VDD_7, RegulatorID.VDD_8, RegulatorID.VDD_9 };
                }
                return new RegulatorID[] { RegulatorID.VDD_DUT_3P3V, RegulatorID.VDD_DUT_CORE, RegulatorID.VDD_0, RegulatorID.VDD_1, RegulatorID.VDD_2, RegulatorID.VDD_3 };
            }
        }

        /// <summary>
        /// Reverses the grouping of the power-on order: output rails go off first, then the core,
        /// and VDD_DUT_3P3V last.
        /// </summary>
        public override RegulatorID[] Regulator_Power_Off_Order
        {
            get
            {
                if (base.Board.Variant_ID == BoardVariantID.OneOutput)
                {
                    return new RegulatorID[] { RegulatorID.VDD_0, RegulatorID.VDD_1, RegulatorID.VDD_2, RegulatorID.VDD_3, RegulatorID.VDD_4, RegulatorID.VDD_5, RegulatorID.VDD_6, RegulatorID.VDD_7, RegulatorID.VDD_8, RegulatorID.VDD_9, RegulatorID.VDD_DUT_CORE, RegulatorID.VDD_DUT_3P3V };
                }
                return new RegulatorID[] { RegulatorID.VDD_0, RegulatorID.VDD_1, RegulatorID.VDD_2, RegulatorID.VDD_3, RegulatorID.VDD_DUT_CORE, RegulatorID.VDD_DUT_3P3V };
            }
        }

        public override bool DUT_Board_Has_I2C_SEL =>
            false;

        public override bool Is_I2C_Indirect_Based =>
            this.Helper.Is_I2C_Indirect_Based;

        public Si538xEVBHelper Helper
        {
            get =>
                this.helper;
            private set =>
                this.helper = value;
        }

        /// <summary>
        /// Selects regulators by enum name: VDD_0 or VDD_S pass, while VDD_DUT_CORE is excluded.
        /// The query is lazy, so Tables.Regulators is read on enumeration and must already be
        /// built.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<RegulatorID> VDDO_Regulators =>
            (from k in base.Tables.Regulators.Keys
             where k.ToString().StartsWith("VDD_") && !k.ToString().StartsWith("VDD_DUT_")
             select k);

        protected override int Num_Address_Bytes =>
            2;

        public double Read_ADC(byte num_samples)
        {
            return base.Read_ADC(MCUSignalID.ADC_IN, num_samples);
        }

        public override RegulatorMeasurement Measure_Regulator(RegulatorID regulator_id)
        {
            TwoPinRegulatorMeasurer measurement = new TwoPinRegulatorMeasurer();
            measurement.Owner = this;
            measurement.Regulator = regulator_id;
            // When Fast_Mode is above zero, the log message is left empty and no formatting is
            // done.
            string message = base.Fast_Mode > 0 ? "" : HYL.GZ(XDF.ZZ(186794), new object[] { measurement.Regulator });
            return this.Run_And_Log_And_Return<RegulatorMeasurement>(message, new Func<RegulatorMeasurement>(measurement.Measure));
        }

        /// <summary>
        /// Only the core supply is cycled while VDD_DUT_3P3V stays on: it is off for 250 ms, then
        /// gets 500 ms to settle after re-enabling.
        /// </summary>
        public void Power_Cycle()
        {
            this.Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_CORE, false, false);
            Thread.Sleep(250);
            this.Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_CORE, true, false);
            Thread.Sleep(500);
        }

        [Obsolete("use MCU_Firmware_Version property instead")]
        public Version Read_Firmware_Version()
        {
            return base.MCU_Firmware_Version;
        }

        [Obsolete("use MCU_Board_Serial_Number property instead")]
        public string Read_MCU_Board_Serial_Number()
        {
            return base.MCU_Board_Serial_Number;
        }

        public override byte Read_Board_ID()
        {
            return base.Read_Board_ID();
        }

        private void Initialize_Board(byte? board_index)
        {
            // The helper must exist first, because Configure_Comms and Is_I2C_Indirect_Based both
            // go through it.
            this.Helper = new Si538xEVBHelper(this);
            this.Determine_Board(board_index);
            base.Supports_DUT_Mode_Config = false;
            this.Helper.Configure_Comms();
            // The part ID is read over the link just configured, so this must follow
            // Configure_Comms.
            base.Part_ID = Si538xUtils.Read_Part_And_Grade(this).Part_ID;
            this.Adjust_Part_ID_And_Set_DUT_ID();

            // Board ID picks the DUT signal and voltage-mux setup. Only boards that match none of
            // the listed parts fall back to the variant check.
            if (this.Board_ID == PartID.Si5347 || this.Board_ID == PartID.Si5397)
            {
                this.Initialize_DUT_Signals();
                this.Setup_Voltage_Muxes_EB7_8();
            }
            else if (this.Board_ID == PartID.Si5348)
            {
                this.Initialize_DUT_Signals();
                this.Setup_Voltage_Muxes_EB5P_2();
            }
            else if (this.Board_ID == PartID.Si5383 || this.Board_ID == PartID.Si5363)
            {
                this.Initialize_DUT_Signals();
                this.Setup_Voltage_Muxes_EB8_Rev_1_0();
            }
            else
            {
                BoardVariantID variant = base.Board.Variant_ID;
                if (variant == BoardVariantID.OneOutput)
                {
                    this.Initialize_DUT_Signals();
                    this.Setup_Voltage_Muxes_EB5P_1();
                }
                else if (variant == BoardVariantID.FourOutput)
                {
                    this.AddDefaultDUT_Signals_Si5380();
                    this.Setup_Voltage_Muxes_EB4_To_EB7P();
                }
                else
                {
                    // A variant other than OneOutput or FourOutput stops initialization here,
                    // before any tables or supplies are set.
                    throw new Exception(XDF.ZZ(186863));
                }
            }

            base.Tables.Devices = new I2CDeviceDictionary(this);
            base.Tables.Regulators = new RegulatorInfoDictionary(this);
            // DUT signals are pushed to hardware only when a board ID other than the enum's
            // default value was found and the MCU is online.
            if (this.Board_ID != default(PartID) && base.Is_Online)
            {
                base.Configure_DUT_Signals();
            }
            base.Configure_Expanders();

            try
            {
                this.Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_3P3V, true, false);
                // The core level is set to 1.8 V before the core is enabled, so the rail comes up
                // at that level.
                this.Set_Voltage_Regulator_Level(RegulatorID.VDD_DUT_CORE, 1.8, true, false);
                this.Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_CORE, true, false);
                // VDD_S is set only on boards whose regulator table has it.
                if (base.Tables.Has_Regulator(RegulatorID.VDD_S))
                {
                    this.Set_Voltage_Regulator_Level(RegulatorID.VDD_S, 3.3, true, false);
                }
                Thread.Sleep(this.Regulator_Settle_Time(true));
            }
            catch (Exception ex)
            {
                EPK.YZ(XDF.ZZ(186914), new object[] { ex.Message });
            }

            // For these parts, VDD_2 and VDD_3 are raised to 3.3 V. A failure is handled the same
            // way, without stopping initialization.
            if (base.Board.Part_ID == PartID.Si5342 || base.Board.Part_ID == PartID.Si5392 || base.Board.Part_ID == PartID.Si5342H || base.Board.Part_ID == PartID.Si5371)
            {
                try
                {
                    this.Set_Voltage_Regulator_Level(RegulatorID.VDD_2, 3.3, true, false);
                    this.Set_Voltage_Regulator_Level(RegulatorID.VDD_3, 3.3, true, false);
                }
                catch (Exception ex)
                {
                    EPK.YZ(XDF.ZZ(186983), new object[] { ex.Message });
                }
            }

            if (this.Board_ID == PartID.Si5383 || this.Board_ID == PartID.Si5363)
            {
                // On Si5383 and Si5363 boards, OE is driven to the default SignalState value.
                base.Set_DUT_Signal(Si538xPinID.OE, default(SignalState));
            }
            this.Helper.Validate_Firmware();
        }
    }
}
