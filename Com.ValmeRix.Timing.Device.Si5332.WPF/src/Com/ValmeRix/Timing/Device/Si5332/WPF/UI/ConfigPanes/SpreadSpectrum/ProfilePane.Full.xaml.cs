/*
 * A pane that binds a direction combo and a spreading editor to one spread spectrum profile. It
 * collapses grid row 2 whenever the direction is None and shows it otherwise. It reacts to later
 * Direction changes through a profile change handler.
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
    /// Interaction logic for ProfilePane.Full.xaml
    /// </summary>
    partial class ProfilePane : UserControl
    {
        /// <summary>
        /// Null until Bind runs; the handler and Update_Grid_Visibility read it.
        /// </summary>
        Si5332SpreadSpectrumProfile _profile;

        public ProfilePane()
        {
            InitializeComponent();
        }

        public void Bind(Si5332SpreadSpectrumProfile profile)
        {
            _profile = profile;

            _profile.Add_PropertyChanged_Weak_Handler(Profile_PropertyChanged);

            this.Direction_Combo.Bind(_profile, nameof(_profile.Direction));

            this.Spreading_Control.Bind(_profile, nameof(_profile.Spreading_Tenths));

            // Sets the starting row state, because the handler only fires on later changes.
            Update_Grid_Visibility();
        }

        void Profile_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Other profile properties do not affect the layout, so they are ignored.
            if(args.PropertyName == nameof(_profile.Direction))
            {
                Update_Grid_Visibility();
            }
        }

        /// <summary>
        /// The spreading row is collapsed for None. For example, switching from Down_Spread to None
        /// hides it, and switching back shows it again.
        /// </summary>
        void Update_Grid_Visibility()
        {
            if (_profile.Direction == Si5332SpreadSpectrumDirection.None)
            {
                UIUtils.Set_Grid_Row_Visibility(
                    this.Config_Grid, 
                    rows: 2,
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
            }
        }
    }
}
