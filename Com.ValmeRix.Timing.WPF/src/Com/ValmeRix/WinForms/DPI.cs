using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.ValmeRix.WinForms
{
    /// <summary>The display's dots per inch.</summary>
    public static class DPI
    {
        /// <summary>Dots per inch that Windows uses on this display (96 at 100 %).</summary>
        public static double Current
        {
            get
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                    return g.DpiX;
            }
        }
    }

    /// <summary>Scales Windows Forms controls' fonts to the display's DPI.</summary>
    public static class DPIResize
    {
        /// <summary>
        /// Each control's font is scaled by the display's DPI over 96, and with include_children its
        /// child controls' too. scale_fonts false leaves them as they are.
        /// </summary>
        public static void Custom_Scale_Controls_Font(bool scale_fonts, bool include_children, params Control[] controls)
        {
            if (!scale_fonts)
                return;
            float factor = (float)(DPI.Current / 96.0);
            if (factor == 1f)
                return;
            foreach (Control control in controls)
                Scale_Font(control, factor, include_children);
        }

        static void Scale_Font(Control control, float factor, bool include_children)
        {
            Font before = control.Font;
            control.Font = new Font(before.FontFamily, before.Size * factor, before.Style);
            if (include_children)
                foreach (Control child in control.Controls)
                    // A child that inherits its parent's font has just been scaled with it.
                    if (!ReferenceEquals(child.Font, control.Font))
                        Scale_Font(child, factor, true);
        }
    }
}
