namespace Com.ValmeRix.Timing.WPF.Controls {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    /// <summary>
    /// A link with a text and a Url. Clicking raises BeforeNavigate; unless a handler cancels it, the Url
    /// (or the text when there is no Url) is opened by the shell.
    /// </summary>
    public class HyperlinkControl : ContentControl {
        public class BeforeNavigateEventArgs : CancelEventArgs {
            public string Url { get; set; }
        }

        public delegate void BeforeNavigateEventHandler(object sender, BeforeNavigateEventArgs e);

        public event BeforeNavigateEventHandler BeforeNavigate;

        readonly Run run = new Run();

        public HyperlinkControl() {
            var link = new Hyperlink(run);
            link.Click += Link_Click;
            Content = new TextBlock(link);
        }

        public string Text {
            get { return run.Text; }
            set { run.Text = value; }
        }

        public string Url { get; set; }

        void Link_Click(object sender, RoutedEventArgs e) {
            var args = new BeforeNavigateEventArgs { Url = string.IsNullOrEmpty(Url) ? Text : Url };
            BeforeNavigate?.Invoke(this, args);
            if (args.Cancel || string.IsNullOrEmpty(args.Url)) return;
            Process.Start(new ProcessStartInfo(args.Url) { UseShellExecute = true });
        }
    }
}
