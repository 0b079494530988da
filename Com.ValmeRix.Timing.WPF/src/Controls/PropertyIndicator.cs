using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A mark beside the editors of one property (the Si538x PLL panel's fastlock, hitless switching,
    /// holdover and ramp settings). The code states no more than Bind(object, property, editors):
    /// the mark shows while every editor of the property is disabled, so the value is not the
    /// user's to change here, and its tooltip gives the property and its current value.
    /// </summary>
    public class PropertyIndicator : UserControl
    {
        readonly TextBlock Mark = new TextBlock { Text = "\u25CF", Foreground = Brushes.SteelBlue, VerticalAlignment = VerticalAlignment.Center };
        GenericBinding Member;
        UIElement[] Editors = new UIElement[0];

        public PropertyIndicator()
        {
            Content = Mark;
            Visibility = Visibility.Collapsed;
        }

        public void Bind(object obj, string property, UIElement[] editors)
        {
            Member?.Dispose();
            foreach (UIElement editor in Editors)
                editor.IsEnabledChanged -= Editor_IsEnabledChanged;

            Member = new GenericBinding(obj, property, (sender, e) => UIUtils.Run_On_UI_Thread_Async(Update));
            Editors = editors ?? new UIElement[0];
            foreach (UIElement editor in Editors)
                editor.IsEnabledChanged += Editor_IsEnabledChanged;
            Update();
        }

        void Editor_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) { Update(); }

        void Update()
        {
            if (Member == null)
                return;
            this.SetVisible(Editors.Length > 0 && Editors.All(x => !x.IsEnabled), true);
            ToolTip = Member.Property + ": " + Member.Get_With_Catch();
        }
    }
}
