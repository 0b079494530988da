namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// The app's register of open wizards and tools, asked before an app-wide action; a poll that
    /// starts while another runs is refused.
    /// </summary>
    public class EZLock<T> : A.ActionHandlerList<T>
    {
        bool _entered;

        public bool Try_Enter(T action)
        {
            if (_entered) return false;
            _entered = true;
            try { return Poll(action); }
            finally { _entered = false; }
        }
    }
}
