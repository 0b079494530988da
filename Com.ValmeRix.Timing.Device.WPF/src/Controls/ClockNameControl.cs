/*
 * Shows a clock's name in a label sized by the configured text font size. Content is set in one of
 * two ways: Bind looks the name up in a design and shows the clock's Name, or a change to Tag
 * replaces Content with the Tag's text. Whichever happens last wins.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class ClockNameControl : Label, IBindClock, IBindClock<ISingleDeviceDesign>
    {
        #region Construction Methods

        public ClockNameControl()
            : base()
        {
            base.FontSize = UIConfig.Text_Font_Size;

            // Watches Tag through its property descriptor, so every Tag change rewrites Content,
            // including one made through the interface property below.
            DependencyPropertyDescriptor.FromProperty(FrameworkElement.TagProperty, typeof(FrameworkElement)).AddValueChanged(this, TagChanged);
        }
       
        #endregion

        #region Construction Methods

        public void Bind(ISingleDeviceDesign design, string clock_name)
        {
            IClockIndexedConfig clock = design.Meta.Input_Or_Output(clock_name);
            // An unknown name hides the label and leaves Content as it was.
            this.SetVisible(clock != null);
            if (clock != null)
            {
                this.Bind(clock);
            }
        }

        public virtual void Bind(IClockConfig clock)
        {
            this.Content = clock.Name;
        }

        #endregion

        #region Support Methods

        private void TagChanged(object s, EventArgs e)
        {
            string tag_s = (this.Tag != null) ? this.Tag.ToString() : "";
            this.Content = tag_s;
        }

        #endregion

        #region IBindClock Implementaiton

        object IBindClock<ISingleDeviceDesign>.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }


        #endregion

    }

}
