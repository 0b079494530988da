/*
 * Combo-style editor that shows a caption for a clock input's buffer mode and opens an
 * Si538xInputBufferModeControl in a popup to change it. Bind must come first: it stores the input,
 * watches its property changes and computes the enabled state, caption and input-needed flag. The
 * manager creates the popup's control, passes it Show_Diagram_Link, relays its diagram click and
 * rebinds it to the input before every popup. A change to buffer mode or clock mode closes the
 * popup and refreshes the display.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Si538x_Device_Revision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    public class Si538xInputBufferModePopupEdit : PopupEditControlWithManager<Si538xInputBufferModeControl> {
        public static DependencyProperty Show_Diagram_Link_Property =  
            DependencyProperty.Register("Show_Diagram_Link", typeof(Boolean), typeof(Si538xInputBufferModePopupEdit), 
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, 
                                                                      null));
        public event EventHandler ShowDiagramsClicked;
        [Category("ValmeRix"), 
        Description("Whether to show a link to display input diagrams. Default is false.")]
        public Boolean Show_Diagram_Link { 
            get { return (Boolean)GetValue(Show_Diagram_Link_Property); } 
            set { SetValue(Show_Diagram_Link_Property, value); }
        }
        /// <summary>
        /// Null until Bind runs; Update, the Get_ methods and the popup handler all dereference it.
        /// </summary>
        private Si538xClockInputConfig Input;

        public Si538xInputBufferModePopupEdit() { 
            Manager.BeforePopup   += Manager_BeforePopup;
            Manager.CreatedControl += Manager_CreatedControl;
        }
        private void Manager_CreatedControl(Object sender, EventArgs e) { 
            // The flag is copied once, when the control is created. The control's
            // ShowDiagramsClicked is relayed as this editor's own event.
            Manager.Control.Show_Diagram_Link = Show_Diagram_Link;
            Manager.Control.ShowDiagramsClicked += Control_ShowDiagramsClicked;
        }
        public virtual void Bind(Si538xClockInputConfig input) {
            Input = input;
            Input.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
            Update();
        }
        private void Manager_BeforePopup(Object sender, EventArgs e) { 
            // Rebinding on every opening keeps the buttons and panels in step with the current die
            // revision and the modes the input supports.
            Manager.Control.Bind(Input);
        }
        private void Input_PropertyChanged(Object sender, PropertyChangedEventArgs e) {
            // Only buffer mode and clock mode changes trigger a refresh. Hiding first closes an
            // open popup, so a change to either property while it is open dismisses it.
            if (e.PropertyName == Si538xClockInputConfig.Buffer_Mode_Key || e.PropertyName == ClockConfig.Mode_Key) { 
                Manager.Hide();
                Update();
            }
        }
        private void Control_ShowDiagramsClicked(Object sender, EventArgs e) { 
            OnShowDiagramsClicked();
        }
        protected void Update() {
            IsEnabled = Get_Is_Enabled();
            UIElementDepProps.SetInput_Needed(Combo, Get_Input_Needed());
            Caption = Get_Caption();
        }
        protected virtual Boolean Get_Is_Enabled() {
            // A disabled input greys out the editor; any other clock mode leaves it enabled.
            return Input.Mode != ClockConfigMode.Disabled;
        }
        protected virtual String Get_Caption() {
            // Clock mode takes precedence: a disabled input reads "Disabled" whatever its buffer
            // mode.
            if (Input.Mode == ClockConfigMode.Disabled) { 
                return "Disabled";
            }

            if (Input.Buffer_Mode == Si538xInputBufferMode.None) {
                return "None";
            }
            // Revision F and later map the newer mode names; for example, Lvpecl gives "DIFF
            // LVPECL", while a legacy die with Differential gives "DIFF". Modes not listed in
            // either switch fall back to Buffer_Mode_Label.
            if (Input.Design.Die_Revision_For_Write >= Si538x_Device_Revision.F) {
                switch (Input.Buffer_Mode) {
                case Si538xInputBufferMode.Hcsl:         return "DIFF HCSL";
                case Si538xInputBufferMode.Lvds:         return "DIFF";
                case Si538xInputBufferMode.Lvpecl:       return "DIFF LVPECL";
                case Si538xInputBufferMode.Cml:          return "DIFF CML";
                case Si538xInputBufferMode.Lvcmos:       return "SE";
                default:                                     return Input.Buffer_Mode_Label;
                }
            } else { 
                switch (Input.Buffer_Mode) {
                case Si538xInputBufferMode.Differential: return "DIFF";
                case Si538xInputBufferMode.Single_Ended: return "SE";
                case Si538xInputBufferMode.Lvcmos:       return "SE";
                default:                                     return Input.Buffer_Mode_Label;
                }
            }
        }
        /// <summary>
        /// ?: binds looser than ||, so an enabled input with mode None always needs input. In every
        /// other case, input is needed only when the current buffer mode is unsupported. For
        /// example, an enabled input set to Lvds on a die without Lvds support is flagged.
        /// </summary>
        protected virtual Boolean Get_Input_Needed() {
            return 
                Input.Mode == ClockConfigMode.Disabled || 
                Input.Buffer_Mode != Si538xInputBufferMode.None ? 
                    !Input.Supports_Buffer_Mode(Input.Buffer_Mode) : true;
        }
        protected virtual void OnShowDiagramsClicked() { 
            // Same pattern as the control: copying to a local keeps the null check and the call on
            // one delegate.
            var e = ShowDiagramsClicked;
            if (e != null) { e(this, new EventArgs()); }
        }
    }
}
