/*
 * A row in the multiprofile editor showing one pin-controlled isolation profile. The constructor
 * subscribes to the profile's property changes, binds the Include checkbox to Enable and attaches
 * the tools context menu. Toggling Enable refreshes the whole row and asks the editor controller
 * to refresh NVM usage. A Pin_Value change updates only the description text.
 */
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile {
    /// <summary>
    /// Interaction logic for MultiprofilePinControlledProfileRowControl.xaml
    /// </summary>
    public partial class MultiprofilePinControlledProfileRowControl : UserControl, IMultiprofileRowControl {

        public readonly IDesignProfile Profile;

        private  readonly IMultiprofileEditorController MyController;

        /// <summary>
        /// This constructor leaves Profile and MyController null and subscribes to nothing.
        /// </summary>
        public MultiprofilePinControlledProfileRowControl () {
            InitializeComponent();
        }

        public MultiprofilePinControlledProfileRowControl (IMultiprofileEditorController controller, IDesignProfile profile) {
            InitializeComponent();
            MyController = controller;
            Profile = profile;
            Profile.PropertyChanged += Profile_PropertyChanged;
            // Gives the tools button a context menu that acts on this row through
            // IMultiprofileRowControl.
            Button_Configure_Tools.Bind(this);
            Bar_Under.SetVisible(true);

            // For example, a profile with Number 2 shows "Isolation Profile 2:".
            Text_Row_Number.Text = string.Format("Isolation Profile {0}:", Profile.Number);
            Check_Include.Bind(Profile, "Enable");
        }

        public ISingleDeviceDesign Main_Design => Profile.Parent.Design;

        IDesignProfile IMultiprofileRowControl.Profile => Profile;

        public void Update_Basics_And_DRC () {
            Update_Description();
            Row_Basics.Update(Profile);
            Row_DRC.Update(Profile);
            // The description is greyed out whenever the profile is not enabled.
            Text_Description.IsEnabled = Profile.Enable;
        }

        private void Profile_PropertyChanged (object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Enable") {
                this.Update_Basics_And_DRC();
                // Enabling or disabling a profile can change NVM usage, so the controller is told
                // after the row refresh.
                MyController.Update_NVM_Usage_Control();
            } else if (e.PropertyName == "Pin_Value") {
                Update_Description();
            }

        }

        private void Button_Configure_Click (object sender, RoutedEventArgs e) {
            // The row and the NVM usage display are refreshed after the modal editor closes,
            // whatever its result.
            var edResult = CBProUIUtils.Show_Modal_Profile_Editor(Profile);
            Update_Basics_And_DRC();
            MyController.Update_NVM_Usage_Control();
        }

        private void Update_Description() {
            // A negative pin value means no pin is assigned. For example, -1 shows "None" and 3
            // shows "3".
            Text_Description.Text = Profile.Pin_Value >= 0 ? Profile.Pin_Value.ToString() : "None";
        }

        #region IMultiprofileRowControl methods

        void IMultiprofileRowControl.Update_Basics_And_DRC () => Update_Basics_And_DRC();

        #endregion
    }
}
