/*
 * Shows a small status badge for one Si538x clock output that reports whether the output's
 * settings work with the design's P-like part grade. Bind attaches the control to an output, hides
 * it on grades that are not P-like, and subscribes to the design's output collection. Each
 * collection change schedules a timer whose callback reruns Update_Control. Update_Control asks
 * the output for its P-grade state and maps that state to a colour, a glyph and a tooltip.
 * Unloading or dispatcher shutdown unhooks the collection handler and tears down the timer.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Timer = System.Threading._MonoTimer;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si538xOutputJitterCheckControl.xaml
    /// </summary>
    public partial class Si538xOutputJitterCheckControl : IBindClock, IBindClock<ISingleDeviceDesign> {
        /// <summary>
        /// Holds the output currently shown. It stays null until Bind succeeds on a supported
        /// grade, and while it is null Update_Control returns without doing anything at runtime.
        /// </summary>
        private Si538xClockOutputConfig Bound_Output;
        /// <summary>
        /// Created lazily on the first collection change and set back to null by Cleanup.
        /// </summary>
        private Timer Status_Timer;

        public Si538xOutputJitterCheckControl() {
            this.InitializeComponent();
            // Nothing is bound yet, so this only draws the sample state in the designer; at
            // runtime it returns at once.
            Update_Control();

            // Both events lead to Cleanup, so the collection subscription and the timer are
            // released whether the control leaves the tree or the application shuts down.
            this.Unloaded += Si538xOutputJitterCheckControl_Unloaded;
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        public void Bind(ISingleDeviceDesign design, string clock_name) {
            // The 'as' cast yields null for an output of another type, and that case is turned
            // into an ArgumentException that names the clock.
            var output = design.Config.Outputs[clock_name] as Si538xClockOutputConfig;
            if(output == null)
                throw new ArgumentException(clock_name + " is not an Si538x output");
            Bind(output);
        }

        public void Bind(Si538xClockOutputConfig output) {
            bool supported = output.Design.Meta.Is_P_Like_Grade;
            WPFExtensionMethods.SetVisible(this, supported);

            // The handler is detached from the previous design first, so rebinding does not leave
            // duplicate or stale handlers.
            if(Bound_Output != null) {
                Bound_Output.Design.Config.Outputs.CollectionChanged -= Outputs_CollectionChanged;
            }

            // On an unsupported grade the control stays hidden and unsubscribed, because
            // Bound_Output is only replaced when the grade is supported.
            if(supported) {
                Bound_Output = output;
                Update_Control();

                Bound_Output.Design.Config.Outputs.CollectionChanged += Outputs_CollectionChanged;
            }

        }

        private void Outputs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(Status_Timer == null) {
                // The timer is given the SynchronizationContext of the thread that raises the
                // first change.
                Status_Timer = new Timer("Si538x status check", Timer.Mode.Periodic, false /*auto_start*/, SynCtxt: System.Threading.SynchronizationContext.Current);
            }
            // Each change schedules the timer with a 250 ms interval, so the state check runs from
            // the timer callback rather than inside the change notification.
            Status_Timer.Schedule(TimeSpan.FromMilliseconds(250), stop_Fixed: null, callback: Timer_Fires);
        }

        private void Si538xOutputJitterCheckControl_Unloaded(object sender, RoutedEventArgs e) {
            Cleanup();
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e) {
            Cleanup();
        }

        private void Cleanup() {
            if(Bound_Output != null) {
                Bound_Output.Design.Config.Outputs.CollectionChanged -= Outputs_CollectionChanged;
            }

            // Both flags make the timer wait for any running callback and block until it is
            // terminated or discarded, so Update_Control does not fire after teardown.
            Status_Timer?.Cleanup(true/*wait_for_current_timer_callback_to_exit_if_we_are_that_thread*/, true /* block_until_terminated_or_discarded */);

            Status_Timer = null;
        }


        /// <summary>
        /// Maps the bound output's P-grade state to the badge's colour, glyph and tooltip.
        /// </summary>
        private void Update_Control() {
            string tooltip = null;
            string text;
            Color color;

            Si538xClockOutputConfig.PGradeStateInfo state;
            if(Bound_Output == null) {
                // In the designer, a label-conflict warning state is built so the badge can render
                // without a bound output.
                if(UIUtils.Is_Design_Time(this))
                    state = new Si538xClockOutputConfig.PGradeStateInfo() {
                        ID = Si538xClockOutputConfig.PGradeStateID.Warn_X_Label_Conflict
                    };
                else
                    return;
            } else
                state = Bound_Output.Check_For_P_Grade_State();

            Si538xClockOutputConfig.PGradeStateID id = state.ID;
            // A check mark means supported (green) or being set (grey). A plus sign means not
            // supported or a warning. Any other ID throws InvalidOperationException.
            switch(id) {
                case Si538xClockOutputConfig.PGradeStateID.Good:
                    color = Color.FromRgb(0x00, 0x66, 0x33);
                    text = "\u2713"; // check mark
                    tooltip = Bound_Output.ToStringWithLabelCompact(RationalFraction.FormatMode.Auto, phase_sig_figs: 4/*phase is not exact*/) +
                        " supported operation with the current " + Bound_Output.Design.Part_Grade_Fixed + " part grade";
                    break;
                case Si538xClockOutputConfig.PGradeStateID.Not_Good_But_You_Have_Not_Done_Anything:
                    color = Color.FromRgb(0x22, 0x22, 0x22);
                    text = "+";
                    tooltip = state.Reason;
                    break;
                case Si538xClockOutputConfig.PGradeStateID.Not_Good:
                    color = Color.FromRgb(0x22, 0x22, 0x22);
                    text = "+";
                    tooltip = string.Format("{0} cannot be supported with a PLL part in {1}", Bound_Output.ToStringWithLabelCompact(RationalFraction.FormatMode.Auto, phase_sig_figs: 4),
                        Bound_Output.PICAL_Domain);
                    break;
                case Si538xClockOutputConfig.PGradeStateID.Undetermined:
                    color = Color.FromRgb(0x66, 0x66, 0x66);
                    text = "\u2713"; // check mark
                    tooltip = Bound_Output.Name + " is being set to be driven by the " + Bound_Output.Design.Part_Grade_Fixed + " part grade";
                    break;
                case Si538xClockOutputConfig.PGradeStateID.Warn_X_Label_Conflict:
                    color = Color.FromRgb(0x66, 0x66, 0x66);
                    text = "+";
                    tooltip = state.Reason;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // One brush colours both the glyph and the rectangle outline.
            Status_Text.Foreground = Status_Rectangle.Stroke = new SolidColorBrush(color);
            Status_Text.Text = text;
            // Makes the control visible again, even if it was hidden earlier, once a state has
            // been rendered.
            this.Visibility = Visibility.Visible;
            this.ToolTip = tooltip;
        }

        /// <summary>
        /// Explicit interface property that forwards to the control's own Tag.
        /// </summary>
        object IBindClock<ISingleDeviceDesign>.Tag {
            // ReSharper disable once UnusedMember.Local - used
            set { Tag = value; }
            get { return Tag; }
        }

        /// <summary>
        /// Timer callback that re-evaluates the bound output's state.
        /// </summary>
        private void Timer_Fires() {
            Update_Control();
        }
    }
}
