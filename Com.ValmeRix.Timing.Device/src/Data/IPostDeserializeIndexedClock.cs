/*
 * Gives an indexed clock a post-deserialize hook that receives its design and index.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface IPostDeserializeIndexedClock {
      void Post_Deserialize(ISingleDeviceDesign design, int index);
   }
}
