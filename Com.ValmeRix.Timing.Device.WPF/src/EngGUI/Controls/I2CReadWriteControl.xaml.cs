/*
 * Engineering panel for raw I2C traffic through an IMultiBusI2CDriver: a plain write, a plain read
 * and a register read, on a selectable bus and a 7-bit address. Bind stores the driver and ties
 * each editor and the bus combo box to a key of a UserPrefs object. The button handlers read the
 * current values from Prefs when they are clicked. They run the driver call through
 * Run_Task_With_Catch, so only one such call runs at a time and errors go to the base class's
 * error handling, and then show any returned bytes. UserPrefs keeps its values by key in its
 * NotifyPropertyChanged base and carries an XML type name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls {
    /// <summary>
    /// Interaction logic for I2CReadWriteControl.xaml
    /// </summary>
    public partial class I2CReadWriteControl : EVBUserControl {
        /// <summary>
        /// Set only by Bind; the button handlers dereference it, so Bind must run before any click.
        /// </summary>
        private IMultiBusI2CDriver _m_driver;
        /// <summary>
        /// Keeps the hex and numeric address editors in sync, limited to 0..127, the 7-bit I2C
        /// address range.
        /// </summary>
        private SyncHexBinDecEditors _m_hexbin = new SyncHexBinDecEditors();

        /// <summary>
        /// Builds the UI only; no driver or Prefs exist until Bind is called.
        /// </summary>
        public I2CReadWriteControl() {
            this.InitializeComponent();
            _m_hexbin.Hex_Editor = _mi_hex;
            _m_hexbin.Numeric_Editor = _mi_num;
            _m_hexbin.Minimum = 0;
            _m_hexbin.Maximum = 127;
            // Subscribed here rather than in Bind, so it is attached exactly once per control.
            _mi_hex_write.ValueUpdated += Hex_Write_ValueUpdated;
        }

        public I2CReadWriteControl(IMultiBusI2CDriver driver, UserPrefs prefs)
            : this() {
            this.Bind(driver, prefs);
        }

        /// <summary>
        /// Assigned by Bind; every handler reads its values from here at click time.
        /// </summary>
        public UserPrefs Prefs {
            get;
            private set;
        }

        /// <summary>
        /// Uses fresh defaults: read 1 byte, write one zero byte, bus 0, register 0, 1 register
        /// byte.
        /// </summary>
        public void Bind(IMultiBusI2CDriver driver) {
            this.Bind(driver, new UserPrefs());
        }

        public void Bind(IMultiBusI2CDriver driver, UserPrefs prefs) {
            _m_driver = driver;

            Dbg.Instance.executing("Executing this.");

            // Get our persistent states into our properties
            this.Prefs = prefs;
            // Each editor is tied to the UserPrefs key of the property that the handlers later
            // read.
            _miud_num_bytes.Bind(prefs, UserPrefs.Num_Bytes_To_Read_Key);
            _m_hexbin.Start(this.Prefs, UserPrefs.Address_Key);
            _mi_hex_write.Bind(this.Prefs, UserPrefs.Write_Data_Key);

            _miud_num_read_register_bytes.Bind(prefs, UserPrefs.Num_Read_Register_Bytes_Key);
            _mi_hex_read_register.Bind(this.Prefs, UserPrefs.Read_Register_Register_Key);

            // Get the combo box options
            if(prefs.Bus_Index >= driver.I2C_Bus_Names.Length) {
                // A saved index past the driver's bus list falls back to 0. For example, Bus_Index
                // 3 with two bus names becomes 0, so SelectedIndex stays valid.
                prefs.Bus_Index = 0;
            }

            _mi_combo_i2c_bus.ItemsSource = driver.I2C_Bus_Names;
            _mi_combo_i2c_bus.SelectedIndex = prefs.Bus_Index;
            // Subscribed after SelectedIndex is set, so the initial selection does not reach the
            // handler.
            _mi_combo_i2c_bus.SelectedIndexChanged += Combo_I2C_Bus_SelectedIndexChanged;
        }

        /// <summary>
        /// Gives the serialized preferences a fixed XML type name instead of the nested class name.
        /// </summary>
        [XmlType("I2CReadWriteControlUserPrefs")]
        public class UserPrefs : NotifyPropertyChanged {
            /// <summary>
            /// Address is not set here, so it keeps whatever Get_Property_Key returns for a missing
            /// key.
            /// </summary>
            public UserPrefs() {
                this.Num_Bytes_To_Read = 1;
                this.Write_Data = new byte[1];
                this.Bus_Index = 0;

                // Awful, "read register" bytes
                this.Num_Read_Register_Bytes = 1;
                this.Read_Register_Register = 0;
            }

            static public readonly string Address_Key = "Address";
            /// <summary>
            /// Address_Key is also the key _m_hexbin.Start syncs both address editors with.
            /// </summary>
            public byte Address {
                get { return base.Get_Property_Key<byte>(Address_Key); }
                set {
                    var has_changes = this.Set_Property_Key(I2CReadWriteControl.UserPrefs.Address_Key, value);
                }
            }

            static public readonly string Write_Data_Key = "Write_Data";
            public byte[] Write_Data {
                get { return base.Get_Property_Key<byte[]>(Write_Data_Key); }
                set { this.Set_Property_Key(I2CReadWriteControl.UserPrefs.Write_Data_Key, value); }
            }

            static public readonly string Num_Bytes_To_Read_Key = "Num_Bytes_To_Read";
            /// <summary>
            /// A byte, so one read asks for at most 255 bytes.
            /// </summary>
            public byte Num_Bytes_To_Read {
                get { return base.Get_Property_Key<byte>(Num_Bytes_To_Read_Key); }
                set {
                    var has_changes = this.Set_Property_Key(Num_Bytes_To_Read_Key, value);
                }
            }

            static public readonly string Read_Register_Register_Key = "Read_Register_Register";
            public byte Read_Register_Register {
                get { return base.Get_Property_Key<byte>(Read_Register_Register_Key); }
                set { this.Set_Property_Key(I2CReadWriteControl.UserPrefs.Read_Register_Register_Key, value); }
            }

            static public readonly string Num_Read_Register_Bytes_Key = "Num_Read_Register_Bytes";
            public byte Num_Read_Register_Bytes {
                get { return base.Get_Property_Key<byte>(Num_Read_Register_Bytes_Key); }
                set {
                    var has_changes = this.Set_Property_Key(I2CReadWriteControl.UserPrefs.Num_Read_Register_Bytes_Key, value);
                }
            }

            static public readonly string Bus_Index_Key = "Bus_Index";
            /// <summary>
            /// Stored as a byte; the combo handler casts SelectedIndex to fit.
            /// </summary>
            public byte Bus_Index {
                get { return base.Get_Property_Key<byte>(Bus_Index_Key); }
                set {
                    this.Set_Property_Key(I2CReadWriteControl.UserPrefs.Bus_Index_Key, value);
                }
            }
        }

        /// <summary>
        /// Sends Write_Data to the current bus and address as they are at click time.
        /// </summary>
        async private void Button_Write_Click(object sender, RoutedEventArgs e) {
            await this.Run_Task_With_Catch("I2C Driver FAILED to Write to the I2C bus", () => {
                _m_driver.I2C_Write(this.Prefs.Bus_Index, this.Prefs.Address, this.Prefs.Write_Data);
            });
        }

        async private void Button_Read_Click(object sender, RoutedEventArgs e) {
            // Stays null if the driver call throws, and that null is then shown in the read
            // editor.
            byte[] actual_data = null;

            await this.Run_Task_With_Catch("I2C Driver FAILED to Read from the I2C bus", () => {
                actual_data = _m_driver.I2C_Read(this.Prefs.Bus_Index, this.Prefs.Address, this.Prefs.Num_Bytes_To_Read);
            });

            // Runs after the await, in the click handler's own context.
            _mi_hex_i2c_read.Bytes = actual_data;
        }

        private void Hex_Write_ValueUpdated(object sender, BytesValueUpdatedEventArgs e) {
            // Shows how many bytes are to be written, or "---" when the editor holds no bytes.
            _mi_num_bytes.Content = e.Value != null ? e.Value.Length.ToString() : "---";
        }

        private void Combo_I2C_Bus_SelectedIndexChanged(object sender, RoutedEventArgs e) {
            // Saves the selection in Prefs, so later reads and writes use the new bus.
            this.Prefs.Bus_Index = (byte)_mi_combo_i2c_bus.SelectedIndex;
        }

        async private void Button_Read_Combo_Click(object sender, RoutedEventArgs e) {
            byte[] actual_data = null;

            await this.Run_Task_With_Catch("I2C Driver FAILED to Read from the I2C bus", () => {
                // Reads Num_Read_Register_Bytes bytes from register Read_Register_Register at the
                // current address.
                actual_data = _m_driver.I2C_Read_Register(this.Prefs.Bus_Index, this.Prefs.Address, this.Prefs.Read_Register_Register, this.Prefs.Num_Read_Register_Bytes);
            });

            // Gets null if the register read threw.
            _mi_hex_read_register_data.Bytes = actual_data;
        }
    }
}
