/*
 * Describes the profiles of a multi-profile design. Each profile carries an enable flag, a pin
 * value, a 1-based number and its own design. The design is created lazily from the parent on
 * first read, or is assigned once while deserializing. After that it is swapped only through the
 * helper interface. Any property change on a profile's design is relayed to the parent as an
 * "Active_Profile" change, and the owner sets parent, index, pin value and the deserializing flag
 * through IDesignProfileHelper.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
	[Serializable]
	public abstract class DesignProfile : NotifyPropertyChanged
	{
		public static string Enable_Key = "enable";

		protected DesignProfile() { }

		public bool Enable { get { return Get<bool>(Enable_Key); } set { Put(Enable_Key, value); } }
	}

	[Serializable]
	public class DesignProfile<TDesign, TDesignProfiles> : DesignProfile, IDesignProfileHelper
		where TDesign : class, ISingleDeviceDesignWithPlan, IMultiprofileDesignHelper
		where TDesignProfiles : IDesignProfilesHelper
	{
		public static string Pin_Value_Key = "pin_value";
		public static string Design_Key = "design";

		private bool Is_Deserializing;

		/// <summary>
		/// A new instance starts in deserializing mode so the Design setter accepts a value; the
		/// owner clears the flag through IDesignProfileHelper.Is_Deserializing.
		/// </summary>
		public DesignProfile()
		{
			Is_Deserializing = true;
		}

		[XmlIgnore]
		public TDesignProfiles Parent { get; private set; } = default(TDesignProfiles);

		[XmlIgnore]
		public int Index { get; private set; }

		/// <summary>
		/// Number is Index + 1, so index 0 shows as profile 1.
		/// </summary>
		public int Number { get { return Index + 1; } } 

		[XmlIgnore]
		public int Pin_Value { get { return Get<int>(Pin_Value_Key); } private set { Put(Pin_Value_Key, value); } }

		public TDesign Design
		{
			get
			{
				var res = Get<TDesign>(Design_Key);
				// With no stored design, a new one is created from the parent and set up as
				// Created; Parent must already be assigned through Set_Parent.
				if (res == null) //we need to create the default design
				{
					res = (TDesign)Parent.Create_Profile_Design();
					Setter(res, DesignProfileAdjustmentType.Created);
				}
				return res;
			}
			set
			{
				if (Is_Deserializing)
				{
					Put(Design_Key, value);
					((TDesign)value).PropertyChanged += desing_PropertyChanged;
				}
				else
					throw new Exception("Design set method is only for usage during deserialization");
			}
		}

		/// <summary>
		/// The old design is unhooked before the new one is hooked, so a replaced design no longer
		/// triggers notifications. The new design's OPN_ID is cleared and its profile info is set
		/// before the parent adjusts it and before it is stored.
		/// </summary>
		private void Setter(TDesign new_profile_design, DesignProfileAdjustmentType adjustmentType)
		{
			var old_design = Get<TDesign>(Design_Key);
			if (old_design != null)
				old_design.PropertyChanged -= desing_PropertyChanged;
			new_profile_design.OPN_ID = "";
			new_profile_design.Set_Profile_Info(Parent.Design, this);
			Parent.Adjust_Design_After_Import_Or_Creation(new_profile_design, adjustmentType);	
			Put(Design_Key, new_profile_design);
			new_profile_design.PropertyChanged += desing_PropertyChanged;
		}

		void IDesignProfileHelper.Set_Design(ISingleDeviceDesignWithPlan design, DesignProfileAdjustmentType dtype)
		{
			Setter((TDesign)design, dtype);
		}

		IDesignProfiles IDesignProfile.Parent { get { return Parent; } }

		ISingleDeviceDesignWithPlan IDesignProfile.Design { get { return Design; } }

		/// <summary>
		/// A change on the profile's design is reported on the parent as "Active_Profile", whatever
		/// property changed.
		/// </summary>
		private void desing_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Parent.OnPropertyChanged("Active_Profile");
		}

		void IDesignProfileHelper.Set_Parent(IDesignProfiles owner)
		{
			this.Parent = (TDesignProfiles)owner;
		}

		void IDesignProfileHelper.Set_Index(int index)
		{
			this.Index = index;
		}

		void IDesignProfileHelper.Set_Pin_Value(int pin_value)
		{
			this.Pin_Value = pin_value;
		}

		bool IDesignProfileHelper.Is_Deserializing
		{
			get { return this.Is_Deserializing; }
			set { this.Is_Deserializing = value; }
		}

	}

	/// <summary>
	/// Carries the profile that an overwrite event refers to.
	/// </summary>
	public class DesignProfileOverwrittenEventArgs : EventArgs
	{
		public readonly IDesignProfile Profile;

		public DesignProfileOverwrittenEventArgs(IDesignProfile profile) { this.Profile = profile; }
	}

}
