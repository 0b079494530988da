/*
 * A wizard page that fills its parent and, each time it is shown, binds the notes-and-scratch
 * control to the current Design and to that design's Config.Misc section.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.Controls.DeviceIDs;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Intro;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Core.DataStructures;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for NotesAndScratchPageControl.xaml
    /// </summary>
    public partial class NotesAndScratchPageControl : WizardPageBaseControl
    {
        #region Constructor

        public NotesAndScratchPageControl()
        {
            this.InitializeComponent();

            // The page takes its size from the wizard area rather than from its contents.
            this.Sizes_To_Parent();
        }

        #endregion

        #region Public methods

        public override void Show(WizardShowPageMode mode)
        {
            // The base page runs before the bind, so the Design it exposes is the one the control
            // receives.
            base.Show(mode);

            // The bind is repeated on every visit, so edits made elsewhere to the Design are
            // picked up. Design.Config must be set by now, since Misc is read from it directly.
            this.design_id_notes_scratch_control.Bind(this.Design, this.Design.Config.Misc);
        }

        #endregion
    }
}
