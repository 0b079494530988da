/*
 * Keeps a static registry of style keys, each with an optional nine-patch image, and applies
 * entries to elements in two steps. Set_Style assigns the application resource Style stored under
 * the key's name and, for image styles, builds an image helper. OnRender then draws that helper
 * over the element, but only when the current key has an image.
 */
using System.Windows;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Helper class for styling CustomGroupBox, CustomTab.
    /// </summary>
    public class CustomStyleHelper<TStyleID>
    {
        private class StyleIDProperties              // Properties of each style available for GroupBox.
        {
            public TStyleID ID;
            public string Resource_Name;                 // In resources.
            public Thickness Image_Fixed_Sides;

            /// <summary>
            /// A style counts as an image style only when it was added with fixed sides, because
            /// only that overload sets Resource_Name.
            /// </summary>
            public bool Has_Image
            {
                get { return !string.IsNullOrEmpty(Resource_Name); }
            }
        }

        private class StyleIDDictionary : AnyEnumKeyDictionary<TStyleID, StyleIDProperties>
        {
            public void Add(TStyleID ID, StyleIDProperties Properties)
            {
                // Writing the key into the entry lets Set_Style rebuild the resource key from the
                // stored properties.
                Properties.ID = ID;
                base[ID] = Properties;
            }

            public void Add(TStyleID ID)
            {
                Add(ID, new StyleIDProperties());
            }

            public void Add(TStyleID ID, Thickness Image_Fixed_Sides)
            {
                // For example, key GrayWithShadow1 gets the resource name
                // GrayWithShadow1_NinePatch.png.
                var Properties = new StyleIDProperties
                {
                    Resource_Name = ID.ToString() + @"_NinePatch.png",
                    Image_Fixed_Sides = Image_Fixed_Sides
                };
                Add(ID, Properties);
            }
        }

        /// <summary>
        /// Each Set_Style call for an image style replaces this helper, and no call clears it.
        /// OnRender skips a leftover helper because it checks the current key's Has_Image first.
        /// </summary>
        private NinePatchImageHelper NinePatchImageHelper_;

        /// <summary>
        /// Static fields exist once per closed generic type, so every helper with the same TStyleID
        /// shares this registry.
        /// </summary>
        private static StyleIDDictionary StyleIDProperties_Dict = new StyleIDDictionary();

        /// <summary>
        /// Adds style to the dictionary.
        /// </summary>
        public void Add(TStyleID id, Thickness image_fixed_sides)
        {
            StyleIDProperties_Dict.Add(id, image_fixed_sides);
        }

        /// <summary>
        /// Adds non-NinePatched style to the dictionary.
        /// </summary>
        public void Add(TStyleID id)
        {
            StyleIDProperties_Dict.Add(id);
        }

        /// <summary>
        /// Apply style and removes previous style NinePatch image (if any).
        /// </summary>
        public void Set_Style(TStyleID style_id, FrameworkElement element)
        {
            var Style_Properties = StyleIDProperties_Dict[style_id];
            element.Style = (Style)Application.Current.Resources[Style_Properties.ID.ToString()];
            if (Style_Properties.Has_Image)
                NinePatchImageHelper_ = new NinePatchImageHelper(UIUtils.Get_Bitmap_Source_From_Resource(@"Com.ValmeRix.Timing.WPF.Controls;component/Group_Box_Styles/" + Style_Properties.Resource_Name), Style_Properties.Image_Fixed_Sides);
        }

        /// <summary>
        /// Renders the NinePatchGroupBox.
        /// </summary>
        public void OnRender(TStyleID style_id, FrameworkElement element, DrawingContext drawingContext)
        {
            var Style_Properties = StyleIDProperties_Dict[style_id];
            // Set_Style must first have run for an image style on this helper; otherwise the field
            // is still null when an image key reaches this line.
            if (Style_Properties.Has_Image)
                NinePatchImageHelper_.Render(drawingContext, element);
        }
    }
}
