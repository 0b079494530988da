using System.Diagnostics;

namespace A
{
	/// <summary>
	/// Stopwatch whose ToString shows whether it is running together with the elapsed time.
	/// </summary>
	public class OYL : Stopwatch
    {

        public OYL(bool observe_threshold_start) { if (observe_threshold_start) this.Start();}

		public OYL()
        {
            
        }

        public override string ToString()
        {
            return (IsRunning ? IIL.ZZ(47126) : IIL.ZZ(47111)) + IIL.ZZ(16642) + Elapsed.ToString() + IIL.ZZ(47141);
        }
    }
}
