using System;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Raised by the editors when their value changed; the typed forms carry the new value.
    /// </summary>
    public class ValueUpdatedEventArgs : EventArgs
    {
    }

    public class DoubleValueUpdatedEventArgs : ValueUpdatedEventArgs
    {
        public DoubleValueUpdatedEventArgs(double? value) { Value = value; }

        public double? Value { get; }
    }

    public class BytesValueUpdatedEventArgs : ValueUpdatedEventArgs
    {
        public BytesValueUpdatedEventArgs(byte[] value) { Value = value; }

        public byte[] Value { get; }
    }

    /// <summary>
    /// A hex editor that also keeps the byte-count and value limits it checks its input against.
    /// </summary>
    public interface IHexEditorWithValidation : IHexEditor
    {
        int Min_Num_Bytes { get; set; }
        int Max_Num_Bytes { get; set; }
        ulong Minimum { get; set; }
        ulong Maximum { get; set; }
        bool Is_Valid { get; }
    }
}
