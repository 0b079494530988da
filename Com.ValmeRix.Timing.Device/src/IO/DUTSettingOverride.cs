/*
 * Stores one override of a setting's value, together with the target it applies to. The three
 * properties are kept under static keys through the NotifyPropertyChanged base. Equality and
 * hashing both come from ToString, and Clone makes an independent copy.
 */
using A;
using System;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.IO
{
    [Serializable]
    public class DUTSettingOverride : NotifyPropertyChanged, ICloneable
    {
        public static readonly string Name_Key = LN.ZZ(2054);
        public static readonly string Value_Key = LN.ZZ(3440);
        public static readonly string Target_Key = LN.ZZ(17498);

        public DUTSettingOverride()
        {
            // The default targets Both with an empty name; Value is not set here.
            Target = DUTSettingOverrideTarget.Both;
            Name = "";
        }

        public DUTSettingOverride(string eng_setting_name, ulong value, DUTSettingOverrideTarget target)
        {
            Name = eng_setting_name;
            Value = value;
            Target = target;
        }

        public string Name
        {
            get { return SLZ<string>(Name_Key); }
            set { bool ignore = this.TLZ(Name_Key, value); }
        }

        public ulong Value
        {
            get { return SLZ<ulong>(Value_Key); }
            set { bool ignore = this.TLZ(Value_Key, value); }
        }

        public DUTSettingOverrideTarget Target
        {
            get { return SLZ<DUTSettingOverrideTarget>(Target_Key); }
            set { bool ignore = this.TLZ(Target_Key, value); }
        }

        public override string ToString()
        {
              // Value is passed twice, so the format can show it in two forms. Because Equals and
              // GetHashCode depend on this text, changing the format changes which overrides
              // compare equal.
              return LN.ZZ(17459).GZ(Name, Target, Value, Value);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // The direct cast throws InvalidCastException for an object of any other type instead
            // of returning false.
            DUTSettingOverride other = (DUTSettingOverride)obj;
            return (other.ToString() == this.ToString());
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public DUTSettingOverride Clone()
        {
            // Copies through the property setters, so the clone holds its own entries in the key
            // store.
            DUTSettingOverride res = new DUTSettingOverride();

            res.Name = this.Name;
            res.Value = this.Value;
            res.Target = this.Target;

            return res;
        }
    }
}
