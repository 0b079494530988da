namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>
    /// The PTP stack GUI's start window under the name its caller uses: the welcome window, with its
    /// choice as a continuation (a new online session or an opened solution).
    /// </summary>
    internal class Gum_Startup : Welcome_Window
    {
        public enum ContinuationItem
        {
            None = Selection_Type.None,
            New = Selection_Type.Online,
            Open = Selection_Type.Offline,
        }

        public new ContinuationItem Selection
        {
            get { return (ContinuationItem)base.Selection; }
        }
    }
}
