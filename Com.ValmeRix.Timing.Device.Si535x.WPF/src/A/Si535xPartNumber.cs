/*
 * A package-type selector and part description for one Si535x design. The constructor links three
 * radio buttons to package values, and BindElements must be called afterwards to connect them to a
 * design's configuration and to bind the nested status control to the same design. BindElements
 * then adjusts the view by part ID, disabling the 24-pin choice and filling in the part's
 * description.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xaml;
using System.Windows.Controls;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    internal partial class Si535xPartNumber : UserControl
    {
        // bind of middle desing to View
        RadioButtonWithTextWrapBinder<Si535xPackageType> propPackageTypeBinder;

        public Si535xPartNumber()
        {
            InitializeComponent();

            propPackageTypeBinder = new RadioButtonWithTextWrapBinder<Si535xPackageType>();

            // Each button maps to one package value, so the binder can turn a selection into a
            // configuration value.
            propPackageTypeBinder.Add(Radio_44,   Si535xPackageType.QFN_44);
            propPackageTypeBinder.Add(Radio_32,   Si535xPackageType.QFN_32);
            propPackageTypeBinder.Add(Radio_24,   Si535xPackageType.QFN_24);
        }

        public void BindElements(Si535xDesign si535xDesign)
        {
            // This relies on the constructor's mappings, so the binding only covers these three
            // buttons.
            propPackageTypeBinder.Bind(si535xDesign.Config);

            this._freq_cfg_status.BindElements(si535xDesign);


            if ((si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5350C ) | (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5351C) )
            {
                // The button is only switched off here, never re-enabled.
                Radio_24.IsEnabled = false;
            }

            if (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.SI5349A)
            {
                L_Description_3.Text = "SI5340, 10 CLKs";
                return;
            }
            if (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.SI5349B)
            {
                L_Description_3.Text = "Si5349B , 10 CLKs";
                return;
            }
            // Each part ID matches at most one branch, which sets the text and returns. Any other
            // ID leaves the existing description unchanged.
            if (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5350A)
            {
                L_Description_3.Text = "Si5350A , 8 CLKs ";
                return;
            }
            if (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5350B)
            {
                L_Description_3.Text = "Si5350B , 8 CLKs ";
                return;
            }
            if (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5350C)
            {
                L_Description_3.Text = "Si5350C , 6 CLKs";
                return;
            }
            if (si535xDesign.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5351C)
            {
                L_Description_3.Text = "Si5350C , 10 CLKs";
                return;
            }
        }



    }
}
