using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {

   /// <summary>
   /// Identifies a design by its user scratch text, padded per User_Scratch_Padding to fit
   /// User_Scratch_Length characters.
   /// </summary>
   public interface IUserScratchBasedDesignID {

      // User scratch text used to identify the design
      string User_Scratch { get; set; }

      // How the user scratch text is padded
      StringPadding User_Scratch_Padding { get; set; }

      // Number of characters available for the user scratch text
      int User_Scratch_Length { get; }
   }
}
