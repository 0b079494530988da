/*
 * Describes one Si512x I/O pin: its name, package pin and pad numbers, mode, pull and polarity
 * settings, reference divider and two output clocks, with most settings stored by key through SLZ,
 * TLZ and OLZ. A pin needs its Design before Init_Meta runs, because the capability flags in Meta
 * come from the design's Part_ID and the pad number; the constructor and Post_Deserialize both set
 * Design first. Pad 9 is forced to pull-down on both paths, so a stored pull mode for that pad
 * does not survive loading. ToString builds a text summary shaped by Pin_Mode and, for output
 * clocks, by the design's frequency-select setting.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [Serializable()]
    public class Si512xIOPin : NotifyPropertyChanged
    {
        public Si512xIOPin()
        {
        }

        /// <summary>
        /// Design must be set before Init_Meta reads Design.Part_ID. The two output clocks get
        /// indices 0 and 1, the same indices Post_Deserialize gives them.
        /// </summary>
        public Si512xIOPin(Si512xDesign design,
            string name,
            int pin_number, int pad_number)
            : base()
        {
            this.Design = design;

            this.Reference_Divider = RationalFraction.OA(1);

            this.Name = name;
            this.Pin_Number = pin_number;
            this.Pad_Number = pad_number;

            // Pad 9 is the pad that Meta marks as not pull-configurable and able to select
            // frequency. Its pull mode is pinned to Down here and again in Post_Deserialize.
            if (this.Pad_Number == 9)
            {
                this.Pull_Mode = Si512xIOPin.PinPullMode.Down;
            }

            Init_Meta();

            this.Output_Clock1 = new Si512xIOPinClock(this, 0);
            this.Output_Clock2 = new Si512xIOPinClock(this, 1);
        }

        /// <summary>
        /// Not serialized; Post_Deserialize restores it from the owning design.
        /// </summary>
        [XmlIgnore]
        public Si512xDesign Design { get; set; }

        public string Name
        {
            get { return SLZ<string>(Name_Key); }
            set { TLZ(Name_Key, value); }
        }

        /// <summary>
        /// Plain auto-properties rather than keyed values. Pad_Number drives the pad-9 pull rule
        /// and every Meta flag.
        /// </summary>
        public int Pin_Number { get; set; }
        public int Pad_Number { get; set; }

        public Si512xIOPinMode Pin_Mode
        {
            get { return SLZ<Si512xIOPinMode>(Pin_Mode_Key); }
            set { TLZ(Pin_Mode_Key, value); }
        }

        public Si512xIOPinClock Output_Clock1
        {
            get { return SLZ<Si512xIOPinClock>(Output_Clock1_Key); }
            set { OLZ(Output_Clock1_Key, value); }
        }
        public Si512xIOPinClock Output_Clock2
        {
            get { return SLZ<Si512xIOPinClock>(Output_Clock2_Key); }
            set { OLZ(Output_Clock2_Key, value); }
        }

        public LogicMode Active_Mode
        {
            get { return SLZ<LogicMode>(Active_Mode_Key); }
            set { TLZ(Active_Mode_Key, value); }
        }

        public PinPullMode Pull_Mode
        {
            get { return SLZ<PinPullMode>(Pull_Mode_Key); }
            set { TLZ(Pull_Mode_Key, value); }
        }

        public RationalFraction Reference_Divider
        {
            get { return SLZ<RationalFraction>(Reference_Divider_Key); }
            set { TLZ(Reference_Divider_Key, value); }
        }

        /// <summary>
        /// True for every mode except Unused, Out_Clk and Ref_Clk, so Freq_Select, Out_Enable,
        /// Power_Down and SS_On count as inputs. Unused is neither an input nor an output.
        /// </summary>
        public bool Is_Input
        {
            get
            {
                return ( ( this.Pin_Mode != Si512xIOPinMode.Unused ) &&
                    ( this.Pin_Mode != Si512xIOPinMode.Out_Clk ) &&
                    ( this.Pin_Mode != Si512xIOPinMode.Ref_Clk ) );
            }
        }

        public bool Is_Output
        {
            get
            {
                return ( ( this.Pin_Mode == Si512xIOPinMode.Ref_Clk ) ||
                    ( this.Pin_Mode == Si512xIOPinMode.Out_Clk ) );
            }
        }

        /// <summary>
        /// Not serialized and null until Init_Meta runs. It stays null for a Part_ID that Init_Meta
        /// does not list.
        /// </summary>
        [XmlIgnore]
        public Si512xIOPinMeta Meta { get; internal set; }

        static public string Name_Key = "Name";
        static public string Pin_Mode_Key = "Pin_Mode";
        static public string Output_Clock1_Key = "Output_Clock1";
        static public string Output_Clock2_Key = "Output_Clock2";
        static public string Active_Mode_Key = "Active_Mode";
        static public string Pull_Mode_Key = "Pull_Mode";
        static public string Reference_Divider_Key = "Reference_Divider";

        [Serializable()]
        public enum PinPullMode : int
        {
            Up = 0,
            Down = 1,
            None = 2,
            // The input-pin panel's choices (InputPinsDesign in the Si512x WPF): a strong and a weak pull-up,
            // with values of their own.
            STRONG_PULL_UP = 3,
            WEAK_PULL_UP = 4,
        }

        /// <summary>
        /// Output starts with a dashed rule with the pin number attached; pin 4, for example, gives
        /// the dashes followed directly by 4. An Unused pin appends its text on that same line.
        /// Other pins get a "clock" or "signal" heading on its own line, then the clock or signal
        /// details.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("--------------------------------------------------{0}", Pin_Number);

            // Read for every pin, Unused ones included, so Design and its Meta must be set before
            // ToString is called; the value is passed down to sb_Output_Clock.
            Boolean can_fsel = Design.Meta.Is_Freq_Select_Enabled;

            if ( this.Pin_Mode != Si512xIOPinMode.Unused)
            {
                string type;
                if (( ( this.Pin_Mode == Si512xIOPinMode.Out_Clk ) ||
                     ( this.Pin_Mode == Si512xIOPinMode.Ref_Clk ) ))
                {
                    type = "clock";
                }
                else
                {
                    type = "signal";
                }



                sb.AppendLine();
                sb.AppendFormat("{0}: ", type);
                sb.AppendLine();

                if ((( this.Pin_Mode == Si512xIOPinMode.Out_Clk ) ||
                    ( this.Pin_Mode == Si512xIOPinMode.Ref_Clk )) )
                {
                    sb_Output_Clock( sb, can_fsel );
                }
                else
                {
                    sb_Not_Output_Clock( sb );
                }
            }
            else
            {
                sb.Append("Pin Mode   = Unused");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Must run after loading, since Design and Meta are not serialized. It repeats the
        /// constructor's steps in the same order and rebinds the two output clocks to this pin at
        /// indices 0 and 1.
        /// </summary>
        public void Post_Deserialize(Si512xDesign design)
        {
            this.Design = design;

            if (this.Pad_Number == 9)
            {
                this.Pull_Mode = Si512xIOPin.PinPullMode.Down;
            }

            Init_Meta();

            this.Output_Clock1.Post_Deserialize(this, 0);
            this.Output_Clock2.Post_Deserialize(this, 1);
        }

        private void sb_Not_Output_Clock( StringBuilder sb )
        {
            sb.AppendFormat("Active State = {0}", this.ToString_Pin_Mode() );
            sb.AppendLine();
            sb.AppendFormat("Active Mode  = {0}", this.ToString_Active_State());
            sb.AppendLine();
            sb.Append(       this.ToString_Pull_Params());
        }

        /// <summary>
        /// Gives short function codes for the input-like modes. Any other mode yields
        /// "??Unhandled??" instead of throwing.
        /// </summary>
        private string ToString_Pin_Mode()
        {
            switch( this.Pin_Mode )
            {
                case Si512xIOPinMode.Freq_Select: return "CKSEL";
                case Si512xIOPinMode.Out_Enable: return "OE";
                case Si512xIOPinMode.Power_Down: return "PDN";
                case Si512xIOPinMode.SS_On: return "SSON";
                default: return "??Unhandled??";
            }
        }

        /// <summary>
        /// Si5120/Si5122 and Si5121/Si5123 get different capability tables. Any other Part_ID
        /// leaves Meta unchanged, which is null for a new pin.
        /// </summary>
        private void Init_Meta()
        {
            switch( Design.Part_ID )
            {
                case PartID.Si5120:
                case PartID.Si5122:
                {
                    Init_Meta_CKOUT2_VCO();
                    break;
                }

                case PartID.Si5121:
                case PartID.Si5123:
                {
                    Init_Meta_CKIN1_CKOUT1_XA_XB();
                    break;
                }
            }
        }

        /// <summary>
        /// Both pads of the two-pin parts may be inputs or outputs. Pad 9 has a fixed pull mode and
        /// may select frequency, and pad 2 may power down.
        /// </summary>
        private void Init_Meta_CKOUT2_VCO()
        {
            this.Meta = new Si512xIOPinMeta()
            {
                Only_Output = false,
                Active_State_Configurable = false,
                Pull_Mode_Configurable = (Pad_Number != 9),

                Only_Clock_Output = false,
                Can_Power_Down = (Pad_Number == 2),

                Can_FSEL = (Pad_Number == 9)
            };
        }

        /// <summary>
        /// Pad 3, the RESULT pin in Si512xIOPinList, is output-only and clock-only. Power-down on
        /// pad 2 is offered on Si5121 alone, so on Si5123 every pad gets Can_Power_Down false.
        /// </summary>
        private void Init_Meta_CKIN1_CKOUT1_XA_XB()
        {
            this.Meta = new Si512xIOPinMeta()
            {
                Only_Output = (Pad_Number == 3),
                Active_State_Configurable = false,
                Pull_Mode_Configurable = (Pad_Number != 9),

                Only_Clock_Output = (Pad_Number == 3),
                Can_Power_Down = (Design.Part_ID == PartID.Si5121 && (Pad_Number == 2)),

                Can_FSEL = (Pad_Number == 9)
            };
        }

        private void sb_Output_Clock(StringBuilder sb, Boolean can_fsel )
        {
            if ( ( this.Pin_Mode == Si512xIOPinMode.Ref_Clk ) )
            {
                // When the design has no device input clock, this method writes nothing for a
                // Ref_Clk pin.
                IClockIndexedConfig clock = Design.Meta.Input_Or_Output(Si512xGlobals.Device_In);

                if (clock != null)
                {
                    // Only pad 2 on parts other than Si5123 shows the frequency from
                    // RationalFraction.HZ of the input frequency and Reference_Divider, along with
                    // the divider itself. Other pads, and pad 2 on Si5123, show the input
                    // frequency unchanged.
                    if (( this.Pad_Number == 2 ))
                    {
                        if( Design.Part_ID != PartID.Si5123)
                        {
                            sb.AppendFormat("Frequency = {0}, Data Rate Divider = {1}",
                                RationalFraction.HZ(clock.Frequency, Reference_Divider).ToFreqString(),
                                Reference_Divider.RF());
                        }
                        else
                        {
                            sb.AppendFormat("Frequency = {0}",
                                clock.Frequency.ToFreqString());
                        }
                    }
                    else
                    {
                        sb.AppendFormat("Frequency = {0}",
                            clock.Frequency.ToFreqString());
                    }
                }
            }

            if (( this.Pin_Mode == Si512xIOPinMode.Out_Clk ))
            {
                // With frequency select enabled, both output frequencies are listed on two lines;
                // otherwise only Output_Clock1 is shown.
                if (can_fsel )
                {
                    sb.AppendFormat( "Clock1 Frequency = {0}", Output_Clock1.Frequency.ToFreqString());
                    sb.AppendLine();
                    sb.AppendFormat( "Clock2 Frequency = {0}", Output_Clock2.Frequency.ToFreqString());
                }
                else
                {
                    sb.AppendFormat("Frequency = {0}", Output_Clock1.Frequency.ToFreqString());
                }
            }
        }

        /// <summary>
        /// For SS_On pins the text is swapped: Active_Low gives "Active High" and Active_High gives
        /// "Active Low". Other modes report the polarity as stored. A LogicMode that is neither of
        /// the two throws.
        /// </summary>
        public string ToString_Active_State()
        {
            Boolean is_ssc = (Pin_Mode == Si512xIOPinMode.SS_On );

            if ( Active_Mode == LogicMode.Active_Low )
            {
                return ( is_ssc ) ? "Active High" : "Active Low";
            }
            else if (Active_Mode == LogicMode.Active_High )
            {
                return (is_ssc) ? "Active Low" : "Active High";
            }
            else
            {
                throw new Exception( "Unexpected: " + Active_Mode.ToString() );
            }
        }

        /// <summary>
        /// Only Up and Down name a resistor; None, STRONG_PULL_UP and WEAK_PULL_UP all give the
        /// no-resistor text.
        /// </summary>
        private string ToString_Pull_Params()
        {
            if (Pull_Mode == PinPullMode.Up )
            {
                return "Internal pull up resistor enabled.";
            }
            else if (Pull_Mode == PinPullMode.Down)
            {
                return "Internal pull down resistor enabled.";
            }

            return "No internal pull resistors enabled.";
        }
    }
}
