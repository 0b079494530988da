using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI;


namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls
{
  /// <summary>
  /// Combobox with selection of the modes used to communicate with the DUT.
  /// </summary>
 public class Si55xxDUTCommunicationModeComboEditControl : EnumComboEditControl<DUTCommunicationMode>
 {
      #region Constructors
      /// <summary>
      /// This offers only two modes. Other DUTCommunicationMode values cannot be chosen here.
      /// </summary>
      public Si55xxDUTCommunicationModeComboEditControl()
      {
          Add(DUTCommunicationMode.UART, "UART");
          // The IO mode is shown to the user as "GPIO".
          Add(DUTCommunicationMode.IO, "GPIO");
          return;
      }
      #endregion
  }
}
