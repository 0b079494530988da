using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A list of names whose Contains disregards case, so that a name typed in another case is found.
    /// </summary>
    public class CaseInsensitiveStringList : List<string>
    {
        public new bool Contains(string item)
        {
            return this.Any(s => string.Equals(s, item, StringComparison.OrdinalIgnoreCase));
        }
    }
}
