/*
 * Supplies a clock output list whose element type is the placeholder output config, so every slot
 * holds an object that throws when used.
 */
using Com.ValmeRix.Timing.Misc;
namespace Com.ValmeRix.Timing.Device.Data {
	/// <summary>
	/// Adds no fields; the element type and the Default override are its only differences from the
	/// base list.
	/// </summary>
	[System.Serializable]
	public class DummyDesignClockOutputConfigList<TDesign>:DesignClockOutputConfigList<DummyDesignClockOutputConfig,TDesign> where TDesign:class, ISingleDeviceDesignWithPlan {
		/// <summary>
		/// Ignores index and clock_name and returns a new placeholder on each call, so slots never
		/// share an instance and none records its name or position.
		/// </summary>
		protected override DummyDesignClockOutputConfig Default(int index, string clock_name) { return new DummyDesignClockOutputConfig(); }
	}
}
