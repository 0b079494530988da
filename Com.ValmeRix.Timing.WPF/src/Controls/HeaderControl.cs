/*
 * Shows a header whose look comes from one of three themed user controls, chosen by Theme and kept
 * as a child of this grid. Loading the control or changing Theme runs Update_Theme, which removes
 * the old child, builds the one for the current Theme and hands it the current Text. Later Text
 * changes go straight into whatever child exists. The current_theme field records which theme was
 * last built, so a repeated call with an unchanged Theme does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Hosts one themed user control as its only managed child and swaps it when Theme changes; the
    /// child must implement ITextControl so Text can be forwarded.
    /// </summary>
    public class HeaderControl : Grid
    {

        public enum HeaderTheme
        {
            RoundedGradientBG1,
            MostlySquareWhiteBG1,
            MostlySquareGreyBG1
        }


        internal interface ITextControl
        {
            string Text { get; set; }
        }

        public static DependencyProperty Theme_Property = DependencyProperty.Register(
            "Theme",
            typeof(HeaderTheme),
            typeof(HeaderControl),
            new FrameworkPropertyMetadata(
                HeaderTheme.RoundedGradientBG1,
                FrameworkPropertyMetadataOptions.None,
                OnThemeChanged
                )
            );

        public static DependencyProperty Text_Property = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(HeaderControl),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.None,
                OnTextChanged

                )
            );




        [Category( "ValmeRix")]
        [Description("The theme/style of the control. We have a bunch of canned styles that can be applied.")]
        public HeaderTheme Theme
        {
            get { return (HeaderTheme)GetValue(Theme_Property); }
            set { SetValue(Theme_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("The text to display in the label area.")]
        public string Text
        {
            get { return (string)GetValue(Text_Property); }
            set { SetValue(Text_Property, value); }
        }

        /// <summary>
        /// Null until the first child is built, so the first Update_Theme call always builds one;
        /// after that it equals the theme of the live child.
        /// </summary>
        HeaderTheme? current_theme;
        UserControl user_control;

        public HeaderControl()
        {
            // WPF raises no change callback for a property left at its default, so a header whose
            // Theme is never set gets its first child here; if Theme was set earlier, its callback
            // has already built the child and this call finds current_theme equal and does
            // nothing.
            this.Loaded += HeaderControl_Loaded;
        }

        void HeaderControl_Loaded(object sender, RoutedEventArgs e)
        {
            Update_Theme();
        }


        static void OnThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as HeaderControl).Update_Theme();
        }

        void Update_Theme()
        {
            if (current_theme != Theme)
            {
                if (user_control != null)
                {
                    // Only the child this control added is removed; any other children placed in
                    // the grid stay.
                    Children.Remove(user_control);
                }
                switch (Theme)
                {
                    case HeaderTheme.MostlySquareWhiteBG1:
                        user_control = new HeaderControl_MostlySquareWhiteBG1();
                        break;
                    case HeaderTheme.RoundedGradientBG1:
                        user_control = new HeaderControl_RoundedGradientBG1();
                        break;
                    case HeaderTheme.MostlySquareGreyBG1:
                        user_control = new HeaderControl_MostlySquareGreyBG1();
                        break;
                    default:
                        // Reached only when Theme holds an integer cast to HeaderTheme that
                        // matches none of its three members.
                        throw new Exception("Invalid header control theme.");
                }

                // NaN is WPF's Auto size, so the child sizes to the grid cell instead of keeping
                // any fixed Height or Width it sets.
                user_control.Height = double.NaN;
                user_control.Width = double.NaN;

                (user_control as ITextControl).Text = Text;

                current_theme = Theme;
                Children.Add(user_control);
            }
            
        }

        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HeaderControl IC = (d as HeaderControl);
            // Before the first child exists, the text is held only in the property; Update_Theme
            // copies it into the child when it builds one, so text set before loading is not lost.
            if( IC.user_control != null )
            {
                (IC.user_control as ITextControl).Text = IC.Text;
            }
        }

    }
}
