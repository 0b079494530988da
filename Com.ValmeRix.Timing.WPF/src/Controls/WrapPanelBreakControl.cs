using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Wrap panel does not break to new line if your element is too big to fit. In this case, e.g. if ItemIndent is greater than wrap panel width, put WrapPanelBreakControl before that element- essentiall a new line that is as wide as the wrap panel itself.         
    /// </summary>
    public class WrapPanelBreakControl : FrameworkElement
    {
        /// <summary>
        /// Zero-height element that is as wide as the nearest parent WrapPanel, forcing the next
        /// child onto a new line.
        /// </summary>
        public WrapPanelBreakControl()
        {
            Height = 0;

            // Binds to the nearest WrapPanel's ActualWidth, so the break follows the panel when it
            // resizes.
            Binding binding = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(WrapPanel), 1),
                Path = new PropertyPath(nameof(ActualWidth)),
            };

            BindingOperations.SetBinding(this, WidthProperty, binding);
        }
    }
}
