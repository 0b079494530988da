/*
 * Popup body for choosing an input buffer mode. Bind ties each radio button to the input's
 * buffer-mode property with one mode value and hides buttons for modes the input does not support.
 * It then shows either the die-revision-F panel or the legacy panel. Clicking the diagram
 * hyperlink never navigates; it raises ShowDiagramsClicked for the host to handle.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Si538x_Device_Revision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    public partial class Si538xInputBufferModeControl {
        public static DependencyProperty Show_Diagram_Link_Property =  
            DependencyProperty.Register("Show_Diagram_Link", typeof(Boolean), typeof(Si538xInputBufferModeControl), 
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, 
                                                                      (d, e) => ((Si538xInputBufferModeControl)d).On_Show_Diagram_Link_Changed(e)));
        public event EventHandler ShowDiagramsClicked;
        [Category("ValmeRix"), 
        Description("Whether to show a link to display input diagrams. Default is false.")]
        public Boolean Show_Diagram_Link { 
            get { return (Boolean)GetValue(Show_Diagram_Link_Property); } 
            set { SetValue(Show_Diagram_Link_Property, value); }
        }

        public Si538xInputBufferModeControl() { InitializeComponent(); }

        /// <summary>
        /// Can run again on an already bound control, as the popup editor does before each opening.
        /// Each call rebinds all seven buttons and recomputes panel visibility from the design's
        /// die revision.
        /// </summary>
        public void Bind(Si538xClockInputConfig input) { 
            Bind(input, Hcsl_Button, Si538xInputBufferMode.Hcsl);
            Bind(input, Differential_Button, Si538xInputBufferMode.Differential);
            Bind(input, Single_Ended_Button, Si538xInputBufferMode.Single_Ended);
            // Hcsl has a button in both panels, and only one panel is visible at a time, so the
            // user sees a single Hcsl choice.
            Bind(input, Device_Rev_F_Hcsl_Button, Si538xInputBufferMode.Hcsl);
            Bind(input, Device_Rev_F_Lvds_Button, Si538xInputBufferMode.Lvds);
            Bind(input, Device_Rev_F_Lvpecl_Button, Si538xInputBufferMode.Lvpecl);
            Bind(input, Device_Rev_F_Cml_Button, Si538xInputBufferMode.Cml);
            // The >= and < tests are complementary, so exactly one panel is visible. For example,
            // revision F or later shows the Hcsl/Lvds/Lvpecl/Cml set, and earlier revisions show
            // Hcsl/Differential/Single_Ended.
            Device_Rev_F_Panel.SetVisible(input.Design.Die_Revision_For_Write >= Si538x_Device_Revision.F);
            Legacy_Panel.SetVisible(input.Design.Die_Revision_For_Write <  Si538x_Device_Revision.F);
        }
        protected void On_Show_Diagram_Link_Changed(DependencyPropertyChangedEventArgs e) { 
        }
        private void Link_Show_Diagram_BeforeNavigate(Object sender, HyperlinkControl.BeforeNavigateEventArgs e) { 
            // Cancelling stops the hyperlink from navigating, so the click only raises
            // ShowDiagramsClicked.
            e.Cancel = true;
            OnShowDiagramsClicked();
        }
        /// <summary>
        /// Binds and shows one button for one mode. A button whose mode the input does not support
        /// is still bound but hidden.
        /// </summary>
        private void Bind(Si538xClockInputConfig input, RadioButtonWithTextWrap button, Si538xInputBufferMode mode) {
            button.Bind(input, Si538xClockInputConfig.Buffer_Mode_Key, mode);
            button.SetVisible(input.Supports_Buffer_Mode(mode));
        }
        protected virtual void OnShowDiagramsClicked() { 
            // Copying to a local before the null check means the test and the call use the same
            // delegate, even if a handler is removed in between.
            var e = ShowDiagramsClicked;
            if (e != null) { e(this, new EventArgs()); }
        }
    }
}
