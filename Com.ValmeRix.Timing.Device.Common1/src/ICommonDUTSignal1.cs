using System;

namespace Com.ValmeRix.Timing.Device.Common1.IO {
using Com.ValmeRix.Timing.Device.IO;

/// <summary>
/// A signal to the DUT from an EVB
/// </summary>
public interface ICommonDUTSignal1 : IDUTSignal {

    /// <summary>
    /// The trace name
    /// </summary>
    /// <value>The trace name.</value>
    string Trace_Name { get; set; }


    /// <value>The index of the MCU port.</value>
    byte MCU_Port_Index { get; set; }

    /// <value>The index of the bit.</value>
    byte MCU_Bit_Index { get; set; }

    /// <summary>
    /// Gets the MCU bit mask.
    /// </summary>
    /// <value>The MCU bit mask.</value>
    byte MCUBitMask { get; }

    /// <summary>
    /// Gets or sets the MCU pin.
    /// </summary>
    /// <value>The MCU pin.</value>
    byte MCU_Pin { get; set; }

    /// <summary>
    /// Gets or sets the ribbon pin.
    /// </summary>
    /// <value>The ribbon pin.</value>
    byte Ribbon_Pin { get; set; }

    /// <summary>
    /// Gets or sets the GPO mode.
    /// </summary>
    /// <value>The GPO mode.</value>
    Nullable<GPOMode> GPO_Mode { get; set; }
    
    /// <summary>
    /// Marks pins used for the DUT communication link, which a GPIO report can leave out.
    /// </summary>
    bool Is_Comm_Pin { get; }    

}
}
