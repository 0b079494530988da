/*
 * Code-behind for an Si5348 user control that keeps the design and API objects handed to its two
 * Bind overloads. Binding the design also fills the output row's controls from it through a shared
 * UI utility. The alternate-plans button is collapsed once the XAML loads. Its click handler opens
 * the same Si5347 alternate-frequency-plan window as the Si5347 control, passing the last bound
 * api and design and owned by the hosting window.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

#endregion

namespace Com.ValmeRix.Timing.Device.Si5348
{
    [System.ComponentModel.DesignTimeVisible(false)]
    internal partial class Si5348_NHF_UserControl : UserControl, ISi538xBindDesign, IBindable<Si538xAPI>
    {
        #region Fields

        Si538xDesign design;
        Si538xAPI api;

        #endregion
        //---------------------------------------------------------------
        #region Constructors

        public Si5348_NHF_UserControl()
        {
            InitializeComponent();
            // Hidden right after the XAML is built, so the alternate-plan dialog is not offered by
            // default.
            Button_Alt_Plans.Visibility = Visibility.Collapsed;
        }

        #endregion
        //---------------------------------------------------------------
        #region IBindable member

        public void Bind(Si538xDesign design)
        {
            this.design = design;
            // Beyond storing the design, this populates the controls in Row_Outputs from it, so it
            // must run before that row shows anything meaningful.
            Si538xUIUtils.Bind_Output_Controls(design, Row_Outputs);
        }

        public void Bind(Si538xAPI api)
        {
            this.api = api;
        }

        #endregion
        //---------------------------------------------------------------
        #region Private

        void Button_Alt_Plans_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Si5347 window class even here; api and design are null if their Bind
            // overloads were never called.
            Si538x.WPF.Windows.Si5347AltFreqPlanWindow window = new Si538x.WPF.Windows.Si5347AltFreqPlanWindow(api, design);
            // The parent Window is found by walking up from this control; ShowDialog blocks until
            // the dialog closes, and its result is ignored.
            window.Owner = Com.ValmeRix.Timing.WPF.Misc.UIUtils.Find_Parent<Window>(this);
            bool? result = window.ShowDialog();
        }

        #endregion
        //---------------------------------------------------------------
    }
}
