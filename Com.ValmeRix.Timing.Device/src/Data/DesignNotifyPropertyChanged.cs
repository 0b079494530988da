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
		/// <summary>After reading from a file: the design it belongs to, set again.</summary>
		internal void VY (T design) {
			Design=design;
		}
	}
}
