using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A list of names compared without regard to case: a name already held in another case is not added
    /// again, and Contains finds it in any case.
    /// </summary>
    public class CaseInsensitiveStringList : List<string>
    {
        public new void Add(string item)
        {
            if (!Contains(item))
                base.Add(item);
        }

        public new bool Contains(string item)
        {
            return this.Any(s => string.Equals(s, item, StringComparison.OrdinalIgnoreCase));
        }
    }
}
