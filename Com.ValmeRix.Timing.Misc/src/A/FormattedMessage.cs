/*
 * Passes a format string and its arguments unchanged to the AGL base.
 */
using Com.ValmeRix.Timing.Core;

namespace A {
    public class FormattedMessage : AGL {
        public FormattedMessage(string format, params object[] args) : base(format, args) {
        }
    }
}
