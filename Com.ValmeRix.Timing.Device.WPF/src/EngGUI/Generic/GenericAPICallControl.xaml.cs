/*
 * Lets a user set transmit bytes, call a firmware API with them and view the returned bytes. Bind
 * stores the API and a prefs object and clamps both byte counts to the API limits. It then builds
 * one Local_Byte_Manager per direction, which keeps that direction's panel of byte editors, and
 * for transmit the prefs Tx_Data list, sized to the current count. Invoke sends Tx_Data and fills
 * the receive editors from the reply. Copy puts both lists on the clipboard as hex, and Remove
 * hands the control to an optional parent.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic
{
    public partial class GenericAPICallControl : UserControl
    {
        #region Construction Methods

        public GenericAPICallControl()
        {
            this.InitializeComponent();
            // Starts with an empty receive panel, since Rx_Byte_Edits casts every child of it to
            // RX_IO_CustomControl.
            this.RX_IO_Panel.Children.Clear();
        }

        #endregion

        #region Properties and Fields

        public GenericAPICallControlPrefs Prefs { get; private set; }

        private Local_Byte_Manager Tx_Bytes;
        private Local_Byte_Manager Rx_Bytes;
        private IBasicFirmwareAPI FW_API;
        private GenericAPICallsControl Parent_Control;

        #endregion

        #region Construction Methods

        public void Bind(IBasicFirmwareAPI fw_api,
                         GenericAPICallControlPrefs prefs,
                         GenericAPICallsControl parent = null)
        {
            this.FW_API = fw_api;
            this.Prefs = prefs;
            this.Parent_Control = parent;

            // Clamped before the managers are built, because their constructors at once create one
            // editor per counted byte; a saved count of 10 against a limit of 4 becomes 4.
            this.Prefs.Num_Tx_Bytes = Math.Min(this.Prefs.Num_Tx_Bytes, this.FW_API.Max_Num_Tx_Bytes);
            this.Prefs.Num_Rx_Bytes = Math.Min(this.Prefs.Num_Rx_Bytes, this.FW_API.Max_Num_Rx_Bytes);

            this.RX_Count_SpinEdit.Maximum = (double) fw_api.Max_Num_Rx_Bytes;
            this.TX_Count_SpinEdit.Maximum = (double) fw_api.Max_Num_Tx_Bytes;
                        
            this.Tx_Bytes = new Local_Byte_Manager(ByteKind.Tx, this.TX_IO_Panel, this.TX_Count_SpinEdit, prefs, MetaToken.Num_Tx_Bytes_Key);
            this.Rx_Bytes = new Local_Byte_Manager(ByteKind.Rx, this.RX_IO_Panel, this.RX_Count_SpinEdit, prefs, MetaToken.Num_Rx_Bytes_Key);

            // Remove is offered only when a parent was given, as its handler calls that parent.
            this.Remove_Button.SetVisible(parent != null);
        }

        #endregion

        #region Event Handlers

        private void Button_Invoke_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks for Num_Rx_Bytes reply bytes and copies them into the editors in the order
                // they sit in the panel.
                byte[] rx_bytes = this.FW_API.Invoke(this.Prefs.Tx_Data, this.Prefs.Num_Rx_Bytes);
                int i = 0;
                foreach (var rx_edit in this.Rx_Byte_Edits)
                {
                    rx_edit.Value = rx_bytes[i++];
                }
            }
            catch (Exception x)
            {
                // On failure the receive editors are zeroed so earlier results are not taken for
                // this call's, then the exception is shown.
                foreach (var rx_edit in this.Rx_Byte_Edits)
                {
                    rx_edit.Value = 0;
                }

                MessageWindow.Do_Show_Ex_Messages_Dialog(x, "Error Encountered");
            }
        }

        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(string.Format("TX Count: {0}", this.Prefs.Num_Tx_Bytes));
            for (int i = 0; i < this.Prefs.Num_Tx_Bytes; i++)
            {
                // Each line is the index plus a colon padded to four characters, then the byte as
                // two hex digits; index 0 holding 31 gives "0:   : x1F".
                sb.AppendLine(string.Format("{0} : x{1:X2}", (i.ToString() + ":").PadRight(4), this.Prefs.Tx_Data[i]));
            }
            sb.AppendLine();
            sb.AppendLine(string.Format("RX Count: {0}", this.Prefs.Num_Rx_Bytes));
            // Receive values come from the editors rather than the last reply, so after a failed
            // call the zeroed values are copied.
            var rx_edits = this.Rx_Byte_Edits.ToArray();
            for (int i = 0; i < this.Prefs.Num_Rx_Bytes; i++)
            {
                sb.AppendLine(string.Format("{0} : x{1:X2}", (i.ToString() + ":").PadRight(4), rx_edits[i].Value));
            }

            UIUtils.Copy_Text_To_Clipboard(sb);
        }

        private void Button_Remove_Click(object sender, RoutedEventArgs e)
        {
            this.Parent_Control.Remove(this);
        }

        #endregion

        #region Support Methods

        private IEnumerable<RX_IO_CustomControl> Rx_Byte_Edits
        {
            get { return this.RX_IO_Panel.Children.Cast<RX_IO_CustomControl>(); }
        }

        #endregion

        #region Public Types

        public enum ByteKind { Tx, Rx }

        #endregion

        #region Protected Types

        /// <summary>
        /// Keeps one direction's editor panel, and for transmit the Tx_Data list, at the length of
        /// that direction's count in prefs, resyncing when the property named by local_key changes.
        /// </summary>
        private class Local_Byte_Manager
        {
            #region Construction Methods
            public Local_Byte_Manager(ByteKind byte_kind,
                                      WrapPanel wrap_panel, 
                                      SpinEditControl count_sec, 
                                      GenericAPICallControlPrefs prefs, 
                                      string local_key)
            {
                this.IO_Kind = byte_kind;

                this.wPanel = wrap_panel;

                this.Prefs = prefs;
                // Binds the count spin editor to the prefs property, so editing it raises the
                // PropertyChanged handled just below.
                count_sec.Bind(prefs, local_key);

                prefs.PropertyChanged += (s, e) => 
                {
                    if (e.PropertyName == local_key) this.Sync_Count_LEs(); 
                };

                this.Sync_Count_LEs();
            }

            #endregion

            #region Support Methods

            private int Count => (this.IO_Kind == ByteKind.Tx) ? this.Prefs.Num_Tx_Bytes : this.Prefs.Num_Rx_Bytes;

            /// <summary>
            /// Trims from or appends to the end only, so existing bytes and editors keep their
            /// places and values: going from 3 to 1 drops the last two, and going back to 3 adds
            /// two editors showing 0.
            /// </summary>
            private void Sync_Count_LEs()
            {
                // Tx_Data is resized first so Tx_Data[i] exists when new transmit editors read
                // their starting value below.
                if (this.IO_Kind == ByteKind.Tx)
                {
                    while (this.Prefs.Tx_Data.Count > this.Count)
                    {
                        this.Prefs.Tx_Data.RemoveAt(this.Prefs.Tx_Data.Count - 1);
                    }
                    while (this.Prefs.Tx_Data.Count < this.Count)
                    { 
                        this.Prefs.Tx_Data.Add(0);
                    }
                }

                while (this.wPanel.Children.Count > this.Count)
                {
                    this.wPanel.Children.RemoveAt(this.wPanel.Children.Count - 1);
                }

                while (this.wPanel.Children.Count < this.Count)
                {
                    int i = this.wPanel.Children.Count;
                    RX_IO_CustomControl custom_control = new RX_IO_CustomControl(i);
                    custom_control.SetMarginBottom(5);
                    if (this.IO_Kind == ByteKind.Rx)
                    {
                        // Receive editors only display reply bytes and never write into prefs.
                        custom_control.RVPE.IsReadOnly = true;
                    }
                    else
                    {
                        custom_control.Value = this.Prefs.Tx_Data[i];
                        // i is declared inside the loop, so each handler writes its own editor's
                        // byte back to its own slot in Tx_Data.
                        custom_control.VM.PropertyChanged += (s, e) => { this.Prefs.Tx_Data[i] = custom_control.Value; };
                    }
                    this.wPanel.Children.Add(custom_control);
                }
            }

            #endregion

            #region Member Data

            private readonly System.Windows.Controls.WrapPanel wPanel;
            private readonly ByteKind IO_Kind;
            private readonly GenericAPICallControlPrefs Prefs;

            #endregion
        }

        #endregion
    }

    #region ViewModel classes

    /// <summary>
    /// Settings for one API call; the defaults of one transmit byte holding 0 and one receive byte
    /// mean Tx_Data already matches Num_Tx_Bytes before any manager syncs it.
    /// </summary>
    public class GenericAPICallControlPrefs : NotifyPropertyChanged
    {
        public GenericAPICallControlPrefs()
            : base()
        {
            this.Num_Tx_Bytes = 1;
            this.Num_Rx_Bytes = 1;
            this.Tx_Data = new NotifyCollection<byte>();
            this.Tx_Data.Add(0);
        }

        public int Num_Tx_Bytes
        {
            get { return base.Get_Property<int>(MetaToken.Num_Tx_Bytes_Key); }
            set { bool ignore = base.Set_Property(MetaToken.Num_Tx_Bytes_Key, value); }
        }
        public static string Num_Tx_Bytes_Key;

        public int Num_Rx_Bytes
        {
            get { return base.Get_Property<int>(MetaToken.Num_Rx_Bytes_Key); }
            set { bool ignore = base.Set_Property(MetaToken.Num_Rx_Bytes_Key, value); }
        }
        public static string Num_Rx_Bytes_Key;

        public NotifyCollection<byte> Tx_Data
        {
            get { return base.Get_Property<NotifyCollection<byte>>(MetaToken.Tx_Data_Key); }
            set { base.Set_Property(MetaToken.Tx_Data_Key, value); }
        }
        public static string Tx_Data_Key;
    }

    #endregion
}
