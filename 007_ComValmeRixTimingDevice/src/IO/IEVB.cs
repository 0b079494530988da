using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.IO {
   /// <summary>
   /// An evaluation board: which board it is, which part sits on it, and that part's family
   /// (the "IEVB Members" of CommonEVB1). IBoard adds the MCU's identity.
   /// </summary>
   public interface IEVB : IRequestAPIBase {
      PartID Board_ID { get; }
      PartID Part_ID { get; }
      PartFamilyID Part_Family_ID { get; }
   }

   /// <summary>
   /// A board whose MCU bridges I2C to the part on it (field programmer, common EVBs), so a
   /// downloader can talk to the part's bootloader directly.
   /// </summary>
   public interface II2CBridgeCapableBoard : IBoard, II2CDriver {
   }
}
