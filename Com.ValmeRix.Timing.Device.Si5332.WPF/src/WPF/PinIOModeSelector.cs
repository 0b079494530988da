/*
 * Lets the user choose the mode of one Si5332 pin from a group of radio buttons, each paired with
 * one Si5332PinControlledSelection value in a shared binder. The constructor registers the fixed
 * modes. SetPinConfig must be called next to attach the pin. In pin-controlled multiprofile mode
 * it also adds six profile-group radios and follows the count of configuration GPIOs. Which radios
 * show depends on the design's meta flags, its part ID and whether the pin supports LOS and reset,
 * and this is worked out again whenever the misc config's LVL_SEL property changes.
 */
namespace WPF {
    using System.Windows;
    using A;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using Com.ValmeRix.Timing.Device.Si5332.Data;
    using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
    using Com.ValmeRix.Timing.Device.Si5332.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.Device.Data;
    
    
    /// <summary>
    /// PinIOModeSelector
    /// </summary>
    public partial class PinIOModeSelector {
        
        /// <summary>
        /// Set by the first SetPinConfig call and kept after that. Design and UpdateVisibility read
        /// it, so neither may run before that call.
        /// </summary>
        private Si5332PinConfig pinConfig;
        
        /// <summary>
        /// Holds the radio-to-mode pairs added in the constructor and in SetPinConfig. Bind later
        /// attaches all of them to the pin's Mode property.
        /// </summary>
        private RadioButtonWithTextWrapBinder<Si5332PinControlledSelection> modeBinder = new RadioButtonWithTextWrapBinder<Si5332PinControlledSelection>();
        
        public PinIOModeSelector() {
            this.InitializeComponent();
            this.modeBinder.Add(this.SelectConditionallyRadio, Si5332PinControlledSelection.SelectConditionally);
            this.modeBinder.Add(this.AlwaysDevice0Radio, Si5332PinControlledSelection.AlwaysDevice0);
            this.modeBinder.Add(this.AlwaysDevice1Radio, Si5332PinControlledSelection.AlwaysDevice1);
            this.modeBinder.Add(this.ConfigurableRadio, Si5332PinControlledSelection.Configurable);
            this.modeBinder.Add(this.AlwaysTristatedRadio, Si5332PinControlledSelection.AlwaysTristated);
            this.modeBinder.Add(this.ClockBufferRadio, Si5332PinControlledSelection.Clock_Buffer);
            this.modeBinder.Add(this.InputAsOutputRadio, Si5332PinControlledSelection.Input_as_Output);
            this.modeBinder.Add(this.LosRadio, Si5332PinControlledSelection.LOS);
            this.modeBinder.Add(this.ResetRadio, Si5332PinControlledSelection.Reset);
        }
        
        private Si5332Design Design {
            get { return this.pinConfig.Design; }
        }
        
        /// <summary>
        /// Only the first call stores the pin, subscribes the weak handlers and adds the profile
        /// radios, so repeated calls do not register duplicates. Every call still refreshes the
        /// GPIO label in pin-controlled mode, binds Mode on the given pin and reruns SetMeta and
        /// UpdateVisibility.
        /// </summary>
        public void SetPinConfig(Si5332PinConfig pinConfig) {
            if (this.pinConfig == null) {
                this.pinConfig = pinConfig;
                
                pinConfig.Design.Config.Misc.Add_PropertyChanged_Weak_Handler(MiscConfig_PropertyChanged);
                
                // Profile radios join the binder only in pin-controlled multiprofile mode. In any
                // other mode the whole panel is collapsed, so none of them can be picked.
                if (Design.Meta.Multiprofile_Mode == MultiprofileMode.Pin_Controlled) {
                    ProfileGroupPanel.Visibility = Visibility.Visible;
                    this.modeBinder.Add(ProfileGroup0Radio, Si5332PinControlledSelection.Multiprofile_Sel_0);
                    this.modeBinder.Add(ProfileGroup1Radio, Si5332PinControlledSelection.Multiprofile_Sel_1);
                    this.modeBinder.Add(ProfileGroup2Radio, Si5332PinControlledSelection.Multiprofile_Sel_2);
                    this.modeBinder.Add(ProfileGroup3Radio, Si5332PinControlledSelection.Multiprofile_Sel_3);
                    this.modeBinder.Add(ProfileGroup4Radio, Si5332PinControlledSelection.Multiprofile_Sel_4);
                    this.modeBinder.Add(ProfileGroup5Radio, Si5332PinControlledSelection.Multiprofile_Sel_5);
                    
                    Design.Config.Profiles.Add_PropertyChanged_Weak_Handler(Profiles_PropertyChanged);
                } else {
                    ProfileGroupPanel.Visibility = Visibility.Collapsed;
                }
            }
            
            if (Design.Meta.Multiprofile_Mode == MultiprofileMode.Pin_Controlled) {
                UpdateGpioSelLabel();
            }
            
            // Binding comes after every radio, including the profile ones, has been added to the
            // binder.
            this.modeBinder.Bind(pinConfig, "Mode");
            
            SetMeta();
            
            UpdateVisibility();
        }
        
