// The frequency plans' and reports' name for the protected-content level (IFreqPlan.ToString).
global using ProtectedContent = A.WXK;

using System;

namespace A
{
	/// <summary>
	/// Protected content and locked features: a report or plan text asks for a level (Can_Read in
	/// engineering mode, Can_Write in customer mode), a feature check names the feature. Each is
	/// granted only while FeatureLocker has the factory features unlocked.
	/// </summary>
	public enum WXK
	{
		Can_Read,
		Can_Write,
		Unlocked,
		Debug,
		Triple_Loop,
		Custom_Regulator_Voltage,
		EngGUI_Editing,
		On,
		Silent,
		AZ,
		// A plan's text without its protected content (Si533xFreqPlan.ToString()).
		No,
		// The Si5332 plan's name for it.
		None = No,
	}

	/// <summary>
	/// The design library's view of the feature locks (FeatureLocker): every check stays in force.
	/// Abstract, not static, so that the WPF layer's readable name (Com.ValmeRix.Timing.WPF.TimingAPI) derives from it.
	/// </summary>
	public abstract class ZRL
	{
		/// <summary>The unlocked features, as FeatureLocker's flags.</summary>
		[Flags]
		public enum UBL
		{
			None = 0,
			// The Si538x revision unlocks (Si538xDesign.Is_Device_Revision_Selectable_By_User), as the
			// FeatureLocker bits that IZ carries: early dies are factory only, later Si534x/538x dies
			// go with the Rev E unlock.
			Early_Revisions = (int)FeatureLocker.LocalFeatures.FEATURE_FACTORY_ONLY,
			Si534x = (int)FeatureLocker.LocalFeatures.FEATURE_FACTORY_ONLY,
			Si5345 = (int)FeatureLocker.LocalFeatures.FEATURE_SI5345_REVE,
			// The Si5332 export window's NVM burn tab (Si5332UIService): factory only.
			Export_NVM_Tab_On_Export_Window = (int)FeatureLocker.LocalFeatures.FEATURE_FACTORY_ONLY,
			// The Si55xx CEVB window's internal panels (settings and raw registers): factory only.
			INTERNAL = (int)FeatureLocker.LocalFeatures.FEATURE_FACTORY_ONLY,
		}

		/// <summary>True when the protected content or feature is unlocked.</summary>
		public static bool CZ(WXK feature)
		{
			return FeatureLocker.IsFeatureUnlocked(FeatureLocker.LocalFeatures.FEATURE_FACTORY_ONLY, BH.H);
		}

		/// <summary>True when every bit of the feature is unlocked now (the level asked, such as WXK.On, changes nothing).</summary>
		public static bool MZ(UBL feature, WXK level)
		{
			return feature != UBL.None && (IZ & feature) == feature;
		}

		/// <summary>The features unlocked now.</summary>
		public static UBL IZ { get { return (UBL)FeatureLocker.UnlockedFeatures; } }

		/// <summary>The customer's feature cache, set while a report is built (FeatureLocker.CustomerUnlockedFeatureCache).</summary>
		public static UBL? FZ
		{
			get { return (UBL?)FeatureLocker.CustomerUnlockedFeatureCache; }
			set { FeatureLocker.CustomerUnlockedFeatureCache = (FeatureLocker.LocalFeatures?)value; }
		}

		/// <summary>The name of the build whose features are unlocked, empty when none is.</summary>
		public static string KZ
		{
			get
			{
				FeatureLocker.NamedFeatureCollection build = FeatureLocker.GetCurrentBuild();
				return build == null ? string.Empty : build.Name;
			}
		}

		/// <summary>Data of the locked-features change (FeatureLocker.FeaturesChanged).</summary>
		public class VBL : Locked_Feature
		{
		}

		/// <summary>
		/// The locked features by their readable names (the views' PreciseTimingAPI.Locked_Feature), and the
		/// base of the change's data, so that a handler of either takes it. Each is a factory feature.
		/// </summary>
		public class Locked_Feature : LockedFeatureEnable
		{
			public const WXK NVM_Usage_Compare = WXK.Unlocked;
		}

		/// <summary>The change's data as the Si538x CEVB regulators' handler takes it (TimingAPI.LockedFeatureEnable).</summary>
		public class LockedFeatureEnable : EventArgs
		{
		}

		/// <summary>The locked features the Si5332 burn tool asks about (its NVM file panel: bias calibration).</summary>
		public enum LFA
		{
			BiasCal,
		}

		/// <summary>Whether each locked feature is available: each is a factory feature (FeatureLocker), nothing unlocks it here.</summary>
		public static class Locked_Features
		{
			public static readonly Availability Available = new Availability();

			public class Availability
			{
				public bool this[LFA feature]
				{
					get { return CZ(WXK.Unlocked); }
				}
			}
		}

		/// <summary>Data of the engineering setting names' enable change.</summary>
		public class EngineeringSettingNamesEnableChangedArgs : EventArgs
		{
		}

		/// <summary>The unlock state that a password gives: FZ the master (factory) access, ZZ the features.</summary>
		public class QBL
		{
			public bool FZ;
			public UBL ZZ;
		}

		/// <summary>Raised when the unlocked features change.</summary>
		public static event EventHandler<VBL> WZ;

		/// <summary>Raised when the engineering setting names are enabled or disabled; they stay locked, so nothing raises it.</summary>
		public static event EventHandler<EngineeringSettingNamesEnableChangedArgs> ZZ;

		static ZRL()
		{
			FeatureLocker.FeaturesChanged += (sender, e) => WZ?.Invoke(sender, new VBL());
			FeatureLocker.FeaturesChanged += (sender, e) => UnlockedFeaturesChanged?.Invoke(sender, new FeaturesEnabledEventArgs());
		}

		/// <summary>Data of the unlocked features' change, as the app's EVB window takes it.</summary>
		public class FeaturesEnabledEventArgs : VBL
		{
		}

		/// <summary>Raised when the unlocked features change (as WZ), under the app's EVB window's name.</summary>
		public static event EventHandler<FeaturesEnabledEventArgs> UnlockedFeaturesChanged;

		/// <summary>The lock levels of the EVB panels: the unlocked features' flags (UBL); None is no lock.</summary>
		public static class LockLevel
		{
			public const UBL None = UBL.None;
		}

		/// <summary>Locks the features again (FeatureLocker.ClearBuild): the app's preferences when advanced features are turned off.</summary>
		public static void HZ()
		{
			FeatureLocker.ClearBuild();
		}

		/// <summary>True when every bit of the level is unlocked now (MZ).</summary>
		public static bool Is_Unlocked(UBL level, WXK mode)
		{
			return MZ(level, mode);
		}

		/// <summary>The unlock state now, as FeatureLocker holds it.</summary>
		public static QBL UZ()
		{
			return new QBL { FZ = FeatureLocker.IsFactoryAccessGranted(), ZZ = IZ };
		}

		/// <summary>The unlock state a password gives: no password is known to this build, so none gives one.</summary>
		public static QBL UZ(string password)
		{
			return null;
		}
	}

	public static class LockedFeatureExtensions
	{
		/// <summary>True when the locked feature is unlocked (ZRL.CZ): the check stays in force.</summary>
		public static bool Is_Enabled(this WXK feature) { return ZRL.CZ(feature); }
	}
}

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	/// <summary>Whether a plan's text includes its protected content.</summary>
	public static class ProtectedContentHelper
	{
		public static bool Is_Included(A.WXK include_protected)
		{
			return A.ZRL.CZ(include_protected);
		}
	}
}
