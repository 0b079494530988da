/*
 * Shows a 22x22 status image for one clock output of a single-device design, chosen from two
 * bitmaps kept in a private resource dictionary. Bind looks up the output, refreshes once, then
 * attaches a listener so later crosstalk, bandwidth or mode changes call Update again. Update
 * picks the collision image when harmonic or fundamental crosstalk is found, fades to it at the
 * opacity from Target_Opacity, and rebuilds the HTML tooltip from Compute_ToolTip. Until Bind sets
 * Output, Update does nothing.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Free.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ArgumentException = System.ArgumentException;
using PropertyChangedListener = A.PropertyChangedListener;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    using Crosstalk = Com.ValmeRix.Timing.Device.Data.Crosstalk;

    /// <summary>
    /// Icon that fades between an OK and a collision image for one output's crosstalk state, with
    /// an HTML tooltip listing its warnings.
    /// </summary>
    public class ClockOutputCrosstalkIndicatorControl2 : UserControl, IBindClock, IBindClock<ISingleDeviceDesign>
    {
        #region Construction Methods

        public ClockOutputCrosstalkIndicatorControl2()
            : base()
        {
            // Builds the image and resources before the opacity below is touched, since
            // Indicator_Image is null until Initialize runs.
            Initialize();

            if (UIUtils.Is_Run_Time(this))
            {
                // The image is made fully opaque only at run time; Update later sets its opacity
                // by fading.
                this.Indicator_Image.Opacity = 1;
            }
        }

        /// <summary>
        /// Must run once per instance: adding the same resource keys again would throw on the
        /// duplicate key, and the image becomes the control's single child.
        /// </summary>
        private void Initialize()
        {
            this.Available_Resources = new ResourceDictionary();
            // Merges the shared AlternateResources.xaml dictionary, found from this type and the
            // file name, so its entries sit in Available_Resources alongside the two images.
            this.Available_Resources.MergedDictionaries.Add(SharedResourceDictionary.Resource_Dictionary(UIUtils.PackURI_To_String(typeof(ClockOutputCrosstalkIndicatorControl2), "AlternateResources.xaml")));
            this.Available_Resources.Add("xtalk_OK", new BitmapImage(new Uri("pack://application:,,,/Device.WPF;component/Device/Controls/Crosstalk_Status-OK-22x22.png", UriKind.Absolute)));
            this.Available_Resources.Add("xtalk_COL", new BitmapImage(new Uri("pack://application:,,,/Device.WPF;component/Device/Controls/Crosstalk_Status-Collision-22x22.png", UriKind.Absolute)));
            // Registered under the key AlternateResources so elements inside this control can look
            // these entries up.
            base.Resources.Add("AlternateResources", this.Available_Resources);

            this.Indicator_Image = new Image() 
            { 
                Width = 22, 
                Height = 22, 
            };
            RenderOptions.SetBitmapScalingMode(this.Indicator_Image, BitmapScalingMode.HighQuality);
            // Defaults to the OK image until the first Update chooses one.
            this.Indicator_Image.Source = this.Available_Resources["xtalk_OK"] as ImageSource;

            base.AddChild(this.Indicator_Image);
        }

        #endregion

        #region Supports Methods

        public virtual void Bind(ISingleDeviceDesign design, string clock_name)
        {
            // Only outputs that carry crosstalk data are accepted; anything else fails the bind at
            // once.
            this.Output = design.Config.Outputs[clock_name] as IDesignCrosstalkativeClockOutputConfig;
            // The as cast yields null when the entry is not an
            // IDesignCrosstalkativeClockOutputConfig, so this one check covers that case too.
            if (this.Output == null)
            {
                throw new ArgumentException(clock_name + ": missing or wrong type.");
            }
            // Refreshes before the listener is attached so the icon and tooltip match the current
            // state even if no property ever changes.
            this.Update();

            PropertyChangedListener listener = PropertyChangedListener.Attach(this.Output, Output_PropertyChanged);
        }

        /// <summary>
        /// A null or unlisted property name leaves the display as it is.
        /// </summary>
        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes that can alter the icon, tooltip or visibility trigger a refresh.
            bool update = new List<string>()
                           {
                               DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key,
                               DesignCrosstalkativeClockOutputConfig.Crosstalk_Score_Key,
                               DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key,
                               ClockConfig.Mode_Key
                           }.Contains(e.PropertyName);
            if (update)
            {
                this.Update();
            }
        }

        private void Update()
        {
            // Guards against calls before Bind has set Output.
            if (this.Output != null)
            {
                // Starts from OK, and each check below can only switch to collision; for example,
                // fundamental-only crosstalk still ends on xtalk_COL.
                object available_resource = this.Available_Resources["xtalk_OK"];
                // Either harmonic or fundamental crosstalk is enough to show the collision image.
                if (global::Com.ValmeRix.Timing.Device.Data.Crosstalk.Has_Harmonic_Crosstalk(this.Output))
                {
                    available_resource = this.Available_Resources["xtalk_COL"];
                }
                if (global::Com.ValmeRix.Timing.Device.Data.Crosstalk.Has_Fundamental_Crosstalk(this.Output))
                {
                    available_resource = this.Available_Resources["xtalk_COL"];
                }

                // Fades over 250 ms to the chosen image, and to fully transparent when the output
                // is off or its frequency is invalid.
                this.Indicator_Image.FadeTo(available_resource as ImageSource, this.Target_Opacity, 250);
                // The tooltip is rebuilt on every refresh, so a change to
                // Show_Crosstalk_Wizard_Tooltip appears only after the next Update.
                this.Indicator_Image.ToolTip = this.Compute_ToolTip();
            }
        }

        /// <summary>
        /// Assumes Output is set; here it is called only from Update after its null check. Produces
        /// a title, then the warnings as list items, the integration bandwidth when present, and
        /// the wizard hint last.
        /// </summary>
        protected virtual string Compute_ToolTip()
        {
            HTML_String tt_html = new HTML_String(string.Format("<em>CrossTalk Results for {0}</em>", this.Output.Name));

            bool has_xtalk_warnings = this.Output.Crosstalk_Warnings.Any();
            if (has_xtalk_warnings)
            {
                tt_html.Append_UL_Start();
                foreach (string warning in this.Output.Crosstalk_Warnings) tt_html.Append_LI(warning);
            }

            if (RationalFraction.Not_Equal(this.Output.Integration_Bandwidth, null))
            {
                string integration_bandwidth_string = this.Output.Integration_Bandwidth.To_Display_String();
                // Always empty here, so the list item ends right after the bandwidth text.
                string integration_bandwidth_hint = "";
                tt_html.Append_LI("Output Integration Bandwidth = {0}{1}", integration_bandwidth_string, integration_bandwidth_hint);
            }

            // The wizard hint is added only when there are warnings to optimise and the hint is
            // enabled.
            if (has_xtalk_warnings && this.Show_Crosstalk_Wizard_Tooltip)
            {
                tt_html.Append_LI("Run <em>Crosstalk Optimization Wizard</em> for optimization details.");
            }


            return tt_html.Finish().ToString();
        }

        /// <summary>
        /// Read only by Compute_ToolTip, so setting it takes effect at the next refresh.
        /// </summary>
        public bool Show_Crosstalk_Wizard_Tooltip = true;

        /// <summary>
        /// Example: an output in any mode other than Off with a valid frequency gives 1.0; the same
        /// output switched Off, or with an invalid frequency, gives 0.0.
        /// </summary>
        private double Target_Opacity
        {
            get
            {
                if ((this.Output != null) && (this.Output.Mode != ClockConfigMode.Off) && this.Output.Is_Freq_Valid)
                {
                    return 1.0;
                }
                else 
                {
                    return 0.0;
                }
            }
        }

        #endregion
        
        #region Member Data

        /// <summary>
        /// Null until Bind succeeds; Update and Target_Opacity both check for that.
        /// </summary>
        protected IDesignCrosstalkativeClockOutputConfig Output;

        protected Image Indicator_Image;

        protected ResourceDictionary Available_Resources;

        #endregion

        #region IBindClock implementation

        /// <summary>
        /// Forwards the interface's Tag to the control's own FrameworkElement.Tag so both views
        /// share one value.
        /// </summary>
        object IBindClock<ISingleDeviceDesign>.Tag { get { return this.Tag; } set { this.Tag = value; } }

        #endregion
    }
}
