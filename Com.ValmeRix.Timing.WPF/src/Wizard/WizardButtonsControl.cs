namespace Com.ValmeRix.Timing.WPF.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// The wizard's button bar: the custom buttons on the left, the custom right buttons and the standard
    /// buttons (Previous, Next, Finish, Cancel, Close, Copy) on the right. Custom buttons start hidden.
    /// </summary>
    public class WizardButtonsControl : DockPanel
    {
        readonly Dictionary<WizardButtonID, Button> mButtons = new Dictionary<WizardButtonID, Button>();

        public WizardButtonsControl()
        {
            LastChildFill = false;
            var left = new StackPanel { Orientation = Orientation.Horizontal };
            var right = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(left, Dock.Left);
            DockPanel.SetDock(right, Dock.Right);
            Children.Add(left);
            Children.Add(right);

            // Distinct: the other names (Back, Prev, Custom_0, ...) are the same buttons.
            foreach (WizardButtonID id in Enum.GetValues(typeof(WizardButtonID)).Cast<WizardButtonID>().Distinct())
            {
                bool custom = ((int)id & 0x10000) != 0;
                var button = new Button { Content = Caption_Of(id), MinWidth = 75, Margin = new Thickness(3) };
                mButtons[id] = button;
                if (custom)
                {
                    button.Visibility = Visibility.Collapsed;
                    if (id <= WizardButtonID.CustomLeft4) left.Children.Add(button); else right.Children.Add(button);
                }
            }
            foreach (WizardButtonID id in new[] { WizardButtonID.CopyToClipboard, WizardButtonID.Previous, WizardButtonID.Next, WizardButtonID.Finish, WizardButtonID.Cancel, WizardButtonID.Close })
                right.Children.Add(mButtons[id]);
            mButtons[WizardButtonID.Next].IsDefault = true;
        }

        static string Caption_Of(WizardButtonID id)
        {
            switch (id)
            {
                case WizardButtonID.Next: return "Next >";
                case WizardButtonID.Previous: return "< Back";
                case WizardButtonID.CopyToClipboard: return "Copy to Clipboard";
                default: return id.ToString();
            }
        }

        public Button this[WizardButtonID id] => mButtons[id];

        public WizardButtonState State_Of(WizardButtonID id)
        {
            Button b = mButtons[id];
            return b.Visibility != Visibility.Visible ? WizardButtonState.Hidden : b.IsEnabled ? WizardButtonState.Enabled : WizardButtonState.Disabled;
        }

        public void State_Of(WizardButtonID id, WizardButtonState state)
        {
            Button b = mButtons[id];
            // Next turned into Finish reads Finish and stays enabled: the engine's own Finish state, queued
            // after it, can't hide it, and on a flow's last page Next ends the edit as Finish does.
            if (state == WizardButtonState.Finish)
            {
                b.Content = "Finish";
                state = WizardButtonState.Enabled;
            }
            else if (Equals(b.Content, "Finish") && id != WizardButtonID.Finish)
                b.Content = Caption_Of(id);
            b.Visibility = state == WizardButtonState.Hidden ? Visibility.Collapsed : Visibility.Visible;
            b.IsEnabled = state == WizardButtonState.Enabled || state == WizardButtonState.Is_Default;
            b.IsDefault = state == WizardButtonState.Is_Default;
        }

        public void Rename_And_Resize(WizardButtonID id, string caption, double width)
        {
            mButtons[id].Content = caption;
            if (width > 0) mButtons[id].Width = width;
        }

        public WizardButtonID? Find_ID_From_UI_Element(Button button)
        {
            foreach (var kv in mButtons)
                if (kv.Value == button) return kv.Key;
            return null;
        }

        /// <summary>Shows the bar once the page that set the states is in place.</summary>
        public void Finish_Revealing()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>Presses Next, as the user would; nothing happens while Next is hidden or disabled.</summary>
        public void Goto_Next()
        {
            Button next = mButtons[WizardButtonID.Next];
            if (next.Visibility == Visibility.Visible && next.IsEnabled)
                next.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, next));
        }
    }
}
