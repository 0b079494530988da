/*
 * Tracks open modeless windows, each with an optional tag, and raises WindowStateChanged when a
 * window is registered and again when it closes. A window leaves the dictionary only through its
 * own Closed event. The tracker subscribes to that event on registration and unsubscribes after
 * handling it. Lookups match by exact runtime type and by reference-equal tag.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Com.ValmeRix.Timing.Core;
    using Com.ValmeRix.Timing.Misc;

    public class ModelessWindowsTracker
    {
        public enum State
        {
            Registered, Closed
        }

        public class WindowStateChangedEventArgs : EventArgs
        {
            public Window Window;
            public State State;
            public object Tag;

            public Boolean Registered => State == State.Registered;
            public Boolean Closed => State == State.Closed;
        }

        private class Win_And_Tag
        {
            public Window Window;
            public object Tag;
        }

        public event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;

        /// <summary>
        /// Keyed by the window itself, so one window has at most one entry.
        /// </summary>
        private Dictionary<Window, Win_And_Tag> Windows = new Dictionary<Window, Win_And_Tag>();

        #region API

        public int Count => Windows.Count;

        public Boolean Show_If_Registered(Type type, object tag = null)
        {
            var res = false;
            foreach (var win_and_tag in Windows.Values)
            {
                // GetType() == type matches the exact type only, not subclasses. Tags are compared
                // as object references, so two separately boxed ints of equal value do not match.
                // Every matching window is restored and activated, not just the first.
                if (win_and_tag.Window.GetType() == type && win_and_tag.Tag == tag)
                {
                    if (win_and_tag.Window.WindowState == WindowState.Minimized)
                    {
                        win_and_tag.Window.WindowState = WindowState.Normal;
                    }

                    win_and_tag.Window.BringIntoView();
                    win_and_tag.Window.Activate();

                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// A one-argument call resolves to this overload rather than the one with an optional tag,
        /// because C# prefers an overload that needs no default values; it then passes null
        /// explicitly.
        /// </summary>
        public void Register(Window window)
        {
            Register(window, null);
        }

        /// <summary>
        /// Registering the same window twice replaces its tag and keeps a single Closed
        /// subscription, so its handler runs once.
        /// </summary>
        public void Register(Window window, object tag = null)
        {
            var win_and_tag = new Win_And_Tag()
            {
                Window = window,
                Tag = tag
            };
            Windows[window] = win_and_tag;

            window.Closed -= window_closed;
            window.Closed += window_closed;

            // Raised on every registration, including a repeat registration of the same window.
            On_State_Changed(State.Registered, win_and_tag);
        }

        public Window Window(Type type, object tag = null)
        {
            foreach (var x in Windows.Values)
            {
                if (x.Window.GetType() == type)
                {
                    if (x.Tag == tag)
                    {
                        return x.Window;
                    }
                }
            }

            return null;
        }

        public void Close_All()
        {
            // The keys are copied first because each completed Close raises Closed, and
            // window_closed then removes that window from the dictionary during the loop.
            Windows.Keys.ToArray().Do(c => c.Close());
        }

        #endregion

        #region Utility

        private void window_closed(object sender, EventArgs e)
        {
            var window = (Window) sender;
            // Raised before removal so handlers still receive the stored tag. The window is then
            // removed and unsubscribed.
            On_State_Changed(State.Closed, Windows[window]);
            var success = Windows.Remove(window);
            window.Closed -= window_closed;
        }

        private void On_State_Changed(State new_state, Win_And_Tag win_and_tag)
        {
            // Copied to a local so the null check and the call use the same delegate.
            var d = WindowStateChanged;
            d?.Invoke(this, new WindowStateChangedEventArgs()
            {
                Window = win_and_tag.Window,
                Tag = win_and_tag.Tag,
                State = new_state,
            });
        }

        #endregion
    }
}
