/*
 * Hosts the XA/XB and reference settings view. Bind passes one design to every child: RefInput
 * gets the design together with its XA/XB config, Ref gets only the reference config, and RefPLL
 * and both diagrams get the whole design.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Interaction logic for Si5348XAXBControl.xaml
    /// </summary>
    public partial class Si5348XAXBControl : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>
    {
        public Si5348XAXBControl()
        {
            InitializeComponent();
        }

        #region Methods
        public void Bind(Si538xDesign design)
        {
            this.RefInput.Bind(design, design.Config.XA_XB);
            this.Ref.Bind(design.Config.Ref);

            this.RefPLL.Bind(design);
            this.Diagram.Bind(design);
            this.XAXBDiagram.Bind(design);
        }
        #endregion
    }
}
