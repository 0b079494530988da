/*
 * Event data carrying a single text string filled in by the sender.
 */
using System;

namespace A
{
    public class TextEventArgs : EventArgs
    {
        public string Text;
    }
}
