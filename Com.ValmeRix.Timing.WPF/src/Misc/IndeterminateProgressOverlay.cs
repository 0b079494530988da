/*
 * Shows an indeterminate progress control on an OverlayAdorner attached near a given element; the
 * control has two message lines and an optional cancel button. Instances come only from the
 * Nearest_Panel factories, which create the panel first and then the adorner that hosts it. Show
 * and Hide are queued to the UI thread asynchronously, and Dispose calls Hide, so a using block
 * hides the overlay even when its body throws. While the overlay is shown, the panel's cancel
 * request is forwarded as this object's CancelRequested event.
 */
using System;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using Com.ValmeRix.Timing.Core;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    public class IndeterminateProgressOverlay : IDisposable
    {
        public event EventHandler CancelRequested;

        private IndeterminateProgressWithMessageControl Panel;
        private OverlayAdorner Overlay;
        /// <summary>
        /// Set and cleared only inside Show_ and Hide_, which run on the UI thread.
        /// </summary>
        private Boolean Shown;

        public String Message1
        {
            get
            {
                return Panel.Message1;
            }
            set
            {
                // Runs synchronously on the UI thread, so the message can be set from a worker
                // thread and is in place when the setter returns.
                UIUtils.Run_On_UI_Thread_Sync(() => Panel.Message1 = value);
            }
        }

        public String Message2
        {
            get
            {
                return Panel.Message2;
            }
            set
            {
                UIUtils.Run_On_UI_Thread_Sync(() => Panel.Message2 = value);
            }
        }

        public Boolean Show_Message2
        {
            get
            {
                return Panel.Show_Message2;
            }
            set
            {
                // Unlike the message setters, this setter, Show_Cancel and Width write to the
                // panel directly, without going through the UI thread.
                Panel.Show_Message2 = value;
            }
        }

        public Boolean Show_Cancel
        {
            get
            {
                return Panel.Show_Cancel;
            }
            set
            {
                Panel.Show_Cancel = value;
            }
        }

        public Boolean Is_Cancel_Requested { get { return Panel.Is_Cancel_Requested; } }

        public OverlayAdorner.Option Overlay_Options
        {
            get { return Overlay.Options; }
            set
            {
                Overlay.Options = value;
                // The Bold flag also sets the panel's font weight, so the text weight follows the
                // adorner options.
                Panel.FontWeight = value.HasFlag(OverlayAdorner.Option.Bold) ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            }
        }

        public double Width
        {
            get
            {
                return Panel.Width;
            }
            set
            {
                Panel.Width = value;
            }
        }

        /// <summary>
        /// Private, so every instance gets its Overlay assigned by a factory.
        /// </summary>
        private IndeterminateProgressOverlay()
        {
            Panel = new IndeterminateProgressWithMessageControl();
        }

        #region API

        public static IndeterminateProgressOverlay Nearest_Panel(FrameworkElement parent_element,
            OverlayAdorner.Option option = OverlayAdorner.Option.Standard)
        {
            if (parent_element == null)
            {
                throw new ArgumentNullException("Parent element must not be null");
            }

            var overlay = new IndeterminateProgressOverlay();
            // The panel must already exist here, because it is passed to the adorner as its
            // content.
            overlay.Overlay = OverlayAdorner.Nearest_Panel(parent_element, overlay.Panel, option);
            return overlay;
        }

        public static IndeterminateProgressOverlay Nearest_Panel(FrameworkElement parent_element, String tag,
            Boolean fallback_to_top_panel,
            OverlayAdorner.Option option = OverlayAdorner.Option.Standard)
        {
            if (parent_element == null)
            {
                throw new ArgumentNullException("Parent element must not be null");
            }

            var overlay = new IndeterminateProgressOverlay();
            overlay.Overlay = OverlayAdorner.Nearest_Panel(parent_element, tag, fallback_to_top_panel, overlay.Panel, option);
            return overlay;
        }

        public void Show()
        {
            // Shown is only set inside Show_, so this early return applies only after a queued
            // Show_ has actually run.
            if (Shown)
            {
                return;
            }

            // Show busy indicator asynchronously. This is also important to make sure whatever happens in user callback,
            // does not affect this call and responsibility of each. For example, problem we had: if user callback
            // throws exception, we skip hiding overlay, and it remains.
            UIUtils.Run_On_UI_Thread_Async(Show_);
        }

        public void Hide()
        {
            UIUtils.Run_On_UI_Thread_Async(Hide_);
        }

        // For easier using syntax
        public void Dispose()
        {
            Hide();
        }

        #endregion

        #region Implementation

        private void On_Panel_Cancel_Requested(Object s, EventArgs e)
        {
            OnCancelRequested();
        }

        protected virtual void OnCancelRequested()
        {
            CancelRequested?.Invoke(this, new EventArgs());
        }

        private void Show_()
        {
            // Subscribed on show and removed on hide, so cancel clicks are raised as
            // CancelRequested only while the overlay is shown.
            Panel.CancelRequested += On_Panel_Cancel_Requested;
            Overlay.Show();

            Shown = true;
        }

        private void Hide_()
        {
            // Does nothing if the overlay is not shown, so calling both Hide and Dispose is
            // harmless.
            if (Shown)
            {
                Panel.CancelRequested -= On_Panel_Cancel_Requested;

                Overlay.Hide();

                Shown = false;
            }
        }

        #endregion
    }
}
