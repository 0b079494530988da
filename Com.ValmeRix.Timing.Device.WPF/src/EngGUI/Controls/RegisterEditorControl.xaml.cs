/*
 * Reads and writes a multi-byte register of a device through IRegisterProgrammerMultiByte, at an
 * address held in a hex editor and a spin editor that a syncer keeps equal. The value editor and
 * the Write button are enabled only after a successful read. Binding a programmer, and the
 * handlers for address and byte-count changes, zero and disable them again. The device sends bytes
 * big-endian, so they are reversed for the editor and reversed back for writing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// Interaction logic for RegisterEditorControl.xaml
    /// </summary>
    public partial class RegisterEditorControl : UserControl
    {
        // Syncs the address hex and spin controls
        private SyncHexBinDecEditors m_Address_Syncer;
        private IRegisterProgrammerMultiByte m_RP;

        public RegisterEditorControl()
        {
            this.InitializeComponent();

            // In the designer the syncer is never created, so only the XAML layout is built.
            if (UIUtils.Is_Design_Time(this)) { return; }

            // Sync the bus address spin edit and the hex edit
            this.m_Address_Syncer = new SyncHexBinDecEditors();
            this.m_Address_Syncer.Hex_Editor = this.Hex_Address;
            this.m_Address_Syncer.Numeric_Editor = this.Spin_Address;
            this.m_Address_Syncer.Value_Double = 0;
            this.m_Address_Syncer.ValueUpdated += new EventHandler<ValueUpdatedEventArgs>(this.Address_Syncer_ValueUpdated);

            // Defaults the address to two bytes wide; the setter also starts the syncer.
            this.Num_Address_Bytes = 2;

            // Spin - num bytes
            this.Spin_Num_Bytes.Increment = 1;
            this.Spin_Num_Bytes.Minimum = 1;
            this.Spin_Num_Bytes.Maximum = 4;
            this.Spin_Num_Bytes.Decimal_Places = 0;
            this.Spin_Num_Bytes.Value = 1;
        }
        /// <summary>
        /// Value is nullable; the spin limits set in the constructor keep it between 1 and 4.
        /// </summary>
        public Byte Num_Bytes { get { return (Byte)(this.Spin_Num_Bytes.Value.Value); } }
        public Int32 Num_Bits { get { return this.Num_Bytes * 8; } }
        /// <summary>
        /// The syncer's double is truncated to an unsigned 32-bit address, and the four-byte limit
        /// on Num_Address_Bytes keeps it in range.
        /// </summary>
        public UInt32 Address { get { return (UInt32)this.m_Address_Syncer.Value_Double; } }
        public Int32 Num_Address_Bytes
        {
            get
            {
                return this.m_Address_Syncer.Num_Bytes;
            }
            set
            {
                // Only the upper bound is checked; a value of 4 or less goes straight to the
                // syncer.
                if (value > 4) { throw new ArgumentException("Address size greater than 32-bit is not supported!"); }
                this.m_Address_Syncer.Num_Bytes = value;
                this.m_Address_Syncer.Start();
            }
        }
        public void Bind(IRegisterProgrammerMultiByte rp)
        {
            this.m_RP = rp;

            this.Reset_Other_Controls();
        }

        private void Address_Syncer_ValueUpdated(object sender, ValueUpdatedEventArgs e)
        {
            this.Reset_Other_Controls();
        }
        private void Spin_Num_Bytes_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
        {
            this.Reset_Other_Controls();
        }
        private async void Button_Read_Click(object sender, RoutedEventArgs e)
        {
            // The editor is sized before the read; for example, 3 bytes gives a 24-bit editor.
            this.Value_Editor.Configure(this.Num_Bits);
            try
            {
                Byte[] bytes_big_endian = null;
                await TaskUtils.Run_Task_On_ThreadPool(() =>
                {
                    bytes_big_endian = this.m_RP.Read_DUT_Bytes(this.Address, this.Num_Bytes);
                });
                // From big endian to little endian
                this.Value_Editor.Value_Bytes = bytes_big_endian.Reverse().ToArray();

                // Editing and writing are unlocked only once a read has succeeded.
                this.Value_Editor.IsEnabled = true;
                this.Button_Write.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Reset all editor controls
                this.Reset_Other_Controls();
                MessageWindow.Do_Show_Ex_Messages_Dialog("Could not read!", ex, "", "Register read error", "");
            }
        }
        private async void Button_Write_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // From little endian to big endian
                Byte[] val_bytes_big_endian = this.Value_Editor.Value_Bytes;
                // The reversal runs inside the pool task; for example, editor bytes 34 12 go to
                // the device as 12 34.
                await TaskUtils.Run_Task_On_ThreadPool(() =>
                {
                    this.m_RP.Write_DUT_Bytes(this.Address, val_bytes_big_endian.Reverse().ToArray());
                });
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("Could not write!", ex, "", "Register write error", "");
            }
        }
        private void Reset_Other_Controls()
        {
            // Zeroing and disabling here means a read must succeed again before the value can be
            // edited or written.
            this.Value_Editor.Value_Double = 0;
            this.Value_Editor.IsEnabled = false;
            this.Button_Write.IsEnabled = false;
        }
    }
}
