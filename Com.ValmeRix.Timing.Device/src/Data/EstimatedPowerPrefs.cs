/*
 * Keeps power-estimate inputs (VDD, Ta, airflow and the theta-JA choice) as values stored by key,
 * read with SLZ and written with TLZ. The constructor sets fixed defaults, and ThetaJA_Mode_String
 * turns the theta-JA choice into text.
 */
using System.Xml.Serialization;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
	[System.Serializable]
	public class EstimatedPowerPrefs : NotifyPropertyChanged {
		public static readonly string VDD_Key=LN.ZZ(37438);
		public static readonly string Ta_Key=LN.ZZ(42033);
		public static readonly string Airflow_Key=LN.ZZ(78109);
		public static string ThetaJA_Mode_Key;
		public static string Custom_ThetaJA_Key;

		/// <summary>
		/// Serialized under the element name VDD_Core rather than the property name.
		/// </summary>
		[XmlElement("VDD_Core")]
		public double VDD { get { return SLZ<double>(VDD_Key); } set { TLZ(VDD_Key, value); } }
		public double Ta { get { return SLZ<double>(Ta_Key); } set { TLZ(Ta_Key,value); } }
		public EstimatedPowerAirflow Airflow {
			get { return SLZ<EstimatedPowerAirflow>(Airflow_Key); }
			set { TLZ(Airflow_Key, value); }
		}
		public ThetaJAMode ThetaJA_Mode { get { return SLZ<ThetaJAMode>(LN.ZZ(77942)); } set { TLZ(LN.ZZ(77942), value); } }
		public double Custom_ThetaJA { get { return SLZ<double>(LN.ZZ(77967)); } set { TLZ(LN.ZZ(77967), value); } }
		/// <summary>
		/// Defaults are 2 m/s airflow, VDD 1.8, Ta 25, ThetaJA_Mode None and Custom_ThetaJA 17.
		/// </summary>
		public EstimatedPowerPrefs () {
			Airflow=EstimatedPowerAirflow.TwoMetersPerSecond;
			VDD=1.8;
			Ta=25;
			ThetaJA_Mode=ThetaJAMode.None;
			Custom_ThetaJA=17;
		}
		public string ThetaJA_Mode_String {
			get {
				switch (ThetaJA_Mode) {
				case ThetaJAMode.EVB:
					return LN.ZZ(77996);
				case ThetaJAMode.JEDEC:
					return LN.ZZ(78029)+EstimatedPower.Airflow_To_String(Airflow)+LN.ZZ(78064);
				case ThetaJAMode.Custom:
					return LN.ZZ(78081)+Custom_ThetaJA.ToString(LN.ZZ(42173))+LN.ZZ(78098);
				// None lands here, so with the constructor's default mode this getter throws
				// NotSupportedException until ThetaJA_Mode is set to EVB, JEDEC or Custom.
				default:
					throw new System.NotSupportedException();
				}
			}
		}
	}
}
