/*
 * Describes the field programmer board as fixed lookup tables and small data types: socket types,
 * voltage regulators and their control signals, the selectable regulator voltages, and the
 * processor port and pin of each named signal. Each table class fills itself in its constructor,
 * so a new instance is complete at once. InfoTables builds its own regulator, voltage and signal
 * tables per instance, while all instances hand out the one static socket list. RegulatorInfo
 * refers to MCUSignalID values, which key MCUSignalDictionary to reach a port and pin. Most
 * properties have internal setters, so outside this assembly the tables can only be read, apart
 * from RegulatorInfo.Enabled and SocketAndDUTState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.Device.IO {
	/// <summary>
	/// Holds only nested types and the shared Sockets list; an instance carries no state of its
	/// own.
	/// </summary>
	public class FieldProgrammer {
		public FieldProgrammer() {
		} // FieldProgrammer()

		// ------------------------------------------------------

		public static readonly SocketInfoList Sockets = new SocketInfoList();

		// ------------------------------------------------------

		public class SocketChangedEventArgs : EventArgs {
			public SocketInfo Old_Socket;
			public SocketInfo New_Socket;
		} // FieldProgrammer.SocketChangedEventArgs

		// ------------------------------------------------------

		public class DUTPowerChangedEventArgs : EventArgs {
            /// <summary>
            /// Set only by the constructor and readonly afterwards, so a handler cannot change the
            /// power state it was given.
            /// </summary>
            public readonly bool Is_Socket_DUT_Power_On;

            public DUTPowerChangedEventArgs(bool is_socket_dut_power_on) {
                Is_Socket_DUT_Power_On = is_socket_dut_power_on;
            }
        } // FieldProgrammer.DUTPowerChangedEventArgs

		// ------------------------------------------------------

		public class RegulatorInfo {
			private MCUSignalID             WZ;
			private RegulatorControlMode    ZZ;
			private MCUSignalID             AZ;
			private MCUSignalID             FZ;
			private bool                    KZ;

			public RegulatorInfo() {
			} // RegulatorInfo()

			/// <summary>
			/// The signal the processor uses to enable the regulator.
			/// </summary>
			public MCUSignalID Control {
			    get => WZ;
			    internal set => WZ = value;
			} // Control

			/// <summary>
			/// Paired with Control: RegulatorInfoDictionary gives EnabledHigh to VDD and VDDA_VDDS
			/// and EnabledLow to VDDIO.
			/// </summary>
			public RegulatorControlMode Control_Mode {
			    get => ZZ;
			    internal set => ZZ = value;
			} // Control_Mode

			/// <summary>
			/// Enable_3P3 and Enable_2P5 hold MCUSignalID keys into MCUSignalDictionary; for VDD,
			/// Enable_3P3 is VDD_33VB, which resolves to port 3, pin 1 with open-drain output.
			/// </summary>
			public MCUSignalID Enable_3P3 {
                get => AZ;
                internal set => AZ = value;
			} // Enable_3P3

			public MCUSignalID Enable_2P5 {
			    get => FZ;
			    internal set => FZ = value;
			} // Enable_2P5

			/// <summary>
			/// The only property here with a public setter; it starts false because none of the
			/// tables set it.
			/// </summary>
			public bool Enabled {
			    get => KZ;
			    set => KZ = value;
			} // Enabled
		} // FieldProgrammer.RegulatorInfo

		// ------------------------------------------------------

		/// <summary>
		/// Info related to a socket type. Generally read-only.
		/// </summary>
		public class SocketInfo {
			private FieldProgrammerDeviceFamilyID WZ;
			private SocketID ZZ;
			private string AZ;
			private byte FZ;
			private MCUPortPin KZ;
			private int LZ;

			public SocketInfo() {
			} // SocketInfo()

            public FieldProgrammerDeviceFamilyID Family_ID {
                get => WZ;
                internal set => WZ = value;
            } // Family_ID

            /// <summary>
            /// The code of this socket.
            /// </summary>
            public SocketID ID {
                get => ZZ;
                internal set => ZZ = value;
            } // ID

            /// <summary>
            /// The text displayed on the socket that tells its type.
            /// </summary>
            public string Label {
                get => AZ;
                internal set => AZ = value;
            } // Label

            /// <summary>
            /// A byte kept apart from ID and not derived from it: QFN64 has ID 1 and Code 1, but
            /// QFN48 has ID 5 and Code 4, and LGA64_Si5389 has ID 4 and Code 7, so neither can be
            /// cast to the other.
            /// </summary>
            public byte Code {
                get => FZ;
                internal set => FZ = value;
            } // Code

            /// <summary>
            /// Null when the socket has no such pin; only QFN44 (port 2, pin 3) and QFN64 (port 2,
            /// pin 2) set one, so readers must check for null.
            /// </summary>
            public MCUPortPin I2C_SEL {
                get => KZ;
                internal set => KZ = value;
            } // I2C_SEL

            /// <summary>
            /// In ms.
            /// </summary>
            public int DUT_Startup_Time {
                // 100 for the QFN44 and QFN64 entries and 300 for every other entry.
                get => LZ;
                internal set => LZ = value;
            } // DUT_Startup_Time

            /// <summary>
            /// Returns Label, so wherever a socket is shown through ToString, its label text
            /// appears, or null if Label was never set.
            /// </summary>
            public override string ToString() {
                return Label;
            } // ToString()
		} // FieldProgrammer.SocketInfo

		// ------------------------------------------------------

		public class SocketInfoList : List<SocketInfo> {
			/// <summary>
			/// Adds seven entries in a fixed order, so index 0 is QFN44; each entry has a distinct
			/// ID and a distinct Code. List position follows neither ID nor Code, so a lookup by ID
			/// has to search the list.
			/// </summary>
			public SocketInfoList() {
				// Must always incorporate all socket types.
				Add(new SocketInfo {
				    ID = SocketID.QFN44,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si538xStandard,
					Label = A.LN.ZZ(96889),
					Code = 2,
					I2C_SEL = new MCUPortPin(2, 3),
					DUT_Startup_Time = 100,
				});

				Add(new SocketInfo {
				    ID = SocketID.QFN64,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si538xStandard,
					Label = A.LN.ZZ(96926),
					Code = 1,
					I2C_SEL = new MCUPortPin(2, 2),
					DUT_Startup_Time = 100,
				});

				// LGA56 is the first entry with no I2C_SEL pin and the 300 ms start-up; every
				// entry after it shares both.
				Add(new SocketInfo {
				    ID = SocketID.LGA56,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si5383Firmware,
					Label = A.LN.ZZ(96963),
					Code = 3,
					I2C_SEL = null,
					DUT_Startup_Time = 300,
				});

				Add(new SocketInfo {
				    ID = SocketID.QFN48,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si5332,
					Label = A.LN.ZZ(96992),
					Code = 4,
					I2C_SEL = null,
					DUT_Startup_Time = 300,
				});

				Add(new SocketInfo {
				    ID = SocketID.QFN40,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si5332,
					Label = A.LN.ZZ(97017),
					Code = 5,
					I2C_SEL = null,
					DUT_Startup_Time = 300,
				});

				Add(new SocketInfo {
				    ID = SocketID.QFN32,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si5332,
					Label = A.LN.ZZ(97042),
					Code = 6,
					I2C_SEL = null,
					DUT_Startup_Time = 300,
				});

				Add(new SocketInfo {
				    ID = SocketID.LGA64_Si5389,
				    Family_ID = FieldProgrammerDeviceFamilyID.Si5388Firmware,
					Label = A.LN.ZZ(97067),
					Code = 7,
					I2C_SEL = null,
					DUT_Startup_Time = 300,
				});
			} // SocketInfoList()
		} // FieldProgrammer.SocketInfoList

		// ------------------------------------------------------

		public class RegulatorInfoDictionary : Dictionary<RegulatorID, RegulatorInfo> {
			/// <summary>
			/// Uses Add, unlike the other tables here, so a second entry for the same RegulatorID
			/// would throw ArgumentException while the dictionary is built. Each of the three
			/// RegulatorID values gets one entry.
			/// </summary>
			public RegulatorInfoDictionary() {
				Add( // Always make sure you support all regulator IDs.
					RegulatorID.VDD,
					new RegulatorInfo {
					    Control_Mode = RegulatorControlMode. EnabledHigh,
                        Control = MCUSignalID.VDD_SHDNB,
                        Enable_2P5 = MCUSignalID.VDD_25VB,
						Enable_3P3 = MCUSignalID.VDD_33VB,
                    }
				);

				Add(
				    RegulatorID.VDDIO,
				    new RegulatorInfo {
				        Control_Mode = RegulatorControlMode.EnabledLow,
				        Control      = MCUSignalID.VDDIO_ENB,
				        Enable_2P5   = MCUSignalID.VDDIO_25VB,
				        Enable_3P3   = MCUSignalID.VDDIO_33VB,
				    }
				);

				Add(
				    RegulatorID.VDDA_VDDS,
				    new RegulatorInfo {
				        Control_Mode = RegulatorControlMode.EnabledHigh,
				        Control      = MCUSignalID.VDDA_VDDS_SHDNB,
				        Enable_2P5   = MCUSignalID.VDDA_VDDS_25VB,
				        Enable_3P3   = MCUSignalID.VDDA_VDDS_33VB,
				    }
				);
			} // RegulatorInfoDictionary()
		} // FieldProgrammer.RegulatorInfoDictionary

		// ------------------------------------------------------

		public class SocketAndDUTState {
			private SocketInfo   WZ;
			private DUTOrientation ZZ;

			public SocketAndDUTState() {
			} // SocketAndDUTState()

			public SocketInfo Socket {
			    get => WZ;
			    set => WZ = value;
			} // Socket

			/// <summary>
			/// True once a SocketInfo is assigned; setting Socket back to null makes it false
			/// again.
			/// </summary>
			public bool Has_Socket => (Socket != null);

			/// <summary>
			/// Starts as NotSafe, the enum's zero value, so a fresh state is not ready until
			/// Orientation is set to Safe.
			/// </summary>
			public DUTOrientation Orientation {
			    get => ZZ;
			    set => ZZ = value;
			} // Orientation

			/// <summary>
			/// Needs both a socket and Orientation exactly Safe; any other orientation, such as
			/// Empty or WIRED, gives false. Example: the QFN48 entry with NotSafe gives false, and
			/// with Safe gives true.
			/// </summary>
			public bool Is_Ready => (Has_Socket && (Orientation == DUTOrientation.Safe));

			public override string ToString() {
				// With no socket, returns one fixed text. With a socket, it joins fixed texts with
				// the enum names; for example, the QFN48 entry with Safe puts "QFN48" and "Safe"
				// into the result.
				return Has_Socket ? A.LN.ZZ(97096) + Socket.ID + A.LN.ZZ(97113) + Orientation.ToString() : A.LN.ZZ(97144);
			} // ToString()
		} // FieldProgrammer.SocketAndDUTState

		// ------------------------------------------------------

		public class RegulatorVoltageInfo {
			private FieldProgrammerRegulatorVoltageID WZ;
			private double          ZZ;
			private string          AZ;

			public RegulatorVoltageInfo() {
			} // RegulatorVoltageInfo()

			public FieldProgrammerRegulatorVoltageID ID {
			    get => WZ;
			    internal set => WZ = value;
			} // ID

			/// <summary>
			/// RegulatorVoltageDictionary stores 1.8, 2.5 and 3.3 here, and Find matches on this
			/// exact value.
			/// </summary>
			public double Voltage {
			    get => ZZ;
			    internal set => ZZ = value;
			} // Voltage

			public string Description {
			    get => AZ;
			    internal set => AZ = value;
			} // Description
		} // FieldProgrammer.RegulatorVoltageInfo

		// ------------------------------------------------------

		public class RegulatorVoltageDictionary : Dictionary<FieldProgrammerRegulatorVoltageID, RegulatorVoltageInfo> {
			/// <summary>
			/// Fills the table with the three voltage IDs, each entry carrying its own ID, value
			/// and description text.
			/// </summary>
			public RegulatorVoltageDictionary() {
				Dictionary_Add(FieldProgrammerRegulatorVoltageID.V1P80, 1.8, A.LN.ZZ(97163));
				Dictionary_Add(FieldProgrammerRegulatorVoltageID.V2P50, 2.5, A.LN.ZZ(97174));
				Dictionary_Add(FieldProgrammerRegulatorVoltageID.V3P30, 3.3, A.LN.ZZ(97185));
			} // RegulatorVoltageDictionary()

			private void Dictionary_Add(FieldProgrammerRegulatorVoltageID fpripd,
			    double voltage, string description) {
				// Assigns through the indexer, so a repeated ID replaces the earlier entry instead
				// of throwing.
				this[fpripd] =
					new RegulatorVoltageInfo {
						ID          = fpripd,
						Voltage     = voltage,
						Description = description,
					};
			} // Dictionary_Add()

			/// <summary>
			/// Compares with exact double equality and returns null when nothing matches. Find(2.5)
			/// returns the V2P50 entry, but a computed value such as 1.1 * 3, which is
			/// 3.3000000000000003, returns null rather than the V3P30 entry.
			/// </summary>
			public RegulatorVoltageInfo Find(double voltage) {
				return Values.FirstOrDefault(v => v.Voltage == voltage);
			} // Find()
		} // FieldProgrammer.RegulatorVoltageDictionary

		// ------------------------------------------------------

		public class InfoTables {
			private RegulatorInfoDictionary WZ;
			private RegulatorVoltageDictionary ZZ;
			private MCUSignalDictionary AZ;

			/// <summary>
			/// Builds fresh signal, regulator and voltage tables for each instance, so changes to
			/// one InfoTables do not reach another; only Sockets is shared.
			/// </summary>
			public InfoTables() {
				MCU_Signals = new MCUSignalDictionary();

				Regulators = new RegulatorInfoDictionary();

				Regulator_Voltages = new RegulatorVoltageDictionary();
			} // InfoTables()

			public RegulatorInfoDictionary Regulators {
			    get => WZ;
			    internal set => WZ = value;
			}

			public RegulatorVoltageDictionary Regulator_Voltages {
			    get => ZZ;
			    internal set => ZZ = value;
			} // Regulator_Voltages

			public MCUSignalDictionary MCU_Signals {
			    get => AZ;
			    internal set => AZ = value;
			} // MCU_Signals

			/// <summary>
			/// Returns the static list itself, so every InfoTables exposes the same SocketInfoList
			/// instance.
			/// </summary>
			public SocketInfoList Sockets => FieldProgrammer.Sockets;
		} // FieldProgrammer.InfoTables

		// ------------------------------------------------------

	    public class MCUSignal {
	        private MCUSignalID WZ;
	        private byte ZZ;
	        private byte AZ;
	        /// <summary>
	        /// Null for a signal added without a mode, which in MCUSignalDictionary is only ADC_IN.
	        /// </summary>
	        private GPOMode? FZ;

	        public MCUSignal() {
	        } // MCUSignal()

	        public MCUSignalID ID {
	            get => WZ;
                internal set => WZ = value;
	        } // ID

	        /// <summary>
	        /// Port and Pin together locate the signal; no two entries in MCUSignalDictionary share
	        /// a port and pin pair.
	        /// </summary>
	        public byte Port {
	            get => ZZ;
                internal set => ZZ = value;
	        } // Port

	        public byte Pin {
	            get => AZ;
                internal set => AZ = value;
	        } // Pin

	        public GPOMode? GPO_Mode {
	            get => FZ;
                internal set => FZ = value;
	        } // GPO_Mode
	    } // FieldProgrammer.MCUSignal

		// ------------------------------------------------------

		public class MCUSignalDictionary : Dictionary<MCUSignalID, MCUSignal> {
			/// <summary>
			/// Registers every MCUSignalID from VDD_SENSE_PIN to ADC_IN. The first four go on port
			/// 2, pins 4 to 7, as push-pull. The nine regulator signals go on port 3, pins 0 to 7,
			/// then port 4, pin 0, as open-drain. RESISTORS gets no entry, so indexing with it
			/// throws KeyNotFoundException.
			/// </summary>
			public MCUSignalDictionary() {
				Dictionary_Add(
				    MCUSignalID.VDD_SENSE_PIN,
				    2,
				    4,
				    GPOMode.PushPull
				);

				Dictionary_Add(
				    MCUSignalID.VDD_SENSE,
				    2,
				    5,
				    GPOMode.PushPull
				);

				Dictionary_Add(
				    MCUSignalID.MAIN_BOARD_ID,
				    2,
				    6,
				    GPOMode.PushPull
				);

				Dictionary_Add(
				    MCUSignalID.SOCKET_BOARD_ID,
				    2,
				    7,
				    GPOMode.PushPull
				);

				Dictionary_Add(
				    MCUSignalID.VDD_SHDNB,
				    3,
				    0,
					GPOMode.OpenDrain
				);

				Dictionary_Add(
				    MCUSignalID.VDD_33VB,
				    3,
				    1,
					GPOMode.OpenDrain
				);

				Dictionary_Add(
				    MCUSignalID.VDD_25VB,
				    3,
				    2,
					GPOMode.OpenDrain
				);


				Dictionary_Add(
				    MCUSignalID.VDDIO_ENB,
				    3,
				    3,
					GPOMode.OpenDrain
				);

				Dictionary_Add(
				    MCUSignalID.VDDIO_33VB,
				    3,
				    4,
					GPOMode.OpenDrain
				);

				Dictionary_Add(
				    MCUSignalID.VDDIO_25VB,
				    3,
				    5,
					GPOMode.OpenDrain
				);


				Dictionary_Add(
				    MCUSignalID.VDDA_VDDS_SHDNB,
				    3,
				    6,
					GPOMode.OpenDrain
				);

				Dictionary_Add(
				    MCUSignalID.VDDA_VDDS_33VB,
				    3,
				    7,
					GPOMode.OpenDrain
				);

				Dictionary_Add(
				    MCUSignalID.VDDA_VDDS_25VB,
				    4,
				    0,
					GPOMode.OpenDrain
				);

				// Omits the mode argument, so GPO_Mode stays null for this signal.
				Dictionary_Add(
				    MCUSignalID.ADC_IN,
				    4,
				    3);
			} // MCUSignalDictionary()

			/// <summary>
			/// Internal and assigning through the indexer, so other code in the assembly can add a
			/// signal, or replace one by passing an existing ID.
			/// </summary>
			internal void Dictionary_Add(MCUSignalID cp2130_ID, byte port, byte pin, GPOMode? gpo_mode = null) {
				this[cp2130_ID] =
					new MCUSignal {
						ID = cp2130_ID,
						Port = port,
						Pin = pin,
						GPO_Mode = gpo_mode
					};
			} // Dictionary_Add()
		} // FieldProgrammer.MCUSignalDictionary

		// ------------------------------------------------------

		/// <summary>
		/// Voltage regulator measurements.
		/// </summary>
		public class RegulatorMeasurement {
			private double WZ;
			private double ZZ;
			private double AZ;
			private double FZ;

			public RegulatorMeasurement() {
			} // RegulatorMeasurement()

			public double Voltage_Reg {
			    get => WZ;
			    internal set => WZ = value;
			} // Voltage_Reg

			public double Voltage_Pin {
			    get => ZZ;
			    internal set => ZZ = value;
			} // Voltage_Pin

			public double Current {
			    get => AZ;
			    internal set => AZ = value;
			} // Current

			public double Power {
			    get => FZ;
			    internal set => FZ = value;
			} // Power

			/// <summary>
			/// Passes the four readings in the order Voltage_Reg, Voltage_Pin, Current, Power;
			/// reordering the array changes which value lands in each slot of the text.
			/// </summary>
			public override string ToString() {
				return A.HYL.GZ(A.LN.ZZ(18733),
				    new object[] { Voltage_Reg, Voltage_Pin, Current, Power });
			} // ToString()
		} // FieldProgrammer.RegulatorMeasurement

		// ------------------------------------------------------

		public enum DUTOrientation {
			/// <summary>
			/// Only NotSafe and Safe have explicit values; the members after them count on from
			/// Safe, so Empty is 2, Not_In_Socket 3, SOCKETED 4, Unrecognized 5 and WIRED 6.
			/// Inserting a member shifts every later value.
			/// </summary>
			NotSafe = 0,
			Safe    = 1,
			// Members that callers name, with values of their own.
			Empty,
			Not_In_Socket,
			SOCKETED,
			Unrecognized,
			WIRED

		} // FieldProgrammer.DUTOrientation

		public enum LED {
			ReadyBusy = 0,
			PassFail  = 1,
		} // FieldProgrammer.LED

		public enum LEDState {
			/// <summary>
			/// Green is 0, so an LEDState left at its default reads as Green, not Off.
			/// </summary>
			Green = 0,
			Red   = 1,
			Off   = 2,
			// Members that callers name, with values of their own.
			FLASH = 3,
			/// <summary>
			/// Follows FLASH = 3 and so has the value 4.
			/// </summary>
			ON

		} // FieldProgrammer.LEDState

		[Serializable]
		public enum MCUSignalID {
			/// <summary>
			/// Values 0 to 13 follow the order in which MCUSignalDictionary adds the signals.
			/// </summary>
			VDD_SENSE_PIN   = 0,
			VDD_SENSE       = 1,
			MAIN_BOARD_ID   = 2,
			SOCKET_BOARD_ID = 3,
			VDD_SHDNB       = 4,
			VDD_33VB        = 5,
			VDD_25VB        = 6,
			VDDIO_ENB       = 7,
			VDDIO_33VB      = 8,
			VDDIO_25VB      = 9,
			VDDA_VDDS_SHDNB = 10,
			VDDA_VDDS_33VB  = 11,
			VDDA_VDDS_25VB  = 12,
			ADC_IN          = 13,
			// Members the field programmer board names (added by the framework).
			RESISTORS       = 14,
		} // FieldProgrammer.MCUSignalID

		public enum RegulatorControlMode {
			/// <summary>
			/// Zero is EnabledHigh, so a RegulatorInfo whose Control_Mode is never set reads as
			/// EnabledHigh.
			/// </summary>
			EnabledHigh = 0,
			EnabledLow  = 1,
		} // FieldProgrammer.RegulatorControlMode

		[Serializable]
		public enum RegulatorID {
			/// <summary>
			/// VDDIO is 0 although RegulatorInfoDictionary adds VDD first; lookups go by key, so
			/// insertion order does not matter.
			/// </summary>
			VDDIO     = 0,
			VDD       = 1,
			VDDA_VDDS = 2,
		} // FieldProgrammer.RegulatorID

		[Serializable]
		public enum SocketID {
			/// <summary>
			/// The numbered members 1 to 7 differ from the SocketInfo.Code bytes. The unnumbered
			/// ones after QFN32 count on: I2C_QFN is 8, SPI_QFN20 9 and SPI_RJ10 10.
			/// </summary>
			None         = 0,
			QFN64        = 1,
			QFN44        = 2,
			LGA56        = 3,
			LGA64_Si5389 = 4,
			QFN48        = 5,
			QFN40        = 6,
			QFN32        = 7,
			// Members that callers name, with values of their own.
			I2C_QFN,
			SPI_QFN20,
			SPI_RJ10

		} // FieldProgrammer.SocketID
	} // FieldProgrammer
} // Com.ValmeRix.Timing.Device.IO
