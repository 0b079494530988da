/*
 * Fills an advanced clock view for an Si5332 design. Bind shows the header and sets fixed widths
 * on grid columns 4 to 7. It then binds the clock panel with a true flag and binds each of six
 * bank controls. Each bank gets its index and the output names that Si5332Utils returns for the
 * design's package type and that same index.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    public partial class Si5332AdvancedClockPanel : UserControl,ISi5332DesignView
    {
        public Si5332AdvancedClockPanel()
        {
            InitializeComponent();
        }

        public void Bind(Si5332Design design)
        {
            Text_Header.Visibility=Visibility.Visible;
            
            // GridLength with a number is an absolute width in device-independent units, so these
            // four columns do not resize with their content.
            Column_4.Width=new GridLength(80);
            Column_5.Width=new GridLength(8);
            Column_6.Width=new GridLength(54);
            Column_7.Width=new GridLength(25);
            
            Clock_Panel.Bind(design, true);
            
            // Each bank gets the same number as its bank argument and its name lookup, so bank N
            // shows bank N's output names for the current package.
            Bank_0.Bind(design,0,Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,0));
            Bank_1.Bind(design,1,Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,1));
            Bank_2.Bind(design,2,Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,2));
            Bank_3.Bind(design,3,Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,3));
            Bank_4.Bind(design,4,Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,4));
            Bank_5.Bind(design,5,Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,5));
        }
    }
}
