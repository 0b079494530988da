using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// 
    /// </summary>
    public enum PopupMode
    {
        /// <summary>
        /// transparent and clickable only in rectangular region
        /// around the control
        /// </summary>
        TransparentPopup,
        /// <summary>
        /// traditional popup
        /// </summary>
        OpaquePopup,
        /// <summary>
        /// full blown window
        /// </summary>
        Window
    }
            
    /// <summary>
    /// 
    /// </summary>
    public interface IPopupManager
    {
        /// <summary>
        /// BeforePopup, CreatedControl and PopupClosed let listeners hook each stage of a popup's
        /// life.
        /// </summary>
        event EventHandler PopupClosed;
        event EventHandler BeforePopup;
        event EventHandler CreatedControl;
        void Hide();
        void Hide(bool animate);
        bool Is_Shown { get; set; }
        PopupEditControl Popup_Edit { get; set; }
        void Show();
        /// <summary>
        /// The overload with an anchor positions the popup relative to that element.
        /// </summary>
        void Show(FrameworkElement anchor_element);
    }
}
