using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// The XA/XB comment block of the design's debug sheet (Si538xDesign.Get_XAXB_Comment_Lines):
    /// a logic label and its comment lines.
    /// </summary>
    internal class XLApp
    {
        public string Logic;
        public readonly List<string> Comments = new List<string>();

        public void Add(string format, params object[] args)
        {
            Comments.Add(string.Format(format, args));
        }
    }

    /// <summary>
    /// A register script in named pages (Si538xDesign.Include_IR_Patch): a page opens with its
    /// name, its writes follow.
    /// </summary>
    internal class SciPageScript : global::A.RegisterScript
    {
        public SciPage Begin_SciPage(string name)
        {
            Add(global::A.RegisterScriptItem.Annotation(name));
            return new SciPage { Name = name };
        }
    }

    internal class SciPage
    {
        public string Name;
    }

    internal static class RegOps
    {
        public static void Write_SCI_Fields(SciPageScript script, IEnumerable<WriteRegisterAddressAndValue> writes)
        {
            foreach (var w in writes)
                script.Add(new global::A.RegisterScriptWrite(w.Address, w.Value));
        }
    }
}
