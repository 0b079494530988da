using System;
using System.Threading.Tasks;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF.ICS
{
    /// <summary>
    /// The Si512x wizard's own write path: a dialog that shows the start control, writes the design to
    /// the board through its API while the progress control shows, then shows the finish control.
    /// Result tells whether the design was written.
    /// </summary>
    public class PartWizardICSUploader
    {
        private readonly WizardWindow window;
        private readonly Si512xDesign design;
        private readonly Si512xAPI api;

        public PartWizardICSUploader(WizardWindow window, Si512xDesign design, Si512xAPI api)
        {
            this.window = window;
            this.design = design;
            this.api = api;
        }

        public bool Result { get; private set; }

        public bool Show_Dialog(Window parent_window)
        {
            this.window.Owner = parent_window;
            this.window.Content = new ICSUploadStartControl();
            this.window.Loaded += async (sender, e) =>
            {
                this.window.Content = new ICSUploadProgressControl();
                try
                {
                    await Task.Run(() => this.design.Write(this.api));
                    this.Result = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this.window, ex.Message, "Write Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                    this.Result = false;
                }
                this.window.Content = new ICSUploadFinishControl();
            };
            return this.window.ShowDialog() == true;
        }
    }
}
