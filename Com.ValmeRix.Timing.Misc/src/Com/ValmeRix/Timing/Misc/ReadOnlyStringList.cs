using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A read-only list of strings (the frequency expression samples a clock offers).
    /// </summary>
    public class ReadOnlyStringList : ReadOnlyCollection<string>
    {
        public ReadOnlyStringList(IList<string> items) : base(items)
        {
        }
    }
}
