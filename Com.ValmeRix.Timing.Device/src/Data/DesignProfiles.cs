/*
 * Keeps a set of profile designs under one master design, stored by integer profile index. Profile
 * creates a missing entry on first use, links it to this parent and its index, subscribes to its
 * changes and renumbers pin values. Imports check the part and the master flag, copy the master's
 * device revision, replace the target profile's design and raise DesignProfileOverwritten. A
 * deserialized object stays in the Is_Deserializing state until Post_Deserialize is called with
 * the parent design, which relinks every profile, renumbers pins, resyncs, creates the sync worker
 * and hooks Scope changes. Subclasses supply profile and design creation, per-design sync and an
 * optional bounding filter.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public abstract class DesignProfiles<TDesign, TDesignProfile, TMultiprofileFunction> : DesignNotifyPropertyChanged<TDesign>,
        IDesignProfilesHelper
        where TDesign : class, ISingleDeviceDesignWithPlan, IMultiprofileDesignHelper
        where TDesignProfile : IDesignProfileHelper
        where TMultiprofileFunction : struct
    {
        #region Event: DesignProfileOverwritten

        /// <summary>
        /// Raised only at the end of Import_Profile_Design, after the target profile's design has
        /// been replaced.
        /// </summary>
        public event EventHandler<DesignProfileOverwrittenEventArgs> DesignProfileOverwritten;

        #endregion

        #region Constructor

        //When De-Serialing must have default Ctor
        protected DesignProfiles() : base(null)
        {
            // This path leaves _Profiles and Sync_Worker unset and relies on the deserializer
            // filling _Profiles; Post_Deserialize must run before the object is used.
            Is_Deserializing = true;
        }

        protected DesignProfiles(TDesign design) : base(design)
        {
            _Profiles = new SiDictionary<int, TDesignProfile>();
            Setup_Sync_Worker();

            //Note Post_Deserialize 
            Is_Deserializing = false;
        }

        #endregion

        #region Property: Num_Profiles, Scope

        /// <summary>
        /// Both the store key and the XML element use "Desired_Profiles", not the property name.
        /// </summary>
        public static string Num_Profiles_Key = "Desired_Profiles";                                         //type is int
        [XmlElement("Desired_Profiles")]
        public int Num_Profiles
        {
            get { return GetValue<int>(Num_Profiles_Key); }
            set
            {
                // Num_Profiles_Changed runs only when SetValue reports a change and no
                // deserialization is in progress, so values read from XML do not trigger it.
                if (SetValue(Num_Profiles_Key, value))
                {
                    if (!Is_Deserializing)                                                                  //For performance
                        Num_Profiles_Changed();
                }
            }
        }

        public static string Scope_Key = "Scope";
        public MultiprofileScopeDictionary<TMultiprofileFunction> Scope
        {
            get { return GetValue<MultiprofileScopeDictionary<TMultiprofileFunction>>(Scope_Key); }
            set { SetValue(Scope_Key, value); }
        }

        public bool Is_All_Scopes_Selected
        {
            get
            {
                // On an empty Scope, All returns true, so this reports every scope as selected.
                var all_profiled_scope = Scope.All(kv => kv.Value != MultiprofileFunctionScope.Global);     //If Any is not Global then all must be since No Mix of Scopes allowed
                return all_profiled_scope;
            }
        }

        #endregion

        #region Property: Is_Deserializing

        /// <summary>
        /// Set to true only by the parameterless constructor, and cleared by the design constructor
        /// and at the end of Post_Deserialize.
        /// </summary>
        protected bool Is_Deserializing { get; private set; }

        #endregion

        #region Property: Profiles

        /// <summary>
        /// Public field so the XML serializer writes it as "Profiles"; keys are profile indexes and
        /// need not be contiguous.
        /// </summary>
        [XmlElement("Profiles")]
        public SiDictionary<int, TDesignProfile> _Profiles;

        #endregion

        #region Properties for interface IDesignProfiles: Plan, Profile_Configuration, Profile

        ISingleDeviceDesignWithPlan IDesignProfiles.Design
        {
            get { return Design; }
        }

        /// <summary>
        /// Asking for index 3 on an empty dictionary creates only profile 3. Pin values are
        /// renumbered on every call, not only when a profile is created.
        /// </summary>
        public TDesignProfile Profile(int profile_i)
        {
            if (!_Profiles.ContainsKey(profile_i))
            {
                var profile = Create_Profile();
                profile.Set_Parent(this);
                profile.Set_Index(profile_i);
                _Profiles[profile_i] = profile;
                profile.PropertyChanged += Profile_PropertyChanged;
                // Cleared only after the parent, index and change handler are in place.
                profile.Is_Deserializing = false;
            }

            Define_Pin_Values();

            return _Profiles[profile_i];
        }

        #endregion

        #region Import: Copy, Import

        public void Copy_Profile_Design(int source_profile_i, int dest_profile_i)
        {
            // Cloning gives the destination its own design instance; the clone then goes through
            // the same checks and adjustments as any import.
            var copy_design = (TDesign)Profile(source_profile_i).Design.Clone();

            Import_Profile_Design(copy_design, dest_profile_i);
        }

        public void Import_Profile_Design(TDesign from_design, int dest_profile_i)
        {
            // Validation throws before Profile is called, so a rejected import never creates the
            // destination profile.
            Validate_Design_To_Import(from_design);

            Adjust_Design_To_Import(from_design);

            var profile = Profile(dest_profile_i);
            profile.Set_Design(from_design, DesignProfileAdjustmentType.Imported);
            OnDesignProfileOverwritten(profile);
        }

        #endregion

        #region HElper: Is_Global, Is_Profiled

        public bool Is_Global(TMultiprofileFunction function)
        {
            return Scope[function] == MultiprofileFunctionScope.Global;
        }

        public bool Is_Profiled(TMultiprofileFunction function)
        {
            return Scope[function] == MultiprofileFunctionScope.Profile;
        }

        #endregion

        #region Hook: Import (validate, adjust)

        protected virtual void Validate_Design_To_Import(TDesign from_design)
        {
            // Only designs of the same part as the master can be imported.
            if (from_design.Part.ID != Design.Part.ID)
                throw new Exception("Cannot import a '" + from_design.Part.Name + "' into '" + Design.Part.Name + "'.");

            // A design with Is_Master set is always rejected.
            if (from_design.Is_Master)
                throw new Exception("Impossible to import profile when last profile flag is set.");
        }

        protected virtual void Adjust_Design_To_Import(TDesign from_design)
        {
            //Make new profile from device revision of Master profile to keep in synch
            from_design.Device_Revision = Design.Device_Revision;
        }

        #endregion

        #region Hook: De-Serializing

        void IDesignProfiles.Import_Profile_Design(ISingleDeviceDesignWithPlan from_design, int dest_profile_i)
        {
            // A design that is not a TDesign gives null here and is rejected with the same message
            // as a part mismatch.
            var single_design = from_design as TDesign;
            if (single_design == null)
            {
                throw new Exception("Cannot import a '" + from_design.Part.Name + "' into '" + Design.Part.Name + "'.");
            }

            Import_Profile_Design(single_design, dest_profile_i);
       }


        public virtual void Post_Deserialize(TDesign parent_design)
        {
            // Design must be set first, because Define_Pin_Values, Perform_Sync and the profile
            // setup below read the master design.
            Design = parent_design;

            foreach (var kv in _Profiles)
            {
                var profile_i = kv.Key;
                var profile = kv.Value;
                profile.Set_Parent(this);
                profile.Set_Index(profile_i);

                //Note that the External_Project_ID is not serialized within the profiles, so calling this will update Profiles - VERY IMPORTANT
                var profile_design      = (IMultiprofileDesignHelper)profile.Design;
                // Set_Profile_Info links each profile design back to the parent before that
                // design's own Post_Deserialize runs.
                profile_design.Set_Profile_Info(parent_design, profile);
                profile_design.Post_Deserialize();

                profile.PropertyChanged += Profile_PropertyChanged;
                profile.Is_Deserializing = false;
            }

            //Must relocate since Enable does not serialize and default is True on de-serialize
            Define_Pin_Values();

            //When loading project look for changes due to program patch changes
            Perform_Sync();

            Setup_Sync_Worker();

            // Running Post_Deserialize twice would subscribe the Scope and profile handlers twice.
            Wire_Up_Events();

            Is_Deserializing = false;                                   //When done           
        }

        #endregion

        #region HElper: Created, Bounded, Enabled


        //Created           - as many as needed per Scope (as function of profile_pn_name) 
        //Bounded           - filters as per multiprofile ON, ex: "4:4 A B|all  B  B&C "   "-> A B all all C C"
        //Enabled           - filters as per Enable D12 in GUI

        public virtual IEnumerable<TDesignProfile> Created()
        {
            // Returns every stored profile, enabled or not, in the dictionary's enumeration order.
            return _Profiles.Values;
        }

        IEnumerable<IDesignProfile> IDesignProfiles.Created()
        {
            return Created().Cast<IDesignProfile>();
        }

        public virtual IEnumerable<TDesignProfile> Bounded()
        {
            // When multiprofile is off on the master config, Bounded and Enabled are both empty,
            // whatever profiles exist.
            if (!Design.Config.Enable_Multiprofile)
                return Enumerable.Empty<TDesignProfile>();
            else
                return Bounded_Filter(Created());
        }

        IEnumerable<IDesignProfile> IDesignProfiles.Bounded()
        {
            return Bounded().Cast<IDesignProfile>();
        }


        public virtual IEnumerable<TDesignProfile> Enabled()
        {
            return Bounded().Where(profile => profile.Enable);
        }

        IEnumerable<IDesignProfile> IDesignProfiles.Enabled()
        {
            return Enabled().Cast<IDesignProfile>();
        }

        #endregion

        #region Pin Values

        public void Note_Possible_Master_Config_Change()
        {
            // Hands Perform_Sync to Sync_Worker with a 250 ms interval instead of syncing at once;
            // Sync_Worker is null on a deserialized object until Post_Deserialize has run.
            Sync_Worker.Note("Wait for stable changes", null, TimeSpan.FromMilliseconds(250), Perform_Sync);
        }

        private void Setup_Sync_Worker()
        {
            Sync_Worker = new ActionWorker("Sync Profiled Designs", ActionWorker.Mode.Latest, true, null);
        }

        private ActionWorker Sync_Worker;

        #endregion

        #region Sync OPN_ID, OPN_Revision, OPN_Grade

        /// <summary>
        /// Sync the profile designs' OPN_ID, OPN_Revision, and OPN_Grade to that of the master design
        /// </summary>
        public void Sync_OPN_Info()
        {
            // Copies the three OPN values to the design of every created profile, including
            // profiles that are disabled or outside Bounded.
            foreach (var profile in Created())
            {
                profile.Design.OPN_ID = Design.OPN_ID;
                profile.Design.OPN_Revision = Design.OPN_Revision;
                profile.Design.OPN_Grade = Design.OPN_Grade;
            }
        }

        #endregion

        #region EventHandlers

        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs ev)
        {
            // Every property change of any profile raises a change for "Profiles".
            OnPropertyChanged("Profiles");      //So on changes to Profile Nammes the X-Axis Graph and GUI Updates

            //So the "Enable" of Profiles is sensitive against "Num_Profiles"
            if (ev.PropertyName == "Enable")
                Define_Pin_Values();
        }

        private void Scope_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs ev)
        {
            // Any change to Scope resyncs every created profile design at once, not through
            // Sync_Worker.
            Perform_Sync();
        }

        #endregion

        #region Helpers

        protected virtual void Wire_Up_Events()
        {
            Scope.CollectionChanged             += Scope_CollectionChanged;
        }

        ISingleDeviceDesignWithPlan IDesignProfilesHelper.Create_Profile_Design()
        {
            return Create_Profile_Design();
        }

        IDesignProfile IDesignProfiles.Profile(int profile_i)
        {
            return Profile(profile_i);
        }

        protected virtual void Perform_Sync()
        {
            // Each profile design is cast to TDesign, so a profile must hold a design of the
            // master's type.
            foreach (var profile in Created())
                Perform_Sync((TDesign)profile.Design);
        }

        #endregion

        #region Hooks: Create_Profile_Design, Perform_Sync

        protected abstract TDesign Create_Profile_Design();

        protected abstract void Perform_Sync(TDesign profile_design);

        #endregion

        #region Hooks: Create Profile, Define_Pin_Values

        protected abstract TDesignProfile Create_Profile();


        protected virtual void Adjust_Design_After_Import_Or_Creation(TDesign profile_design, DesignProfileAdjustmentType adjust_type)
        {
            // The default ignores adjust_type and treats imports and newly created profiles the
            // same way.
            Perform_Sync(profile_design);
        }

        void IDesignProfilesHelper.Adjust_Design_After_Import_Or_Creation(ISingleDeviceDesignWithPlan profile_design, DesignProfileAdjustmentType adjust_type)
        {
            Adjust_Design_After_Import_Or_Creation((TDesign)profile_design, adjust_type);
        }

        protected virtual void OnDesignProfileOverwritten(IDesignProfile profile)
        {
            // The null check skips raising the event when it has no subscribers.
            if (DesignProfileOverwritten != null)
                DesignProfileOverwritten(this, new DesignProfileOverwrittenEventArgs(profile));
        }

        void IDesignProfilesHelper.OnPropertyChanged(string prop_name)
        {
            OnPropertyChanged(prop_name);
        }

        protected virtual void Define_Pin_Values()
        {
            // With keys 0, 2 and 5 where profile 2 is disabled, the pins become 0, -1 and 1:
            // enabled profiles are numbered in key order and disabled ones get -1.
            int pin_value = 0;
            // Walks the existing keys in ascending order, so keys need not be contiguous from 0.
            foreach (var entry in _Profiles.OrderBy(p => p.Key))
            {
                var profile = entry.Value;
                var pin = profile.Enable ? pin_value++ : -1;
                profile.Set_Pin_Value(pin);
            }
        }

        IDesignProfile IDesignProfilesHelper.Create_Profile()
        {
            return Create_Profile();
        }

        protected virtual IEnumerable<TDesignProfile> Bounded_Filter(IEnumerable<TDesignProfile> profiles)
        {
            // By default every created profile counts as bounded.
            return profiles;
        }

        protected virtual void Num_Profiles_Changed()
        {
        }

        #endregion

        #region Helper: Scope related

        void IDesignProfiles.Set_Function_Scope(int function, MultiprofileFunctionScope value)
        {
            // The cast goes through object, so it unboxes the int; this works when
            // TMultiprofileFunction is an enum with an int underlying type and throws
            // InvalidCastException for any other struct.
            Scope[(TMultiprofileFunction)(object)function] = value;
        }

        MultiprofileFunctionScope IDesignProfiles.Get_Function_Scope(int function)
        {
            return Scope[(TMultiprofileFunction)(object)function];
        }

        #endregion
    }
}
