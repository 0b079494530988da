/*
 * Gives a design a post-deserialize hook that receives the TimingProject, aliased here as VNK.
 */
using VNK = Com.ValmeRix.Timing.Device.Data.TimingProject;
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IPostDeserializeDesign {
      void Post_Deserialize(VNK container);
   }
}
