using System.Xml.Serialization;
using A;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
	[System.Serializable]
	[VT]
	public class DesignNotifyPropertyChanged<T> : NotifyPropertyChanged where T : ISingleDeviceDesign {
		[XmlIgnore]
		public virtual T Design { get; set; }
		/// <summary>
		/// The design is stored through the virtual setter, so an override in a subclass runs
		/// during construction, before that subclass's own constructor body.
		/// </summary>
		public DesignNotifyPropertyChanged (T design) {
			Design=design;
		}
	}
}
