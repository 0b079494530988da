namespace Com.ValmeRix.Timing.WPF.Controls
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Media;

    /// <summary>
    /// A popup that stays with its window in the z-order instead of floating above every other program.
    /// </summary>
    public class PopupNonTopmost : Popup
    {
        static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOACTIVATE = 0x0010, SWP_NOOWNERZORDER = 0x0200;

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            if (Child != null && PresentationSource.FromVisual(Child) is HwndSource source)
                SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE | SWP_NOOWNERZORDER);
        }
    }

    /// <summary>
    /// The frame the popup manager puts around a popup's control: a border holding the content panel.
    /// </summary>
    public class PopupManagerBorder : UserControl
    {
        public PopupManagerBorder()
        {
            Border = new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Background = SystemColors.ControlBrush,
                Child = Panel_Content = new Grid()
            };
            Content = Border;
        }

        public Border Border { get; }
        public Grid Panel_Content { get; }
    }
}
