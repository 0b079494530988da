/* PTPModuleConfigWriter.cs */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Com.ValmeRix.Timing.Device.Data;

using TimeUtil = Com.ValmeRix.Timing.Misc.GeneratedFileInfo;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// PTP module stand-alone design config writer
    /// </summary>
    public class PTPModuleConfigWriter
    {
        /// <summary>
        /// Raised at the end of each Write that completes. A Write that throws, whether from the
        /// design check or an unknown enum case, never raises it.
        /// </summary>
        public event EventHandler<EventArgs> CommandsWritten;
        /// <summary>
        /// Every O_ helper appends to this one buffer, so the order of calls in Write is the order
        /// of lines in the script. The same instance is reused from one Write to the next.
        /// </summary>
        private StringBuilder SB_Commands;


        /// <summary>
        /// Builds a new string from the buffer on each read. If Write threw partway through a
        /// section, this returns the lines appended before the exception.
        /// </summary>
        public string Commands { get { return SB_Commands.ToString(); } }
#region "API test"
        /// <summary>
        /// The cast throws InvalidCastException for any design that is not a PTPModuleDesign. The
        /// script returned has no header, so it carries no filename, notes or timestamp.
        /// </summary>
        public static string Configuration_API_Test(ISingleDeviceDesignWithPlan design)
        {
            PTPModuleDesign pd = (PTPModuleDesign)design;
            PTPModuleConfigWriter cw = new PTPModuleConfigWriter();
            cw.Write(pd.Config, include_header: false);
            return cw.Commands;
        }
#endregion
        public PTPModuleConfigWriter()
        {
            // Created here so that Commands returns an empty string before the first Write.
            SB_Commands = new StringBuilder();
        }
        /// <summary>
        /// Generates the config API (scripting language) commands used to configure the PTP module into the specified configuration
        /// </summary>
        public void Write(PTPModuleConfig c, bool include_header = true)
        {
            // The buffer is cleared before validation, so a config that fails the check leaves
            // Commands empty rather than holding the previous script.
            SB_Commands = SB_Commands.Clear();

            // Incomplete data entry is not ignored during this check. Only a result with Has_Error
            // stops the writing.
            var check = c.Check(ignore_incomplete_data_entry: false);    // Check design
            if (check.Has_Error)
            {
                // Only the error entries of the check go into the exception message, as a bullet
                // string.
                string s = check.To_Errors_Only_Bullet_String();
                throw new Exception("Design configuration is not valid: " + Environment.NewLine + "," + s);
            }

            if (include_header)
            {
                // The header is made only of comment lines. The two empty lines that follow
                // separate it from the first command.
                O_Header(c);
                SB_Commands.AppendLine(""); SB_Commands.AppendLine("");
            }

            // Each section appends its own lines, and most end with an empty line. Some sections
            // return early without writing anything: SyncE sections when SyncE is off, PPS input
            // when the role is not GM, and pins when their list is disabled.
            O_Ports(c);
            O_RoleConfiguration(c);
            O_SyncE_Frequency_Sel(c);
            O_Input_pins(c);
            O_Pll_pins(c);
            O_Output_pins(c);
            O_Network(c);
            O_ClockSection(c);
            O_ClockConfig(c);
            O_FREQOUT(c);
            O_SyncE_ESMC_OUT(c);
            O_Port_Messages(c);
            O_Multicast_PortC(c);
            O_PTP_Profile_Settings(c);
            O_Oscillator(c);
            O_PPSInput(c);
            O_PPSOutput(c);

            // The design report is appended last, as comment lines, after all commands.
            O_Design_Properties(c);
            onCommandsWritten();
        }
        /// <summary>
        /// For the two C37.238 profiles this writes the grandmaster ID line and the inaccuracy
        /// line. For G.8275.1 and G.8275.2 it writes the local priority, one pair of lines per
        /// telecom port setting, and the steps value. Any other profile gets only the trailing
        /// empty line.
        /// </summary>
        private void O_PTP_Profile_Settings(PTPModuleConfig c)
        {
            string cmd;
            // Clock Profile is Master Only (G.8275.1) or have telecom subprofile
            bool is_master_only = c.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_1 || c.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_2;
            // The C37 test comes first. It cannot overlap with the G.8275 test, because the two
            // conditions check different profile values.
            bool is_c37 = c.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2011 || c.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2017;
            if (is_c37)
            {
                // PowerC37_238_2011 & PowerC37_238_2017 Profile
                // PTPSCL,<Grandmaster ID>
                // PTPSCL,<Grandmaster Time Inaccuracy>,<Network Inaccuracy>
                cmd = O_Cmd("PTPSCL");
                // O_Cmd with a single part returns it unchanged, so a Grandmaster_ID of 5 gives
                // "PTPSCL,5".
                SB_Commands.AppendLine(cmd + "," + c.Profile_Config.Grandmaster_ID.ToString());
                // Both values are joined by commas. For example, inaccuracies of 50 and 200 give
                // "PTPSCL,50,200".
                SB_Commands.AppendLine(cmd + "," + string.Join(",", c.Profile_Config.GM_Time_Inaccuracy, c.Profile_Config.Network_Inaccuracy));

            }
            else if (is_master_only)
            {
                // G.8275.1 / G.8275.2
                cmd = O_Cmd("PTPTP");

                // Subcommand 0 carries the clock-wide local priority, so a priority of 128 gives
                // "PTPTP,0,128".
                SB_Commands.AppendLine(cmd + ",0," + c.Profile_Config.Clock_Local_Priority.ToString());
                // Ports are numbered from 1 in the order Telecom_Port_Settings enumerates them.
                int pc = 1;
                foreach (var ts in c.Profile_Config.Telecom_Port_Settings)
                {
                    // The port number follows the command name with no comma. The first port
                    // therefore writes "PTPTP1,<priority>" and then "PTPTP1,0" or "PTPTP1,1" for
                    // Master_Only.
                    SB_Commands.AppendLine(cmd + pc.ToString() + "," + ts.Local_Priority.ToString());
                    SB_Commands.AppendLine(cmd + pc.ToString() + "," + O_Bool(ts.Master_Only));

                    pc++;
                }
                // Subcommand 18 carries the grandmaster-to-slave step count and is written after
                // all per-port lines.
                SB_Commands.AppendLine(cmd + ",18," + c.Profile_Config.GM_To_Slave_Steps.ToString());
            }
            O_EmptyLine();
        }
        private void O_Design_Properties(PTPModuleConfig c)
        {
            O_Comment("<Design Properties> : ");
            // Each line of the design report becomes a separate comment line.
            c.Design_Report().To_Lines().ForEach<string>(O_Comment);
        }
        private void O_Header(PTPModuleConfig c)
        {
            O_Comment("Name: " + c.Design.Description(DescriptionMode.Full));
            // A design that has never been saved has a null Filename and shows this placeholder
            // instead.
            string filename = c.Design.Filename ?? "[File not saved]";
            O_Comment("Filename: " + filename);
            O_Comment("This software generated configuration was produced using Evvador PTP Profile Configurator v" + AppInfo.Version);
            O_Comment("Date: " + TimeUtil.Timestamp());
            O_Comment("");
            O_Comment(@"Please modify descriptions and notes in the Desgin Info panel of PTP Profile Configurator to document any changes");
            O_Comment(@"User Descriptions and Notes will be part of the Device File but not downloaded to the chip");
            
            O_Comment(@"For information on how to configure the different PTP modes or troubleshooting please refer to the below note:");
            O_Comment(@"https://www.Evvador.example/documents/public/user-guides/si917-9x-user-guide-rev-0-5.pdf ");

            string notes = c.Design.Notes;
            // The notes block, with its own label and spacing lines, appears only when notes are
            // present.
            if (!string.IsNullOrEmpty(notes))
            {
                O_Comment("");
                O_Comment("<Design Notes> : ");
                O_Comment("");
                // The notes are split on each character of the newline sequence, and every
                // resulting piece is written as a comment line.
                notes.Split(Environment.NewLine.ToCharArray()).ForEach<string>(O_Comment);
            }
        }

        private void O_FREQOUT(PTPModuleConfig c)
        {
            // A null or blank FREQOUT frequency writes nothing, not even the empty line.
            if (string.IsNullOrWhiteSpace(c.Outputs_Config.FREQOUT_Frequency)) { return; }
            // Only the first space-separated token is kept, so "10 MHz" gives "10". The command
            // line becomes "OUTCFG,10" and is written only if FREQOUT_Frequency is not disabled.
            string cmd = c.Outputs_Config.FREQOUT_Frequency.Split(' ')[0];
            O_Set_Value_If_Not_Disabled(c.Outputs_Config, nameof(c.Outputs_Config.FREQOUT_Frequency), O_Cmd("OUTCFG," + cmd)); 
            // This empty line is written even when the disabled check suppressed the command.
            O_EmptyLine();
        }

        /// <summary>
        /// Writes the holdover line, then the timescale line, then the current UTC date and time.
        /// </summary>
        private void O_Oscillator(PTPModuleConfig c)
        {
            // An enabled Holdover_Period writes its configured value. A disabled one writes a
            // value only for the onboard TCXO; every other oscillator gets no OSCHOT line.
            if (!c.Oscillator_Config.Prop_Disabled(nameof(c.Oscillator_Config.Holdover_Period)))
            {
                SB_Commands.AppendLine(O_Cmd(string.Format("OSCHOT,{0}", c.Oscillator_Config.Holdover_Period)));
            }
            else
            {
                if (c.Oscillator_Config.Oscillator == MxxOscillator.OnboardTCXO)
                {
                    // The value comes from the property's metadata through To_Arg, not from the
                    // config instance, because the configured value is disabled here.
                    var pi = typeof(PTPModuleOscillatorConfig).GetProperty(nameof(c.Oscillator_Config.Holdover_Period));
                    var v = pi.To_Arg();
                    SB_Commands.AppendLine(O_Cmd(string.Format("OSCHOT,{0}", v)));
                }
            }

            string cmd = O_Cmd("PTPTM");
            // The lowercased enum name is appended directly after "PTPTM" with no comma between
            // them.
            string ts = c.Clock_Config.Timescale.ToString().ToLowerInvariant();
            O_Set_Value_If_Not_Disabled(c.Clock_Config, nameof(c.Clock_Config.Timescale), cmd + ts);

            cmd = O_Cmd("PTPDTIME");
            // The date is written as two-digit month, two-digit day and four-digit year, separated
            // by commas.
            string d = c.Clock_Config.UTC_Time.ToString("MM,dd,yyyy");
            // TimeSpan.ToString writes hh:mm:ss and adds a fractional-second part only when it is
            // nonzero.
            string t = c.Clock_Config.UTC_Time.TimeOfDay.ToString();
            // The date follows "PTPDTIME" with no comma, and the time follows the date after a
            // comma.
            SB_Commands.AppendLine(cmd + d + "," + t);
            O_EmptyLine();
        }
        private void O_ClockConfig(PTPModuleConfig c)
        {
            PTPModuleClockConfig cc = c.Clock_Config;
            string cmd = O_Cmd("PTPCLK");

            // OneStep is written as 0. Every other step mode is written as 1.
            string s = c.Clock_Config.Step_Mode == PTPClockStepMode.OneStep ? "0" : "1";           
            SB_Commands.AppendLine(cmd + s);

            cmd = O_Cmd("PTPACCY");
            // The accuracy is written as lowercase hex with a 0x prefix, so 33 becomes "0x21".
            string acc = string.Format("0x{0:x}", cc.Clock_Quality.Accuracy).ToLowerInvariant();
            // The whole quality line (class, accuracy, variance) is written only if Clock_Quality
            // is not disabled.
            O_Set_Value_If_Not_Disabled(cc, nameof(c.Clock_Config.Clock_Quality), string.Format("{0},0x{1},{2},0x{3}", cmd, cc.Clock_Quality.Class, acc, cc.Clock_Quality.Variance));


            cmd = O_Cmd("PTPPRO");
            // The subcommand digit follows the name directly. Priority1 goes to subcommand 0 and
            // Priority2 to subcommand 1, so a Priority1 of 128 gives "PTPPRO0,128".
            SB_Commands.AppendLine(cmd + "0," + c.Clock_Config.Clock_Priority1.ToString());
            SB_Commands.AppendLine(cmd + "1," + c.Clock_Config.Clock_Priority2.ToString());

            cmd = O_Cmd("PTPDOM");
            // The domain number follows the command with no comma. For example, domain 24 gives
            // "PTPDOM24".
            SB_Commands.AppendLine(cmd + c.Clock_Config.Clock_Domain.ToString());

            cmd = O_Cmd("PTPSLV");
            // When Slave_Only is disabled, no PTPSLV line is written at all, rather than a 0.
            if (!c.Clock_Config.Prop_Disabled(nameof(c.Clock_Config.Slave_Only)))
            {
                string s_only = O_Bool(c.Clock_Config.Slave_Only);
                SB_Commands.AppendLine(cmd + s_only);
            }

            O_EmptyLine();
        }
        private void O_SyncE_Frequency_Sel(PTPModuleConfig c)
        {
            // Returns before the empty line, so a design without SyncE gets no output from this
            // section.
            if (!c.Network_Config.SyncE) { return; }
            // Initialize
            string cmd = "SYNCE";

            // Both commands share the SYNCE prefix, giving "SYNCEEECLKSCFG1" and
            // "SYNCEEECLKSCFG2".
            string cmd1 = cmd + "EECLKSCFG1";
            string cmd2 = cmd + "EECLKSCFG2";

            // Program Frequency Select
            switch (c.Role_Config.Clock_Role)
            {
                case PTPClockRole.BC:
                    // A boundary clock selects the frequency source port with 1 and clears the
                    // other with 0. A source other than Port1 or Port2 writes neither line.
                    if (c.SyncE_Config.Set_Frequency_Source == MxxPort.Port1)
                    {
                        // Send the 1st command with Frequency Select 1 & the 2nd command with Frequency Select 0
                        SB_Commands.AppendLine(cmd1 + ",1");
                        SB_Commands.AppendLine(cmd2 + ",0");
                    }
                    else if (c.SyncE_Config.Set_Frequency_Source == MxxPort.Port2)
                    {
                        // Send the 1st command with Frequency Select 0 & the 2nd command with Frequency Select 1
                        SB_Commands.AppendLine(cmd1 + ",0");
                        SB_Commands.AppendLine(cmd2 + ",1");
                    }
                    break;
                case PTPClockRole.OCSlave:
                    // An ordinary slave writes only its slave port's command, set to 1. The other
                    // port's command is not written.
                    if (c.Network_Config.Slave_Port == MxxPort.Port1)
                    {
                        SB_Commands.AppendLine(cmd1 + ",1");
                    }
                    else if (c.Network_Config.Slave_Port == MxxPort.Port2)
                    {
                        SB_Commands.AppendLine(cmd2 + ",1");
                    }
                    break;
                case PTPClockRole.GM:
                    // The grandmaster clears both frequency selects.
                    SB_Commands.AppendLine(cmd1 + ",0");
                    SB_Commands.AppendLine(cmd2 + ",0");
                    break;
                // Any other role writes no select lines, only the trailing empty line.
                default:
                    break;
            }

            O_EmptyLine();
        }
        private void O_RoleConfiguration(PTPModuleConfig c)
        {
            // Write packet forwarding state if it is not disabled
            if (!c.Role_Config.Prop_Disabled(nameof(c.Role_Config.Packet_Fowarding)))
            {
                string pf = O_Bool(c.Role_Config.Packet_Fowarding);
                // The flag follows "PTPFWD" with no comma. This section adds no empty line, so the
                // next section's lines follow directly.
                SB_Commands.AppendLine("PTPFWD" + pf);
            }
        }
        private void O_ClockSection(PTPModuleConfig c)
        {
            // Set Clock Mode
            string cmd = O_Cmd("PTPCLKMD");
            // GM is mode 2, and both BC and OC slave are mode 0. Any other role writes no mode
            // line.
            switch (c.Role_Config.Clock_Role)
            {
                case PTPClockRole.GM:
                    SB_Commands.AppendLine(cmd + "2");
                    break;
                case PTPClockRole.BC:
                    SB_Commands.AppendLine(cmd + "0");
                    break;
                case PTPClockRole.OCSlave:
                    SB_Commands.AppendLine(cmd + "0");
                    break;
                default:
                    break;
            }
            // Program Profiles settings
            cmd = O_Cmd("PTPPRF", "1");
            // The profile code is appended to "PTPPRF,1" with no separator, so C37.238-2017 gives
            // "PTPPRF,13". G.8265.1 and G.8275.1 share code 2, and a profile outside these six
            // writes no line.
            switch (c.Role_Config.Clock_Profile)
            {
                case PTPClockProfile.Default:
                    SB_Commands.AppendLine(cmd + "0");
                    break;
                case PTPClockProfile.PowerC37_238_2011:
                    SB_Commands.AppendLine(cmd + "1");
                    break;
                case PTPClockProfile.PowerC37_238_2017:
                    SB_Commands.AppendLine(cmd + "3");
                    break;
                case PTPClockProfile.ITUT_G_8265_1:
                    SB_Commands.AppendLine(cmd + "2");
                    break;
                case PTPClockProfile.ITUT_G_8275_1:
                    SB_Commands.AppendLine(cmd + "2");
                    break;
                case PTPClockProfile.ITUT_G_8275_2:
                    SB_Commands.AppendLine(cmd + "4");
                    break;
            }
            O_EmptyLine();
        }

        private void O_SyncE_ESMC_OUT(PTPModuleConfig c)
        {
            // Returns before writing anything when SyncE is off. This section never ends with an
            // empty line.
            if (!c.Network_Config.SyncE) { return; }
            // Initialize
            string cmd = O_Cmd("SYNCECFG");
            string clr = O_Cmd("SYNCECFG");

            // The bandwidth option name, lowercased, is written once for the section, before any
            // per-port lines.
            SB_Commands.AppendLine("SYNCEBW," + c.SyncE_Config.Frequency_Bandwidth_Option.ToString().ToLowerInvariant());

            // Communicate ESMC if message output is enabled for the port
            int i = 0;
            // Ports are numbered from 1 by their position in SyncE_Port_Configs.
            foreach (var p in c.SyncE_Config.SyncE_Port_Configs)
            {
                // The counter is increased before any skip, so each port keeps its own position
                // number even when earlier ports are skipped.
                i++;
                if (p.ESMC_Enabled)
                {
                    // If Port is not an input to OC skip this step
                    if (c.Role_Config.Clock_Role == PTPClockRole.OCSlave && c.Network_Config.Slave_Port != p.Port) { continue; }            
                    
                    // Enables ESMC for this port. For port 2 this gives "SYNCECFG2,1".
                    SB_Commands.AppendLine(cmd + i.ToString() + ",1");

                    if (c.Role_Config.Clock_Role != PTPClockRole.GM)
                    {
                        // Roles other than GM also write the port number as the value, for example
                        // "SYNCECFG2,2".
                        SB_Commands.AppendLine(clr + i.ToString() + "," + i.ToString());
                    }
                    // OPT1 takes precedence over OPT2. If both are disabled, no quality-level line
                    // is written for the port.
                    if (!p.Prop_Disabled(nameof(p.SyncE_Output_QL_OPT1)))
                    {
                        // Send Lowest Priority (SEC) if we are the Grandmaster
                        if (c.Role_Config.Clock_Role == PTPClockRole.GM)
                        {
                            SB_Commands.AppendLine(cmd + i.ToString() + ",sec");
                        }
                        // Send programmed ESMC if we are not the GM
                        else
                        {
                            SB_Commands.AppendLine(cmd + i.ToString() + "," + PTPSyncEOutputQL.To_Arg(p.SyncE_Output_QL_OPT1));
                        }
                    }
                    else if (!p.Prop_Disabled(nameof(p.SyncE_Output_QL_OPT2)))
                    {
                        // Send Lowest Priority (SEC) if we are the Grandmaster
                        if (c.Role_Config.Clock_Role == PTPClockRole.GM)
                        {
                            // The GM writes "2" under OPT2, where the OPT1 branch writes "sec".
                            SB_Commands.AppendLine(cmd + i.ToString() + ",2");
                        }
                        // Send programmed ESMC if we are not the GM
                        else
                        {
                            SB_Commands.AppendLine(cmd + i.ToString() + "," + PTPSyncEOutputQL.To_Arg(p.SyncE_Output_QL_OPT2));
                        }
                    }
                }
            }
        }

        private void O_Network(PTPModuleConfig c)
        {
            // All parts are collected into one PTPCFG line. Each part is added only if its
            // condition holds, so the field positions depend on which parts were added.
            string cmd = O_Cmd("PTPCFG");
            string env = ",";
            // Network_Env is nullable. A null value adds no environment field.
            if (c.Network_Config.Network_Env != null)
            {
                switch (c.Network_Config.Network_Env)
                {
                    // Engineered is written as 0, FullPathSupport as 1 and Generic as 2.
                    case PTPNetworkEnvironment.Engineered:
                        cmd = cmd + env + "0";
                        break;
                    case PTPNetworkEnvironment.Generic:
                        cmd = cmd + env + "2";
                        break;
                    case PTPNetworkEnvironment.FullPathSupport:
                        cmd = cmd + env + "1";
                        break;
                    default:
                        break;
                }
            }

            // Handle case where Clock profile is in G.8275.1
            if (c.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_1)
            {
                cmd += ",2";
            }
            else if (c.Oscillator_Config.Oscillator == MxxOscillator.OnboardTCXO)
            {
                cmd += ",0";
            }
            else if (c.Oscillator_Config.Oscillator == MxxOscillator.Custom)
            {
                // The custom oscillator adds four time constants in this order: master main,
                // master startup, slave main, slave startup.
                string d = string.Format(",{0},{1},{2},{3}", c.Oscillator_Config.Master_Main_Time_Const, c.Oscillator_Config.Master_Startup_Time_Const, c.Oscillator_Config.Slave_Main_Time_Const, c.Oscillator_Config.Slave_Startup_Time_Constant);
                cmd += d;
            }

            // The M64 board adds a trailing ",2". For example, a Generic environment with a TCXO
            // on an M64 gives "PTPCFG,2,0,2".
            if (c.Module.Board_Type == MxxBoardType.M64)
            {
                cmd += ",2";
            }

            SB_Commands.AppendLine(cmd);

            O_EmptyLine();
        }

        private void O_PPSInput(PTPModuleConfig c)
        {
            // PPS input is configured only for a grandmaster. Other roles get nothing from this
            // section, not even the empty line.
            if (c.Role_Config.Clock_Role != PTPClockRole.GM) { return; }
            string cmd = O_Cmd("PPSIC");
            var x1 = c.PPSInput_Config;
            // PPS_Input is written as "enable" or "disable", as in "PPSIC,enable".
            string pps = O_Enable(c.PPSInput_Config.PPS_Input);
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.PPS_Input), cmd + "," + pps);
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.PPS_Input_Delay), cmd + ",2," + c.PPSInput_Config.PPS_Input_Delay.ToString());

            var cs = c.PPSInput_Config.Clock_State_Class_Map;
            // The class map values are written in the order active, holdover, free. For example,
            // 6, 7 and 52 give "PPSIC,3,6,7,52".
            string s_arg = string.Join(",", cs.Active, cs.Holdover, cs.Free);
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.Clock_State_Class_Map), cmd + ",3," + s_arg);

            string tod = O_Enable(c.PPSInput_Config.TOD_Input);
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Input), cmd + ",4," + tod);
            // The invalid-TOD handling line is considered only while TOD input is on.
            if (c.PPSInput_Config.TOD_Input)
            {
                string h = c.PPSInput_Config.Require_Invalid_TOD_Handling ? "1" : "0";
                O_Set_Value_If_Not_Disabled(x1, nameof(x1.Require_Invalid_TOD_Handling), cmd + ",4," + h);
            }
            string format = c.PPSInput_Config.TOD_Input_Format.ToString().ToLowerInvariant();
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Input_Format), cmd + ",4," + format);
            // This gate names its property by a literal string, and the line has no value after
            // subcommand 5.
            O_Set_Value_If_Not_Disabled(x1, "NMEA_Flag_Handling", cmd + ",5");
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.GNSS_NMEA_Flag_Handling), cmd + ",6," + c.PPSInput_Config.GNSS_NMEA_Flag_Handling.ToString().ToLowerInvariant());
            O_EmptyLine();

        }
        private void O_PPSOutput(PTPModuleConfig c)
        {
            string cmd = O_Cmd("PPSOC");
            var x1 = c.PPSOut_Config;
            string mode;
            // An unknown TOD output mode throws here, before any PPSOC line. Earlier sections stay
            // in the buffer.
            switch (c.PPSOut_Config.TOD_Output_Mode)
            {
                case TODOutputMode.Sync:
                    mode = "0";
                    break;
                case TODOutputMode.Holdover:
                    mode = "1";
                    break;
                case TODOutputMode.Always:
                    mode = "2";
                    break;
                default:
                    throw new Exception("Unknown Case");
            }
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Output_Mode), cmd + ",2," + mode);
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.Error_Tolerance), cmd + ",3," + c.PPSOut_Config.Error_Tolerance.ToString());
            string a1_p = c.PPSOut_Config.PPS_Out_Period.ToString();
            string a1_w = c.PPSOut_Config.PPS_Out_Pulse_Width.ToString();
            // Period and pulse width are written together. The line is gated by Pulse_Width alone.
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.PPS_Out_Pulse_Width), cmd + ",5," + string.Join(",", a1_p, a1_w));
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.Automatic_Restart), cmd + ",6," + O_Bool(c.PPSOut_Config.Automatic_Restart));
            O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Out), cmd + ",20," + O_Enable(c.PPSOut_Config.TOD_Out));
            // All TOD output detail lines (delay, port and baud rate, format, NMEA flags,
            // timezone) are written only while TOD_Out is on.
            if (c.PPSOut_Config.TOD_Out)
            {
                O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Out_Delay), cmd + ",2," + c.PPSOut_Config.TOD_Out_Delay.ToString());
                
                // The first character of the baud-rate enum's text is dropped, and only the rest
                // is sent.
                string baudrate = c.PPSOut_Config.TOD_Out_Baudrate.ToString().Remove(0, 1);
                string port = x1.TOD_Out_Port.ToString().ToLowerInvariant();
                // A disabled TOD_Out_Port falls back to the lowercased name of
                // PTPModuleTODOutput.Default.
                if (x1.Prop_Disabled(nameof(x1.TOD_Out_Port)))
                {
                    port = (PTPModuleTODOutput.Default).ToString().ToLowerInvariant();
                }
                O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Out_Baudrate), cmd + ",21," + port +  ","+ baudrate);

                string format = c.PPSOut_Config.TOD_Out_Format.ToString().ToLowerInvariant();
                string fs = "";
                // NMEA and ASCII formats add a sub-format field. Every other format is written on
                // its own.
                switch (c.PPSOut_Config.TOD_Out_Format)
                {
                    case TODMessageFormat.NMEA:
                        fs = "," + c.PPSOut_Config.NMEA_Out_Format.ToString().ToLowerInvariant();
                        break;
                    case TODMessageFormat.ASCII:
                        fs = "," + c.PPSOut_Config.ASCII_Out_Format.ToString().ToLowerInvariant();
                        break;
                    default:
                        break;
                }
                O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Out_Format), cmd + ",22," + format + fs);
                string nf = c.PPSOut_Config.TOD_Out_NMEA_Flag_Handling.ToString().ToLowerInvariant();
                O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Out_NMEA_Flag_Handling), cmd + ",23," + nf);
                string tz = c.PPSOut_Config.TOD_Out_NMEA_Timezone.ToString().ToLowerInvariant();
                O_Set_Value_If_Not_Disabled(x1, nameof(x1.TOD_Out_NMEA_Timezone), cmd + ",24," + tz);
            }
            // "PPSOC,99" is always written, even if every gated line above was skipped.
            SB_Commands.AppendLine(cmd + ",99");
            O_EmptyLine();
        }

        private void O_Port_Messages(PTPModuleConfig c)
        {
            // Ports that Port_Disabled reports for their ID and port are skipped.
            foreach (var p in c.Ports.Where(l => !c.Ports.Port_Disabled(l.ID, l.Port)))
            {
                int x = p.ID;
                string cmd = O_Cmd("PTPPTMO" + x.ToString());
                // The M64 board drops the port ID, so every port shares the plain "PTPPTMO"
                // command. On other boards, port 2 writes "PTPPTMO2".
                if (c.Module.Board_Type == MxxBoardType.M64) { cmd = O_Cmd("PTPPTMO"); }

                string protocol = "";
                // A transport other than these three leaves the protocol empty, giving "<cmd>,0,".
                switch (p.PTP_Network_Protocol)
                {
                    case PTPTransport.ETH:
                        protocol = "eth"; break;
                    case PTPTransport.IPv4:
                        protocol = "ipv4"; break;
                    case PTPTransport.IPv6:
                        protocol = "ipv6"; break;
                }
                SB_Commands.AppendLine(cmd + ",0," + protocol);

                string delay_method = p.Delay_Method.ToString().ToLowerInvariant();
                SB_Commands.AppendLine(cmd + ",1," + delay_method);

                // The strings are built in subcommand order, but the lines are written as sync
                // (3), announce (4), timeout (6), then either delay request (2) or peer delay (5).
                string sync = ",3," + p.Sync_Message_Interval.ToString();
                string delay_req = ",2," + p.Delay_Request_Message_Interval.ToString();
                string announce = ",4," + p.Announce_Message_Interval.ToString();
                string peer_delay_req = ",5," + p.Peer_Delay_Request_Message_Interval.ToString();
                SB_Commands.AppendLine(cmd + sync);
                SB_Commands.AppendLine(cmd + announce);
                O_Set_Value_If_Not_Disabled(p, nameof(p.Announce_Receipt_Timeout), cmd + ",6," + p.Announce_Receipt_Timeout.ToString());

                // Peer delay interval replaces the delay request interval when it is available
                if (p.Prop_Disabled(nameof(p.Peer_Delay_Request_Message_Interval)))
                {
                    SB_Commands.AppendLine(cmd + delay_req);
                }
                else
                {
                    SB_Commands.AppendLine(cmd + peer_delay_req);
                }
            }
            O_EmptyLine();
        }

        private void O_Multicast_PortC(PTPModuleConfig c)
        {
            // Only enabled ports are handled, and multicast ports write nothing in the loop body.
            foreach (var p in c.Ports.Where(p => !c.Ports.Port_Disabled(p.ID, p.Port)))
            {
                int x = p.ID;

                // Set Port mode for unicast ports
                if (p.Transfer_Mode != PTPTransferMode.Multicast)
                {
                    // The port ID follows "PTPCFG0" directly, so port 2 gives the prefix
                    // "PTPCFG02," and UnicastMaster gives "PTPCFG02,1".
                    string cmd = O_Cmd("PTPCFG0" + x.ToString() + ",");
                    string mode = "";
                    // A non-multicast mode outside these three cases writes an empty mode value.
                    switch (p.Transfer_Mode)
                    {
                        case PTPTransferMode.UnicastMaster:
                            mode = "1"; break;
                        case PTPTransferMode.UnicastSlave:
                            mode = "2"; break;
                        case PTPTransferMode.UnicastBoth:
                            mode = "3"; break;
                    }
                    SB_Commands.AppendLine(cmd + mode);


                    // Enable unicast negotiation
                    cmd = O_Cmd("PTPCFG0" + x.ToString() + ",");
                    string neg = p.Unicast_Negotiation ? "1" : "0";
                    // Negotiation is subcommand 9, for example "PTPCFG02,9,1".
                    SB_Commands.AppendLine(cmd + "9," + neg);

                    // Subcommands 10 to 12 each depend on their own property not being disabled.
                    O_Set_Value_If_Not_Disabled(p, nameof(p.Discovery_Query_Interval), cmd + "10," + p.Discovery_Query_Interval.ToString());
                    O_Set_Value_If_Not_Disabled(p, nameof(p.Message_Transmission_Duration), cmd + "11," + p.Message_Transmission_Duration.ToString());
                    O_Set_Value_If_Not_Disabled(p, nameof(p.Cancel_Acknowledge_Receipt_Timeout), cmd + "12," + p.Cancel_Acknowledge_Receipt_Timeout.ToString());

                    // Master: acceptable slave table and static slave table
                    // Slave: acceptable master list and master discovery list
                    if (p.Transfer_Mode == PTPTransferMode.UnicastMaster || p.Transfer_Mode == PTPTransferMode.UnicastBoth)
                    {
                        // Send the defaults if the table is disabled, otherwise send each filled entry
                        var d_props = typeof(PTPAcceptableSlaveInfo).GetProperties();
                        // nameof ties each lookup to an existing member of PTPAcceptableSlaveInfo,
                        // so First finds it as long as that property is public.
                        var Address_pd = d_props.Where(pi => pi.Name == nameof(PTPAcceptableSlaveInfo.Address_Filter)).First();
                        var Sync_pd = d_props.Where(pi => pi.Name == nameof(PTPAcceptableSlaveInfo.PTP_Slave_Sync_Message_Interval)).First();
                        var Delay_pd = d_props.Where(pi => pi.Name == nameof(PTPAcceptableSlaveInfo.PTP_Slave_Delay_Request_Message_Interval)).First();

                        // When the slave acceptance table is disabled, one line of defaults is
                        // written instead. Each field uses a conditional default if one exists,
                        // otherwise the value To_Arg gives from the property.
                        if (p.Prop_Disabled(nameof(MxxPortConfig.Slave_Acceptance_Table)))
                        {
                            var a = c.Get_Conditional_Default(Address_pd.Name) ?? Address_pd.To_Arg();
                            var s = c.Get_Conditional_Default(Sync_pd.Name) ?? Sync_pd.To_Arg();
                            var d = c.Get_Conditional_Default(Delay_pd.Name) ?? Delay_pd.To_Arg();
                            // The announce interval always comes from the port. The slave
                            // acceptance entries have no announce field of their own here.
                            SB_Commands.AppendLine(cmd + "14," + string.Join(",", a, p.Announce_Message_Interval, s, d));
                        }
                        else
                        {
                            // Entries with a blank address filter are skipped. An all-blank table
                            // writes no 14 lines.
                            foreach (var slave in p.Slave_Acceptance_Table.Where(l => !string.IsNullOrWhiteSpace(l.Address_Filter)))
                            {
                                var si = slave;
                                SB_Commands.AppendLine(cmd + "14," + string.Join(",", si.Address_Filter, p.Announce_Message_Interval, si.PTP_Slave_Sync_Message_Interval, si.PTP_Slave_Delay_Request_Message_Interval));
                            }
                        }
                    }
                    if (p.Transfer_Mode == PTPTransferMode.UnicastSlave || p.Transfer_Mode == PTPTransferMode.UnicastBoth)
                    {   
                        // Master entries with a blank IP address are skipped, in the same way as
                        // in the other tables.
                        foreach (var aml in p.Master_Acceptance_List.Where(l => !string.IsNullOrWhiteSpace(l.Master_IP_Address)))
                        {
                            SB_Commands.AppendLine(cmd + "15," + string.Join(",", aml.Master_IP_Address, aml.Priority, aml.Sync_Message_Interval, aml.Delay_Request_Message_Interval));
                        }
                    }

                    if (p.Transfer_Mode == PTPTransferMode.UnicastMaster || p.Transfer_Mode == PTPTransferMode.UnicastBoth)
                    {
                        // Static slave table
                        foreach (var sst in p.Static_Slave_Table.Where(l => !string.IsNullOrWhiteSpace(l.Slave_IP_Address)))
                        {
                            SB_Commands.AppendLine(cmd + "16," + string.Join(",", sst.Slave_IP_Address, p.Announce_Message_Interval, sst.Sync_Message_Interval, sst.Delay_Request_Message_Interval));
                        }
                    }


                    // If Slave or both
                    if (p.Transfer_Mode == PTPTransferMode.UnicastSlave || p.Transfer_Mode == PTPTransferMode.UnicastBoth)
                    {
                        // Master discovery table
                        foreach (var mdl in p.Master_Discovery_List.Where(l => !string.IsNullOrWhiteSpace(l.Master_IP_Address)))
                        {
                            SB_Commands.AppendLine(cmd + "17," + string.Join(",", mdl.Master_IP_Address, mdl.Priority, mdl.Sync_Message_Interval, mdl.Delay_Request_Message_Interval));
                        }
                    }

                }
            }
            O_EmptyLine();
        }

        private void O_Ports(PTPModuleConfig c)
        {
            // IPv6 ports write no PTPORT line. Disabled ports are skipped in the same way as
            // elsewhere.
            foreach (var p in c.Ports)
            {
                if (c.Ports.Port_Disabled(p.ID, p.Port)) { continue; }

                if (p.PTP_Network_Protocol != PTPTransport.IPv6)
                {
                    // The port index is zero-based, so ID 1 gives "PTPORT0,".
                    string cmd = "PTPORT" + (p.ID - 1).ToString() + ",";
                    switch (p.PTP_Network_Protocol)
                    {
                        // Ethernet transport writes 0. Every other transport that reaches this
                        // switch goes to the default branch.
                        case PTPTransport.ETH:
                            cmd = cmd + "0";
                            break;
                        default:
                            if (!p.Network_Settings.Prop_Disabled(nameof(p.Network_Settings.DHCP)) && p.Network_Settings.DHCP)
                            {
                                cmd = cmd + "1";
                            }
                            else
                            {
                                cmd += string.Format("{0}/{1}", p.Network_Settings.IP_Address, p.Network_Settings.Subnet_Mask);
                                if (!string.IsNullOrWhiteSpace(p.Network_Settings.Gateway_Address))
                                {
                                    cmd = cmd + "," + p.Network_Settings.Gateway_Address;
                                }
                            }
                            break;
                    }
                    SB_Commands.AppendLine(cmd);
                }
            }
            O_EmptyLine();
        }
        private void O_Input_pins(PTPModuleConfig c)
        {
            // A disabled input list returns without the empty line.
            if (c.Prop_Disabled(nameof(c.Input_Pins)))
            {
                return;
            }
            var pins = c.Input_Pins;
            for (int i = 0; i < pins.Count; i++)
            {
                // Pin numbers are the list index plus 1. A pin is written only if it is enabled
                // and Pin_Disabled does not exclude it.
                int x = i + 1;
                var pin = pins[i];
                if (!pin.Enabled) { continue; }
                if (c.Input_Pins.Pin_Disabled(x)) { continue; }
                string cmd = string.Format("PIN{0}", x);
                // A frequency of "10 MHz" becomes "10M", so pin 1 writes "PIN1,3,10M".
                string s = O_Clean_Pin_String(pin.Frequency_String);
                SB_Commands.AppendLine(cmd + ",3," + s);
            }
            O_EmptyLine();
        }
        private void O_Output_pins(PTPModuleConfig c)
        {
            // This checks the Output_Pins property name against the top-level config. If it is
            // disabled, no lines are written, including OUTCFG0 and the empty line.
            if (c.Prop_Disabled(nameof(c.Outputs_Config.Output_Pins)))
            {
                return;
            }
            var config = c.Outputs_Config.Output_Pins;
            for (int i = 0; i < config.Count; i++)
            {
                var pin = config[i];
                if (pin.Enabled)
                {

                    // Output pin numbers are the list index plus 1, so the first pin writes
                    // "OUTCFG1".
                    int pin_num = i + 1;
                    string s_pin_num = pin_num.ToString();
                    string cmd = "OUTCFG" + s_pin_num;
                    string rate = pin.Output_Type.ToString().ToLowerInvariant();
                    string s = O_Clean_Pin_String(pin.Frequency_String);
                    // The pin's PLL is looked up through Get_PLL, and its letter is written in
                    // lowercase.
                    string L = c.PLLs.Get_PLL(pin.PLL).PLL_Letter.ToString().ToLowerInvariant();
                    string vs;
                    // The voltage is checked before any of this pin's lines. An unsupported value
                    // throws with none of them written, while earlier pins and sections stay in
                    // the buffer.
                    switch (pin.Output_Voltage)
                    {
                        case MxxOutputVoltage.OneP8: vs = "1p8"; break;
                        case MxxOutputVoltage.TwoP5: vs = "2p5"; break;
                        case MxxOutputVoltage.ThreeP3: vs = "3p3"; break;
                            default: 
                            throw new Exception("Invalid voltage option " + pin.Output_Voltage.ToString() + " for output pin");
                    }

                    SB_Commands.AppendLine(cmd + ",0");     // Disable the output

                    // After the disable line, the order is PLL select (6), frequency (3), then
                    // type and voltage (4).
                    SB_Commands.AppendLine(cmd + ",6," + L);
                    SB_Commands.AppendLine(cmd + ",3," + s);
                    SB_Commands.AppendLine(cmd + ",4," + rate + "," + vs);
                }
            }
            SB_Commands.AppendLine("OUTCFG0");     // enable synchronous output logic
            O_EmptyLine();
        }
        private void O_Pll_pins(PTPModuleConfig c)
        {
            // PLL clock outputs
            if (c.Prop_Disabled(nameof(c.PLLs)))
            {
                // The lines below are built from whatever PLL state this call leaves in the config
                // that was passed in.
                c.Reset_To_Default(root: c.PLLs); // Hard reset configs to default
            }
            var plls = c.PLLs;
            foreach (var p in plls)
            {
                // PLL1 handling depends upon Network Config (SyncE)
                if (p.PLL == MxxPLL.DSPLLA && c.Network_Config.SyncE)
                {
                    string cmd;
                    cmd = "PLLCFG1,";
                    // Roles other than GM first reset frequency selections and subcommand 4 to 0.
                    if (c.Role_Config.Clock_Role != PTPClockRole.GM)
                    {
                        // Restore frequency selections to 0
                        SB_Commands.AppendLine(cmd + "0,0,0");
                        SB_Commands.AppendLine(cmd + "4,0");
                    }

                    // internal / external synce
                    string i_e = c.Role_Config.Clock_Role == PTPClockRole.GM ? "1" : "0";
                    SB_Commands.AppendLine(cmd + "1," + i_e);

                    // bandwidth
                    string bw = c.SyncE_Config.Frequency_Bandwidth_Option.ToString().ToLowerInvariant();
                    SB_Commands.AppendLine(cmd + "2," + bw);
                    
                    // sync e congruency
                    if (!c.SyncE_Config.Prop_Disabled(nameof(c.SyncE_Config.SyncE_Congruency)))
                    {
                        if (c.SyncE_Config.SyncE_Congruency)
                        {
                            SB_Commands.AppendLine(cmd + "3,1");
                            continue;
                        }
                    }
                    if (c.Role_Config.Clock_Role == PTPClockRole.GM || !c.SyncE_Config.SyncE_Congruency)
                    {
                        SB_Commands.AppendLine(cmd + "3,0");
                    }

                    continue;
                }

                // Common Command
                string cmd_t = "PLLCFG" + p.PLL_Letter.ToString() + ",";

                string i_s = p.Input_Selection.ToString().ToLowerInvariant();
                string b = p.Bandwidth.ToString().ToLowerInvariant();
                string f_c;

                // DCO / FINE DCO setting
                if (c.Network_Config.SyncE && (c.SyncE_Config.SyncE_Congruency || !c.Network_Config.SyncE))
                {
                    // Disabled unless the role is Grandmaster
                    if (!(c.Network_Config.SyncE && c.Role_Config.Clock_Role == PTPClockRole.GM))
                    {
                        f_c = O_Bool(false);
                    }
                    else
                    {
                        f_c = O_Bool(true);
                    }
                }
                else
                {
                    f_c = O_Bool(true);
                }
                // An enabled DCO_Control replaces the value derived above.
                if (!p.Prop_Disabled(nameof(p.DCO_Control)))
                {
                    f_c = O_Bool(p.DCO_Control);
                }

                string pf;
                // Plans are written as 1g, 10g, pdh and sdh. Any other plan throws before this
                // PLL's lines.
                switch (p.Frequency_Plan)
                {
                    case PLLFrequencyPlan.OneG:
                        pf = "1g"; break;
                    case PLLFrequencyPlan.TenG:
                        pf = "10g"; break;
                    case PLLFrequencyPlan.PDH:
                        pf = "pdh";
                        break;
                    case PLLFrequencyPlan.SDH:
                        pf = "sdh";
                        break;
                    default:
                        throw new Exception("PLL Frequency Plan Unknown");
                }

                // These are the priority entries whose inputs are not disabled, joined by commas.
                string pp = string.Join(",", p.Input_Pin_Priority.Where(l => !p.Input_Pin_Priority.Input_Disabled(l.ID)).Select(l => l.Input_Pin));
                // The IDs of disabled input pins are sorted ascending and appended after the
                // priority list. For example, priorities "1,2" with pin 3 disabled give "1,2,3".
                var pin_nums = c.Input_Pins.Where(l => !l.Enabled).Select(l => l.ID).OrderBy(j => j);
                var pin_num_string = pp + "," + string.Join(",", pin_nums);
                string pi = "0";
                // The input pin index is zero-based. A pin outside In1 to In3 keeps 0.
                switch (p.Input_Pin)
                {
                    case MxxInputPin.In1: pi = "0"; break;
                    case MxxInputPin.In2: pi = "1"; break;
                    case MxxInputPin.In3: pi = "2"; break;
                }
                // In Auto mode: a disabled priority table writes "1,1", all pins enabled writes
                // "1,<priorities>", and otherwise the disabled pin IDs are appended. A selection
                // outside the three cases writes no selection line.
                switch (p.Input_Selection)
                {
                    case PLLInputSelection.Auto:
                        if (p.Prop_Disabled(nameof(p.Input_Pin_Priority)))
                        {
                            SB_Commands.AppendLine(cmd_t + "1,1");
                        }
                        else if (!c.Input_Pins.Any(l => !l.Enabled))
                        {
                            SB_Commands.AppendLine(cmd_t + "1," + pp);
                        }
                        else {
                            SB_Commands.AppendLine(cmd_t + "1," + pin_num_string);
                            
                        }
                        break;
                    case PLLInputSelection.Manual:
                        {
                            SB_Commands.AppendLine(cmd_t + "0," + i_s + "," + pi); // Set PLL Input
                        }
                        break;
                    case PLLInputSelection.None:
                        {
                            SB_Commands.AppendLine(cmd_t + "0," + i_s);
                        }
                        break;
                }
                // Both the plan line and the DCO line are written for every PLL that reaches here,
                // whatever the selection case.
                SB_Commands.AppendLine(cmd_t + "1," + pf + "," + b); // Frequency plan
                SB_Commands.AppendLine(cmd_t + "4," + f_c);          // Fine DCO setting
            }
            O_EmptyLine();
        }

        /// <summary>
        /// With a single part this returns the part unchanged. Two parts are joined by a comma, so
        /// ("PTPPRF", "1") gives "PTPPRF,1".
        /// </summary>
        private string O_Cmd(params string[] parts)
        {
            return string.Join(",", parts);
        }
        /// <summary>
        /// The input needs a value and a unit separated by a space. Without a second token,
        /// parts[1] throws IndexOutOfRangeException. MHz becomes M and kHz becomes K,
        /// case-sensitively, and other units are kept, so "25 MHz" gives "25M".
        /// </summary>
        private string O_Clean_Pin_String(string str)
        {
            string[] parts = str.Split(' ');
            string value = parts[0];
            string unit = parts[1];
            if (unit == "MHz")
            {
                unit = "M";
            }
            if (unit == "kHz")
            {
                unit = "K";
            }
            string s = value + unit;
            // "1 Hz" becomes "1Hz" and then "1pps". Strings with no special mapping return null
            // and fall back to the compact form.
            return O_Special_Frequency(s) ?? s;
        }
        private string O_Special_Frequency(string s)
        {
            if (s == "1Hz")
            {
                return "1pps";
            }
            if (s == "100Hz")
            {
                return "100pps";
            }
            return null;
        }
        private string O_Enable(bool b)
        {
            if (!b)
            {
                return "disable";
            }
            return "enable";
        }
        private string O_Bool(bool b)
        {
            if (!b)
            {
                return "0";
            }
            return "1";
        }
        private void O_EmptyLine()
        {
            SB_Commands.AppendLine();
        }
        private void O_Comment(string str) { SB_Commands.AppendLine("// " + str); }
        /// <summary>
        /// The result string is always built by the caller, even when this check discards it.
        /// </summary>
        private void O_Set_Value_If_Not_Disabled(IAccuTimeDesignCheck obj, string prop, string result)
        {
            if (!obj.Prop_Disabled(prop))
            {
                SB_Commands.AppendLine(result);
            }
        }
        /// <summary>
        /// The property is found through the type's descriptors by name, and First throws
        /// InvalidOperationException if none matches. A conditional default, when present, takes
        /// precedence over the value To_Arg gives from the property.
        /// </summary>
        private object Conditional_Default_Arg_Value(PTPModuleConfig pw, string prop, Type t)
        {
            // Get propertydescriptor based on propertyname string
            var t_props = TypeDescriptor.GetProperties(t).Cast<PropertyDescriptor>().Select(pd => t.GetProperty(pd.Name));
            var p = t_props.Where(pi => pi.Name == prop).First();

            // Get conditional default value. If no cd found, return normal arg value
            var cd_val = pw.Get_Conditional_Default(prop);
            return cd_val ?? p.To_Arg();

        }
        /// <summary>
        /// A new EventArgs is created on each call, and the null-conditional invoke makes the call
        /// harmless when there are no subscribers.
        /// </summary>
        private void onCommandsWritten() => CommandsWritten?.Invoke(this, new EventArgs());
    }
}
