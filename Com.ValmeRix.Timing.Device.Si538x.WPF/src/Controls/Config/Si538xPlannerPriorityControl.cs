/*
 * Keeps a planner-priority settings panel in step with a design's priority configuration.
 * SetDesign binds four mode radio buttons and two clock selectors to the design's priority object,
 * refreshes the panel, then listens for property changes; while loaded, the control also listens
 * for locked-feature changes. Every change goes through UpdateEnable, which recomputes which
 * selector is enabled, whether the mode list is enabled, and which banners show.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;

#nullable enable
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si538xPlannerPriorityControl.xaml
    /// </summary>
    internal partial class Si538xPlannerPriorityControl : UserControl
    {
        /// <summary>
        /// Must be set through SetDesign before any handler that reads it runs.
        /// </summary>
        private Si538xDesign design = null!;

        public Si538xPlannerPriorityControl()
        {
            InitializeComponent();



            // The static TimingAPI event is joined only while loaded, so it doesn't hold this
            // control while it is off screen.
            Loaded += Si538xPlannerPriorityControl_Loaded;
            Unloaded += Si538xPlannerPriorityControl_Unloaded;
        }

        public void SetDesign(Si538xDesign design)
        {
            // Detaching from the previous design first means repeated calls leave one handler, and
            // the old design no longer drives this control.
            if (this.design is not null) this.design.Config.Planner_Priority.PropertyChanged -= Planner_Priority_PropertyChanged;

            this.design = design;

            BindRadio(radioMode0, Si538xPlannerPriority.ModeID.PrioritizeBothAffinityAndHitlessSwitch);
            BindRadio(radioMode1, Si538xPlannerPriority.ModeID.PrioritizeAffinity);
            BindRadio(radioMode2, Si538xPlannerPriority.ModeID.PrioritizeHitlessSwitch);
            BindRadio(radioMode3, Si538xPlannerPriority.ModeID.Custom);

            // Only outputs with Include_In_Freq_Plan set are offered; the query is lazy and runs
            // when enumerated, not here.
            var activeOutClocks = design.Config.Outputs.Items.Where(_ => _.Include_In_Freq_Plan);
            clockSelect_Affinity.Bind(activeOutClocks, design.Config.Planner_Priority, nameof(Si538xPlannerPriority.Clock_Affinity), false);
            clockSelect_Hitless.Bind(activeOutClocks, design.Config.Planner_Priority, nameof(Si538xPlannerPriority.Clock_Affinity), false);

            // Refresh now, because the subscription below only catches later changes.
            UpdateEnable();

            design.Config.Planner_Priority.PropertyChanged += Planner_Priority_PropertyChanged;
        }

        private void Si538xPlannerPriorityControl_Loaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;
        }

        private void Si538xPlannerPriorityControl_Unloaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;
        }

        private void Planner_Priority_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateEnable();
        }

        private void TimingAPI_LockedFeatureEnableChanged(object? sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            UpdateEnable();
        }

        private void BindRadio(Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap radio, Si538xPlannerPriority.ModeID mode)
        {
            radio.Bind(design.Config.Planner_Priority, nameof(Si538xPlannerPriority.Mode), mode);
        }

        /// <summary>
        /// Example: with the feature unlocked, PrioritizeAffinity enables only the affinity
        /// selector, keeps the list enabled and hides every banner; Custom enables only the hitless
        /// selector, disables the list and shows the Mode3 banner.
        /// </summary>
        private void UpdateEnable()
        {
            clockSelect_Affinity.IsEnabled = design.Config.Planner_Priority.Mode == Si538xPlannerPriority.ModeID.PrioritizeAffinity;
            clockSelect_Hitless.IsEnabled = design.Config.Planner_Priority.Mode == Si538xPlannerPriority.ModeID.Custom;

            // When OutputPriority is locked, the mode is ignored here: the Mode3 banner is hidden,
            // the list stays enabled and the other two banners show.
            if (TimingAPI.IsFeatureLocked(LockedFeature.OutputPriority))
            {
                border_Disabled_NotLocked.Visibility = Visibility.Visible;
                border_Disabled_Mode3.Visibility = Visibility.Collapsed;
                stackPanel_Modes.IsEnabled = true;
                border_Disabled_ThisFeature.Visibility = Visibility.Visible;
            }
            else
            {
                // Custom mode disables the whole mode list and shows its banner.
                if (design.Config.Planner_Priority.Mode == Si538xPlannerPriority.ModeID.Custom)
                {
                    border_Disabled_Mode3.Visibility = Visibility.Visible;
                    stackPanel_Modes.IsEnabled = false;
                }
                else
                {
                    border_Disabled_Mode3.Visibility = Visibility.Collapsed;
                    stackPanel_Modes.IsEnabled = true;
                }

                border_Disabled_NotLocked.Visibility = Visibility.Collapsed;
                border_Disabled_ThisFeature.Visibility = Visibility.Collapsed;
            }
        }
    }
}
