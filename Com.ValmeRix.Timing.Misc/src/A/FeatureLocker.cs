/*
 * Keeps a process-wide bit mask of unlocked optional features and answers whether a given feature
 * is available. Callers pick one of the predefined builds by id with SelectBuild, which copies
 * that build's mask into the unlocked set, or empty the set with ClearBuild; IsFeatureUnlocked and
 * IsFactoryAccessGranted then test bits against that set. A CustomerUnlockedFeatureCache that has
 * a value takes precedence over the selected build whenever the set is read. Changes to the set
 * and to the custom-output flag are announced through static events with a null sender, and
 * GenerateBuildHeader renders the whole build table as text.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
    public static class FeatureLocker
    {
        /// <summary>
        /// Pairs a lookup id and a display name with the feature mask a build unlocks; FindBuild
        /// matches on Id only, so Name never affects selection.
        /// </summary>
        public class NamedFeatureCollection
        {
            public readonly string Id;

            public readonly LocalFeatures Features;

            public readonly string Name;

            /// <summary>
            /// Defaults to false, and of the entries in Builds only the first one passes true;
            /// unlike the other members this one stays writable after construction.
            /// </summary>
            public bool UnlocksCustomerOutput;

            public NamedFeatureCollection(string name, string id, LocalFeatures features, bool unlocksCustomerOutput = false)
            {
                this.Name = name;
                this.Id = id;
                this.Features = features;
                this.UnlocksCustomerOutput = unlocksCustomerOutput;
            }
        }

        /// <summary>
        /// Carries the value of CustomOutputUnlocked as read after the setter has stored the new
        /// value.
        /// </summary>
        public class CustomerLockChangedEventArgs : EventArgs
        {
            public bool CustomOutputUnlocked;
        }

        /// <summary>
        /// The internal setter means only this assembly fills in the mask; subscribers get whatever
        /// UnlockedFeatures returns at notification time, which is the cache value when
        /// CustomerUnlockedFeatureCache has one.
        /// </summary>
        public class UnlockedFeaturesModifiedEventArgs : EventArgs
        {
            private LocalFeatures unlockedFeatures;

            public LocalFeatures Unlocked_Features
            {
                get { return unlockedFeatures; }
                internal set { unlockedFeatures = value; }
            }
        }

        /// <summary>
        /// Both events are static and raised with a null sender, so handlers cannot use sender to
        /// identify the source, and subscribers stay referenced until they unsubscribe.
        /// </summary>
        public static event EventHandler<UnlockedFeaturesModifiedEventArgs> FeaturesChanged;
        public static event EventHandler<CustomerLockChangedEventArgs> CustomerLockChanged;

        /// <summary>
        /// Each named member other than None and All occupies its own bit, so a mask such as
        /// FEATURE_FACTORY_ONLY | FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR
        /// (1&lt;&lt;4 | 1&lt;&lt;10 = 16 + 1024 = 1040) holds both flags, and &amp; with either
        /// one is non-zero.
        /// </summary>
        [Flags]
        public enum LocalFeatures
        {
            None = 0,
            [XM("Allow OPN to be Created with Out-Of-Date CBPro")]
            FEATURE_SI5345_OUT_OF_DATE_CBPRO = (1 << 0),

            [XM("Show Targeting Pre-Production Device Option in Export")]
            FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING = (1 << 1),

            [XM("Show Si538x/4x Rev E")]
            FEATURE_SI5345_REVE = (1 << 2),

            [XM("OLPD Gain (Experimental)")]
            FEATURE_SI5345_OLPD_GAIN = (1 << 3),

            [XM("Factory Only Features")]
            FEATURE_FACTORY_ONLY = (1 << 4),

            [XM("Show Si538x/4x Low I/O Delay Variation Feature")]
            FEATURE_SI5345_LOW_INPUT_TO_OUTPUT_DELAY = (1 << 5),

            [XM("Show Tone Score in Design Report")]
            FEATURE_SI5345_TONE_SCORE = (1 << 6),

            [XM("Si538x/4x Output Skew on Die C0")]
            FEATURE_SI5345_OUTPUT_SKEW_ON_DIE_C0 = (1 << 7),

            [XM("Show Factory Only Parts in Part Selector")]
            FEATURE_SHOW_FACTORY_ONLY_PARTS_IN_PART_SELECTOR = (1 << 9),

            [XM("Show All Other Unreleased Parts")]
            FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR = (1 << 10),

            [XM("Si539x Ultra Low-Jitter Advanced Customer Mode")]
            FEATURE_SI5395_ALL_SUPPLY_MODE = (1 << 11),

            [XM("Si539xP/etc Allow Any Frequency Mode")]
            FEATURE_SI5395_ALLOW_ANY_FREQUENCY_MODE = (1 << 12),

            [XM("Si5332 Advanced Customer Mode")]
            FEATURE_SI5332_ADVANCED_MODE = (1 << 13),

            [XM("Si5349/81/82 DSPLLB DCO supported")]
            FEATURE_SI5349_ENABLE_DSPLLB_DCO_SI = (1 << 14),

            [XM("Show Si5349 in Part Selector")]
            FEATURE_SHOW_SI5349_IN_PART_SELECTOR = (1 << 15),

            [XM("Show Si55xx in Part Selector")]
            FEATURE_SHOW_SI55XX_IN_PART_SELECTOR = (1 << 16),

            [XM("Show Si540x in Part Selector")]
            FEATURE_SHOW_SI540X_IN_PART_SELECTOR = (1 << 17),

            [XM("Si5381/2 Rev D Can be Selected")]
            FEATURE_SHOW_SI5381REV_D_IN_PART_SELECTION = (1 << 18),

            [XM("Si5386 Advanced Features")]
            FEATURE_SI5386_ADVANCED_FEATURES = (1 << 19),

            [XM("Show Si5349 12 Output in Part Selector")]
            FEATURE_SHOW_SI5349_12_OUTPUT_PART_IN_PART_SELECTOR = (1 << 20),

            [XM("Provide access to the EVB Manufacturing Tool")]
            FEATURE_SI545_EVB_MANUFACTRURE_TOOLS_ACTIVATE = (1 << 21),

            [XM("Advanced Si55xx Mode")]
            FEATURE_SI55XX_ADVANCED_CUSTOMER = (1 << 22),

            /// <summary>
            /// All is an explicit union of the listed flags rather than a computed value, so a
            /// newly added flag must also be ORed in here or the first entry of Builds, which uses
            /// All, will not unlock it; GetIndividualFeatures skips All so it is never listed as a
            /// single feature.
            /// </summary>
            All = FEATURE_SI5345_OUT_OF_DATE_CBPRO | FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING | FEATURE_SI5345_REVE | FEATURE_SI5345_OLPD_GAIN
                | FEATURE_FACTORY_ONLY | FEATURE_SI5345_LOW_INPUT_TO_OUTPUT_DELAY | FEATURE_SI5345_TONE_SCORE | FEATURE_SI5345_OUTPUT_SKEW_ON_DIE_C0
                | FEATURE_SHOW_FACTORY_ONLY_PARTS_IN_PART_SELECTOR | FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR | FEATURE_SI5395_ALL_SUPPLY_MODE
                | FEATURE_SI5395_ALLOW_ANY_FREQUENCY_MODE | FEATURE_SI5332_ADVANCED_MODE | FEATURE_SI5349_ENABLE_DSPLLB_DCO_SI | FEATURE_SHOW_SI5349_IN_PART_SELECTOR
                | FEATURE_SHOW_SI55XX_IN_PART_SELECTOR | FEATURE_SHOW_SI540X_IN_PART_SELECTOR | FEATURE_SHOW_SI5381REV_D_IN_PART_SELECTION
                | FEATURE_SI5386_ADVANCED_FEATURES | FEATURE_SHOW_SI5349_12_OUTPUT_PART_IN_PART_SELECTOR | FEATURE_SI545_EVB_MANUFACTRURE_TOOLS_ACTIVATE
                | FEATURE_SI55XX_ADVANCED_CUSTOMER
        }

        /// <summary>
        /// The mask set by SelectBuild, ClearBuild or a direct write to UnlockedFeatures; it starts
        /// as None, so nothing is unlocked until one of them runs.
        /// </summary>
        private static LocalFeatures unlockedFeatures = LocalFeatures.None;

        /// <summary>
        /// When this has a value the UnlockedFeatures getter returns it instead of the selected
        /// mask; assigning it raises no event, since it is a plain field.
        /// </summary>
        public static LocalFeatures? CustomerUnlockedFeatureCache = null;

        public static string VersionName;
        public static string VersionDescription;
        public static Version AssemblyVersion;
        public static DateTime VersionDate;

        public static bool SilentModeRequested = false;

        /// <summary>
        /// Starts true, so CustomOutputUnlocked reports unlocked until something sets it to false.
        /// </summary>
        private static bool customOutputUnlocked = true;

        /// <summary>
        /// The entry last found by SelectBuild; null when the id matched nothing or after
        /// ClearBuild.
        /// </summary>
        static NamedFeatureCollection currentBuild = null;

        /// <summary>
        /// Searched in order by FindBuild, so if two entries shared an id only the first could ever
        /// be found.
        /// </summary>
        static NamedFeatureCollection[] Builds =
        {
            new NamedFeatureCollection( LN.H(43853), LN.H(43886), LocalFeatures.All, true),
            new NamedFeatureCollection( LN.H(43909), LN.H(43954), LocalFeatures.FEATURE_SHOW_SI5349_IN_PART_SELECTOR | LocalFeatures.FEATURE_SHOW_SI5349_12_OUTPUT_PART_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(43975), LN.H(44026), LocalFeatures.FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING | LocalFeatures.FEATURE_SI5345_REVE | LocalFeatures.FEATURE_SI5345_OLPD_GAIN | LocalFeatures.FEATURE_FACTORY_ONLY | LocalFeatures.FEATURE_SI5345_LOW_INPUT_TO_OUTPUT_DELAY | LocalFeatures.FEATURE_SI5345_TONE_SCORE | LocalFeatures.FEATURE_SI5345_OUTPUT_SKEW_ON_DIE_C0 | LocalFeatures.FEATURE_SHOW_FACTORY_ONLY_PARTS_IN_PART_SELECTOR | LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(44053), LN.H(44088), LocalFeatures.FEATURE_SI5345_OUT_OF_DATE_CBPRO | LocalFeatures.FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING | LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(44107), LN.H(44168), LocalFeatures.FEATURE_SI5349_ENABLE_DSPLLB_DCO_SI),
            new NamedFeatureCollection( LN.H(44187), LN.H(44345), LocalFeatures.FEATURE_SI5345_OUT_OF_DATE_CBPRO | LocalFeatures.FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING | LocalFeatures.FEATURE_SI5345_OLPD_GAIN | LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(44364), LN.H(44624), LocalFeatures.FEATURE_SI5345_OUT_OF_DATE_CBPRO | LocalFeatures.FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING | LocalFeatures.FEATURE_SI5345_REVE | LocalFeatures.FEATURE_SI5345_OLPD_GAIN | LocalFeatures.FEATURE_SI5345_OUTPUT_SKEW_ON_DIE_C0 | LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(44643), LN.H(44684), LocalFeatures.FEATURE_SI5345_REVE | LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(44703), LN.H(44780), LocalFeatures.FEATURE_SI5345_LOW_INPUT_TO_OUTPUT_DELAY),
            new NamedFeatureCollection( LN.H(44797), LN.H(44864), LocalFeatures.FEATURE_SI5345_OUT_OF_DATE_CBPRO | LocalFeatures.FEATURE_SI5345_PREPRODUCTION_DEVICE_TARGETING | LocalFeatures.FEATURE_SI5345_TONE_SCORE | LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(44891), LN.H(45043), LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR | LocalFeatures.FEATURE_SI5395_ALL_SUPPLY_MODE),
            new NamedFeatureCollection( LN.H(45062), LN.H(45117), LocalFeatures.FEATURE_SI5345_OLPD_GAIN | LocalFeatures.FEATURE_SHOW_SI5349_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(45132), LN.H(45239), LocalFeatures.FEATURE_SI5332_ADVANCED_MODE),
            new NamedFeatureCollection( LN.H(45266), LN.H(45293), LocalFeatures.FEATURE_SHOW_SI55XX_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(45316), LN.H(45343), LocalFeatures.FEATURE_SHOW_SI540X_IN_PART_SELECTOR),
            new NamedFeatureCollection( LN.H(45372), LN.H(45403), LocalFeatures.FEATURE_SHOW_SI55XX_IN_PART_SELECTOR | LocalFeatures.FEATURE_SI55XX_ADVANCED_CUSTOMER),
            new NamedFeatureCollection( LN.H(45422), LN.H(45487), LocalFeatures.FEATURE_SHOW_SI5381REV_D_IN_PART_SELECTION),
            new NamedFeatureCollection( LN.H(45502), LN.H(45569), LocalFeatures.FEATURE_SI5386_ADVANCED_FEATURES),
            new NamedFeatureCollection( LN.H(45592), LN.H(45651), LocalFeatures.FEATURE_SI545_EVB_MANUFACTRURE_TOOLS_ACTIVATE),
        };

        /// <summary>
        /// Runs once before the first use of any static member, copying four values from a new LV
        /// instance into the public version fields.
        /// </summary>
        static FeatureLocker()
        {
            LV versionInfo = new LV();
            VersionName = versionInfo.XX;
            VersionDescription = versionInfo.E;
            AssemblyVersion = versionInfo.P;
            VersionDate = versionInfo.J;
        }

        /// <summary>
        /// Reads give CustomerUnlockedFeatureCache precedence over the selected mask. Writes always
        /// go to the backing field, and FeaturesChanged fires only when that field actually
        /// changes; the comparison is against the field, not against what the getter returns.
        /// </summary>
        public static LocalFeatures UnlockedFeatures
        {
            get
            {
                if (CustomerUnlockedFeatureCache.HasValue)
                    return CustomerUnlockedFeatureCache.Value;

                return unlockedFeatures;
            }
            set
            {
                if (unlockedFeatures != value)
                {
                    unlockedFeatures = value;
                    NotifyFeaturesChanged();
                }
            }
        }

        /// <summary>
        /// The new value is stored before the event fires so handlers reading the property see it;
        /// assigning the value it already has raises nothing.
        /// </summary>
        public static bool CustomOutputUnlocked
        {
            get { return customOutputUnlocked; }
            set
            {
                bool previous = customOutputUnlocked;
                customOutputUnlocked = value;
                if (previous != value)
                    NotifyCustomerLockChanged();
            }
        }

        public static bool IsKnownBuild(string id)
        {
            return FindBuild(id) != null;
        }

        /// <summary>
        /// An unknown id is not an error: it nulls currentBuild, sets the mask to None and normally
        /// returns false. The result is read back through the getter, so while
        /// CustomerUnlockedFeatureCache holds a non-empty mask this returns true even for an
        /// unknown id.
        /// </summary>
        public static bool SelectBuild(string id)
        {
            currentBuild = FindBuild(id);
            UnlockedFeatures = (currentBuild != null) ? currentBuild.Features : LocalFeatures.None;
            return (UnlockedFeatures != LocalFeatures.None);
        }

        /// <summary>
        /// Looks a build up without selecting it, so the unlocked set and the events are untouched;
        /// an unknown id yields None.
        /// </summary>
        public static LocalFeatures GetBuildFeatures(string id)
        {
            NamedFeatureCollection retVal = FindBuild(id);

            if (retVal != null)
                return retVal.Features;

            return LocalFeatures.None;

        }

        /// <summary>
        /// Returns string.Empty rather than null for an unknown id.
        /// </summary>
        public static string GetBuildName(string id)
        {
            NamedFeatureCollection retVal = FindBuild(id);
            if (retVal != null)
                return retVal.Name;
            return string.Empty;
        }
        /// <summary>
        /// Same end state as SelectBuild with an unknown id; FeaturesChanged fires only if the mask
        /// was not already None.
        /// </summary>
        public static void ClearBuild()
        {
            currentBuild = null;
            UnlockedFeatures = LocalFeatures.None;
        }

        /// <summary>
        /// Shares its switch shape with IsFeatureUnlocked: BH.E returns true, BH.K returns false,
        /// BH.H tests the FEATURE_FACTORY_ONLY bit in the current set, and any other value throws.
        /// </summary>
        public static bool IsFactoryAccessGranted(BH accessOverride = BH.H)
        {
            switch (accessOverride)
            {
                case BH.E:
                    {
                        return true;
                    }
                case BH.K:
                    {
                        return false;
                    }
                case BH.H:
                    {
                        return IsFeatureUnlocked(LocalFeatures.FEATURE_FACTORY_ONLY, BH.H);
                    }
                default:
                    {
                        throw new Exception(LN.H(41537));
                    }
            }
        }

        /// <summary>
        /// With BH.H the test is any bit in common, not all bits: with UnlockedFeatures =
        /// 1&lt;&lt;4 and feature = (1&lt;&lt;4)|(1&lt;&lt;10), the &amp; gives 16, so the result
        /// is true; passing None always gives false.
        /// </summary>
        public static bool IsFeatureUnlocked(LocalFeatures feature, BH accessOverride = BH.H)
        {
            switch (accessOverride)
            {
                case BH.E:
                    {
                        return true;
                    }
                case BH.K:
                    {
                        return false;
                    }
                case BH.H:
                    {
                        return (UnlockedFeatures & feature) != 0;
                    }
                default:
                    {
                        throw new Exception(LN.H(41537));
                    }
            }
        }

        /// <summary>
        /// Availability levels become bit tests against the current set, so AdvancedCustomer is
        /// granted exactly when the set contains
        /// FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR; an unlisted level throws
        /// NotSupportedException instead of defaulting.
        /// </summary>
        public static bool IsFeatureUnlocked(FeatureAvailablility availability)
        {
            switch (availability)
            {
                case FeatureAvailablility.EngineeringOnly:
                    return IsFeatureUnlocked(LocalFeatures.FEATURE_FACTORY_ONLY, BH.H);

                case FeatureAvailablility.AdvancedCustomer:
                    return IsFeatureUnlocked(LocalFeatures.FEATURE_SHOW_ALL_OTHER_UNRELEASED_PARTS_IN_PART_SELECTOR, BH.H);

                case FeatureAvailablility.Everyone:
                    return true;

                case FeatureAvailablility.Nobody:
                    return false;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// May be null, and it is unaffected by CustomerUnlockedFeatureCache, so its Features need
        /// not match what UnlockedFeatures reports.
        /// </summary>
        public static NamedFeatureCollection GetCurrentBuild()
        {
            return currentBuild;
        }

        /// <summary>
        /// Uses exact, case-sensitive string equality and returns null when nothing matches; a null
        /// id matches only an entry whose Id is also null.
        /// </summary>
        public static NamedFeatureCollection FindBuild(string id)
        {
            return Builds.FirstOrDefault(build => build.Id == id);
        }

        /// <summary>
        /// Builds a header text listing every feature mask and the features unlocked by each build
        /// </summary>
        /// <returns></returns>
        public static string GenerateBuildHeader()
        {
            // The text has two parts: one entry per individual feature with its description, then
            // one block per build giving its id, its name and one of two marker strings for each
            // feature.
            OV retVal = new OV();

            retVal.J(LN.H(41600), LN.H(42402), LN.H(42497));
            retVal.J(LN.H(42506));
            retVal.T(LN.H(42595));
            foreach (var feature in GetIndividualFeatures())
            {
                string mask = GetFeatureDescription(feature);
                // Every regex match inside the description is wrapped between two fixed strings; a
                // description without a match passes through unchanged.
                mask = Regex.Replace(mask, LN.H(42678), (match) => LN.H(45678) + match.Value + LN.H(45733));
                retVal.T(LN.H(42687), mask);
            }
            retVal.J(LN.H(42748));
            foreach (var build in Builds)
            {
                retVal.T(LN.H(42759), build.Id, build.Name);
                // Both loops iterate GetIndividualFeatures in the same order, which keeps each
                // build's markers aligned with the feature list written above.
                foreach (LocalFeatures feature in GetIndividualFeatures())
                {
                    // The same any-bit test as IsFeatureUnlocked, but against this build's own
                    // mask rather than the current set.
                    bool isUnlocked = (build.Features & feature) != 0;
                    retVal.T(LN.H(42812), isUnlocked ? LN.H(42835) : LN.H(19196));
                }
                retVal.J(LN.H(42748));
            }
            retVal.J(LN.H(42852));
            retVal.J(LN.H(42869));
            retVal.J(LN.H(43493));

            return retVal.ToString();
        }

        /// <summary>
        /// Lazily yields what QB.YM returns for the enum, dropping None and All; because it is an
        /// iterator, each enumeration repeats the work.
        /// </summary>
        public static IEnumerable<LocalFeatures> GetIndividualFeatures()
        {
            foreach (LocalFeatures item in QB.YM<LocalFeatures>())
            {
                if (item == LocalFeatures.None)
                    continue;
                if (item == LocalFeatures.All)
                    continue;

                yield return item;
            }
        }

        /// <summary>
        /// Prefers the Text of an XM attribute returned by ZG.QX and falls back to QB.HH only when
        /// none is returned.
        /// </summary>
        public static string GetFeatureDescription(LocalFeatures feature)
        {
            XM attr = ZG.QX<XM>(feature);
            if (attr != null)
                return attr.Text;

            return QB.HH(feature);
        }

        private static void NotifyFeaturesChanged()
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            EventHandler<UnlockedFeaturesModifiedEventArgs> handler = FeaturesChanged;
            if (handler != null)
            {
                UnlockedFeaturesModifiedEventArgs args = new UnlockedFeaturesModifiedEventArgs();
                // Read back through the getter, so the payload is the cache value whenever
                // CustomerUnlockedFeatureCache has one.
                args.Unlocked_Features = UnlockedFeatures;
                handler(null, args);
            }
        }

        private static void NotifyCustomerLockChanged()
        {
            // Same local-copy pattern as NotifyFeaturesChanged; the payload is the value the
            // setter has already stored.
            EventHandler<CustomerLockChangedEventArgs> handler = CustomerLockChanged;
            if (handler != null)
            {
                CustomerLockChangedEventArgs args = new CustomerLockChangedEventArgs();
                args.CustomOutputUnlocked = CustomOutputUnlocked;
                handler(null, args);
            }
        }
    }
}
