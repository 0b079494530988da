/*
 * Shows an object's numeric property as the caption of a popup editor and warns when the value
 * needs more bits than allowed. Bind stores the bit width and its largest unsigned value, then
 * links to the property through a PropertyLink. Each change notification from that link recomputes
 * the caption and the validation message. The popup's editor control is bound right away if it
 * already exists, or otherwise once the manager raises CreatedControl. Caption_Format switches the
 * caption between hex and decimal, and IsReadOnly is copied to the editor control whenever it is
 * set or bound.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    public class RegisterValuePopupEdit : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<RegisterValueEditorControl>
    {
        /// <summary>
        /// A format change recomputes the caption through On_Caption_Format_Changed, but only once
        /// Bind has created the link.
        /// </summary>
        public static DependencyProperty Caption_Format_Property = DependencyProperty.Register("Caption_Format",
                                                                                               typeof(CaptionFormat),
                                                                                               typeof(RegisterValuePopupEdit),
                                                                                               new FrameworkPropertyMetadata(CaptionFormat.Hex,
                                                                                                                             FrameworkPropertyMetadataOptions.None,
                                                                                                                             new PropertyChangedCallback((d, e) => (d as RegisterValuePopupEdit).On_Caption_Format_Changed(e))));

        /// <summary>
        /// No change callback is registered here, so only the IsReadOnly setter and Bind_To_Control
        /// copy the value to the editor control.
        /// </summary>
        public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RegisterValuePopupEdit), new FrameworkPropertyMetadata(false));

        public enum CaptionFormat
        {
            Hex,
            Decimal
        }

        #region Properties

        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Whether to display value in hex or decimal in popup edit caption.")]
        public CaptionFormat Caption_Format
        {
            get { return (CaptionFormat)GetValue(Caption_Format_Property); }
            set { SetValue(Caption_Format_Property, value); }
        }

        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("When true, the widget can be clicked to show popup, but you will not be able to make edits to the actual values. Good for display of data read from device/etc.")]
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnly_Property); }
            set
            {
                SetValue(IsReadOnly_Property, value);

                // The editor control may not exist yet; Bind_To_Control applies the value when it
                // is created.
                if (Manager?.Control != null)
                {
                    Manager.Control.IsReadOnly = IsReadOnly;
                }
            }
        }

        #endregion

        #region Data Members
        PropertyLink eGUI_Link;
        int max_num_bits;
        /// <summary>
        /// Computed in Bind from max_num_bits; any value above it sets Validation_Error instead of
        /// being rejected.
        /// </summary>
        ulong largest_allowed_value;
        #endregion

        public RegisterValuePopupEdit()
        {
            // Placeholder caption shown until Bind reads a real value.
            Caption = "0x00";
            Caption_Format = CaptionFormat.Hex;

            Manager.PopupOpened += Manager_PopupOpened;
        }

        public void Bind(object obj, string property_name, int max_num_bits)
        {
            this.max_num_bits = max_num_bits;
            this.largest_allowed_value = BitUtils.Get_Max_Unsigned_Value(max_num_bits);

            // No handler is passed to the constructor; Member_PropertyChanged is attached through
            // Subscribe instead.
            eGUI_Link = new PropertyLink(obj, property_name, (EventHandler<PropertyChangedEventArgs>)null);
            eGUI_Link.Subscribe(Member_PropertyChanged);

            if (Manager.Control == null)
            {
                // Removing before adding keeps repeated Bind calls from attaching the handler more
                // than once.
                Manager.CreatedControl -= Manager_CreatedControl;
                Manager.CreatedControl += Manager_CreatedControl;
            }
            else
            {
                Bind_To_Control();
            }

            Update_Caption_And_Validation_Error();
        }

        private void Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Caption_And_Validation_Error();
        }

        #region Events

        private void Manager_CreatedControl(object sender, EventArgs e)
        {
            Bind_To_Control();
        }

        protected void On_Caption_Format_Changed(DependencyPropertyChangedEventArgs e)
        {
            // The format can be set before Bind, for example by the constructor, when the link is
            // still null and the update would dereference it.
            if (eGUI_Link != null)
            {
                Update_Caption_And_Validation_Error();
            }
        }

        private void Manager_PopupOpened(object sender, EventArgs e)
        {
            Manager.Control.Focus_Hex_Editor();
        }

        #endregion

        private void Bind_To_Control()
        {
            // Passes the same object, property and bit width that this control was bound with.
            Manager.Control.Bind(eGUI_Link.Object, eGUI_Link.Property, max_num_bits, true);

            Update_Caption_And_Validation_Error();

            if (Manager?.Control != null)
            {
                Manager.Control.IsReadOnly = IsReadOnly;
            }
        }

        private void Update_Caption_And_Validation_Error()
        {
            // Only byte, UInt64 and byte[] properties are accepted; any other type throws
            // FormattedException.
            object value = eGUI_Link.Get_Value();
            UInt64 val;

            if (eGUI_Link.Property_Type == typeof(byte))
            {
                val = (byte)value;
            }
            else if (eGUI_Link.Property_Type == typeof(UInt64))
            {
                val = (UInt64)value;
            }
            else if (eGUI_Link.Property_Type == typeof(byte[]))
            {
                val = BitUtils.Bytes_To_Unsigned((byte[])value);
            }
            else
            {
                throw new FormattedException("Unexpected property type: {0}", eGUI_Link.Property_Type);
            }

            if (Caption_Format == CaptionFormat.Hex)
            {
                // "X2" pads to at least two hex digits: 5 gives "0x05" and 300 gives "0x12C".
                Caption = "0x" + val.ToString("X2");
            }
            else
            {
                Caption = val.ToString();
            }


            // With max_num_bits 4, largest_allowed_value 15 and a hex value of 20, the message
            // becomes "Warning: Caption (0x14) is too large, host GUI is setup for a maximum of 4
            // bits. Valid range is 0 to 15."
            if (val > largest_allowed_value)
            {
                string mesg = "Warning: Caption (" + Caption + ") is too large, host GUI is setup for a maximum of " + max_num_bits + " bit";
                // The plural "s" is added only for widths greater than one bit.
                if (max_num_bits > 1)
                {
                    mesg += "s";
                }
                mesg += ". Valid range is 0 to " + largest_allowed_value + ".";

                Validation_Error = mesg;
            }
            else
            {
                // An empty string clears any earlier warning once the value is back in range.
                Validation_Error = "";
            }
        }
    }
}
