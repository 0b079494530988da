using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A normal GroupBox except user can set the border + title background.
    /// </summary>
    public class CustomGroupBox : GroupBox
    {
        public enum StyleID
        {
            GrayWithOutline1,
            GrayWithShadow1,
            GrayWithShadow2,
            GrayWithShadow3,
            WhiteWithOutline1,
            WhiteWithShadow1,
            WhiteWithShadow2,
            WhiteWithShadow3,
        }

        // Statics.
        // ------------------------------------------------------------------------------------------

        public static DependencyProperty Show_Header_Property;
        public static DependencyProperty Style_ID_Property;

        private static CustomStyleHelper<StyleID> Style_Helper;

        static CustomGroupBox()
        {
            // Register Dependency Properties here because we need to refer to the callback objects
            Show_Header_Property = DependencyProperty.Register(
                "Show_Header",
                typeof(bool),
                typeof(CustomGroupBox),
                new FrameworkPropertyMetadata(
                        true,
                        FrameworkPropertyMetadataOptions.None,
                        new PropertyChangedCallback((sender, e) =>
                        {
                            (sender as CustomGroupBox).On_Show_Header_Changed(e);
                        })));

            Style_ID_Property = DependencyProperty.Register(
                "Style_ID",
                typeof(StyleID),
                typeof(CustomGroupBox),
                new FrameworkPropertyMetadata(
                        StyleID.GrayWithOutline1,
                        FrameworkPropertyMetadataOptions.None,
                        new PropertyChangedCallback((sender, e) =>
                        {
                            (sender as CustomGroupBox).On_Style_ID_Changed(e);
                        })));
                                        
            // Load resources
            var Resource_Dictionary = UIUtils.Load_Shared_Resources("/Standard_Style_Dictionary.xaml");

            // Style
            Style_Helper = new CustomStyleHelper<StyleID>();
            // Only these styles are registered, all without images; picking a style missing here
            // throws when the dictionary is read.
            Style_Helper.Add(StyleID.GrayWithOutline1);
            Style_Helper.Add(StyleID.GrayWithShadow1);
            Style_Helper.Add(StyleID.GrayWithShadow2);
            Style_Helper.Add(StyleID.GrayWithShadow3);
            Style_Helper.Add(StyleID.WhiteWithOutline1);
            Style_Helper.Add(StyleID.WhiteWithShadow1);
            Style_Helper.Add(StyleID.WhiteWithShadow2);
            Style_Helper.Add(StyleID.WhiteWithShadow3);
        }

        // Constructor.
        // ------------------------------------------------------------------------------------------

        /// <summary>
        /// Create the custom Style and apply it to the CustomNinePatchGroupBox.
        /// </summary>
        public CustomGroupBox()
        {
            // give the control default size, because default size = 0 which is hard to see
            Width = Height = 100.0;
            
            // Default header
            Header = "Header";

            // Style.BasedOn doesn't work.
            Set_Style();
            // The header part exists only after the template is applied, so visibility is applied
            // again when the control loads.
            Loaded += CustomGroupBox_Loaded;
        }

        // Exposed Properties.
        // ------------------------------------------------------------------------------------------

        // Show_Header
        
        [Category("ValmeRix"), Description("Whether to show the header portion of the group box.")]
        public bool Show_Header
        {
            get { return (bool)GetValue(Show_Header_Property); }
            set { SetValue(Show_Header_Property, value); }
        }

        // Style_ID
        [Category("ValmeRix"), Description("Switch between canned styles CustomGroupBox supports.")]
        public StyleID Style_ID
        {
            get { return (StyleID)GetValue(Style_ID_Property); }
            set { SetValue(Style_ID_Property, value); }
        }


        // Event Handlers.
        // ------------------------------------------------------------------------------------------
        
        private void CustomGroupBox_Loaded(object sender, RoutedEventArgs e)
        {
            SetHeaderVisibility();
        }
        
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Draws the style's nine-patch image after the base rendering, so it sits on top of
            // what the base draws.
            Style_Helper.OnRender(Style_ID, this, drawingContext);
            // Re-applies header visibility on each render, in case the template changed since
            // Loaded.
            SetHeaderVisibility();
        }

        protected void On_Show_Header_Changed(DependencyPropertyChangedEventArgs e)
        {
            SetHeaderVisibility();

            // This fixes issue with early renderer not paying attention to template change.  Do it at the appropriate
            // level AFTER done rendering.
            // Another reason for doing this is this draws the NinePatch style on top of the template screwing that up.
            InvalidateVisual();     
        }

        private void SetHeaderVisibility()
        {
            // Returns null when the template has no element named Header, and the method then does
            // nothing.
            var Header_Control = (UIElement)Template.FindName("Header", this);
            if (Header_Control != null)
            {
                // Sets visibility only when it differs, so the call from OnRender does not trigger
                // needless layout work.
                if (Header_Control.GetVisible() != Show_Header)
                    Header_Control.SetVisible(Show_Header);
            }
        }

        protected void On_Style_ID_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Replacing Style can change the template, so a redraw is requested afterwards.
            Set_Style();

            // This fixes issue with early renderer not paying attention to template change.  Do it at the appropriate
            // level AFTER done rendering.
            // Another reason for doing this is this draws the NinePatch style on top of the template screwing that up.
            InvalidateVisual();     
        }

        // Helper Functions.
        // ------------------------------------------------------------------------------------------
        
        private void Set_Style()
        {
            Style_Helper.Set_Style(Style_ID, this);
        }
    }
}
