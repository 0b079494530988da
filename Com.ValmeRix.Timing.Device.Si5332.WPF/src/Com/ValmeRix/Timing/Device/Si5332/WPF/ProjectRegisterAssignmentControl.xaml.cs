/*
 * Shows a design's project-register assignment and two warnings about the part and its inputs.
 * Init must run once after construction. It stores the design, builds the grid rows in code, and
 * passes the design to the routing control. It then listens for changes to the design's Config and
 * sets up both warnings. Later, only changes to Config.Inputs refresh the input warning text; the
 * part-number warning is set once, in Init.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// Interaction logic for ProjectRegisterAssignmentControl.xaml
    /// </summary>
    public partial class ProjectRegisterAssignmentControl : UserControl
    {
        Si5332Design _Design;

        public ProjectRegisterAssignmentControl() {
            InitializeComponent();
        }

        /// <summary>
        /// The field is set first because both update helpers read _Design and would fail if it
        /// were still null.
        /// </summary>
        public void Init(Si5332Design _Design) {
            this._Design = _Design;

            ProjectRegisterAssignmentGridBuilder.Build(_Design, RootGrid); //created programmatically because a priori unknown number of rows

            self_Routing_Control.Init(_Design);

            // Config_PropertyChanged only reacts to the Inputs key, so other Config changes leave
            // the warning text as it is.
            _Design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            update_Inputs_Warning_Text();

            update_Part_Strapped_Not_Programmed_Warning_Visibility();
                        
        }          

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == Si5332Config.Inputs_Key) {
                update_Inputs_Warning_Text();
            }
        }

        private void update_Part_Strapped_Not_Programmed_Warning_Visibility() {

            // The %PART_ID% placeholder is replaced only the first time. After that the text no
            // longer contains it, so a second call would leave the text unchanged.
            XO_Part_Number_Not_In_List_1_Point_Run.Text = XO_Part_Number_Not_In_List_1_Point_Run.Text.Replace("%PART_ID%", _Design.Part_ID.ToString());

            // The list item stays only for the StrappedAndNotProgrammable_SPI_AutoIncrement part
            // and is removed for any other part. The Contains check means a repeated call does not
            // try to remove it again.
            if (_Design.Part_ID != PartID.StrappedAndNotProgrammable_SPI_AutoIncrement)
                if (XO_Part_Number_Not_In_List_1_Point.ListItems.Contains(XO_Part_Number_Not_In_List_1_Point_ListItem))
                    XO_Part_Number_Not_In_List_1_Point.ListItems.Remove(XO_Part_Number_Not_In_List_1_Point_ListItem);
        }   

        private void update_Inputs_Warning_Text() {

            // With more than one input, row 2 of Header_Content is shown with the bias-network
            // text. With zero or one input, the row is hidden.
            if (_Design.Config.Inputs.Count > 1) {
                UIUtils.Set_Grid_Row_Visibility(Header_Content, 2, true, "Confirm that the above part and project register values reflect the external bias network of the hardware you will be using this design with.");
            } else {
                UIUtils.Set_Grid_Row_Visibility(Header_Content, 2, false, "Confirm that the above part and project register values match the you will be using this design with.");
            }

            
        }
    }
}
