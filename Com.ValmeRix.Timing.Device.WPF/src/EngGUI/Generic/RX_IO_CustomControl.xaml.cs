/*
 * Editor for one byte of an API call: shows its index as three digits, so 7 reads "007", and binds
 * the RVPE editor to the byte view model's Value, passing 8. Value reads and writes through VM,
 * whose PropertyChanged the transmit side listens to.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Misc;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic
{
    internal partial class RX_IO_CustomControl : UserControl
    {
        public readonly VM_Byte VM = new VM_Byte();

        // The key of the byte view model's Value (VM_Byte.Value_Key is never assigned).
        private const string VM_Byte_Key = "Value";

        public RX_IO_CustomControl(int i)
        {
            this.InitializeComponent();
            this.IndexTB.Text = i.ToString("000");
            this.RVPE.Bind(this.VM, VM_Byte_Key, 8);
        }

        public byte Value
        {
            get { return this.VM.Value; }
            set { this.VM.Value = value; }
        }

        #region View Model classes

        public class VM_Byte : NotifyPropertyChanged
        {
            public byte Value
            {
                get { return base.Get_Property<byte>(VM_Byte_Key); }
                set { bool ignore = base.Set_Property(VM_Byte_Key, value); }
            }

            public static string Value_Key;
        }


        #endregion
    }
}
