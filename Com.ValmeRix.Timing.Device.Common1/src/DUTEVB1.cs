/*
 * Describes the evaluation board's signal pins. DUTSignalBase raises events when a signal's type
 * label or unavailable flag is assigned. DUTSignal holds a pin's identity, MCU port and bit, pin
 * numbers, direction and drive modes. DUTSignalDictionary builds these signals keyed by pin ID.
 * Every Add overload, including the named-form extension, funnels into the full overload, which
 * checks the GPO mode against the direction before storing the signal.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public class DUTSignalBase
    {
        #region Events
        public event EventHandler TypeLabelSet;

        public event EventHandler UnavailableSet;
        #endregion

        #region Type_Label
        /// <summary>
        /// Raises TypeLabelSet on every assignment, even when the value is unchanged.
        /// </summary>
        public string Type_Label { get { return _Type_Label; } set { _Type_Label = value; OnTypeLabelSet(); } }
        private string _Type_Label;
        #endregion

        #region Unavailable
        /// <summary>
        /// Like Type_Label, raises UnavailableSet on every assignment.
        /// </summary>
        public bool Unavailable { get { return _Unavailable; } set { _Unavailable = value; OnUnavailableSet(); } }
        private bool _Unavailable;
        #endregion

        #region Implementation
        protected virtual void OnTypeLabelSet()
        {
            // Copies the handler to a local so an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            var e = TypeLabelSet;
            if (e != null) { e(this, new EventArgs()); }
        }

        protected virtual void OnUnavailableSet()
        {
            var e = UnavailableSet;
            if (e != null) { e(this, new EventArgs()); }
        }
        #endregion
    }

    /// <summary>
    /// This is to make sure we are not associating each IO setting object to a DUT or EVB instantiation
    /// </summary>
    public abstract class DUTSignal<TPinID> : DUTSignalBase, ICommonDUTSignal1
        where TPinID : struct
    {
        #region Construction
        protected DUTSignal() { }
        #endregion

        #region Identification
        public TPinID ID { get { return _ID; } set { _ID = value; } }
        private TPinID _ID;

        /// <summary>
        /// Exposes the typed ID through the interface as its ToString text, for an enum its member
        /// name.
        /// </summary>
        string IDUTSignal.ID { get { return ID.ToString(); } }
        #endregion

        #region Internal Data
        public string GUI_Label { get { return _GUI_Label; } set { _GUI_Label = value; } }
        private string _GUI_Label;

        /// <summary>
        /// Use to generate traceable 'Reported' file names
        /// </summary>
        public string Report_Label
        {
            get
            {
                var r = GUI_Label;
                // A null Logic_Mode compares unequal, so only Active_Low adds the suffix:
                // GUI_Label "RST" with Active_Low gives "RSTBar".
                if (Logic_Mode == LogicMode.Active_Low) { r += "Bar"; }
                return r;
            }
        }

        public string Trace_Name { get { return _Trace_Name; } set { _Trace_Name = value; } }
        private string _Trace_Name;
        #endregion

        #region MCU GPIO
        public byte MCU_Port_Index { get { return _MCU_Port_Index; } set { _MCU_Port_Index = value; } }
        private byte _MCU_Port_Index;
        public byte MCU_Bit_Index { get { return _MCU_Bit_Index; } set { _MCU_Bit_Index = value; } }
        private byte _MCU_Bit_Index;
        /// <summary>
        /// Shifts 1 by the bit index: index 3 gives 1 &lt;&lt; 3 = 0x08.
        /// </summary>
        public byte MCUBitMask { get { return (1 << MCU_Bit_Index).To_Byte(); } }
        #endregion

        #region MCU Pin
        public byte MCU_Pin { get { return _MCU_Pin; } set { _MCU_Pin = value; } }
        private byte _MCU_Pin;
        #endregion

        #region Ribbon Pin
        public byte Ribbon_Pin { get { return _Ribbon_Pin; } set { _Ribbon_Pin = value; } }
        private byte _Ribbon_Pin;
        #endregion

        #region MCU_Direction
        /// <summary>
        /// Only code in this assembly, such as the dictionary's Add, can change the direction.
        /// </summary>
        public SignalDirection MCU_Direction { get { return _MCU_Direction; } internal set { _MCU_Direction = value; } }
        private SignalDirection _MCU_Direction;
        #endregion

        #region GPO Mode
        public GPOMode? GPO_Mode { get { return _GPO_Mode; } set { _GPO_Mode = value; } }
        private GPOMode? _GPO_Mode;
        #endregion

        #region Logic_Mode
        public LogicMode? Logic_Mode { get { return _Logic_Mode; } set { _Logic_Mode = value; } }
        private LogicMode? _Logic_Mode;
        #endregion

        public override string ToString()
        {
            return "{0}: {1}, {2}, {3}, {4}, {5}".Format(ID, MCU_Direction, GPO_Mode, MCU_Port_Index, MCU_Bit_Index, Logic_Mode);
        }

        #region Abstracts
        /// <summary>
        /// Is this a communication pin? I2C, SPI, PWR pins, etc.
        /// </summary>
        public abstract bool Is_Comm_Pin { get; }
        #endregion

    }

    /// <summary>
    /// The signal table's form with the pin and GPIO bit named: event_logic_mode or idle_mode is the logic mode.
    /// An extension, so that the positional (logic mode, drive) calls take the dictionary's own Add.
    /// </summary>
    public static class DUTSignalDictionaryNamedForm
    {
        /// <summary>
        /// Passes an empty GUI label, so the dictionary's GUI_Label(id) default is used. When both
        /// modes are given, event_logic_mode wins over idle_mode.
        /// </summary>
        public static void Add<TPinID, TDUTSignal>(this DUTSignalDictionary<TPinID, TDUTSignal> signals, TPinID id, string trace_name, byte mcu_port, byte mcu_bit, byte pin, byte gpio_bit, SignalDirection direction, LogicMode? event_logic_mode = null, LogicMode? idle_mode = null, GPOMode? gpio_mode = null)
            where TPinID : struct
            where TDUTSignal : DUTSignal<TPinID>, new()
        {
            signals.Add(id, "", trace_name, mcu_port, mcu_bit, pin, gpio_bit, direction, event_logic_mode ?? idle_mode, gpio_mode);
        }
    }

    /// <summary>
    /// Designed to be subclassed
    /// </summary>
    public abstract class DUTSignalDictionary<TPinID, TDUTSignal> : Dictionary<TPinID, TDUTSignal>
        where TPinID : struct
        where TDUTSignal : DUTSignal<TPinID>, new()
    {
        /// <summary>
        /// The empty GUI label makes the full overload fall back to GUI_Label(id).
        /// </summary>
        public void Add(TPinID id, string trace_name, byte mcu_port, byte mcu_bit, byte mcu_pin, byte ribbon_pin, SignalDirection direction, LogicMode? logic_mode = null, GPOMode? gpo_mode = null)
        {
            Add(id, "", trace_name, mcu_port, mcu_bit, mcu_pin, ribbon_pin, direction, logic_mode, gpo_mode); 
        }

        /// <summary>
        /// A pin with no logic mode (the Si5332 EVB's): outputs are driven push-pull, as its other pins are.
        /// </summary>
        public void Add(TPinID id, string trace_name, byte mcu_port, byte mcu_bit, byte mcu_pin, byte ribbon_pin, SignalDirection direction)
        {
            // A call with exactly seven arguments binds here rather than to the overload with
            // optional modes, because C# prefers a candidate that needs no defaults. Such outputs
            // therefore get PushPull instead of failing the null-mode check.
            Add(id, "", trace_name, mcu_port, mcu_bit, mcu_pin, ribbon_pin, direction, null, direction == SignalDirection.Input ? (GPOMode?)null : GPOMode.PushPull);
        }

        public void Add(TPinID id, string gui_label, string trace_name, byte mcu_port, byte mcu_bit, byte mcu_pin, byte ribbon_pin, SignalDirection direction, LogicMode? logic_mode, GPOMode? gpo_mode = null)
        {
            // The signal is built before validation because Is_Comm_Pin is an instance property of
            // the new signal.
            var s = new TDUTSignal
            {
                ID = id,
                GUI_Label = string.IsNullOrWhiteSpace(gui_label) ? GUI_Label(id) : gui_label,
                Trace_Name = trace_name,
                MCU_Port_Index = mcu_port,
                MCU_Bit_Index = mcu_bit,
                MCU_Pin = mcu_pin,
                Ribbon_Pin = ribbon_pin,
                MCU_Direction = direction,
                Logic_Mode = logic_mode,
                GPO_Mode = gpo_mode
            };

            // Inputs are never driven, so any GPO mode on an input is rejected.
            if (direction == SignalDirection.Input && gpo_mode != null)
            {
                throw new ArgumentException("GPO Mode must be null");
            }
            // Non-input pins that are not communication pins must state how they drive;
            // communication pins may leave it null.
            if (!s.Is_Comm_Pin && direction != SignalDirection.Input && gpo_mode == null)
            {
                throw new ArgumentException("GPO Mode can not be null");
            }

            // Assigning through the indexer replaces an earlier signal with the same ID rather
            // than throwing as Dictionary.Add would.
            this[id] = s;
        }

        /// <summary>
        /// Subclasses can override this to give friendlier names than the ID's ToString.
        /// </summary>
        protected virtual string GUI_Label(TPinID id) { return id.ToString(); }
    }
}
