namespace Com.ValmeRix.Timing.Device.IO {
   /// <summary>
   /// An evaluation board, as the board GUIs take it; what it is and what part it carries comes
   /// from IBoard.
   /// </summary>
   public interface IEVB : IRequestAPIBase {
   }

   /// <summary>
   /// A board whose MCU bridges I2C to the part on it (field programmer, common EVBs), so a
   /// downloader can talk to the part's bootloader directly.
   /// </summary>
   public interface II2CBridgeCapableBoard : IBoard, II2CDriver {
   }
}
