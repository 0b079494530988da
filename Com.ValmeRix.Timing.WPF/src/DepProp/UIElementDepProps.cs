namespace Com.ValmeRix.Timing.WPF.DepProp {
    using System.Windows;

    /// <summary>
    /// Attached properties shared by the framework's controls.
    /// </summary>
    public static class UIElementDepProps {
        /// <summary>
        /// Whether the element still waits for the user's input.
        /// </summary>
        public static readonly DependencyProperty Input_Needed_Property = DependencyProperty.RegisterAttached("Input_Needed", typeof(bool), typeof(UIElementDepProps),
            new FrameworkPropertyMetadata(false));

        public static bool GetInput_Needed(DependencyObject element) { return (bool)element.GetValue(Input_Needed_Property); }

        public static void SetInput_Needed(DependencyObject element, bool value) { element.SetValue(Input_Needed_Property, value); }
    }
}
