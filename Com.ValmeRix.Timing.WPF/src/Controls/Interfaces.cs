/*
 * Declares shared enumerations and small contracts for editor controls. The bit, hex and numeric
 * editors report changes through a ValueUpdated event whose argument type matches the kind of
 * value each one holds. The other interfaces expose a flag for opening a popup on keyboard focus
 * and a binding hook keyed by a property name. None of them hold state, so each implementer owns
 * the values.
 */
using System;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    #region public enums

    /// <summary>
    /// 
    /// </summary>
    public enum ComboEditCaptionMode
    {
        Inline,
        Popup
    }

    /// <summary>
    /// 
    /// </summary>
    /// <remarks>
    /// 
    /// </remarks>
    public enum ComboEditControlSelectionCategory
    {
        NoItems,
        SetToNone,
        FixedItem,
        Custom
    }
    #endregion
            
    #region nested interfaces
    /// <summary>
    /// 
    /// </summary>
    public interface IBitEditor
    {
        event EventHandler<ValueUpdatedEventArgs> ValueUpdated;
        /// <summary>
        /// Value is a ushort, so it can carry at most 16 bits whatever Num_Bits is set to.
        /// </summary>
        ushort Value { get; set; }
        int Num_Bits { get; set; }
        bool IsEnabled { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IHexEditor
    {
        event EventHandler<BytesValueUpdatedEventArgs> ValueUpdated;

        byte[] Bytes { get; set; }
        /// <summary>
        /// Byte is nullable, so an implementer can report having no single byte value alongside the
        /// Bytes array.
        /// </summary>
        byte? Byte { get; set; }
        int Num_Bytes { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface INumericControl
    {
        int Decimal_Places { get; set; }
        /// <summary>
        /// Value_Double is nullable, so null is a valid state distinct from every number.
        /// </summary>
        double? Value_Double { get; set; }
        string Null_Text { get; set; }
        bool IsEnabled { get; set; }
        string Name { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface INumericEditor : INumericControl
    {
        /// <summary>
        /// Adds a change event, a range and a step size to the plain INumericControl surface.
        /// </summary>
        event EventHandler<DoubleValueUpdatedEventArgs> ValueUpdated;
        double Maximum { get; set; }
        double Minimum { get; set; }
        double Increment { get; set; }
    }
            
    /// <summary>
    /// 
    /// </summary>
    public interface IPopupEditControlWithManager
    {
        bool Auto_Popup_On_Keyboard_Focus { get; set; }
    }
    
    /// <summary>
    /// 
    /// </summary>
    public interface ISimpleBinding
    {
        /// <summary>
        /// The property is named by a string, so a wrong name can only show up at run time.
        /// </summary>
        void Bind(object obj, string property);
    }

    #endregion
}
