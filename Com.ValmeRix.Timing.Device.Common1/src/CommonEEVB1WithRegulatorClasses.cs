/*
 * Adds regulator objects to the common evaluation board and maps each board-specific regulator ID
 * operation onto them or onto the base class's common RegulatorID operations. The regulators are
 * built once by a factory method during construction. One regulator can stand for several common
 * IDs: set and store operations loop over every common ID, while digipot reads and internal
 * measurements require exactly one. Power-on and power-off sequences are the base class's
 * common-ID lists translated into regulator objects. Supply indexes are matched to regulators by
 * VDDO number, and explicit interface members expose the same data without the generic types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    // little bit strange... view this as an API including the common super-class plus derived super-class
    //  CommonEEVB1, + CommonEEVB1RegulatorClasses. PLUS also a "Voltage Regulator Digipot (non-volatile)"
    public abstract class CommonEEVB1WithRegulatorClasses<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo , TRegulator> : CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>, ICommonEEVB1WithRegulatorClasses
        where TDesign : Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign
        where TRegulatorID : struct
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
        where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
        where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
        where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
        where TRegulator : CommonEevb1VoltageRegulatorWith<TRegulatorID>
    {
        /// <summary>
        /// Runs Construct2 after the base constructor so Regulators is filled by Create_Regulators
        /// before any lookup.
        /// </summary>
        public CommonEEVB1WithRegulatorClasses(CommonMCU1 mcu)
            : base(mcu) {
            Construct2( );
        }
        public CommonEEVB1WithRegulatorClasses( )
            : base( ) {
            Construct2( );
        }

        #region abstract methods


        /// <summary>
        /// Factory method; Construct2 copies its sequence into an array once, so it is enumerated a
        /// single time.
        /// </summary>
        protected abstract IEnumerable<TRegulator> Create_Regulators( );
        #endregion

        #region Voltage Regulators

        /// <summary>
        /// Assigned only in Construct2; every ID lookup below scans this array.
        /// </summary>
        public TRegulator[ ] Regulators
        {
            get;
            private set;
        }

        IEnumerable<ICommonEEVB1VoltageRegulator> ICommonEEVB1WithRegulatorClasses.Regulators_Power_On_Order
        {
            get
            {
                return Regulators_Power_On_Order;
            }
        }
        IEnumerable<ICommonEEVB1VoltageRegulator> ICommonEEVB1WithRegulatorClasses.Regulators_Power_Off_Order
        {
            get
            {
                return Regulators_Power_Off_Order;
            }
        }
        ICommonEEVB1VoltageRegulator[ ] ICommonEEVB1WithRegulatorClasses.Regulators
        {
            get
            {
                return Regulators;
            }
        }

        /// <summary>
        /// Built from the base Regulator_Power_On_Order; common IDs with no regulator are dropped,
        /// and a regulator covering several IDs appears once.
        /// </summary>
        public IEnumerable<TRegulator> Regulators_Power_On_Order
        {
            get
            {
                return Regulators_From_Common( Regulator_Power_On_Order );
            }
        }

        public IEnumerable<TRegulator> Regulators_Power_Off_Order
        {
            get
            {
                return Regulators_From_Common( Regulator_Power_Off_Order );
            }
        }

        public override void Set_Voltage_Regulator_Level( TRegulatorID regulator_id, RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false )
        {
           // Turns the voltage ID into volts through Tables.Regulator_Voltages before handing it
           // to the regulator.
           Regulator( regulator_id ).Set_Level( Voltage(voltage), enable_after_set, pause_for_settle_time );
        }

        public override void Set_Voltage_Regulator_Level( TRegulatorID regulator_id, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false )
        {
          Regulator( regulator_id ).Set_Level( voltage, enable_after_set, pause_for_settle_time );
        }

        public override void Set_Voltage_Regulator_Digipot( TRegulatorID regulator_id, DigipotResistors r )
        {
            // Unlike the byte overload, this maps the ID through Do_Map_Regulator_ID instead of
            // looping over Common_IDs.
            Set_Voltage_Regulator_Digipot( Do_Map_Regulator_ID( regulator_id ), r );
        }



        public override void Set_Voltage_Regulator_Digipot( TRegulatorID regulator_id, byte r1, byte r2, int delay_after_write = 0 )
        {
            // Writes the same r1 and r2 to every common ID of the regulator, so a regulator
            // covering two IDs gets two writes, each with its own delay_after_write.
            foreach ( RegulatorID common_id in Regulator( regulator_id ).Common_IDs ) {
                Set_Voltage_Regulator_Digipot( common_id, r1, r2, delay_after_write );
            }

        }

        public override DigipotResistors Read_Voltage_Regulator_Digipot( TRegulatorID regulator_id )
        {
            // Common_Regulator_ID throws when the regulator covers more than one common ID.
            return  Read_Voltage_Regulator_Digipot( Common_Regulator_ID( regulator_id ) );
        }

        public override void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory( TRegulatorID regulator_id )
        {
            // Stores the level and enable for every common ID the regulator covers.
            foreach ( RegulatorID common_id in Regulator( regulator_id ).Common_IDs ) {
                Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory( common_id );
            }
        }

        public override double Measure_Internal_Voltage( TRegulatorID regulator_id )
        {
            return Measure_Internal_Voltage( Common_Regulator_ID( regulator_id ) );

        }

        public override double Measure_Internal_Current( TRegulatorID regulator_id )
        {
            return Measure_Internal_Current( Common_Regulator_ID( regulator_id ) );
       }

        /// <summary>
        /// Asks the regulator object itself, whereas Measure_Internal_Voltage goes through the
        /// single common ID.
        /// </summary>
        public override double Measure_Regulator_Voltage(TRegulatorID regulator_id)
        {
           return this.Regulator( regulator_id ).Measure_Voltage();
        }      
        
        
        public override double Measure_Regulator_Current(TRegulatorID regulator_id)
        {
            return this.Regulator( regulator_id ).Measure_Current();
        }

     

        public override void Set_Voltage_Regulator_Enable( TRegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false )
        {
            string msg = $"Set_Voltage_Regulator_Enable: TRegulator={regulator_id}, enabled={enabled}";
            Run_And_Log_Void(msg, () => {
             Regulator( regulator_id ).Set_Enable(enabled, pause_for_settle_time);
            
            });
            
            
            }

        public override bool Read_Voltage_Regulator_Enable( TRegulatorID regulator_id )
        {
            string msg = $"Read_Voltage_Regulator_Enable: TRegulator={regulator_id}";
            // A regulator whose enable state reads back as null is reported as disabled.
            return Run_And_Log_And_Return(msg, ()=> Regulator( regulator_id ).Read_Enable().GetValueOrDefault( false ) );
        }


        public override RegulatorVoltageID? Read_Voltage_Level( TRegulatorID regulator_id )
        {
            double? v = Regulator( regulator_id ).Read_Level();

            // A null level gives null; otherwise the voltage is looked up in
            // Tables.Regulator_Voltages to get its ID.
            return !v.HasValue ? null : (RegulatorVoltageID?) Tables.Regulator_Voltages.Find( v.Value ).ID;
        }
        public TRegulator Regulator( TRegulatorID reg_id )
        {
            // The first regulator whose ID equals reg_id wins; if none matches, a
            // NotSupportedException names the board.
            var reg = Regulators.FirstOrDefault( _ => _.ID.Equals( reg_id ) );

            if ( reg == null ) {
                throw new NotSupportedException( $"Regulator {reg_id} not supported on {DUT_Board.ToString()}" );
            }

            return reg;
        }


        ICommonEEVB1VoltageRegulator ICommonEEVB1WithRegulatorClasses.Regulator(Object reg_id)
        {
            // Unboxes the argument, so a value of any other type throws InvalidCastException.
            return this.Regulator((TRegulatorID)reg_id);
        }


        public override RegulatorID Supply_Regulator( int supply_index )
        {
           // Always throws; output supply operations use Supply_Regulator2 instead.
           throw new NotSupportedException("DO NOT USE THIS METHOD. Use: NEW Supply_Regulator2 method in this class");
        }
        public TRegulatorID Supply_Regulator2( int supply_number )
        {

                    // The first regulator whose VDDO_Number equals the argument wins; the callers
                    // below pass their supply_index straight in as this number.
                    var reg = Regulators.FirstOrDefault( _ => _.VDDO_Number == supply_number );

                    if ( reg == null ) {
                        throw new AGException( "No voltage regulator set as VDDO supply number {0}", supply_number );
                    }

                    return reg.ID;
                }


        #region overrides to support new API

        public override void Set_Output_Regulator_Level( int supply_index, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false )
        {
            Set_Voltage_Regulator_Level( Supply_Regulator2(supply_index), voltage, enable_after_set, pause_for_settle_time );
        }


        public override void Set_Output_Regulator_Enable( int supply_index, bool enabled, bool pause_for_settle_time = false )
        {
            Set_Voltage_Regulator_Enable( Supply_Regulator2( supply_index ), enabled, pause_for_settle_time );
        }

        #endregion

        public override void Set_Voltage_Regulators_Enable( bool enable, bool pause_for_settle_time = false )
        {
            // In fast mode the log message is empty.
            string m = Fast_Mode > 0? "": $"Set_Voltage_Regulators_Enable: enable={enable}";
            Run_And_Log_Void(m,()=>  {

               // Enabling walks the power-on order and disabling the power-off order; each call
               // passes no pause, so any settle wait happens once after the loop.
               foreach ( TRegulator reg in enable ? Regulators_Power_On_Order : Regulators_Power_Off_Order ) {
               Set_Voltage_Regulator_Enable( reg.ID, enable );
            }
                if ( pause_for_settle_time ) {
                    Pause( Regulator_Settle_Time( enable ) );
                }
            } );
            
        }

        #region protected
        public IEnumerable<TRegulator> Regulators_From_Common( IEnumerable<RegulatorID> common_reg_ids )
        {
            // Regulators with no match become null and are removed, and Distinct keeps a regulator
            // that covers several listed IDs from repeating.
            return common_reg_ids.Select( _ => Regulator_From_Common( _ ) ).Where( _ => _ != null ).Distinct();
        }

        IEnumerable<ICommonEEVB1VoltageRegulator> ICommonEEVB1WithRegulatorClasses.Regulators_From_Common( IEnumerable<RegulatorID> common_reg_ids )
        {
            return Regulators_From_Common( common_reg_ids );
        }
        #endregion

        #region protected overrides
        protected override void Construct2( double? dut_id_voltage = null )
        {

            // Base construction runs first; the regulators are created only after it.
            base.Construct2( dut_id_voltage );

            //// factory method
            Regulators = Create_Regulators( ).ToArray( );
        }
        protected double Voltage(RegulatorVoltageID voltage_id)
        {
           // Looks up the voltage ID in Tables.Regulator_Voltages and returns that entry's
           // Voltage.
           return this.Tables.Regulator_Voltages[voltage_id].Voltage;
        }
        protected RegulatorID Common_Regulator_ID(TRegulatorID reg_id)
        {

            var ids = ( Regulator( reg_id ) ).Common_IDs;

            // More than one common ID throws; with none, First throws InvalidOperationException.
            if ( ids.Count( ) > 1 ) {
                throw new NotSupportedException( $"Regulator {reg_id} represents more than one common ID" );
            }

            return ids.First( );
        }
        #endregion

        /// <summary>
        /// Exposes the class's Fast_Mode through the interface for both reading and writing.
        /// </summary>
        int ICommonEEVB1.Fast_Mode
        {
            get
            {
              return  this.Fast_Mode;
    
            }

            set
            {

                this.Fast_Mode = value;
            }
        }

        private TRegulator Regulator_From_Common( RegulatorID common_id )
        {
            // Returns null when no regulator lists the common ID; Regulators_From_Common filters
            // those out.
            return Regulators.FirstOrDefault( _ => _.Common_IDs.Contains( common_id ) );
        }
        #endregion


     
    }
}
