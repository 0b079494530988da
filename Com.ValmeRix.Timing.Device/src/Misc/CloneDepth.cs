using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// How deep a part's list is copied: Minimal and Shallow copy the list and share its items,
    /// Deep clones each item too.
    /// </summary>
    public enum CloneDepth
    {
        Minimal,
        Shallow,
        Deep,
    }

    /// <summary>The copies of lists that Part.Clone makes (PelsaRel's W copy under a CloneDepth).</summary>
    public static class CloneDepthExtensions
    {
        public static object Clone<T>(this PelsaRel<T> list, CloneDepth depth)
        {
            return list.W(depth == CloneDepth.Deep ? A.IXK.ZZ : A.IXK.E);
        }

        public static A.MultiLineText Clone(this A.MultiLineText list)
        {
            return new A.MultiLineText(list);
        }

        public static object Clone(this A.MultiLineText list, CloneDepth depth)
        {
            return new A.MultiLineText(list);
        }
    }
}
