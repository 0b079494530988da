/*
 * Keeps an int dependency property and the embedded hex editor's nullable byte in step, and the
 * int binds two-way by default. Any int outside 0–255 clears the editor, and an empty editor
 * writes -1 back. Both handlers share the ptrUpdating counter. When one handler writes the other
 * side and that write raises the opposite notification, the other handler sees the counter above
 * zero and returns without writing back.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for HexEditControlForByteBinding.xaml
    /// </summary>
    public partial class HexEditControlForByteBinding : UserControl
    {
        int ptrUpdating = 0;

        public static DependencyProperty Value_Property = DependencyProperty.Register("Value", typeof(int), typeof(HexEditControlForByteBinding),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((HexEditControlForByteBinding)d).On_Value_Changed(e)));
        [Category("ValmeRix")]
        [Description("The edited value. -1 equates to null.")]
        public int Value
        {
            get { return (int)GetValue(Value_Property); }
            set { SetValue(Value_Property, value); }
        }

        protected void On_Value_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Setting Value from Hex_Edit_ValueUpdated runs this callback while the counter is 1,
            // so it returns here and the editor keeps its own value.
            if (ptrUpdating > 0) return;
            ptrUpdating++;

            E.Log("Ext to edit: {0}.", Value);
            // For example, -1 and 300 both clear the editor, and 200 becomes byte 200.
            if (Value < 0 || Value > 255)
            { this.Hex_Edit.Byte = null; }
            else
            { this.Hex_Edit.Byte = (byte)Value; }
            E.Log("Editor to: {0}", this.Hex_Edit.Byte);

            ptrUpdating--;
        }

        public HexEditControlForByteBinding()
        {
            InitializeComponent();

            this.Hex_Edit.ValueUpdated += Hex_Edit_ValueUpdated;
        }

        private void Hex_Edit_ValueUpdated(object sender, BytesValueUpdatedEventArgs e)
        {
            if (ptrUpdating > 0) return;
            ptrUpdating++;

            E.Log("Editor to: {0}", this.Hex_Edit.Byte);
            // An empty editor maps to -1, the same marker that On_Value_Changed treats as out of
            // range.
            if (!this.Hex_Edit.Byte.HasValue)
            { this.Value = -1; }
            else
            {
                this.Value = this.Hex_Edit.Byte.Value;
            }
            E.Log("Ext to edit: {0}.", Value);
            ptrUpdating--;
        }

    }
}
