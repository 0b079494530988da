using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A list of messages, each formatted as it is appended (TextFunctions.Format).
    /// </summary>
    [Serializable]
    public class MessageList : StringList
    {
        public MessageList() { }
        public MessageList(IEnumerable<string> messages) : base(messages) { }

        public void Append(string format, params object[] args)
        {
            Add(A.TextFunctions.Format(format, args));
        }

        public int Length { get { return Count; } }

        /// <summary>
        /// The Si535x solver's list, made with two flags; nothing in the code says what they change,
        /// so it is the plain list.
        /// </summary>
        public MessageList(bool flag1, bool flag2) { }
    }
}
