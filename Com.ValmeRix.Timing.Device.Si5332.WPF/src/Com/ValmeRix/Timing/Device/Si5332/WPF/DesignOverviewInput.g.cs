using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF {
    
    internal partial class DesignOverviewInput : System.Windows.Controls.UserControl {
        
        public DesignOverviewInput() {
            this.InitializeComponent();
        }
        
        public void Update(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design) {
            #region Header
            HeaderText.Text = Localizer.GetString("DesignOverviewInput_Header");
            #endregion Header

            #region Show only for master clock
            HeaderText.SetVisible(design.Is_Master);
            #endregion Show only for master clock

            Bank0.Update(design, Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 0));
            Bank1.Update(design, Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 1));
            Bank2.Update(design, Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 2));
            Bank3.Update(design, Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 3));
            Bank4.Update(design, Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 4));
            Bank5.Update(design, Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 5));

            #region Fix scroll display offset if large amount of outputs
            /// <remarks>
            /// This is a fix to the design overview scroll bar overlapping content on the right side for large part numbers.
            /// When a master design has more than 10 outputs, push the content to the left a little by adding a right side
            /// margin. Otherwise, collapse the right side margin.
            /// </remarks>
            if (design.Is_Master && design.Config.Outputs.Count > 10)
            {
                ContentPanel.Margin = new System.Windows.Thickness(0, 0, 5, 0);
            }
            else
            {
                ContentPanel.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            }
            #endregion Fix scroll display offset
        }
    }
}
