/*
 * A context menu for a multiprofile row. Its items are built on first opening and kept afterwards.
 * Every opening rebuilds the Copy From Profile submenu and enables the port item only when
 * compatible device APIs exist at that moment. Each action hands off to TimingUIUtils,
 * CBProUIUtils or the wizard engine. Actions that change the profile then call back into the row
 * control to refresh it.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile {
    public class MultiprofileRowContextMenu : ContextMenu {

        private MenuItem menu_port_to_port;

        private MenuItem menu_copy_from;

        private readonly IMultiprofileRowControl MyRowControl;

        public MultiprofileRowContextMenu (IMultiprofileRowControl rowc) {
            MyRowControl = rowc;
        }

        /// <summary>
        /// These properties are recomputed on every access, so they follow the row's current
        /// profile and design.
        /// </summary>
        private IDesignProfile MyProfile => MyRowControl.Profile;

        private ISingleDeviceDesign MyMainDesign => MyProfile.Design.Multiprofile_Parent;

        private IPartWizardEngine MyWizardEngine => CBProUIUtils.Wizard(MyProfile.Parent.Design);

        protected override void OnOpened (RoutedEventArgs e) {

            // The empty-items check builds the items only once. It also assigns menu_port_to_port
            // and menu_copy_from, which the code after this block depends on.
            if (this.Items.Count == 0) {

                menu_port_to_port = new MenuItem {
                    Header = $"Port to/from My Port…"
                };
                menu_port_to_port.Click += (c, s) => Write_To_DUT();
                this.Items.Add(menu_port_to_port);

                var menu_view_report = new MenuItem {
                    Header = "View Design Report…"
                };
                menu_view_report.Click += (c, s) => Show_Profile_Design_Report();
                this.Items.Add(menu_view_report);

                menu_copy_from = new MenuItem {
                    Header = "Copy From Profile"
                };
                // This item has no click handler; its sub-items are supplied by
                // Populate_Copy_From.
                this.Items.Add(menu_copy_from);

                menu_view_report = new MenuItem {
                    Header = "Copy Writable Registers…"
                };
                menu_view_report.Click += (c, s) => Copy_Parent_Project_To_Profile();
                this.Items.Add(menu_view_report);

                menu_view_report = new MenuItem {
                    Header = "Create Configuration Data From Profile…"
                };
                menu_view_report.Click += (c, s) => Create_Configuration_Data();
                this.Items.Add(menu_view_report);

                menu_view_report = new MenuItem {
                    Header = "Save Design Copy as Project File…"
                };
                menu_view_report.Click += (c, s) => Save_Profile_Design_To_New_Project();
                this.Items.Add(menu_view_report);
            }

            Populate_Copy_From();
            // Re-evaluated on each opening, so the enabled state reflects the APIs present when
            // the menu opens.
            menu_port_to_port.IsEnabled = Get_Compatible_APIs().Any();

            base.OnOpened(e);
        }

        private void Populate_Copy_From () {

            // Clearing first stops duplicate entries from piling up across repeated openings.
            menu_copy_from.Items.Clear();
            for (int i = 0; i < MyMainDesign.Config.Profiles.Num_Profiles; i++) {
                // A for-loop variable is shared by all iterations. Without this copy, each handler
                // would see the final value, Num_Profiles.
                int pn = i;
                // The row's own profile is skipped. For example, with four profiles and this row
                // at index 2, the items are Profile 1, 2 and 4, mapping to indices 0, 1 and 3.
                if (i != MyProfile.Index) {
                    var other_profile = MyMainDesign.Config.Profiles.Profile(i);
                    string menu_item_descr = $"Profile {i + 1}";


                    var menu_item = new MenuItem {
                        Header = menu_item_descr
                    };
                    menu_item.Click += (c, s) => Copy_From_Profile(pn);
                    menu_copy_from.Items.Add(menu_item);
                }
            }
        }

        /// <summary>
        /// The refresh waits until the asynchronous import has finished.
        /// </summary>
        private async void Copy_Parent_Project_To_Profile () {
            await TimingUIUtils.Import_Project_To_Profile(MyProfile);
            MyRowControl.Update_Basics_And_DRC();
        }

        /// <summary>
        /// The parameter is the source profile's index; its contents are copied into this row's
        /// profile index.
        /// </summary>
        private void Copy_From_Profile (int parent_index) {
            TimingUIUtils.Copy_Profile(MyProfile.Parent, parent_index, MyProfile.Index);
            MyRowControl.Update_Basics_And_DRC();
        }

        private void Show_Profile_Design_Report () {
            TimingUIUtils.Show_Profile_Design_Report(MyProfile);
        }

        private void Save_Profile_Design_To_New_Project () {
            TimingUIUtils.Save_Profile_Design_To_Standalone_Project_File(MyProfile);
        }

        private void Create_Configuration_Data () {
            CBProUIUtils.Show_Export_Window(MyProfile.Design);
        }

        /// <summary>
        /// Acts on the number of compatible APIs. With zero it shows an error, with exactly one it
        /// writes the profile design to that EVB, and with more it reports the count, for example
        /// "too many (3)".
        /// </summary>
        private async void Write_To_DUT () {

            var apis = Get_Compatible_APIs();
            int apis_count = apis.Count();
            if (apis_count == 0) {
                MessageWindow.Do_Show_Error_Dialog("Unable to Write To DUT", "There are no EVBs connected.");
            }
            else if (apis_count == 1) {
                await MyWizardEngine.Write_Design_To_EVB(MyProfile.Design, apis.First());
            }
            else {
                MessageWindow.Do_Show_Error_Dialog($"Not able to Write To DUT: too many ({apis.Count()}) EVBs are connected", "");
            }
        }

        /// <summary>
        /// Each call resolves the wizard engine again from the profile's parent design.
        /// </summary>
        private List<ICommonDeviceAPI1> Get_Compatible_APIs () => MyWizardEngine.Device.Compatible_APIs;
    }

}
