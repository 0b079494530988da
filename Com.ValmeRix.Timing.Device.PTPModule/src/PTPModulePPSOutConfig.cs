/*
 * Holds the PPS and time-of-day output settings of the module as property-grid properties, each
 * read and written through the base class's Get and Set store. Whenever the pulse period or the
 * pulse width is set, an optional Validator checks the two against each other, and the width is
 * checked again on every read. Add_Hide_Conditions registers predicates that hide dependent
 * entries. They read live property values when they run, and the RefreshProperties.All attribute
 * makes the grid re-query after each edit, so entries appear and disappear as the mode, format or
 * TOD switch changes.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// Serializable and shown through ExpandableObjectConverter, so a parent grid row can be opened
    /// to edit these fields in place.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PTPModulePPSOutConfig : AccuTimeConfigurableProperty<PTPModulePPSOutConfig>
    {
        public PTPModulePPSOutConfig() { }

        /// <summary>
        /// Changing the mode re-evaluates the hide predicate for Error_Tolerance: with Always the
        /// tolerance is hidden, and with any other mode it is shown.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Display(
            Name = "PPS/TOD-Output mode",
            Description = "In Sync, mode the signal is generated only when the clock is either in "
            + "SYNCHRONIZING or in SYNTONIZING state. As soon as the clock exits this state the "
            + "signal is stopped. If autorestart is enabled then the signal is started again as "
            + "soon as synchronization is reacquired. In Holdover mode, the SYNC mode to the "
            + "HOLDOVER state is prolonged. I.e. the signal is generated in that state as well, "
            + "but stopped as soon as holdover mode is over because of any reason (holdover "
            + "interval is expired or time is manually changed). ")]
        [Category("PPS/TOD-Output")]
        [DefaultValue(TODOutputMode.Always)]
        public TODOutputMode TOD_Output_Mode
        {
            get { return Get<TODOutputMode>(); }
            set { Set(value); }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(0)]
        [PTPAdvancedFeature]
        [Display(
            Name = "Error tolerance",
            Description = "If this parameter is zero, than the signal is started/stopped as soon as " +
            "the clock enters/leaves corresponding states. "
            + "If this parameter is non-zero, and the clock is in the HOLDOVER state the signal is stopped as soon as "
            + "either the estimated error becomes larger than the error tolerance or the clock exits the HOLDOVER state. "
            + "If this parameter is non-zero and the clock is in SYNCHRONIZING or SYNTONIZING state "
            + "the signal is started when the clock is synchronized with the accuracy below 1 us and stopped when the "
            + "error increases above 10 us.")]
        [Category("PPS/TOD-Output")]
        public int Error_Tolerance
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The Range attribute sets the lower bound at 1000000, the same as the default, so the
        /// default period sits exactly on the smallest value the annotation accepts.
        /// </summary>
        [Range(1000000, double.PositiveInfinity)]
        [DefaultValue(1000000)]
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Category("PPS/TOD-Output")]
        [Display(
            Name = "PPS-Output period",
            Description = "Defines the interval between pulses. "
                          + "Expressed in microseconds, minimum value is 500 us.")]
        public int PPS_Out_Period
        {
            get { return Get<int>(); }
            set
            {
                // Reads the stored width by key rather than through PPS_Out_Pulse_Width, so the
                // width getter's own validation does not run while a new period is being set.
                int Width = Get<int>("PPS_Out_Pulse_Width");
                // The new period is checked against the current width before it is stored. If
                // Validator is null the check is skipped and any value is stored. If the validator
                // throws, Set is never reached and the old period stays.
                Validator?.Validate_Pulse_Width(Width, value);
                Set(value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Category("PPS/TOD-Output")]
        [Display(
            Name = "PPS-Output width",
            Description = "Defines the length of high phase of the pulse. " +
                          "Expressed in microseconds, minimum value is 250 us, " +
                          "maximum value is (pulse period – 250 us). ")]
        [DefaultValue(100000)]
        public int PPS_Out_Pulse_Width
        {
            get
            {
                // The width is validated against the current period on every read, not only on
                // write, so a period that changed after the width was set is checked again the
                // next time the width is read.
                int Width = Get<int>();

                Validator?.Validate_Pulse_Width(Width, PPS_Out_Period);
                return Width;
            }
            set
            {
                // Validation runs before Set, so a width the validator rejects by throwing is
                // never stored. With the defaults, a width of 100000 against a period of 1000000
                // is one tenth of the period.
                Validator?.Validate_Pulse_Width(value, PPS_Out_Period);
                Set(value);
            }
        }

        [DefaultValue(true)]
        [PTPAdvancedFeature]
        [Category("PPS/TOD-Output")]
        [Display(
            Name = "Automatic restart",
            Description = "Restart PPS/TOD-output automatically.")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Automatic_Restart
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Turning this off hides the baud rate, delay, format, NMEA flag handling, NMEA timezone
        /// and NMEA format entries. RefreshProperties.All makes the grid drop them right away.
        /// </summary>
        [Category("PPS/TOD-Output")]
        [DefaultValue(true)]
        [PTPAdvancedFeature]
        [Display(
            Name = "TOD-Output",
            Description = "Defines whether the TOD-output signal should be generated in addition to PPS-output.")]
        [RefreshProperties(RefreshProperties.All)]
        public bool TOD_Out
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [DefaultValue(PTPModuleTODOutput.Default)]
        [PTPAdvancedFeature]
        [RefreshProperties(RefreshProperties.All)]
        [Category("PPS/TOD-Output")]
        [Display(
            Name = "TOD-Output Port",
            Description = "Selects which serial port the ToD output should come from. " +
                          "Default is the device's dedicated ToD output.")]
        public PTPModuleTODOutput TOD_Out_Port
        {
            get { return Get<PTPModuleTODOutput>(); }
            set { Set(value); }
        }

        [Display(
            Name = "TOD-Output baud rate",
            Description = "Baud rate (bps) of the TOD-output signal.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("PPS/TOD-Output")]
        public PTPBaudRate TOD_Out_Baudrate
        {
            get { return Get<PTPBaudRate>(); }
            set { Set(value); }
        }

        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Display(
            Name = "TOD-Output delay",
            Description = "The TOD-Output delay after the PPS-Output rising edge.")]
        [DefaultValue(0)]
        [Category("PPS/TOD-Output")]
        public int TOD_Out_Delay
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Nullable, so it can hold no format at all. A null value counts as neither NMEA nor ASCII
        /// in the hide predicates below.
        /// </summary>
        [PTPAdvancedFeature]
        [Display(
            Name = "TOD-Output format",
            Description = "The format for TOD-output messages.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(TODMessageFormat.NMEA)]
        [Category("PPS/TOD-Output")]
        public TODMessageFormat? TOD_Out_Format
        {
            get { return Get<TODMessageFormat?>(); }
            set { Set(value); }
        }

        [DefaultValue(PTPNmeaFormat.Both)]
        [Display(
            Name = "NMEA Message Format",
            Description = "The format for NMEA TOD-output messages.")]
        [Category("PPS/TOD-Output")]
        [PTPAdvancedFeature]
        public PTPNmeaFormat NMEA_Out_Format
        {
            get { return Get<PTPNmeaFormat>(); }
            set { Set(value); }
        }

        [PTPAdvancedFeature]
        [Display(
            Name = "ASCII Message Format",
            Description = "The time format for ASCII TOD-output messages.")]
        [Category("PPS/TOD-Output")]
        public PTPAsciiFormat ASCII_Out_Format
        {
            get { return Get<PTPAsciiFormat>(); }
            set { Set(value); }
        }

        [DefaultValue(PTPNmeaOut.Never)]
        [PTPAdvancedFeature]
        [RefreshProperties(RefreshProperties.All)]
        [Category("PPS/TOD-Output")]
        [Display(
            Name = "NMEA Active/Void flag behavior",
            Description = "This determines the clock state when receiving a void/active flag in NMEA RMC messages.")]
        public PTPNmeaOut TOD_Out_NMEA_Flag_Handling
        {
            get { return Get<PTPNmeaOut>(); }
            set { Set(value); }
        }

        [Category("PPS/TOD-Output")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(
            Name = "Schedule Date",
            Description = "Schedule a date and time to start PPS/TOD-Output. If left blank, the PPS will start immediately.")]
        [PTPAdvancedFeature]
        public DateTime TOD_Output_Date
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Browsable(false) keeps this out of the grid whatever its hide condition says, but code
        /// can still set it.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Browsable(false)]
        [Category("PPS/TOD-Output")]
        [Display(
            Name = "Schedule Pulse Count",
            Description = "Determines how many pulses should be generated at the specified Schedule Date.")]
        public int TOD_Scheduled_Output
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        //ZDA Only
        [PTPAdvancedFeature]
        [Display(
            Name = "NMEA ZDA timezone/daylight",
            Description = "Change NMEA ZDA timezone/daylight field.")]
        [DefaultValue(PTPTimezone.None)]
        [Category("PPS/TOD-Output")]
        public PTPTimezone TOD_Out_NMEA_Timezone
        {
            get { return Get<PTPTimezone>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Keys are property names given as strings, so renaming a property without changing its
        /// string here leaves the condition attached to a name that no longer exists.
        /// </summary>
        protected override void Add_Hide_Conditions()
        {
            // Each predicate is a closure over this instance and reads the property when it is
            // called, not when it is registered, so the result follows later edits.
            Func<bool> TOD_Off                  = () => { return TOD_Out == false; };
            Func<bool> OnlyAlwaysOut            = () => { return TOD_Output_Mode == TODOutputMode.Always; };
            // When TOD_Out_Format is null, IsntNMEA and IsntASCII both return true, because a
            // lifted != against a value is true for null, so both format sub-entries report hide.
            Func<bool> IsntNMEA                 = () => { return TOD_Out_Format != TODMessageFormat.NMEA; };
            Func<bool> IsntASCII                = () => { return TOD_Out_Format != TODMessageFormat.ASCII; };
            Prop_Condition_Dict.Add("Error_Tolerance", OnlyAlwaysOut);
            Prop_Condition_Dict.Add("NMEA_Out_Format", IsntNMEA);
            Prop_Condition_Dict.Add("ASCII_Out_Format", IsntASCII);
            // True/False condition.
            Prop_Condition_Dict.Add("TOD_Out_Baudrate", TOD_Off);
            Prop_Condition_Dict.Add("TOD_Out_Delay", TOD_Off);
            Prop_Condition_Dict.Add("NMEA_Out_Format", TOD_Off);
            Prop_Condition_Dict.Add("TOD_Out_NMEA_Flag_Handling", TOD_Off);
            Prop_Condition_Dict.Add("TOD_Out_NMEA_Timezone", TOD_Off);
            Prop_Condition_Dict.Add("TOD_Out_Format", TOD_Off);
        }
    }
}
