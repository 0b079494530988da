// Stand-in for WpfScreenHelper.Screen (the WpfScreenHelper library): the monitor a WPF window is on,
// in device-independent units. Hands on to Windows Forms' Screen.
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace WpfScreenHelper
{
    public class Screen
    {
        readonly System.Windows.Forms.Screen screen;
        readonly Matrix from_device;

        Screen(System.Windows.Forms.Screen screen, Matrix from_device)
        {
            this.screen = screen;
            this.from_device = from_device;
        }

        public static Screen FromWindow(Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            var source = PresentationSource.FromVisual(window);
            Matrix m = source?.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice : Matrix.Identity;
            return new Screen(System.Windows.Forms.Screen.FromHandle(handle), m);
        }

        /// <summary>The monitor's area without the task bar.</summary>
        public Rect WorkingArea
        {
            get
            {
                var r = screen.WorkingArea;
                return new Rect(from_device.Transform(new Point(r.Left, r.Top)), from_device.Transform(new Point(r.Right, r.Bottom)));
            }
        }
    }
}
