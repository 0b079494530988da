using System;
using System.Linq;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    public partial class RegisterValueEditorControl : UserControl
    {
        /// <summary>
        /// Defaults to true, so the bit editor is hidden for wide values unless a caller turns this
        /// off.
        /// </summary>
        public static DependencyProperty Hide_Binary_Editor_If_Too_Small_Property = DependencyProperty.Register("Hide_Binary_Editor_If_Too_Small", typeof(bool), typeof(RegisterValueEditorControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Property-changed callback pushes the new read-only state down to all three inner
        /// editors.
        /// </summary>
        public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RegisterValueEditorControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (sender,e) => { ((RegisterValueEditorControl)sender).On_IsReadOnly_Changed(e); }));

        public byte[] Value_Bytes { get { return m_Syncer.Value_Bytes; } set { m_Syncer.Value_Bytes = value; } }
        public double Value_Double { get { return m_Syncer.Value_Double; } set { m_Syncer.Value_Double = value; } }

        [System.ComponentModel.Category("ValmeRix")]
        [Description("When true, the binary editor will not be shown if the the # bits is too large for it. This will only be consulted when # bits has been specified.")]
        public bool Hide_Binary_Editor_If_Too_Small { get { return (bool)GetValue(Hide_Binary_Editor_If_Too_Small_Property); } set { SetValue(Hide_Binary_Editor_If_Too_Small_Property, value); } }

        [System.ComponentModel.Category("ValmeRix")]
        [Description("When true, the widget can be clicked to show popup, but you will not be able to make edits to the actual values. Good for display of data read from device/etc.")]
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnly_Property); } set { SetValue(IsReadOnly_Property, value); } }

        private SyncHexBinDecEditors m_Syncer;
        private GenericBinding m_Binding = null;
        /// <summary>
        /// A counter rather than a flag, so nested sync calls stay suppressed until the outermost
        /// one finishes. This stops a change from echoing back and forth between the bound property
        /// and the editors.
        /// </summary>
        private int m_Ignore_Update = 0;

        public RegisterValueEditorControl()
        {
            InitializeComponent();

            m_Syncer = new SyncHexBinDecEditors();
            m_Syncer.Bit_Editor     = BitEditor;
            m_Syncer.Hex_Editor     = HexEditor;
            m_Syncer.Numeric_Editor = NumEditor;
            m_Syncer.Numeric_Encoding = SyncHexBinDecEditors.NumericEncoding.UnsignedInteger;

            TextBlock_Num_Bits_For_WidgetLabel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Makes this binding.
        /// Actually obj can be of any type, but the binding will only work if it implements INotifyPropertyChanged and property_name is a member which supports both GET/SET.
        /// Currently this is only supported for properties of type: Byte (max_num_bits<=8), ulong and byte[] (max_num_bits<=64).
        /// </summary>
        public void Bind(object obj, string property_name, int max_num_bits, bool no_validation_errors = false)
        {
            // Values pass through a ulong or a double, so widths above 64 bits are rejected before
            // anything is rebound.
            if (max_num_bits > 64)
            {
                throw new ArgumentException("max_num_bits can not be more than 64 as of yet.");
            }

            // Releases the previous binding so changes on the old object no longer drive this
            // control.
            if (m_Binding != null)
            {
                m_Binding.Dispose();
            }

            m_Binding = new GenericBinding(obj, property_name, Bound_Member_PropertyChanged);

            // Bit editor and its label are shown only up to 16 bits, matching
            // Max_Num_Bits_In_Bit_Editor below.
            bool field_is_byte = (max_num_bits <= 16);
            BitEditor    .SetVisible(field_is_byte);
            Label_Num_Bits.SetVisible(field_is_byte);

            m_Syncer.Num_Bits = max_num_bits;
            m_Syncer.Max_Num_Bits_In_Bit_Editor = 16;
            m_Syncer.Start();
            m_Syncer.ValueUpdated += Syncer_ValueUpdated;

            if(no_validation_errors)
            {
                // With this, a byte[] from a register wider than 8 bytes (but at most 64 bits)
                // raises no validation error on the widget.
                HexEditor.Max_Num_Bytes = 8;     // this makes binding to byte[] which is related to a register in which value is > 8 bytes (though # bits <= 64) not cause a validation error on the widget. The widget will only do a 8 byte read, and error prop will not cause error on the widget. Though this is a bit of a hack.
                NumEditor.Maximum       = ulong.MaxValue;
            }

            // Runs after the syncer is started so the editors show the bound value at once.
            Update_Syncer_From_Bound_Member();

			// display info about register

            string txt = max_num_bits.ToString() + "-bit";
            ulong max = max_num_bits.Max_Value();
            // A 1-bit register gets only "1-bit", with no range text.
            if(max_num_bits > 1)
            {
                txt += " (0-" + max.ToString() + " = 0x" + max.ToString("X");
            }
            TextBlock_Num_Bits_For_WidgetLabel.Text = txt;
            TextBlock_Num_Bits_For_WidgetLabel.Visibility = Visibility.Visible;
		}

        /// <summary>
        /// Configure # bits, will bind to the internal control blocks but won't be bound to any public variables so you'll need to sync the values with the Value_Bytes/Value_Double properties.
        /// </summary>
        public void Configure(int num_bits)
        {
            // Configure sets no binding and no bit-width label. Callers read and write through
            // Value_Bytes and Value_Double instead.
            if (num_bits > 64)
            {
                throw new ArgumentException("max_num_bits can not be more than 64 as of yet.");
            }

            m_Syncer.Num_Bits = num_bits;
            m_Syncer.Max_Num_Bits_In_Bit_Editor = 16;
            m_Syncer.Start();
        }

        public void Focus_Hex_Editor()
        {
            HexEditor.Focus_At_End_Of_Text();
        }

        private void Bound_Member_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (m_Ignore_Update > 0) return;
            Update_Syncer_From_Bound_Member();
        }

        private void Syncer_ValueUpdated(object sender, ValueUpdatedEventArgs e)
        {
            if (m_Ignore_Update > 0) return;
            Update_Bound_Member_From_Syncer();
        }

        /// <summary>
        /// Update's underlying editor/syncer's value from the bound member's value.
        /// </summary>
        private void Update_Syncer_From_Bound_Member()
        {
            m_Ignore_Update++;

            // Only byte, byte[] and ulong are handled. Any other property type throws here on the
            // first sync.
            if(m_Binding.Property_Type == typeof(byte))
            {
                m_Syncer.Value_Double = (double)(byte)m_Binding.Get();
            }
            else if(m_Binding.Property_Type == typeof(byte[]))
            {
                m_Syncer.Value_Bytes = (byte[])m_Binding.Get();
            }
            else if(m_Binding.Property_Type == typeof(ulong))
            {
                // The value travels as bytes, so all 64 bits are kept.
                m_Syncer.Value_Bytes = ((ulong)m_Binding.Get()).To_Bytes(m_Syncer.Num_Bytes);
            }
            else
            {
                throw new BrokenScienceException("Type {0} is unsupported for use with this control.", m_Binding.Property_Type);
            }

            m_Ignore_Update--;
        }

        /// <summary>
        /// Update's bound member value from under syncer's value.
        /// </summary>
        private void Update_Bound_Member_From_Syncer()
        {
            m_Ignore_Update++;

            if(m_Binding.Property_Type == typeof(byte))
            {
                // The cast to byte drops any fractional part of the double.
                WPFExtensionMethods.Set_With_Catch(m_Binding, (byte)Value_Double);
            }
            else if(m_Binding.Property_Type == typeof(byte[]))
            {
                WPFExtensionMethods.Set_With_Catch(m_Binding, Value_Bytes);
            }
            else if(m_Binding.Property_Type == typeof(ulong))
            {
                // Read back from the bytes (least significant first), so all 64 bits are kept.
                WPFExtensionMethods.Set_With_Catch(m_Binding, Com.ValmeRix.Timing.Misc.BitUtils.Bytes_To_Unsigned(Value_Bytes ?? new byte[0]));
            }
            else
            {
                throw new BrokenScienceException("Type {0} is unsupported for use with this control.", m_Binding.Property_Type);
            }

            m_Ignore_Update--;
        }

        protected void On_IsReadOnly_Changed(DependencyPropertyChangedEventArgs e)
        {
            NumEditor.IsReadOnly = IsReadOnly;
            HexEditor.IsReadOnly = IsReadOnly;
            BitEditor.IsReadOnly = IsReadOnly;
        }
    }
}
