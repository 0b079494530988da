using System;

namespace Com.ValmeRix.Timing.WPF
{
	/// <summary>What a user may do: Engineering is the factory (engineering) access.</summary>
	public enum Privilege
	{
		Engineering,
	}

	/// <summary>
	/// The WPF layer's readable name of the feature locks (A.ZRL): the same checks, the same events and event
	/// data. Every check stays in force (FeatureLocker): nothing here unlocks.
	/// </summary>
	public abstract class TimingAPI : A.ZRL
	{
		/// <summary>Data of the unlocked features' change under the Si538x views' name: the features unlocked now (ZRL.IZ).</summary>
		public class UnlockedFeaturesChangedEventArgs : Com.ValmeRix.Timing.Misc.EventArgs<long>
		{
			public UnlockedFeaturesChangedEventArgs() : base((long)IZ) { }
		}

		/// <summary>Data of the unlocked features' change, as the views' handlers take it.</summary>
		public class UnlockedFeaturesChangedArgs : UnlockedFeaturesChangedEventArgs
		{
		}

		/// <summary>Raised when the unlocked features change (ZRL.WZ).</summary>
		public static event EventHandler<UnlockedFeaturesChangedArgs> UnlockedFeaturesChanged;

		/// <summary>Data of the locked features' state change (ZRL.VBL), under the Si538x PLL view's name.</summary>
		public class StateChangedEventArgs : VBL
		{
		}

		/// <summary>Data of the locked features' enable change (ZRL.VBL), under the Si538x views' name.</summary>
		public class LockedFeatureEnableChangedEventArgs : StateChangedEventArgs
		{
		}

		/// <summary>The same data under the name the Si538x revision page gives it.</summary>
		public class LockedFeatureEnableEventArgs : LockedFeatureEnableChangedEventArgs
		{
		}

		/// <summary>Raised when the unlocked features change (ZRL.WZ), as the Si538x views listen for it.</summary>
		public static event EventHandler<LockedFeatureEnableEventArgs> LockedFeatureEnableChanged;

		/// <summary>Data of the protected features' enable change, under the Si538x identifier registers' name.</summary>
		public class ProtectedFeatureEnableEventArgs : LockedFeatureEnableEventArgs
		{
		}

		/// <summary>Raised when the unlocked features change (ZRL.WZ), as the protected features' views listen for it.</summary>
		public static event EventHandler<ProtectedFeatureEnableEventArgs> ProtectedFeatureEnableChanged;

		/// <summary>True when the protected feature is unlocked: each is a factory feature (ZRL.CZ).</summary>
		public static bool Is_Protected_Feature_Enabled(Com.ValmeRix.Timing.WPF.Misc.ProtectedFeature feature)
		{
			return CZ(A.WXK.Unlocked);
		}

		static TimingAPI()
		{
			WZ += (sender, e) => ProtectedFeatureEnableChanged?.Invoke(sender, new ProtectedFeatureEnableEventArgs());
			WZ += (sender, e) => UnlockedFeaturesChanged?.Invoke(sender, new UnlockedFeaturesChangedArgs());
			WZ += (sender, e) => LockedFeatureEnableChanged?.Invoke(sender, new LockedFeatureEnableEventArgs());
		}

		/// <summary>The register map's engineering names: a factory feature.</summary>
		public const A.WXK FEATURE_SHOW_REG_MAP_ENG_NAMES = A.WXK.Unlocked;

		/// <summary>The features unlocked now (FeatureLocker): none unless a known build is selected.</summary>
		public static A.FeatureLocker.LocalFeatures UnlockedFeatures
		{
			get { return A.FeatureLocker.UnlockedFeatures; }
		}

		/// <summary>True when the feature is unlocked (ZRL.CZ).</summary>
		public static bool Is_Unlocked(A.WXK feature)
		{
			return CZ(feature);
		}

		/// <summary>True when the factory features grant the privilege.</summary>
		public static bool Has_Privilege(Privilege privilege)
		{
			return CZ(A.WXK.Unlocked);
		}

