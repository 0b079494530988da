/*
 * Enables the tool controls and points them at the device API only once the device under test has
 * been identified. Bind stores the helper and API, then calls Update_UI.
 * Set_DUT_Identification_State calls Update_UI again whenever identification changes. Update_UI
 * binds every API-aware child, applies register-map visibility to register-bit buttons, and sets
 * IsEnabled from the identification state.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic
{
    /////// Interaction logic for Si538xEVBToolsControl.xaml

    public partial class Si538xEVBToolsControl : UserControl, ISetDUTIdentificationState
    {
        private IDUTEVBDeviceAPI API;
        private IEVBGUIHelper Helper;

        /// <summary>
        /// Helper stays null until Bind runs, and Update_UI reads it, so Bind must come before any
        /// identification-state notification.
        /// </summary>
        public Si538xEVBToolsControl()
        {
            InitializeComponent();
        }

        public Si538xEVBToolsControl(IEVBGUIHelper helper, IDUTEVBDeviceAPI api) : this()
        {
            Bind(helper, api);
        }

        public void Bind(IEVBGUIHelper helper, IDUTEVBDeviceAPI api)
        {
            Helper = helper;
            API = api;
            Update_UI();
        }

        public Task Set_DUT_Identification_State(DUTIdentificationState state)
        {
            Update_UI();
            // Update_UI runs synchronously, so an already-completed task is returned.
            return CommonUtils.Task_From_Result();
        }

        private void Update_UI()
        {
            // In any other state, children keep their earlier bindings, but the whole control is
            // disabled at the end.
            if (Helper.DUT_Identification_State == DUTIdentificationState.Known)
            {
                // Bind all buttons to the API
                foreach (var f in this.Find_Logical_Children<IDUTDeviceAPIControl>())
                    f.Bind(API);

                // If the part has no customer name map, every button keeps its current visibility.
                foreach (var f in this.Find_Logical_Children<WriteRegisterBitButton>())
                    if (API.Reg_Map?.Has_Customer_Name_Map(API.Part_ID) == true)
                        f.SetVisible(API.Reg_Map.Show_To_Customer(API.DUT.Part_ID, f.Setting_Name));


                // This copy runs after the loop, so a visibility change the loop makes to F_DEC,
                // if any, carries over to FAST_CAL_PDN.
                FAST_CAL_PDN.Visibility = F_DEC.Visibility;
            }

            IsEnabled = Helper.DUT_Identification_State == DUTIdentificationState.Known;
        }
    }
}
