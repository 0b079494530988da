using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.WPF.Windows;

namespace A
{
    /// <summary>
    /// The handlers that are asked before an action: the action may go ahead only if every one
    /// agrees.
    /// </summary>
    public class ActionHandlerList<T>
    {
        protected readonly List<IActionHandler<T>> Handlers = new List<IActionHandler<T>>();

        public ActionHandlerList() { }

        public ActionHandlerList(IEnumerable<IActionHandler<T>> handlers)
        {
            Handlers.AddRange(handlers);
        }

        /// <summary>
        /// Polls every handler; true if all allow the action.
        /// </summary>
        public bool Poll(T proposal)
        {
            return Handlers.ToList().All(h => h.Poll(proposal));
        }

        /// <summary>
        /// Registers a handler.
        /// </summary>
        public void Add(IActionHandler<T> handler)
        {
            if (!Handlers.Contains(handler)) Handlers.Add(handler);
        }

        /// <summary>
        /// Unregisters a handler.
        /// </summary>
        public void Remove(IActionHandler<T> handler)
        {
            Handlers.Remove(handler);
        }
    }
}
