/*
 * Validates command-line options for talking to a part through a field programmer and stores the
 * result on the device API. Configure_Board_And_FP rejects field-programmer options on boards
 * other than the reference board. Otherwise it settles the part family from the design, the
 * detected socket or --family. It then fills a FieldProgrammerOptions from --mode, --speed,
 * --i2c-address and --io-voltage, falling back to the values FieldProgrammerInterfacePrefs fixes
 * for that family. Its finally block always asks the API to get ready for programming, scanning or
 * not. Add_Field_Programmer_Section builds the help notes and a per-family table, using
 * _Voltage_String for each interface cell.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.ValmeRixUSB;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    /// <summary>
    /// TOpt must derive from DeviceTargetOpts and have a parameterless constructor.
    /// </summary>
    public abstract class DeviceTargetProgram<TOpt> : DeviceTargetSelectionProgram<TOpt>
        where TOpt : DeviceTargetOpts, new()
    {
        #region Nested Types

        /// <summary>
        /// Working set of field-programmer settings, filled in by Configure_Board_And_FP and then
        /// copied field by field into a new FieldProgrammerInterfacePrefs.
        /// </summary>
        protected class FieldProgrammerOptions
        {
            #region Instance Variables

            /// <summary>
            /// Used only when the mode resolves to I2C; a --speed of exactly 100000 switches it to
            /// Speed100k.
            /// </summary>
            public I2CSpeed I2C_Speed = I2CSpeed.Speed400k;

            /// <summary>
            /// SPI rate in Hz, 12,000,000 unless --speed gives another value while the mode is not
            /// I2C.
            /// </summary>
            public double SPI_Speed = 12000000;

            /// <summary>
            /// Stays 0 outside I2C mode; in I2C mode it is replaced by a checked 7-bit address
            /// between 1 and 127.
            /// </summary>
            public byte I2C_Address = 0;

            public FieldProgrammerRegulatorVoltageID IO_Voltage = default (FieldProgrammerRegulatorVoltageID);

            public FieldProgrammerCommMode Comms_Mode = default(FieldProgrammerCommMode);

            /// <summary>
            /// Compared against FieldProgrammerDeviceFamilyID.None in Configure_Board_And_FP to
            /// tell whether a family has been chosen yet.
            /// </summary>
            public FieldProgrammerDeviceFamilyID Family_ID = default(FieldProgrammerDeviceFamilyID);

            #endregion

            #region Properties

            /// <summary>
            /// Looks up Family_ID in the global family table on every read; Configure_Board_And_FP
            /// checks for null where the ID may match no family.
            /// </summary>
            public FieldProgrammerDeviceFamily Family
            {
                get
                {
                    return TimingDeviceGlobals.Field_Programmer_Device_Families.Find(this.Family_ID);
                }
            }

            #endregion
        }

        /// <summary>
        /// Chooses which missing-input rule Configure_Board_And_FP applies: Write needs a design, a
        /// --family or a detected part, while Read needs a --family or a detected part.
        /// </summary>
        protected enum UseID
        {
            Write,
            Read,
        }

        #endregion

        #region Constructors

        protected DeviceTargetProgram()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// design may be null when no design file was given; on success the settings end up in the
        /// API's FP_Prefs.
        /// </summary>
        protected void Configure_Board_And_FP(ISingleDeviceDesign design, IDeviceAPI api, UseID use)
        {
            // The finally block also runs on the early return for other boards and when an
            // exception propagates, so Ready_For_Programming is still called in those cases.
            try
            {
                // Null when the option type has no --family setting; the family then comes only
                // from the design or the socket.
                IDeviceFamilyOpts fam_opts = this.Options as IDeviceFamilyOpts;
                FieldProgrammerDeviceAPI api1;
                FieldProgrammerOptions opts;

                // Boards other than the reference board take no field-programmer settings, so each
                // such option given is reported through FP_Option_Not_Allowed and nothing is
                // configured.
                if (TimingUtils.Board_Type(api.USB) != BoardTypeID.Reference_Board)
                {
                    if (this.Options.i2c_address != null)
                        FP_Option_Not_Allowed("--i2c-address");
                    if (this.Options.speed != null)
                        FP_Option_Not_Allowed("--speed");
                    if (this.Options.io_voltage != null)
                        FP_Option_Not_Allowed("--io-voltage");
                    if (!String.IsNullOrEmpty(this.Options.mode))
                        FP_Option_Not_Allowed("--mode");
                    if (fam_opts != null)
                    {
                        if (!String.IsNullOrEmpty(fam_opts.family))
                            FP_Option_Not_Allowed("--family");
                    }

                    return;
                }

                // From here on the board is a reference board, and the API is used as a
                // FieldProgrammerDeviceAPI for its EVB socket and FP_Prefs.
                api1 = api as FieldProgrammerDeviceAPI;
                opts = new FieldProgrammerOptions();


                if (fam_opts != null)
                {
                    if (!String.IsNullOrEmpty(fam_opts.family))
                    {
                        string f = fam_opts.family.ToLowerInvariant();
                        // Matches --family against each family's CLI_Arg ignoring case, so 'ABC'
                        // and 'abc' select the same family.
                        var f_fam = TimingDeviceGlobals.Field_Programmer_Device_Families.Values.FirstOrDefault(x => x.CLI_Arg.ToLowerInvariant() == f);
                        if (f_fam == null)
                        {
                            this.Die("'{0}' is not a valid part family", fam_opts.family);
                        }
                        opts.Family_ID = f_fam.ID;
                    }
                }

                // Asks the board which part is in the socket; null means nothing was detected.
                var es = api1.EVB.Detect_Socket();

                // The checks below compare the three family sources (--family, design and socket)
                // before any of them is chosen; for example, a design for family A with a socket
                // holding family B fails at the socket check further down.
                if (design != null && opts.Family_ID != FieldProgrammerDeviceFamilyID.None && opts.Family_ID != design.Field_Programmer_Family_ID)
                    this.Die("The design is the wrong kind of device for the specified or detected part family.");

                if (design == null && opts.Family_ID == FieldProgrammerDeviceFamilyID.None && es == null && use == UseID.Write)
                    this.Die("You did not specify a design file and no device was detected.");

                if (opts.Family_ID == FieldProgrammerDeviceFamilyID.None && es == null && use == UseID.Read)
                    this.Die("You did not specify a part family and no device was detected.");

                if (design == null && es != null && opts.Family_ID != FieldProgrammerDeviceFamilyID.None && opts.Family_ID != es.Family_ID)
                    this.Die("The detected device is the wrong part family.");

                if (es != null && design != null && es.Family_ID != design.Field_Programmer_Family_ID)
                    this.Die("In design {1} you are configuring, the socket contains a {0}, which is the wrong part number.", es.Label, design.Part_Name);

                // The final family comes from the design first, then the detected socket, then
                // --family as set above; only in that last case can the ID still be None or
                // unknown, so only that branch checks it.
                if (design != null)
                {
                    opts.Family_ID = design.Field_Programmer_Family_ID;
                }
                else if (es != null)
                {
                    opts.Family_ID = es.Family_ID;
                }
                else
                {
                    if (opts.Family_ID == FieldProgrammerDeviceFamilyID.None)
                        throw new Exception("Cannot determine part family.");
                    if (opts.Family == null)
                        throw new Exception("Invalid part family.");
                }

                var fam = opts.Family;
                // Mode and voltage start as Undefined before Fix_For_Family; if either is still
                // Undefined afterwards, the code treats it as a choice the user must make.
                FieldProgrammerInterfacePrefs fpp = new FieldProgrammerInterfacePrefs();

                fpp.Family_ID = fam.ID;
                fpp.Comms_Mode = FieldProgrammerCommMode.Undefined;
                fpp.IO_Voltage = FieldProgrammerRegulatorVoltageID.Undefined;
                fpp.Fix_For_Family(FieldProgrammerUse.Command_Line);

                if (!String.IsNullOrEmpty(this.Options.mode))
                {
                    try
                    {
                        // Parses --mode as a FieldProgrammerCommMode name; a failed parse is
                        // reported through Die instead of propagating.
                        opts.Comms_Mode = EnumHelper.To_Enum<FieldProgrammerCommMode>(false, this.Options.mode);
                    }
                    catch
                    {
                        this.Die("'{0}' is not a voltage that is valid for the selected field programmer.", this.Options.mode);
                    }

                    // When the family fixes a mode, an explicit --mode must equal it.
                    if (fpp.Comms_Mode != FieldProgrammerCommMode.Undefined && opts.Comms_Mode != fpp.Comms_Mode)
                    {
                        this.Die("'{0}' is not usable with this device.", this.Options.mode);
                    }
                }
                else
                {
                    if (fpp.Comms_Mode == FieldProgrammerCommMode.Undefined)
                        this.Die("You must specify an I/O mode, because the currently selected device, {0}, supports more than one.", fam.Label);
                    else
                        opts.Comms_Mode = fpp.Comms_Mode;
                }

                if (!String.IsNullOrEmpty(this.Options.speed))
                {
                    double speed = 0;
                    try
                    {
                        // --speed is parsed as a rational number and converted to a double, the
                        // rate in Hz.
                        speed = (double)RationalFraction.To_Scalar(new RationalFraction(this.Options.speed));
                    }
                    catch
                    {
                        this.Die("'{0}' is not a valid I/O speed", this.Options.speed);
                    }
                    // I2C accepts only the exact values 100000 and 400000, mapped to the two
                    // I2CSpeed members; in any other mode the value is taken as the SPI rate
                    // unchanged.
                    if (opts.Comms_Mode == FieldProgrammerCommMode.I2C)
                    {
                        if (speed == 100000)
                            opts.I2C_Speed = I2CSpeed.Speed100k;
                        else if (speed == 400000)
                            opts.I2C_Speed = I2CSpeed.Speed400k;
                        else
                            this.Die("{0} is not a valid I2C speed (expected 100 or 400 kHz)", Format.Frequency(speed));
                    }
                    else
                    {
                        opts.SPI_Speed = speed;
                    }
                }

                if (opts.Comms_Mode == FieldProgrammerCommMode.I2C)
                {
                    if (String.IsNullOrEmpty(this.Options.i2c_address))
                        this.Die("You must specify an I2C address if using I2C mode with the Clock Builder Pro Field Programmers.");
                    // The address text goes through Value.To_UInt64 and must fall in 1..127, the
                    // 7-bit range without 0; for example, 128 is rejected, while 85 is stored as
                    // byte 85, and the range check keeps the byte cast lossless.
                    ulong addr = 0;

                    try
                    {
                        addr = Value.To_UInt64(this.Options.i2c_address);
                    }
                    catch
                    {
                        this.Die("'{0}' is not a valid I2C address", this.Options.i2c_address);
                    }
                    if (addr < 1 || addr > 127)
                    {
                        this.Die("{0} is not a valid 7-bit I2C address", addr);
                    }
                    opts.I2C_Address = (byte)addr;
                }
                else
                {
                    // Outside I2C mode an --i2c-address is an error rather than being ignored.
                    if (!String.IsNullOrEmpty(this.Options.i2c_address))
                        this.Die("To use --i2c-address, you must specify an I2C port with the --mode option.");
                }
                if (this.Options.io_voltage != null)
                {
                    // Converts the numeric --io-voltage to a regulator voltage ID; null means the
                    // programmer has no matching setting.
                    var vv = TimingUtils.To_Field_Programmer_Voltage(this.Options.io_voltage.Value);
                    if (vv == null)
                        this.Die("{0} (V) is not a voltage that is valid for the selected field programmer.", this.Options.io_voltage);
                    opts.IO_Voltage = vv.Value;
                    // When the family fixes the voltage, a different requested value is rejected;
                    // with no --io-voltage the fixed value is used, and if none is fixed the user
                    // must supply one.
                    if (fpp.IO_Voltage != FieldProgrammerRegulatorVoltageID.Undefined)
                    {
                        if (opts.IO_Voltage != fpp.IO_Voltage)
                        {
                            this.Die("{0} (V) is not usable with this device.  {1}'s I/O voltage is fixed to  {0} (V).", this.Options.io_voltage, fam.Label);
                        }
                    }
                }
                else
                {
                    if (fpp.IO_Voltage == FieldProgrammerRegulatorVoltageID.Undefined)
                        this.Die("You must specify an I/O voltage, because the currently selected device, {0}, supports more than one.", fam.Label);
                    else
                        opts.IO_Voltage = fpp.IO_Voltage;

                }

                // A new prefs object built only from opts is assigned; fpp served only to supply
                // the family's fixed mode and voltage.
                api1.FP_Prefs = new FieldProgrammerInterfacePrefs()
                {
                    Comms_Mode = opts.Comms_Mode,
                    I2C_Address = opts.I2C_Address,
                    I2C_Speed = opts.I2C_Speed,
                    IO_Voltage = opts.IO_Voltage,
                    SPI_Speed = opts.SPI_Speed,
                    Family_ID = opts.Family_ID
                };
            }
            finally
            {
                // Scanning or non-scanning readiness follows --noscan-in-fp-registers-mode,
                // whether configuration finished, returned early or threw.
                if (this.Options.noscan_in_fp_registers_mode)
                {
                    api.Ready_For_Programming(ReadyForProgrammingScan.Non_Scan);
                }
                else
                {
                    api.Ready_For_Programming(ReadyForProgrammingScan.Scan);
                }
            }
        }

        /// <summary>
        /// Allows --noscan-in-fp-registers-mode only when reading registers from a reference board;
        /// without the option nothing is checked.
        /// </summary>
        protected void Check_Noscan_Option(IDeviceAPI api, bool is_registers_mode)
        {
            if (this.Options.noscan_in_fp_registers_mode)
            {
                if (!is_registers_mode || api.Board_Type != BoardTypeID.Reference_Board)
                    this.Die("The --noscan-in-fp-registers-mode option is valid only when reading registers from a demoboard or custom EVB.");
            }
        }


        /// <summary>
        /// Supplies the --family help paragraph that Add_Field_Programmer_Section places under the
        /// padded '--family=' prefix.
        /// </summary>
        protected abstract string Create_Family_Opt_Description();

        /// <summary>
        /// Fills usage with the argument notes, ending with a table of every known family, and then
        /// calls Finish on it.
        /// </summary>
        protected void Add_Field_Programmer_Section(Usage usage)
        {
            var families = TimingDeviceGlobals.Field_Programmer_Device_Families.Values;
            // The description is wrapped to 72 columns minus the padded prefix width and then
            // combined with that prefix.
            string indent_prefix = TextUtils.Pad("--family=", 10);
            string indent = TextUtils.IndentPrefix(Create_Family_Opt_Description(), 72 - indent_prefix.Length);
            indent = TextUtils.Combine(indent, indent_prefix);
            var sw = LineOutput.Create(LineOutputFormat.Text);

            sw.Add_Header("CLI_Arg", "Part Number", "SPI_IO_V", "I2C_IO_V");
            foreach (var f in families)
            {
                sw.Add(
                    f.CLI_Arg,
                    f.Label,
                    _Voltage_String(f, FieldProgrammerInterfacePropertyID.SPI),
                    _Voltage_String(f, FieldProgrammerInterfacePropertyID.I2C));
            }
            // The table output is finished before its text is taken with ToString.
            sw.Finish();
            string table = sw.ToString();

            usage.Set_Header("Arguments");
            usage.Set_Notes(new []
            {
                "For items marked with a name followed by ID, specify the ID as the argument.",
                "The part family argument is optional if there is a device connected that can be auto-detected. Otherwise, it is required. --family= " +
                "specifies what type of device is connected to the EVB. If no device is specified with --device, and there are " +
                "multiple devices plugged in via USB, Clock Builder Pro will return an error." + Environment.NewLine +
                indent + Environment.NewLine + Environment.NewLine +
                "--mode controls whether to use SPI or I2C communications to the device being targeted." + Environment.NewLine +
                "It overrides the value specified for the part family, if any. If --mode is not specified, SPI is used if that part family is " +
                "attached; otherwise, I2C is used. SPI and I2C speed can be optionally controlled using the --speed option.",
                "--io-voltage is always optional." + Environment.NewLine +
                "It overrides the default voltage for the selected communications mode defined in that part family description.",
                "--i2c-address is required if 'i2c' mode selected," + Environment.NewLine +
                "and invalid otherwise.",
                "--noscan-in-fp-registers-mode is optional." + Environment.NewLine +
                "When present, it causes Clock Builder Pro to skip scanning the bus for I2C slave devices when in Field Programmer REGISTERS mode." + Environment.NewLine + Environment.NewLine +
                table
            });
            usage.Finish();
        }

        /// <summary>
        /// Turns two visibility flags for one interface into a table cell: shown in the UI and
        /// read-only gives 'fixed', read-only alone 'not used', UI alone 'yes', and neither
        /// 'internal regulator'.
        /// </summary>
        private string _Voltage_String(FieldProgrammerDeviceFamily f, FieldProgrammerInterfacePropertyID id)
        {
            bool o = f.Show_Interface_Property(FieldProgrammerUse.Command_Line, FieldProgrammerTarget.UI, id);
            bool r = f.Show_Interface_Property(FieldProgrammerUse.Command_Line, FieldProgrammerTarget.Readonly, id);
            if (o && r)
            {
                return "fixed";
            }
            else if (!o && r)
            {
                return "not used";
            }
            else if (o && !r)
            {
                return "yes";
            }

            return "internal regulator";
        }


        #endregion
    }
}
