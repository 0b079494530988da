/*
 * Implements IDesignProfiles with members that each throw NotImplementedException. An instance can
 * be created and passed to code typed against the interface, but any property read, method call or
 * event subscription on it fails at once. All members except OnPropertyChanged are explicit
 * interface implementations, so they can be reached only through an interface reference;
 * OnPropertyChanged is public.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using A;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
	public class DummyDesignProfiles : IDesignProfiles {
		ISingleDeviceDesignWithPlan IDesignProfiles.Design { get { throw new NotImplementedException(); } }
		int IDesignProfiles.Num_Profiles { get { throw new NotImplementedException(); } }
		/// <summary>
		/// Adding or removing a handler throws as well, so even subscribing to this instance fails.
		/// </summary>
		event EventHandler<DesignProfileOverwrittenEventArgs> IDesignProfiles.DesignProfileOverwritten {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}
		/// <summary>
		/// INotifyPropertyChanged, IWeakPropertyChanged and ICollectionNotifier are implemented
		/// here only because IDesignProfiles inherits them, since the class lists no other
		/// interface.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}
		public void OnPropertyChanged (string property) { throw new NotImplementedException(); }
		void IWeakPropertyChanged.Add_PropertyChanged_Weak_Handler (EventHandler<PropertyChangedEventArgs> handler) { throw new NotImplementedException(); }
		IEnumerable<IDesignProfile> IDesignProfiles.Bounded () { throw new NotImplementedException(); }
		void IDesignProfiles.Copy_Profile_Design (int srcIndex, int tgtIndex) { throw new NotImplementedException(); }
		IEnumerable<IDesignProfile> IDesignProfiles.Created () { throw new NotImplementedException(); }
		IEnumerable<IDesignProfile> IDesignProfiles.Enabled () { throw new NotImplementedException(); }
		MultiprofileFunctionScope IDesignProfiles.Get_Function_Scope (int index) { throw new NotImplementedException(); }
		void IDesignProfiles.Import_Profile_Design (ISingleDeviceDesignWithPlan src, int tgtIndex) { throw new NotImplementedException(); }
		IDesignProfile IDesignProfiles.Profile (int index) { throw new NotImplementedException(); }
		bool ICollectionNotifier.Resend_NotifyPropertyChanged_To_Collection (string collectionPropertyName) { throw new NotImplementedException(); }
		void IDesignProfiles.Set_Function_Scope (int index, MultiprofileFunctionScope scope) { throw new NotImplementedException(); }
		void IDesignProfiles.Sync_OPN_Info () { throw new NotImplementedException(); }
	}
}
