/*
 * Holds two debug settings for the Si538x field programmer, Skip_Burn and Validate. Each is read
 * and written through the base class's Get_Pref and Set_Pref under a fixed key, and the
 * constructor sets the defaults to no skip and Normal validation.
 */
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    [Serializable]
    public class Si538xFieldProgrammerDebugOptions : NotifyPropertyChanged
    {
        public Si538xFieldProgrammerDebugOptions()
        {
            Skip_Burn = false;
            Validate = NVMValidateMode.Normal;
        }

        public static readonly string Skip_Burn_Key = "Skip_Burn";
        /// <summary>
        /// The stored key is "Valid", not the property name, so saved values are found under that
        /// string.
        /// </summary>
        public static readonly string Validate_Key = "Valid";

        /// <summary>
        /// The burner acts only on ForceValid and ForceInvalid. Normal, Skip and Complete all leave
        /// the read-back check of the used-bank count in force.
        /// </summary>
        [Serializable]
        public enum NVMValidateMode
        {
            Normal,
            ForceValid,
            ForceInvalid,
            // The field programmer's options window: the skipped and complete validations (values of their own).
            Skip = 3,
            Complete = 4
        }

        public bool Skip_Burn
        {
            get
            {
                return Get_Pref<bool>(Skip_Burn_Key);
            }
            set
            {
                Set_Pref(Skip_Burn_Key, value);
            }
        }

        public NVMValidateMode Validate
        {
            get
            {
                return Get_Pref<NVMValidateMode>(Validate_Key);
            }
            set
            {
                Set_Pref(Validate_Key, value);
            }
        }
    }
}
