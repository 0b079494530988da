using A;
using Free.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// Near wrapper to maintain compatibility with legacy 3x0l's.
    /// </summary>
    public abstract class PinControlledDesignProfiles<TDesign, TDesignProfile, TMultiprofileFunction>
        : DesignProfiles<TDesign, TDesignProfile, TMultiprofileFunction>
        where TDesign : class, ISingleDeviceDesignWithPlan, IMultiprofileDesignHelper
        where TDesignProfile : IDesignProfileHelper
        where TMultiprofileFunction : struct
    {
        protected PinControlledDesignProfiles()
        {
        }

        protected PinControlledDesignProfiles(TDesign design) : base(design)
        { }

        /// <summary>
        /// Only a master design restricts the profile count, to the values Meta lists; any other
        /// design always counts as valid.
        /// </summary>
        public bool Is_Number_Of_Profiles_Valid
        {
            get
            {
                if (Design.Is_Master) return Design.Meta.Num_Profile_Available_Selections().Contains(Num_Profiles);
                else return true;
            }
        }

        /// <summary>
        /// Note:  There is a potential mismatch between Num_Profiles and Num_GPIOs if a user selects less than the total profiles allowed.
        /// </summary>
        public int Num_Config_GPIOs
        {
            // The GPIO count is the base-2 log truncated to int: 8 profiles give 3 and 6 give 2,
            // so counts that are not powers of two lose a pin. Zero profiles gives Math.Log =
            // -infinity, and casting that to int yields an unspecified value.
            get => (int)Math.Log(Num_Profiles, 2);
        }

        /// <summary>
        /// Keeps only profiles whose index is below Num_Profiles, so stored profiles beyond the
        /// chosen count are ignored but not removed.
        /// </summary>
        protected override IEnumerable<TDesignProfile> Bounded_Filter(IEnumerable<TDesignProfile> profiles)
        {
            return profiles.Where(PF => PF.Index < Num_Profiles);
        }
    }
}
