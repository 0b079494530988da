namespace Com.ValmeRix.Timing.Device.Data {
   /// <summary>
   /// Marks the design's data items (clocks and their configs).
   /// </summary>
   public interface IDataItem {
   }
}

namespace Com.ValmeRix.Timing.Device.Misc {
   /// <summary>
   /// Marks items that can be matched with their counterpart in another design.
   /// </summary>
   public interface IFindEquivalent {
   }

   /// <summary>
   /// Marks items whose settings can be merged into their counterpart in another design.
   /// </summary>
   public interface IMergeWith {
   }
}

namespace LXL.Utility {
   /// <summary>
   /// Marks items that can be copied field by field.
   /// </summary>
   public interface ICopyable {
   }
}
