/*
 * Adapts a common evaluation board that has regulator classes to the Si55xx family, choosing
 * between two DUT board layouts by DUT_Board.ID. An ID of 2 is treated as the 120-package board,
 * and every other ID is built with the 72-package layout. From that choice the class builds its
 * pin table and a list of logical supply regulators bound onto the base board's physical
 * regulators. Detection sets the SPI mode, powers VDD, VDDA and VDDS and waits for them to settle,
 * then fixes the part id and the comm capability flags. Reset-pin names are aliased between
 * packages, and the explicit interface members forward to the class's own signal methods.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    //======================================================
    // class Si55xxEEVB

    //------------------------------------------------------
    public class Si55xxEEVB : CommonEEVB1WithRegulatorClasses<Data.Si55xxDesign, Si55xxEEVB.RegulatorID, Si55xxPinID,
        Si55xxDUTSignal, Si55xxDUTSignalDictionary, CommonEEVB1.DUTBoardInfo,
        CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo, Si55XxEevbVoltageRegulatorWith>
        , ISi55xxEVB
    //------------------------------------------------------
    {
        /// <summary>
        /// Passes the MCU to the base, then sets the flag that keeps the regulator voltages already
        /// set when the DUT is powered on during programming.
        /// </summary>
        public Si55xxEEVB(CommonMCU1 mcu)
            : base(mcu)
        {
            Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming = true;
        }

        /// <summary>
        /// Parameterless constructor. It leaves the base to its default construction, then enables
        /// the VDDO1 logical regulator using the same two boolean arguments as the enable calls in
        /// detection.
        /// </summary>
        public Si55xxEEVB()
        {
            Set_Voltage_Regulator_Enable(RegulatorID.VDDO1, true, false);
        }

        //======================================================
        #region Types
        //=======
        //======================================================
        // enum RegulatorID
        //------------------------------------------------------
        [Serializable]
        public enum RegulatorID
        {
            /// <summary>
            /// Logical supply names used by Si55xx callers; Create_Regulators binds each one it
            /// uses to one or two base-board regulators. VDD18 drives both base VDD and VDDA, which
            /// detection sets to 1.8 V each.
            /// </summary>
            VDD18,
            /// <summary>
            /// VDDO1 to VDDO7 are created only for the 72-package layout.
            /// </summary>
            VDDO1,
            VDDO2,
            VDDO3,
            VDDO4,
            VDDO5,
            VDDO6,
            VDDO7,

            /// <summary>
            /// Paired names are created only for the 120-package layout, and each pair is bound to
            /// a single base regulator.
            /// </summary>
            VDDO0_1,
            VDDO2_3,
            VDDO4_5,
            VDDO6_7,
            VDDO8_9,
            VDDO10_11,
            VDDO12_13,
            VDDO14_15,
            VDDO16_17,

            /// <summary>
            /// Bound to base VDDS, which detection sets to 3.3 V.
            /// </summary>
            VDDHV
        };

        #endregion
        //======================================================

        //======================================================
        #region Can override but not generally necessary to do so
        //=======
        //------------------------------------------------------
        public override bool DUT_Board_Has_I2C_SEL
        //------------------------------------------------------
        {
            // Fixed at false whichever DUT board is detected.
            get
            {
                return false;
            }
        }

        //------------------------------------------------------
        protected override int Num_Address_Bytes
        //------------------------------------------------------
        {
            get
            {
                // Three bytes per register address for every board of this family.
                return 3;
            }
        }

        //------------------------------------------------------
        override public PartID Board_ID
        //------------------------------------------------------
        {
            get
            {
                // Falls back to PartID.Ambiguous_Si5518 until a DUT board has been identified.
                if (DUT_Board != null)
                    return DUT_Board.Part_ID;
                else
                    return PartID.Ambiguous_Si5518;
            }
        }

        //------------------------------------------------------
        public override CommonEEVBBoardIdentificationType Board_Identification_Type
        //------------------------------------------------------
        {
            get
            {
                // Tells the base to identify the DUT board through its EEPROM.
                return CommonEEVBBoardIdentificationType.EEPROM;
            }
        }

        #endregion
        //======================================================

        //======================================================
        #region Override-able, but derived class should call Base methods
        //=======

        //------------------------------------------------------
        public bool Is_Package_120
        //------------------------------------------------------
        {
            get
            {
                // DUT_Board must already be set, since it is read without a null check; ID 2 marks
                // the 120-package board.
                return DUT_Board.ID == 2;
            }
        }

        //------------------------------------------------------
        public bool Is_Package_72
        //------------------------------------------------------
        {
            get
            {
                // ID 1 marks the 72-package board. Any other ID makes both package properties
                // false, although the pin and regulator definitions build the 72-package layout
                // for every ID except 2.
                return DUT_Board.ID == 1;
            }
        }

        //------------------------------------------------------
        public override bool Skip_Regulator_Setup_In_Design_Sync
        //------------------------------------------------------
        {
            get
            {
                // Tells the base to leave the regulators untouched when it syncs a design.
                return true;
            }
        }

        //------------------------------------------------------
        protected override void Define_DUT_Boards()
        //------------------------------------------------------
        {
            // Adds the V4 boards of the Si55xx family to the shared table the base uses to
            // recognise the DUT board.
            Tables.DUT_Boards.Add_V4_Family(PartFamilyID.Si55xx);
        }

        //------------------------------------------------------
        protected override void Detect_DUT_And_Configure_Comms()
        //------------------------------------------------------
        {
            // The SPI mode is set before power-up; detection later enables SPI as the only DUT
            // bus.
            Set_DUT_To_MCU_SPI_Mode(SPIMode.AceFast);

            try
            {
                // Levels are set before the enables, so each rail comes up at its target voltage:
                // VDD and VDDA at 1.8 V, VDDS at 3.3 V.
                Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID.VDD,  1.8, true, false);
                Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID.VDDA, 1.8, true, false);
                Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID.VDDS, 3.3, true, false);

                Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDD,  true, false);
                Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDDA, true, false);
                Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDDS, true, false);

                // Waits the base's settle time so the rails are stable before any DUT access that
                // follows.
                var delay = Regulator_Settle_Time(true);
                System.Threading.Thread.Sleep(delay);
            }
            catch (Exception e)
            {
                // A failure during power-up is passed to A.EPK.YZ with the exception message and
                // is not rethrown, so detection still goes on to set the part id and flags.
                A.EPK.YZ(A.FNF.ZZ(399), new Object[] { e.Message });
            }

			// Both part id properties get Si5515 in one chained assignment, whichever board was
			// found.
			Part_ID = Part_ID_Or_Fallback = PartID.Si5515;

            // Only SPI and mode configuration are reported as supported; C1 and I2C are turned
            // off.
            Supports_DUT_C1 = false;
            Supports_DUT_I2C = false;
            Supports_DUT_SPI = true;
            Supports_DUT_Mode_Config = true;

        }

        //------------------------------------------------------
        protected override void Do_Define_DUT_Signals(Si55xxDUTSignalDictionary table)
        //------------------------------------------------------
        {
            // Each entry gives a pin id, a name string and four bytes that follow a regular
            // pattern. In the 120 layout the first byte is 2 while the second runs 0 to 7, then
            // the first is 3 while the second runs 0 to 3. The third byte counts down from 38 to
            // 27, and the fourth rises by 2 from 9 to 31.
            if (DUT_Board.ID == 2)
            {
                // 120 -
                table.Add(Si55xxPinID.DIGPAD0, A.FNF.ZZ(468), (byte)(2), (byte)(0), (byte)38, (byte)9, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                // Every pin of the 120 layout is an active-high push-pull output.
                table.Add(Si55xxPinID.DIGPAD3_I2C_SEL, A.FNF.ZZ(489), (byte)(2), (byte)(1), (byte)37, (byte)11, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);

                table.Add(Si55xxPinID.DIGPAD4, A.FNF.ZZ(510), (byte)(2), (byte)(2), (byte)36, (byte)13, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD5, A.FNF.ZZ(531), (byte)(2), (byte)(3), (byte)35, (byte)15, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD6, A.FNF.ZZ(552), (byte)(2), (byte)(4), (byte)34, (byte)17, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD7, A.FNF.ZZ(573), (byte)(2), (byte)(5), (byte)33, (byte)19, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD10, A.FNF.ZZ(594), (byte)(2), (byte)(6), (byte)32, (byte)21, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD11, A.FNF.ZZ(615), (byte)(2), (byte)(7), (byte)31, (byte)23, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);

                table.Add(Si55xxPinID.DIGPAD12, A.FNF.ZZ(636), (byte)(3), (byte)(0), (byte)30, (byte)25, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD13, A.FNF.ZZ(657), (byte)(3), (byte)(1), (byte)29, (byte)27, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD16_RSTB, A.FNF.ZZ(678), (byte)(3), (byte)(2), (byte)28, (byte)29, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.DIGPAD17, A.FNF.ZZ(701), (byte)(3), (byte)(3), (byte)27, (byte)31, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
            }
            else
            {   // 72.
                // The 72 layout reuses the 120 layout's name strings and byte tuples for the
                // positions it has. The tuple (2,3) is not used, and (3,2) goes to RSTB.
                table.Add(Si55xxPinID.GPIO0,      A.FNF.ZZ(468), (byte)(2), (byte)(0), (byte)38, (byte)9, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.GPIO1,      A.FNF.ZZ(489), (byte)(2), (byte)(1), (byte)37, (byte)11, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.GPIO2,      A.FNF.ZZ(510), (byte)(2), (byte)(2), (byte)36, (byte)13, SignalDirection.Output, LogicMode.Active_High, GPOMode.PushPull);

                // The four OUT pins are defined as inputs rather than outputs.
                table.Add(Si55xxPinID.OUT6b_GPI,  A.FNF.ZZ(552), (byte)(2), (byte)(4), (byte)34, (byte)17, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.OUT6_GPI,   A.FNF.ZZ(573), (byte)(2), (byte)(5), (byte)33, (byte)19, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.OUT11b_GPI, A.FNF.ZZ(594), (byte)(2), (byte)(6), (byte)32, (byte)21, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                table.Add(Si55xxPinID.OUT11_GPI,  A.FNF.ZZ(615), (byte)(2), (byte)(7), (byte)31, (byte)23, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                // Shares its position with DIGPAD16_RSTB of the 120 layout but is an active-low
                // input; Get_And_Validate_DUT_Signal maps between the two names.
                table.Add(Si55xxPinID.RSTB,       A.FNF.ZZ(678), (byte)(3), (byte)(2), (byte)28, (byte)29, SignalDirection.Input, LogicMode.Active_Low,      GPOMode.PushPull);
            }
        }

        #endregion
        //======================================================

        //======================================================
        #region Must be overridden and call the base implementation
        //=======

        //------------------------------------------------------
        protected override IEnumerable<Si55XxEevbVoltageRegulatorWith> Create_Regulators()
        //------------------------------------------------------
        {
            // Runs lazily as an iterator, so DUT_Board is read only when enumeration reaches the
            // package branch and must be set by then. The core rails pass null as the second
            // argument, while the output rails are numbered from 1.
            yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDD18, null, this, CommonEEVB1.RegulatorID.VDD, CommonEEVB1.RegulatorID.VDDA);
            // VDDHV drives base VDDS alone.
            yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDHV, null, this, CommonEEVB1.RegulatorID.VDDS);

            // 120 packag
            if (DUT_Board.ID == 2)
            {
                // 120 package: nine paired regulators, numbered 1 to 9, bound in order to base
                // VDDO2 through VDDO10.
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO0_1, 1, this, CommonEEVB1.RegulatorID.VDDO2);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO2_3, 2, this, CommonEEVB1.RegulatorID.VDDO3);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO4_5, 3, this, CommonEEVB1.RegulatorID.VDDO4);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO6_7, 4, this, CommonEEVB1.RegulatorID.VDDO5);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO8_9, 5, this, CommonEEVB1.RegulatorID.VDDO6);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO10_11, 6, this, CommonEEVB1.RegulatorID.VDDO7);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO12_13, 7, this, CommonEEVB1.RegulatorID.VDDO8);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO14_15, 8, this, CommonEEVB1.RegulatorID.VDDO9);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO16_17, 9, this, CommonEEVB1.RegulatorID.VDDO10);
            }
            else // 72 package.
            {
                // 72 package: seven regulators numbered 1 to 7. Their base targets skip VDDO3 and
                // VDDO9, giving VDDO2, 4, 5, 6, 7, 8 and 10.
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO1, 1, this, CommonEEVB1.RegulatorID.VDDO2);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO2, 2, this, CommonEEVB1.RegulatorID.VDDO4);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO3, 3, this, CommonEEVB1.RegulatorID.VDDO5);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO4, 4, this, CommonEEVB1.RegulatorID.VDDO6);
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO5, 5, this, CommonEEVB1.RegulatorID.VDDO7);      // EEVB v4 UG, TABLE 16.3
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO6, 6, this, CommonEEVB1.RegulatorID.VDDO8);      // EEVB v4 UG, TABLE 16.3
                yield return new Si55XxEevbVoltageRegulatorWith(RegulatorID.VDDO7, 7, this, CommonEEVB1.RegulatorID.VDDO10);     // EEVB v4 UG, TABLE 16.3
            }
        }
        #endregion

        //======================================================
        #region Must be overridden, but can be accessed even if there is no DUT_Board
        //=======

        //------------------------------------------------------
        protected override IDUTSignal Get_And_Validate_DUT_Signal(Si55xxPinID signal_id, bool error_if_comm_pin)
        //------------------------------------------------------
        {
            // RSTB and DIGPAD16_RSTB act as aliases, so a caller can use either name on either
            // package. For example, asking for RSTB on an ID 2 board becomes DIGPAD16_RSTB, the
            // name that layout's table holds. With no DUT_Board, the name passes through
            // unchanged.
            if (signal_id == Si55xxPinID.RSTB)
            {
                if (DUT_Board != null && Is_Package_120)
                {
                    signal_id = Si55xxPinID.DIGPAD16_RSTB;
                }
            }

            // Runs after the first check. That check only yields DIGPAD16_RSTB on a 120-package
            // board, where Is_Package_72 is false, so a name it has mapped is never swapped back.
            if (signal_id == Si55xxPinID.DIGPAD16_RSTB)
            {
                if (DUT_Board != null && Is_Package_72)
                {
                    signal_id = Si55xxPinID.RSTB;
                }
            }

            // Lookup and validation of the possibly renamed pin are left to the base.
            return base.Get_And_Validate_DUT_Signal(signal_id, error_if_comm_pin);
        }

        #endregion
        //======================================================

        //======================================================
        #region Should be overridden and call the base implementation
        //=======

        //------------------------------------------------------
        protected override CommonEEVB1.InstrumentAmplifierGain Amp_Gain_For_Internal_Current_Measurement(CommonEEVB1.CurrentMuxChannel current_mux_channel)
        //------------------------------------------------------
        {
            // Only the VDDA channel is overridden, with a gain of 10; every other channel uses the
            // base's gain.
            if (current_mux_channel == CommonEEVB1.CurrentMuxChannel.VDDA) // VDDA is measured with a gain of 10
                return CommonEEVB1.InstrumentAmplifierGain.Gain10;
            else
                return base.Amp_Gain_For_Internal_Current_Measurement(current_mux_channel);
        }

        #endregion
        //======================================================

        //==============================================================================================
        #region (Implemented AND sealed) Explicit Interface Member Implmentations: ISi55xxEVB
        
        //------------------------------------------------------
        void ISi55xxEVB.Set_DUT_Signal(Si55xxPinID signal_id, bool state)
        //------------------------------------------------------
        {
			// The explicit interface members forward to the class's own overloads, so callers
			// holding an ISi55xxEVB reach the same signal handling.
			Set_DUT_Signal(signal_id, state);
        }
        //------------------------------------------------------
        void ISi55xxEVB.Set_DUT_Signal(Si55xxPinID signal_id, SignalState state)
        //------------------------------------------------------
        {
			// Same forwarding, for the SignalState overload.
			Set_DUT_Signal(signal_id, state);
        }
        //------------------------------------------------------
        SignalState ISi55xxEVB.Read_DUT_Signal(Si55xxPinID signal_id)
        //------------------------------------------------------
        {
			// Reads through the class's own Read_DUT_Signal.
			return Read_DUT_Signal(signal_id);
        }

        #endregion
        //==============================================================================================


    } // END of Class Si55xxEEVB.
} // namespace
