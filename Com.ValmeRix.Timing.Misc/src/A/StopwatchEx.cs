/*
 * Extends Stopwatch with an option to start on construction and with a ToString that shows the
 * running state followed by the elapsed time.
 */
using System.Diagnostics;

namespace A
{
	public class StopwatchEx : Stopwatch
    {

        public StopwatchEx(bool observe_threshold_start) { if (observe_threshold_start) this.Start();}

		public StopwatchEx()
        {
            
        }

        public override string ToString()
        {
            return (IsRunning ? IIL.ZZ(47126) : IIL.ZZ(47111)) + IIL.ZZ(16642) + Elapsed.ToString() + IIL.ZZ(47141);
        }
    }
}
