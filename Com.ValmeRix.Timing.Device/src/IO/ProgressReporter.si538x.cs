using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Start of a long job's progress: its range and the step's message (an indeterminate job
    /// has no range).
    /// </summary>
    public class ProgressBarStartEventArgs : EventArgs
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public bool Is_Indeterminate { get; set; }
        public string Message { get; set; }
    }

    public class ProgressBarValueEventArgs : EventArgs
    {
        public int Value { get; set; }
    }

    public class ProgressBarMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// A job that reports its progress (the firmware downloader): begin with a range or
    /// indeterminate, update the value, end; listeners draw the progress bar.
    /// </summary>
    public abstract class ProgressReporter
    {
        public event EventHandler<ProgressBarStartEventArgs> ProgressBarStart;
        public event EventHandler<ProgressBarValueEventArgs> ProgressBarValueUpdate;
        public event EventHandler<ProgressBarMessageEventArgs> ProgressBarMessageUpdate;
        public event EventHandler ProgressBarEnd;

        protected void Begin_Progress(int minimum, int maximum, string message)
        {
            ProgressBarStart?.Invoke(this, new ProgressBarStartEventArgs { Minimum = minimum, Maximum = maximum, Message = message });
        }

        protected void Begin_Indeterminate_Progress(string message)
        {
            ProgressBarStart?.Invoke(this, new ProgressBarStartEventArgs { Is_Indeterminate = true, Message = message });
        }

        protected void Update_Progress(int value)
        {
            ProgressBarValueUpdate?.Invoke(this, new ProgressBarValueEventArgs { Value = value });
        }

        protected void End_Progress()
        {
            ProgressBarEnd?.Invoke(this, EventArgs.Empty);
        }
    }
}
