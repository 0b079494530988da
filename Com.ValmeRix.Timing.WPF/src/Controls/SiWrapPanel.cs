/*
 * A wrap panel that gives every child the same ItemMargin, writing it onto each FrameworkElement
 * child at the start of every measure and arrange pass. This means children added later pick it up
 * without extra wiring.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public class SiWrapPanel : WrapPanel
    {
        /// <summary>
        /// AffectsMeasure makes a change of ItemMargin trigger a new measure pass, which reapplies
        /// the margin to every child.
        /// </summary>
        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(
            "ItemMargin",
            typeof(Thickness),
            typeof(SiWrapPanel),
            new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsMeasure)
            );

        public Thickness ItemMargin
        {
            get { return (Thickness)GetValue(ItemMarginProperty); }
            set { SetValue(ItemMarginProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Apply_Item_Margins();

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Apply_Item_Margins();

            return base.ArrangeOverride(finalSize);
        }

        private void Apply_Item_Margins()
        {
            var children = InternalChildren;

            for (int i = 0, count = children.Count; i < count; i++)
            {
                // Overwrites any margin a child set itself. WrapPanelBreakControl children are
                // skipped so a break, whose width follows the panel's width, is not pushed past it
                // by margins.
                if (children[i] is FrameworkElement element && (element is WrapPanelBreakControl) == false)
                {
                    element.Margin = ItemMargin;
                }
            }
        }
    }
}
