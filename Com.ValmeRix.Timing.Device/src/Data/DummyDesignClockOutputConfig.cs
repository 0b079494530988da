/*
 * Defines two placeholder clock configurations, one for an output and one for an input, that
 * satisfy the clock config interfaces while holding no state. Neither class declares a field, so
 * the implicit parameterless constructor is the only setup and every instance is alike. Nearly
 * every member is an explicit interface implementation that throws NotImplementedException, so it
 * is reachable only through an interface reference and fails on first use. The members that return
 * normally are Meta in both classes and, in the output class only, JESD204 and One_PPS. The two
 * Dummy list classes create these objects through their Default overrides.
 */
using System.Collections.Generic;
using A;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
	/// <summary>
	/// With no fields, serializing an instance records only its type, and construction through the
	/// implicit parameterless constructor cannot fail.
	/// </summary>
	[System.Serializable]
	public class DummyDesignClockOutputConfig : IDesignClockOutputConfig {
		/// <summary>
		/// Unlike most members here this one is public, so callers holding the class type reach it
		/// without a cast, and it still throws on read.
		/// </summary>
		public IClockPairConfig Pair { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Driver and supply details, from this line through Supply_Name, all throw, so code that
		/// groups or sorts outputs by driver or supply index fails on this type instead of skipping
		/// it.
		/// </summary>
		int IDesignClockOutputConfig.Driver_Index { get { throw new System.NotImplementedException(); } }
		bool IDesignClockOutputConfig.Is_Common_Supply_Output { get { throw new System.NotImplementedException(); } }
		string IDesignClockOutputConfig.Driver_Name { get { throw new System.NotImplementedException(); } }
		int IDesignClockOutputConfig.Supply_Index { get { throw new System.NotImplementedException(); } }
		string IDesignClockOutputConfig.Supply_Name { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Reading the output format throws, so no format-specific handling can run for this item.
		/// </summary>
		IClockOutputFormat IDesignClockOutputConfig.Format { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Null here means there is no JESD204 pairing; this getter does not throw.
		/// </summary>
		IClockPairConfig IDesignClockOutputConfig.JESD204 { get { return null; } }
		/// <summary>
		/// Null here means there is no 1PPS pairing; this getter does not throw.
		/// </summary>
		IClockPairConfig IDesignClockOutputConfig.One_PPS { get { return null; } }
		/// <summary>
		/// Both accessors throw, so assigning a PLL to this output fails just as reading one does.
		/// </summary>
		object IDesignClockOutputConfig.PLL { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		bool IDesignClockOutputConfig.Supports_Phase_Noise_Sim { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// The index, the alternate plan number and its base clock all throw, so code that looks up
		/// an item by its own Index, or follows alternate-plan links, cannot use this type.
		/// </summary>
		int IClockIndexedConfig.Index { get { throw new System.NotImplementedException(); } }
		int? IClockIndexedConfig.Alt_Plan_Number { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		IClockIndexedConfig IClockIndexedConfig.Alt_Plan_Base_Clock { get { throw new System.NotImplementedException(); } }
		string IClockIndexedConfig.User_Name { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// No design reference is stored anywhere in the class, and this getter throws instead of
		/// returning null.
		/// </summary>
		ISingleDeviceDesign IDesignClockConfig.Design { get { throw new System.NotImplementedException(); } }
		string IClockConfig.Suffix { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Builds a new ClockConfigMeta wrapping this instance on every read, so two reads give two
		/// separate objects and no metadata is cached between them.
		/// </summary>
		ClockConfigMeta IClockConfig.Meta { get { return new ClockConfigMeta(this); } }
		/// <summary>
		/// Enabled state and frequency-plan inclusion throw, so a filter over enabled clocks raises
		/// an exception here rather than leaving the item out.
		/// </summary>
		bool IClockConfig.Is_Enabled { get { throw new System.NotImplementedException(); } }
		bool IClockConfig.Include_In_Freq_Plan { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Mode throws on both get and set, so resetting a clock's mode across a list also fails on
		/// this item.
		/// </summary>
		ClockConfigMode IClockConfig.Mode { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		bool IClockConfig.Include_In_Parent_List_Checks { get { throw new System.NotImplementedException(); } }
		ClockType IClockConfig.Type { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Name throws, so building a label or a lookup by clock name fails on this item.
		/// </summary>
		string IClock.Name { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// All frequency state from this line down, including the rational and double values, user
		/// text and error strings, throws on access.
		/// </summary>
		Device.Misc.ClockEditMode IClockFrequency.Edit_Mode { get { throw new System.NotImplementedException(); } }
		string IClockFrequency.Error { get { throw new System.NotImplementedException(); } }
		ClockFrequency.ErrorType IClockFrequency.Error_Type { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Both the RationalFraction and the double form throw on set as well as get, so writing a
		/// frequency into this item fails.
		/// </summary>
		RationalFraction IClockFrequency.Frequency { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		double IClockFrequency.Frequency_Double { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		string IClockFrequency.Frequency_Error { get { throw new System.NotImplementedException(); } }
		string IClockFrequency.Frequency_User_Error { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		string IClockFrequency.Frequency_User { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Is_Freq_Valid { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Is_Frequency_Empty { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Frequency_User_Is_Expression_Different_Than_Frac_Representation { get { throw new System.NotImplementedException(); } }
		IEnumerable<string> IClockFrequency.Frequency_Expression_Samples { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Is_Ready_For_Frequency_Entry { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Frequency_User_Is_Expression { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Public like Pair, so reachable directly on the class type, and it throws instead of
		/// answering false.
		/// </summary>
		public bool Is_Supported { get { throw new System.NotImplementedException(); } }
		IEnumerable<RationalFraction> IClockFrequency.Fixed_Frequencies { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Validation throws rather than returning false, so a validity pass over a list stops at
		/// this item.
		/// </summary>
		bool IValidatable.Is_Valid { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Adding or removing a handler throws, so binding UI to this instance fails when it
		/// subscribes.
		/// </summary>
		event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
			add { throw new System.NotImplementedException(); }
			remove { throw new System.NotImplementedException(); }
		}
		/// <summary>
		/// The weak-handler path throws too, so neither this route nor the PropertyChanged event
		/// can attach a listener.
		/// </summary>
		void IWeakPropertyChanged.Add_PropertyChanged_Weak_Handler (System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> handler) { throw new System.NotImplementedException(); }
		string IClockFrequency.Calc_Error (string userExprFreq) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Design checks throw rather than return a result, so lists holding this type must not be
		/// checked.
		/// </summary>
		DesignCheckResult IDesignCheck.Check (bool includeVDDInChecks) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Frequency checks throw, whether or not parent and child checks are requested.
		/// </summary>
		DesignCheckResult IClockConfig.Check_Frequency (bool includeParentChildChecks) { throw new System.NotImplementedException(); }
		string IClockFrequency.Error_For_Frequency_Editor () { throw new System.NotImplementedException(); }
		/// <summary>
		/// Frequency range lookup throws, so an editor cannot offer limits for this item.
		/// </summary>
		FrequencyRangeList IClockFrequency.Frequency_Ranges () { throw new System.NotImplementedException(); }
		/// <summary>
		/// Raising a change notification on this item throws, so any relay that forwards property
		/// changes into it fails.
		/// </summary>
		void MAL.OnPropertyChanged (string propert) { throw new System.NotImplementedException(); }
		/// <summary>
		/// This throws on deserialize, so a saved design must never contain an instance that would
		/// be restored through this path.
		/// </summary>
		void IPostDeserializeIndexedClock.Post_Deserialize (ISingleDeviceDesign design, int index) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Renaming or renumbering throws, so reindexing a list containing this item fails at this
		/// call.
		/// </summary>
		void IClockConfig.Reidentify (string suffix, int index) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Forwarding a collection change notification through this item throws instead of
		/// returning a result.
		/// </summary>
		bool ICollectionNotifier.Resend_NotifyPropertyChanged_To_Collection (string collectionPropertyName) { throw new System.NotImplementedException(); }
		/// <summary>
		/// The interface ToString overloads throw; only object.ToString, reached through a class
		/// reference, still works.
		/// </summary>
		string IClockFrequency.ToString () { throw new System.NotImplementedException(); }
		string IClockFrequency.ToString (RationalFraction.FormatMode mode, RationalFraction.HOL monikerOverload, int significantDigits) { throw new System.NotImplementedException(); }
		string IClockFrequency.ToString (RationalFraction.FormatMode mode, RationalFraction.HOL monikerOverload) { throw new System.NotImplementedException(); }
		string IClockFrequency.ToString (RationalFraction.FormatMode mode) { throw new System.NotImplementedException(); }
		/// <summary>
		/// The labelled and error-annotated text forms throw as well, for every format mode and
		/// significant-digit count.
		/// </summary>
		string IClockConfig.ToStringWithError () { throw new System.NotImplementedException(); }
		string IClockConfig.ToStringWithLabel (RationalFraction.FormatMode formatMode, RationalFraction.HOL monikerOverload, int significantDigits) { throw new System.NotImplementedException(); }
		string IClockConfig.ToStringWithLabelCompact (RationalFraction.FormatMode formatMode, RationalFraction.HOL monikerOverload, int significantDigits) { throw new System.NotImplementedException(); }
	}
	/// <summary>
	/// Same pattern as the output placeholder, but with no Pair, JESD204 or One_PPS members, so
	/// Meta is its only member that returns normally.
	/// </summary>
	[System.Serializable]
	public class DummyDesignClockInputConfig : IDesignClockInputConfig {
		int IClockIndexedConfig.Index { get { throw new System.NotImplementedException(); } }
		int? IClockIndexedConfig.Alt_Plan_Number { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		IClockIndexedConfig IClockIndexedConfig.Alt_Plan_Base_Clock { get { throw new System.NotImplementedException(); } }
		string IClockIndexedConfig.User_Name { get { throw new System.NotImplementedException(); } }
		ISingleDeviceDesign IDesignClockConfig.Design { get { throw new System.NotImplementedException(); } }
		string IClockConfig.Suffix { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Returns a new ClockConfigMeta wrapping this instance on each read, as in the output
		/// placeholder.
		/// </summary>
		ClockConfigMeta IClockConfig.Meta { get { return new ClockConfigMeta(this); } }
		bool IClockConfig.Is_Enabled { get { throw new System.NotImplementedException(); } }
		bool IClockConfig.Include_In_Freq_Plan { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Mode throws for both reading and assigning.
		/// </summary>
		ClockConfigMode IClockConfig.Mode { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		bool IClockConfig.Include_In_Parent_List_Checks { get { throw new System.NotImplementedException(); } }
		ClockType IClockConfig.Type { get { throw new System.NotImplementedException(); } }
		string IClock.Name { get { throw new System.NotImplementedException(); } }
		Device.Misc.ClockEditMode IClockFrequency.Edit_Mode { get { throw new System.NotImplementedException(); } }
		string IClockFrequency.Error { get { throw new System.NotImplementedException(); } }
		ClockFrequency.ErrorType IClockFrequency.Error_Type { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Frequency access in every form throws, whether read or written.
		/// </summary>
		RationalFraction IClockFrequency.Frequency { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		double IClockFrequency.Frequency_Double { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		string IClockFrequency.Frequency_Error { get { throw new System.NotImplementedException(); } }
		string IClockFrequency.Frequency_User_Error { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		string IClockFrequency.Frequency_User { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Is_Freq_Valid { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Is_Frequency_Empty { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Frequency_User_Is_Expression_Different_Than_Frac_Representation { get { throw new System.NotImplementedException(); } }
		IEnumerable<string> IClockFrequency.Frequency_Expression_Samples { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Is_Ready_For_Frequency_Entry { get { throw new System.NotImplementedException(); } }
		bool IClockFrequency.Frequency_User_Is_Expression { get { throw new System.NotImplementedException(); } }
		IEnumerable<RationalFraction> IClockFrequency.Fixed_Frequencies { get { throw new System.NotImplementedException(); } }
		bool IValidatable.Is_Valid { get { throw new System.NotImplementedException(); } }
		/// <summary>
		/// Subscribing throws, so this instance cannot be bound to UI.
		/// </summary>
		event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
			add { throw new System.NotImplementedException(); }
			remove { throw new System.NotImplementedException(); }
		}
		void IWeakPropertyChanged.Add_PropertyChanged_Weak_Handler (System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> handler) { throw new System.NotImplementedException(); }
		string IClockFrequency.Calc_Error (string userExprFreq) { throw new System.NotImplementedException(); }
		/// <summary>
		/// The design check throws, so a check run over an input list stops at this item instead of
		/// reporting a result.
		/// </summary>
		DesignCheckResult IDesignCheck.Check (bool includeVDDInChecks) { throw new System.NotImplementedException(); }
		DesignCheckResult IClockConfig.Check_Frequency (bool includeParentChildChecks) { throw new System.NotImplementedException(); }
		string IClockFrequency.Error_For_Frequency_Editor () { throw new System.NotImplementedException(); }
		FrequencyRangeList IClockFrequency.Frequency_Ranges () { throw new System.NotImplementedException(); }
		/// <summary>
		/// Raising a change on this item throws, so property-change relays into it fail.
		/// </summary>
		void MAL.OnPropertyChanged (string propert) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Restoring from saved data throws, so this type must not appear in serialized designs.
		/// </summary>
		void IPostDeserializeIndexedClock.Post_Deserialize (ISingleDeviceDesign design, int index) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Reidentify throws, so renumbering an input list that holds this item fails.
		/// </summary>
		void IClockConfig.Reidentify (string suffix, int index) { throw new System.NotImplementedException(); }
		bool ICollectionNotifier.Resend_NotifyPropertyChanged_To_Collection (string collectionPropertyName) { throw new System.NotImplementedException(); }
		/// <summary>
		/// Every interface ToString overload throws; the inherited object.ToString remains
		/// reachable through a class reference.
		/// </summary>
		string IClockFrequency.ToString () { throw new System.NotImplementedException(); }
		string IClockFrequency.ToString (RationalFraction.FormatMode mode, RationalFraction.HOL monikerOverload, int significantDigits) { throw new System.NotImplementedException(); }
		string IClockFrequency.ToString (RationalFraction.FormatMode mode, RationalFraction.HOL monikerOverload) { throw new System.NotImplementedException(); }
		string IClockFrequency.ToString (RationalFraction.FormatMode mode) { throw new System.NotImplementedException(); }
		string IClockConfig.ToStringWithError () { throw new System.NotImplementedException(); }
		string IClockConfig.ToStringWithLabel (RationalFraction.FormatMode formatMode, RationalFraction.HOL monikerOverload, int significantDigits) { throw new System.NotImplementedException(); }
		string IClockConfig.ToStringWithLabelCompact (RationalFraction.FormatMode formatMode, RationalFraction.HOL monikerOverload, int significantDigits) { throw new System.NotImplementedException(); }
	}
}
