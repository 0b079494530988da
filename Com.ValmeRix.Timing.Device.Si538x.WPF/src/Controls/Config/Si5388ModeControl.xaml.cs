/*
 * Lets the user pick a Si5388 grade and then an operating mode, and keeps the mode diagram up to
 * date. The first Bind ties the radio buttons to the config and subscribes to its property
 * changes; later calls only refresh enabled state and the diagram. A mode change makes the wizard
 * recalculate the frequency plan around applying the default design for that mode. A
 * locked-feature change redraws the diagram, because whether the free-run button shows depends on
 * a locked feature.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Threading.Tasks;
using LockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si5388ModeControl.xaml
    /// </summary>
    internal partial class Si5388ModeControl : UserControl
    {
        /// <summary>
        /// Holds the config from the first Bind call and is never replaced afterwards.
        /// </summary>
        Si5388MCUConfig Config;
        public Si5388ModeControl ()
        {
            InitializeComponent ();
            this.Run_On_TimingAPI_LockedFeatureEnableChanged (e => Update_Diagram ());
        }
        public void Bind (Si5388MCUConfig Config)
        {
            // The null check means only the first config gets wired; a later call with a different
            // config still refreshes state from the first one.
            if (this.Config == null)
            {
                this.Config = Config;
                radioBtn_E.Bind (Config, Si5388MCUConfig.Grade_Key, Si5388GradeID.E);
                radioBtn_AB.Bind (Config, Si5388MCUConfig.Grade_Key, Si5388GradeID.AB);
                radioBtn_FreeRun.Bind (Config, Si5388MCUConfig.Mode_Key, Si5388ModeID.Free_Run);
                radioBtn_XO.Bind (Config, Si5388MCUConfig.Mode_Key, Si5388ModeID.XO);
                radioBtn_Lock.Bind (Config, Si5388MCUConfig.Mode_Key, Si5388ModeID.Clock_or_Frame_Sync);

                // The B label is shown only for the A8_ReplaceB variant.
                TextBlock_B.SetVisible (Config.Design.Variant_ID == Si538xVariantID.A8_ReplaceB);

                // Because this sits inside the first-bind guard, calling Bind again does not add a
                // second handler.
                Config.Add_PropertyChanged_Weak_Handler (Si5388MCUConfig_PropertyChanged);
            }
            Bind_IsEnabled ();
            Update_Diagram ();
        }
        /// <summary>
        /// Returns true when the mode is already Free_Run or the Evaluation_Board feature is
        /// enabled; for example, with mode XO and the feature off, the result is false.
        /// </summary>
        public static bool Should_Allow_Use_XO (Si5388MCUConfig Config)
        {
            return Config.Mode == Si5388ModeID.Free_Run || TimingAPI.Is_Locked_Feature_Enabled (LockedFeature.Evaluation_Board);
        }
        #region notify parent changes
        private void Si5388MCUConfig_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Si5388MCUConfig.Grade_Key)
            {
                Bind_IsEnabled ();
            }
            // A grade change only updates enabled state, while a mode change also applies mode
            // defaults and redraws.
            if (e.PropertyName == Si5388MCUConfig.Mode_Key)
            {
                Bind_IsEnabled ();
                // The returned task is not awaited, so Update_Diagram below runs without waiting
                // for the recalculation.
                Task define_output_clk_mux_input_freq_source_task = CBProUIUtils.Wizard (Config.Design).Recalc_Freq_Plan_After_Action (() => Config.Set_Default_Design_Via_Mode_Selection ());
                Update_Diagram ();
            }
        }
        private void Button_Test_Goto_Page_Click (object sender, RoutedEventArgs e)
        {
            CBProUIUtils.Wizard (Config.Design).Goto (Si538xWizardPageID.OutputClocks);
        }
        private void Update_Diagram ()
        {
            // Hides the free-run button unless Should_Allow_Use_XO allows it.
            radioBtn_FreeRun.SetVisible (Should_Allow_Use_XO (Config));

            m_Modes_Diagram.Update (Config.Design);
        }
        private void Bind_IsEnabled ()
        {
            // Mode buttons stay disabled until a grade is picked; with Grade None, all three are
            // off.
            radioBtn_FreeRun.IsEnabled = radioBtn_Lock.IsEnabled = radioBtn_XO.IsEnabled = Config.Grade != Si5388GradeID.None;
            // Input_Needed flags each group that still has no choice, so with Mode None all three
            // mode buttons are flagged.
            radioBtn_FreeRun.Input_Needed = radioBtn_Lock.Input_Needed = radioBtn_XO.Input_Needed = Config.Mode == Si5388ModeID.None;
            radioBtn_E.Input_Needed = radioBtn_AB.Input_Needed = Config.Grade == Si5388GradeID.None;
        }
        #endregion
    }
}
