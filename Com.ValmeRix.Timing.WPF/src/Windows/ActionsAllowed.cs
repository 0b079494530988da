namespace Com.ValmeRix.Timing.WPF.Windows
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Something that is asked before an action (for example closing its window) and may refuse it.
    /// </summary>
    public interface IActionHandler<TAction>
    {
        bool Poll(TAction proposal);
    }

    /// <summary>
    /// A window's content that is asked before the window acts.
    /// </summary>
    public interface IWindowEx<TAction> : IActionHandler<TAction>
    {
    }

    /// <summary>
    /// The handlers that have a say over a window's actions: an action may go ahead when none of them refuses.
    /// </summary>
    public class ActionsAllowed<TAction>
    {
        readonly List<IActionHandler<TAction>> handlers = new List<IActionHandler<TAction>>();

        public void Allow(IActionHandler<TAction> handler)
        {
            if (handler != null && !handlers.Contains(handler)) handlers.Add(handler);
        }

        public void Disallow(IActionHandler<TAction> handler)
        {
            handlers.Remove(handler);
        }

        public bool Can_Do(TAction action)
        {
            return handlers.ToList().All(h => h.Poll(action));
        }
    }
}
