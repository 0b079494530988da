/*
 * Exposes a single CrosstalkState for whatever implements it.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface ICrosstalkState {
      CrosstalkState Crosstalk_State { get; }
   }
}
