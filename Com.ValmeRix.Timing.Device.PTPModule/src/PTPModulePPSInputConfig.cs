/*
 * Holds the PPS/TOD input part of a PTP module config as editor properties: the input interface,
 * the PPS enable and cable delay, the TOD enable, whether TOD is required, the TOD message format,
 * the baud rate, NMEA RMC flag handling and a read-only clock state/class map. Add_Hide_Conditions
 * registers delegates that read the interface, TOD_Input, TOD_Input_Format and the module's board
 * type each time they run. The RefreshProperties.All marks make the editor re-run those rules
 * after a change. With the declared defaults, the AddOnBoard interface hides the format, baud and
 * NMEA-flag fields.
 */
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// PPS/TOD input settings. Which fields appear depends on the interface, the TOD options and
    /// the board type.
    /// </summary>
    public class PTPModulePPSInputConfig : AccuTimeConfigurableProperty<PTPModulePPSInputConfig>
    {
        /// <summary>
        /// Declared default is AddOnBoard. Only ITUT_G_703 shows the format, baud and NMEA-flag
        /// fields, so switching to it reveals them and switching away hides them again.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Interface", Description = "The interface that defines how the module will receive and manage PPS/TOD input.")]
        [DefaultValue(GNSSInterface.AddOnBoard)]
        public GNSSInterface GNSS_Interface { get => Get_Property<GNSSInterface>(); set => Set_Property(value); }

        /// <summary>
        /// Declared default is true. No hide rule in this class reads this flag, and no rule here
        /// hides it or PPS_Input_Delay.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [Display(Name = "PPS-Input", Description = "A GPS interface in the form of PPS input signals. The reception of the PPS input signal is only possible from a dedicated PPS_IN pin.")]
        [DefaultValue(true)]
        [PTPAdvancedFeature()]
        [RefreshProperties(RefreshProperties.All)]
        public Boolean PPS_Input { get => Get_Property<Boolean>(); set => Set_Property(value); }


        /// <summary>
        /// The value is in nanoseconds, and no range is declared, so a negative value is accepted.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "TOD/PPS-Input Cable Delay Compensation", Description = "Change PPSIN cable delay compensation. Value is in nanoseconds.")]
        [DefaultValue(0)]
        [PTPAdvancedFeature()]
        public Int32 PPS_Input_Delay { get => Get_Property<Int32>(); set => Set_Property(value); }

        /// <summary>
        /// Declared default is true. Turning it off hides only Require_Invalid_TOD_Handling. The
        /// format and baud rules read the interface alone, so with ITUT_G_703 selected and TOD off,
        /// those two fields stay visible.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Enable TOD-Input", Description = "A GPS interface in the form of TOD input signals. The TOD input signal can be received either from a dedicated TOD_IN pin (4800 or 9600 bauds) or from a COM-port (any available baud rate).")]
        [DefaultValue(true)]
        [PTPAdvancedFeature()]
        public Boolean TOD_Input { get => Get_Property<Boolean>(); set => Set_Property(value); }

        /// <summary>
        /// This is shown only while TOD input is enabled.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Require TOD Input", Description = "The presence of a valid TOD-input is required by default for the system to synchronize to the PPS/TOD-input and to become a GPS-based master. Making the TOD-input optional allows the system to syntonize to the PPS-input.")]
        [DefaultValue(false)]
        [PTPAdvancedFeature()]
        public Boolean Require_Invalid_TOD_Handling { get => Get_Property<Boolean>(); set => Set_Property(value); }

        /// <summary>
        /// Declared default is NMEA. This field is hidden unless the interface is ITUT_G_703, and
        /// its value also controls NMEA flag handling: choosing any other format hides that field
        /// even when ITUT_G_703 is selected.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "TOD-Input format", Description = "The format for TOD-Input messages.")]
        [DefaultValue(TODMessageFormat.NMEA)]
        [PTPAdvancedFeature()]
        public TODMessageFormat TOD_Input_Format { get => Get_Property<TODMessageFormat>(); set => Set_Property(value); }

        /// <summary>
        /// No DefaultValue or Range is declared, so no declared bound limits the value.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Baud rate", Description = "Information transfer speed in bits/second.")]
        [PTPAdvancedFeature()]
        public Int32 Baud_Rate { get => Get_Property<Int32>(); set => Set_Property(value); }

        /// <summary>
        /// No DefaultValue is declared. It is shown only when the interface is ITUT_G_703 and the
        /// format is NMEA.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "NMEA RMC void flag handling", Description = "This determines the clock state when receiving a void/active flag in NMEA RMC messages.")]
        [PTPAdvancedFeature()]
        public PTPNmeaIn GNSS_NMEA_Flag_Handling { get => Get_Property<PTPNmeaIn>(); set => Set_Property(value); }

        /// <summary>
        /// ReadOnly(true) makes property editors show the map without letting the user change it,
        /// but the public setter still lets code assign it. No hide rule in this class names it.
        /// </summary>
        [Category("PPS/TOD-Input")]
        [Display(Name = "Clock state/class mapping", Description = "This maps a clock class to each of the active, holdover, and free states.")]
        [PTPAdvancedFeature()]
        [RefreshProperties(RefreshProperties.All)]
        [ReadOnly(true)]
        public PTPStateClassMap Clock_State_Class_Map { get => Get_Property<PTPStateClassMap>(); set => Set_Property(value); }


        /// <summary>
        /// The format, baud and NMEA-flag settings appear only when the interface is ITUT_G_703.
        /// </summary>
        protected override void Add_Hide_Conditions()
        {
            // True when TOD input is off, the same as !TOD_Input.
            Boolean Not_Using_TOD() => TOD_Input == false;
            // True for every interface except ITUT_G_703, including the default AddOnBoard.
            Boolean Not_Using_IRIG_B() => GNSS_Interface != GNSSInterface.ITUT_G_703;
            // Reads Config.Module.Board_Type at each evaluation rather than once, so the rule
            // follows a later change of board type.
            Boolean Using_M64_Or_M68() => Config.Module.Board_Type == MxxBoardType.M64 || Config.Module.Board_Type == MxxBoardType.M68;

            // Format and baud rate share one delegate, so this class shows and hides them
            // together.
            Prop_Condition_Dict.Add(nameof(TOD_Input_Format), Not_Using_IRIG_B);
            Prop_Condition_Dict.Add(nameof(Baud_Rate), Not_Using_IRIG_B);
            // NMEA flag handling also needs the NMEA format, so it is hidden when either condition
            // fails.
            Prop_Condition_Dict.Add(nameof(GNSS_NMEA_Flag_Handling), () => Not_Using_IRIG_B() || TOD_Input_Format != TODMessageFormat.NMEA);
            Prop_Condition_Dict.Add(nameof(Require_Invalid_TOD_Handling), Not_Using_TOD);
            // M64 and M68 boards hide the interface choice, so its stored value stays at whatever
            // it already held.
            Prop_Condition_Dict.Add(nameof(GNSS_Interface), Using_M64_Or_M68);
        }
    }
}
