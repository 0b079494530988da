/*
 * A StackPanel that can space its children evenly. When Auto_Margin is nonzero, it replaces each
 * FrameworkElement child's Margin with a gap on the side facing the next child: the right side for
 * horizontal layout and the bottom side for vertical layout. The last child gets no gap. The
 * spacing is reapplied when the panel loads, whenever a visual child is added or removed, and
 * whenever Auto_Margin changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Extends functionaliy of WPF stack panel.
    /// </summary>
    public class SiStackPanel : StackPanel
    {
        public SiStackPanel()
        {
            this.Loaded += SiStackPanel_Loaded;
        }

        /// <summary>
        /// The change callback reapplies the spacing, so a new value takes effect at runtime. The
        /// default of 0 turns the feature off.
        /// </summary>
        public static DependencyProperty Auto_Margin_Property = DependencyProperty.Register("Auto_Margin", typeof(int), typeof(SiStackPanel),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None, ((d, e) => ((SiStackPanel)d)._Auto_Margin())));
        [Category("ValmeRix"), Description("Automatically sets a margin between adjacent controls. Does this by setting each child control's Margin as appropriate. Handles vertical or horizontal layout, and does not set margin for first and last controls.")]
        public int Auto_Margin
        {
            get
            {
                return (int)this.GetValue(Auto_Margin_Property);
            }
            set
            {
                this.SetValue(Auto_Margin_Property, value);
            }
        }

        private void SiStackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            _Auto_Margin();
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            _Auto_Margin();
        }

        /// <summary>
        /// When Auto_Margin is 0, this returns without touching any child, so margins set by an
        /// earlier nonzero value stay in place. Otherwise each child's whole Margin is overwritten.
        /// For example, with three horizontal children and Auto_Margin 5, the margins become
        /// (0,0,5,0), (0,0,5,0) and (0,0,0,0).
        /// </summary>
        private void _Auto_Margin()
        {
            if (this.Auto_Margin != 0)
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    // Children that are not FrameworkElements are skipped but still count toward
                    // the index. If such a child is last, the child before it keeps its gap.
                    FrameworkElement child = this.Children[i] as FrameworkElement;
                    if (child != null)
                    {
                        int right = (i == this.Children.Count - 1) ? 0 : this.Auto_Margin;
                        child.Margin = (this.Orientation == Orientation.Horizontal) ?
                            new Thickness(0, 0, right, 0) : new Thickness(0, 0, 0, right);
                    }
                }
            }
        }
    }
}
