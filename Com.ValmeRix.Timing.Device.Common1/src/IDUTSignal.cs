/*
 * Declares what each DUT signal exposes: an ID and labels, its MCU direction, an optional logic
 * mode, and a settable Unavailable flag, with events for type-label and unavailability changes.
 */
using System;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{

    /// <summary>
    /// A signal to (or from!) the DUT
    /// </summary>
    public interface IDUTSignal
    {
        event EventHandler TypeLabelSet;
        event EventHandler UnavailableSet;

        string ID { get; }
        string GUI_Label { get; }
        string Type_Label { get; }
        bool Unavailable { get; set; }
        string Report_Label { get; }
        SignalDirection MCU_Direction { get; }
        Nullable<LogicMode> Logic_Mode { get; }


    }

}
