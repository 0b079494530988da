using System.IO;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
  /// <summary>
  /// Designates an API that can access hardware via a board (typically EVB).
  /// </summary>
  public interface IClockGenAPI
  {
    /// <summary>
    /// Bootstrap receives the generator API as a parameter as well; implementations should keep
    /// this property consistent with it.
    /// </summary>
    IDUTEVBDeviceAPI API { get; set; }

    /// <summary>
    /// Assumes user has already connected to the underlying generator api (IDUTEVBDeviceAPI).
    /// </summary>    
    /// <param name="project_stream">A compressed ProjectFile stream. ClockBuilderPro user files always<br />
    /// contain compressed project bundles when the file is not missing.</param>
    void Bootstrap(IDUTEVBDeviceAPI generator_api, Stream project_stream);
    /// <summary>
    /// A null enable is a third state distinct from on and off; callers must not collapse it to
    /// false.
    /// </summary>
    void Set_Output(int output_index, bool? enable);
    void Set_DUT_Signal(string pin_id, bool enable);
  }  
}
