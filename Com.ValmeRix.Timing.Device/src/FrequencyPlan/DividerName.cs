/*
 * Value type that holds a divider name as a text prefix plus an integer index. The two parts are
 * either parsed from a full name with a regular expression or given directly. Name joins them
 * again, and equality compares both parts.
 */
using A;
using System;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    [Serializable]
    public struct DividerName

    {
        public string Prefix;

        public int Index;

        public DividerName(string name)
        {
            // The pattern comes from Constants, and Match.Result expands the group patterns from
            // Constants against this match to pull out the prefix and index text.
            Match m = Regex.Match(name, Constants.DividerNameRegex);

            if (m.Success)
            {
                Prefix = m.Result(Constants.DividerNameRegexPrefixGroup);
                // int.Parse throws if the captured index text is not a valid int, for example on
                // overflow.
                Index = int.Parse(m.Result(Constants.DividerNameRegexIndexGroup));
            }
            else
            {
                // A name that does not match is rejected instead of leaving the fields at their
                // defaults.
                throw new FormatException("Divider name format is incorrect:" + name);
            }
        }

        public DividerName(string prefix, int index)
        {
            Prefix = prefix;
            Index = index;
        }

        public string Name
        {
            // For example, prefix "X" with index 12 gives "X12".
            get { return Prefix + Index.ToString(); }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            return obj is DividerName && Equals((DividerName)obj);
        }

        public bool Equals(DividerName other)
        {
            // Prefix uses case-sensitive ordinal string equality, so "X" and "x" with the same
            // index are not equal.
            return Prefix == other.Prefix && Index == other.Index;
        }

        public static bool operator ==(DividerName lhs, DividerName rhs) { return lhs.Equals(rhs); }

        public static bool operator !=(DividerName lhs, DividerName rhs) { return !lhs.Equals(rhs); }
    }
}
