/*
 * Edits and exercises the C1 data bus of an ICommonEVB1 device. UserPrefs holds the bus, address,
 * byte to write and auto-increment flag, and Bind ties the hex editors, checkbox and bus combo to
 * those values. Each button handler reads the current prefs and runs one device call through
 * Run_Task_With_Catch, so Bind has to run before any button is used. The read handler copies the
 * returned byte back into the read display.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// Interaction logic for C1ReadWriteControl.xaml
    /// </summary>
    public partial class C1ReadWriteControl : EVBUserControl
    {
        /// <summary>
        /// Property values live in the base class store under string keys, and Bind passes the same
        /// Address and Write_Byte keys to the hex editors so that they edit the same entries.
        /// </summary>
        [XmlType("C1ReadWriteControlUserPrefs")]
        public class UserPrefs : NotifyPropertyChanged
        {
            public readonly static string Address_Key = nameof(Address);
            public readonly static string Write_Byte_Key = nameof(Write_Byte);
            public static string Bus_Key;
            public static string Auto_Increment_Address_Key;

            /// <summary>
            /// Defaults are written through the setters, so Address, Write_Byte and
            /// Auto_Increment_Address are in the store from construction, each at zero or false.
            /// </summary>
            public UserPrefs()
            {
                this.Address = 0x00;
                this.Write_Byte = 0x00;
                this.Auto_Increment_Address = false;
            }
            public byte Address { get { return this.GetValue<byte>(C1ReadWriteControl.UserPrefs.Address_Key); } set { this.SetValue(C1ReadWriteControl.UserPrefs.Address_Key, value); } }
            public byte Write_Byte { get { return this.GetValue<byte>(C1ReadWriteControl.UserPrefs.Write_Byte_Key); } set { this.SetValue(C1ReadWriteControl.UserPrefs.Write_Byte_Key, value); } }
            public byte Bus { get { return this.GetValue<byte>(nameof(this.Bus)); } set { this.SetValue(nameof(this.Bus), value); } }
            public bool Auto_Increment_Address { get { return this.GetValue<bool>(nameof(this.Auto_Increment_Address)); } set { this.SetValue(nameof(this.Auto_Increment_Address), value); } }
        }
        private UserPrefs m_Prefs;
        private ICommonEVB1 m_EVB;

        public C1ReadWriteControl()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Chaining to this() builds the XAML controls before Bind touches them.
        /// </summary>
        public C1ReadWriteControl(ICommonEVB1 evb, UserPrefs prefs) : this()
        {
            this.Bind(evb, prefs);
        }
        public UserPrefs Prefs
        {
            get { return this.m_Prefs; }
            private set { this.m_Prefs = value; }
        }
        /// <summary>
        /// Binds with fresh prefs, so the address, write byte and auto-increment flag begin at
        /// their zero defaults.
        /// </summary>
        public void Bind(ICommonEVB1 evb)
        {
            this.Bind(evb, new UserPrefs());
        }
        public void Bind(ICommonEVB1 evb, UserPrefs prefs)
        {
            this.m_EVB = evb;
            this.Prefs = prefs;

            // Hex byte
            this.Hex_Address.Bind(prefs, UserPrefs.Address_Key);
            this.Hex_Byte_To_Write.Bind(prefs, UserPrefs.Write_Byte_Key);

            // Address auto-increment
            this.Check_Address_Autoincrement.Bind(prefs, nameof(prefs.Auto_Increment_Address));

            // DUT Target combo
            this.Combo_Bus.Items.AddRange(this.m_EVB.DUT_Target_Values.Cast<Object>().ToArray());
            // The combo selects an item only if one of the listed target values equals the stored
            // Bus byte.
            this.Combo_Bus.SelectedItem = prefs.Bus;
        }

        private async void Button_Set_Address_Click(object sender, RoutedEventArgs e)
        {
            await this.Run_Task_With_Catch("Cannot set C1 data bus address!", "Set C1 data bus address error", () =>
            {
                this.m_EVB.C1_Set_Address(this.Prefs.Bus, this.Prefs.Address, this.Prefs.Auto_Increment_Address);
            });
        }
        private async void Button_Write_Click(object sender, RoutedEventArgs e)
        {
            await this.Run_Task_With_Catch("Cannot write C1 data bus!", () =>
            {
                this.m_EVB.C1_Write_Data(this.Prefs.Bus, this.Prefs.Write_Byte);
            });
        }
        private async void Button_Read_Click(object sender, RoutedEventArgs e)
        {
            // If the device call throws before assigning, res stays null, so null rather than an
            // earlier reading is passed to the display.
            Byte? res = null;
            await this.Run_Task_With_Catch("Cannot read C1 data bus!", () =>
            {
                res = this.m_EVB.C1_Read_Data(this.Prefs.Bus);
            });
            this.Hex_Read_Byte.Byte = res;
        }
        private void Combo_Bus_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The unboxing cast needs the selected item to be a boxed Byte; with no selection, or
            // an item of another type, the cast throws.
            this.Prefs.Bus = (Byte)this.Combo_Bus.SelectedItem;
        }
    }
}