        /// <summary>
        /// A change to LVL_SEL reruns the visibility rules; changes to other misc properties are
        /// ignored.
        /// </summary>
        private void MiscConfig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "LVL_SEL") {
                UpdateVisibility();
            }
        }
        
        private void SetMeta() {
            if (Design.Meta.Is_Clock_Buffer) {
                this.ClockBufferRadio.Text1 = "Input as one-to-many";
                this.ClockBufferRadio.Text2 = "buffer";
            }
        }
        
        /// <summary>
        /// The rules run in order, and the later ones only collapse, so a radio hidden by an
        /// earlier rule stays hidden. The LOS and reset radios need both an automotive design and
        /// support from the pin. Clock-buffer designs lose Always Device 1, Configurable, Input as
        /// Output and Always Tristated, and Si5332P parts lose Clock Buffer. Apart from LOS and
        /// reset, nothing here makes a radio visible again.
        /// </summary>
        private void UpdateVisibility() {
            if (Design.Meta.Is_Automotive) {
                LosRadio.Visibility = Visibility.Visible;
                ResetRadio.Visibility = Visibility.Visible;
            } else {
                LosRadio.Visibility = Visibility.Collapsed;
                ResetRadio.Visibility = Visibility.Collapsed;
            }
            
            if (Design.Meta.Is_Clock_Buffer) {
                AlwaysDevice1Radio.Visibility = Visibility.Collapsed;
                ConfigurableRadio.Visibility = Visibility.Collapsed;
            }
            
            if (Design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5332P) {
                ClockBufferRadio.Visibility = Visibility.Collapsed;
            }
            
            if (Design.Meta.Is_Clock_Buffer) {
                InputAsOutputRadio.Visibility = Visibility.Collapsed;
                AlwaysTristatedRadio.Visibility = Visibility.Collapsed;
            }
            
            if (!pinConfig.Supports_LOS) {
                LosRadio.Visibility = Visibility.Collapsed;
            }
            
            if (!pinConfig.Supports_Reset) {
                ResetRadio.Visibility = Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// Keeps the label and the visible profile radios in step with the GPIO count. This handler
        /// is subscribed only in pin-controlled mode.
        /// </summary>
        private void Profiles_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "Num_Config_GPIOs") {
                UpdateGpioSelLabel();
            }
        }
        
        private void UpdateGpioSelLabel() {
            int ConfigGPIOs = Design.Config.Profiles.Num_Config_GPIOs;
            
            SetVisibleProfileControls(ConfigGPIOs);
            
            string profileString = string.Empty;
            
            // With zero GPIOs the label gets fixed text, and SetVisibleProfileControls has already
            // hidden every profile radio.
            if (ConfigGPIOs == 0) {
                profileString = "no configuration GPIOs"; 
            } 
            else {
                profileString = string.Format("Configuration GPIO{0}: {0}", (ConfigGPIOs - 1));
            }
            
            this.GpioSelLabel.Text = HYL.GZ("[{0}]", profileString);
        }
        
        /// <summary>
        /// A child's position in the panel decides whether it shows. For example, with
        /// numConfigGpios 2, the children at indices 0 and 1 show and the rest collapse. Children
        /// that are not RadioButtonWithTextWrap are skipped but still use up an index.
        /// </summary>
        private void SetVisibleProfileControls(int numConfigGpios) {
            for (int i = 0; i < ProfileGroupPanel.Children.Count; i++) {
                RadioButtonWithTextWrap cur = ProfileGroupPanel.Children[i] as RadioButtonWithTextWrap;
                if (cur != null) {
                    cur.Visibility = (i < numConfigGpios) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    }
}
