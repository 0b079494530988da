namespace Com.ValmeRix.Timing.WPF.Controls {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// One button that toggles a task between running and stopped: it asks through TaskStartRequested or
    /// TaskStopRequested, and a handler that sets Cancel keeps the current state.
    /// </summary>
    public class StartStopButtonControl : Button {
        public event EventHandler<CancelEventArgs> TaskStartRequested;
        public event EventHandler<CancelEventArgs> TaskStopRequested;

        public string Start_Caption { get; set; } = "Resume";
        public string Stop_Caption { get; set; } = "Pause";

        public bool Is_Running { get; private set; }

        public StartStopButtonControl() {
            Content = Start_Caption;
        }

        protected override void OnClick() {
            base.OnClick();
            if (Is_Running) Stop(); else Start();
        }

        /// <summary>Requests the start; the button shows Stop once no handler refused.</summary>
        public void Start() {
            var e = new CancelEventArgs();
            TaskStartRequested?.Invoke(this, e);
            if (e.Cancel) return;
            Is_Running = true;
            Content = Stop_Caption;
        }

        public void Stop() {
            var e = new CancelEventArgs();
            TaskStopRequested?.Invoke(this, e);
            if (e.Cancel) return;
            Is_Running = false;
            Content = Start_Caption;
        }
    }
}