		/// <summary>The setting editors' name (Access.Has): the same check as Has_Privilege.</summary>
		public static bool Has(Privilege privilege)
		{
			return Has_Privilege(privilege);
		}

		/// <summary>True when the availability is open to the present user (FeatureLocker.IsFeatureUnlocked).</summary>
		public static bool whenFA(Com.ValmeRix.Timing.Misc.FeatureAvailablility availability)
		{
			return A.FeatureLocker.IsFeatureUnlocked(availability);
		}

		/// <summary>The engineering setting names stay locked (nothing raises ZRL.ZZ): the customer names are shown.</summary>
		public static bool Engineering_Setting_Names_Enable
		{
			get { return false; }
		}

		/// <summary>The locked features that the views ask about.</summary>
		public static class Feature
		{
			public static bool LOCKED_PRODUCTION_SUPPORTED
			{
				get { return CZ(A.WXK.Unlocked); }
			}
		}

		/// <summary>The factory licence's access levels.</summary>
		public static class FBL
		{
			public enum Level
			{
				ADVANCED
			}
		}

		/// <summary>True when the factory licence grants the level: the factory features' check (nothing unlocks it).</summary>
		public static bool FactoryLicensing_AccessLevelEnabled(FBL.Level level)
		{
			return CZ(A.WXK.Unlocked);
		}

		/// <summary>The locked features the EVB register editor asks about.</summary>
		public enum LockedFeature
		{
			Factory_Register_Access,
			// The Si55xx views' features.
			Dual_Clocking,
			IN0_Zero_Delay,
			Engineering,
			OOF_Reference,
			// The Si538x crystal views' feature.
			Extended_XTAL_Features_KiT,
			// The Si538x Si5388 mode and planner priority views' features.
			Evaluation_Board,
			OutputPriority
		}

		/// <summary>True when the locked feature is unlocked: the factory features' check (nothing unlocks it).</summary>
		public static bool Is_Locked_Feature_Enabled(LockedFeature feature, Com.ValmeRix.Timing.WPF.Misc.LockedFeatureCheckMode mode)
		{
			return CZ(A.WXK.Unlocked);
		}

		/// <summary>The Si55xx views' internal features.</summary>
		public enum LockedFeatureID
		{
			Internal
		}

		/// <summary>True when the locked feature is unlocked: the factory features' check (nothing unlocks it).</summary>
		public static bool Is_Locked_Feature_Enabled(LockedFeature feature)
		{
			return CZ(A.WXK.Unlocked);
		}

		/// <summary>True when the internal feature is unlocked: the factory features' check (nothing unlocks it).</summary>
		public static bool Is_Locked_Feature_Enabled(LockedFeatureID feature)
		{
			return CZ(A.WXK.Unlocked);
		}

		/// <summary>The same check under the name the Si55xx inputs view gives it.</summary>
		public static bool Is_Feature_Enabled(LockedFeature feature)
		{
			return Is_Locked_Feature_Enabled(feature);
		}

		/// <summary>True while the locked feature stays locked: the Si538x planner priority view's form of the same check.</summary>
		public static bool IsFeatureLocked(LockedFeature feature)
		{
			return !Is_Locked_Feature_Enabled(feature);
		}

		/// <summary>The features the Si538x phase delay view asks to be unlocked.</summary>
		public enum UnlockedFeature
		{
			ENHANCED_DELAY
		}

		/// <summary>True when the feature is unlocked: the factory features' check (nothing unlocks it).</summary>
		public static bool Is_Feature_Unlocked(UnlockedFeature feature, Com.ValmeRix.Timing.WPF.Misc.FeatureUnlockQuery query)
		{
			return CZ(A.WXK.Unlocked);
		}
	}
}

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>How a locked-feature check behaves: Silent asks without telling the user.</summary>
	public enum LockedFeatureCheckMode
	{
		Silent
	}

	/// <summary>How a feature unlock is asked: CHECK_ONLY asks without offering to unlock it.</summary>
	public enum FeatureUnlockQuery
	{
		CHECK_ONLY
	}
}
