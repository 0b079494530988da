/*
 * Supplies a clock input list whose element type is the placeholder input config, so every slot
 * holds an object that throws when used.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
	/// <summary>
	/// Adds no fields, so the only difference from the base list is the element type and the
	/// Default override below.
	/// </summary>
	[System.Serializable]
	public class DummyDesignClockInputConfigList<TDesign>:DesignClockInputConfigList<DummyDesignClockInputConfig,TDesign> where TDesign:class, ISingleDeviceDesignWithPlan {
		/// <summary>
		/// Ignores index and clock_name and returns a fresh placeholder on each call, so no two
		/// slots share an instance and none carries a name or position.
		/// </summary>
		protected override DummyDesignClockInputConfig Default(int index, string clock_name) { return new DummyDesignClockInputConfig(); }
	}
}
