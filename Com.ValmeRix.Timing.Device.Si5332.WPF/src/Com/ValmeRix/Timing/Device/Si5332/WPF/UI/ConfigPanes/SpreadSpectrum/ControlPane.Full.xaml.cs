/*
 * A pane that binds direction, spreading and default-enabled editors to one spread spectrum
 * profile. It then shows or hides parts of its grid to match the profile's direction and its
 * config's control state. ControlDisEditControl calls Config_HD_WC_PC each time its popup opens.
 * The change handlers and the visibility helpers read _profile, so that call must come first.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.UI.ConfigPanes.SpreadSpectrum
{
    /// <summary>
    /// Interaction logic for ControlPane.Full.xaml
    /// </summary>
    partial class ControlPane : UserControl
    {
        /// <summary>
        /// Set by Config_HD_WC_PC; the handlers and visibility methods dereference it.
        /// </summary>
        Si5332SpreadSpectrumProfile _profile;

        public ControlPane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebinds all three editors and adds both handlers each time it is called.
        /// </summary>
        public void Config_HD_WC_PC(Si5332SpreadSpectrumProfile profile)
        {
            _profile = profile;

            Direction_Combo.Bind(_profile, nameof(_profile.Direction));
            Spreading.Bind(_profile, nameof(_profile.Spreading_Tenths));
            Enabled_Control.Bind(_profile, nameof(_profile.Default_Enabled));
            
            // Config changes can affect both the editor and the grid rows, while profile changes
            // affect only the rows.
            _profile.Config.Add_PropertyChanged_Weak_Handler(SS_Config_PropertyChanged);
            _profile.Add_PropertyChanged_Weak_Handler(Profile_PropertyChanged);

            // Control mode of each control.
            Update_Control_State_Visibility();
            // Applies the starting visibility here, because the handlers only react to later
            // changes.
            Update_Grid_Visibility();
        }

        void SS_Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName == nameof(_profile.Config.Control_State))
            {
                Update_Control_State_Visibility();
                // Control_State decides both whether Enabled_Control shows and whether row 3
                // shows, so both are refreshed.
                Update_Grid_Visibility();
            }
        }

        void Profile_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only Direction affects which rows are visible.
            if (args.PropertyName == nameof(_profile.Direction))
            {
                Update_Grid_Visibility();
            }
        }

        /// <summary>
        /// Enabled_Control shows only in HD_WC and is collapsed in any other state.
        /// </summary>
        void Update_Control_State_Visibility()
        {
            // Set Visibility of control based on mode.
            this.Enabled_Control.Visibility = _profile.Config.Control_State == Si5332SpreadSpectrumControlState.HD_WC ? 
                System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// None hides rows 2 and 3. Any other direction shows row 2, and shows row 3 only in HD_WC.
        /// For example, Down_Spread with HD_PC shows row 2 and hides row 3.
        /// </summary>
        void Update_Grid_Visibility()
        {
            // Mode
            if (_profile.Direction == Si5332SpreadSpectrumDirection.None)
            {
                UIUtils.Set_Grid_Row_Visibility(
                   this.Config_Grid,
                   rows: 2,
                   visible: false,
                   visibility: "Collapsed");

                UIUtils.Set_Grid_Row_Visibility(
                   this.Config_Grid,
                   rows: 3,
                   visible: false,
                   visibility: "Collapsed");
            }
            else
            {
                UIUtils.Set_Grid_Row_Visibility(
                   this.Config_Grid,
                   rows: 2,
                   visible: true,
                   visibility: "Visible");

                if( _profile.Config.Control_State == Si5332SpreadSpectrumControlState.HD_WC)
                {
                    UIUtils.Set_Grid_Row_Visibility(
                        this.Config_Grid,
                        rows: 3,
                        visible: true,
                        visibility: "Visible");
                }
                else
                {
                    UIUtils.Set_Grid_Row_Visibility(
                        this.Config_Grid,
                        rows: 3,
                        visible: false,
                        visibility: "Collapsed");
                }
            }
        }
    }
}
