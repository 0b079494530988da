/*
 * Popup frame that shows one of its two backgrounds according to the global PopupManager.Mode.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for PopupFrameControl.xaml
    /// </summary>
    internal partial class PopupFrameControl : UserControl
    {
        public PopupFrameControl()
        {
            InitializeComponent();
            // Mode is read only here, so a later mode change does not affect an existing frame; in
            // Window mode both backgrounds get SetVisible(false).
            Opaque_Background.SetVisible(PopupManager.Mode == PopupMode.OpaquePopup);
            Transparent_Background.SetVisible(PopupManager.Mode == PopupMode.TransparentPopup);
        }
    }
}
