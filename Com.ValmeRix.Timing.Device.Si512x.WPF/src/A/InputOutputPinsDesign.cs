using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A
{
    public class InputOutputPinsDesign : System.Windows.Controls.UserControl, IComponentConnector
    {
        private Si512xDesign design;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox pinsGroupBox;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox supplyGroupBox;
        internal Com.ValmeRix.Timing.WPF.Controls.FormattedDoubleComboEditControl vddComboEdit;
        internal System.Windows.Controls.TextBlock vddPinsText;
        internal System.Windows.Controls.Label vddoLabel;
        internal Com.ValmeRix.Timing.WPF.Controls.FormattedDoubleComboEditControl vddoComboEdit;
        internal System.Windows.Controls.TextBlock vddoPinsText;
        internal System.Windows.Controls.TextBlock descriptionText;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox outputsGroupBox;
        private bool _contentLoaded;

        public InputOutputPinsDesign()
        {
            InitializeComponent();
        }

        public void SetDesign(Si512xDesign design)
        {
            this.design = design;
            vddComboEdit.Bind(this.design.Config.Misc, XUZ.ZZ(1367), Si512xGlobals.VDD_Supply_Voltages[this.design.Part_ID], false, false);
            vddoComboEdit.Bind(this.design.Config.Misc, XUZ.ZZ(1374), Si512xGlobals.VDDO_Supply_Voltages[this.design.Part_ID], false, false);
            ConfigurePartContent();
            UpdateVddoVisibility();
        }

        private void ConfigurePartContent()
        {
            descriptionText.Text = descriptionText.Text.Replace(XUZ.ZZ(1383), design.Part_Name);
            if (design.Part_ID == PartID.SI5127)
            {
                vddPinsText.Text = vddPinsText.Text.BZ(design.Config.IO_Pins.Find_By_Pad_Number(9).Pin_Number,
                    design.Config.IO_Pins.Find_By_Pad_Number(2).Pin_Number);
                vddoPinsText.Text = vddoPinsText.Text.BZ(design.Config.IO_Pins.Find_By_Pad_Number(3).Pin_Number);
                pinsGroupBox.Content = new Si514ThirdOverToneClockEdit();
                descriptionText.Text = XUZ.ZZ(1396);
            }
            else if (design.Part_ID == PartID.SI5187)
            {
                vddPinsText.Text = XUZ.ZZ(2406).BZ(design.Config.IO_Pins.Find_By_Pad_Number(9).Pin_Number);
                vddoPinsText.Text = XUZ.ZZ(2487).BZ(design.Config.IO_Pins.Find_By_Pad_Number(2).Pin_Number,
                    design.Config.IO_Pins.Find_By_Pad_Number(3).Pin_Number);
                pinsGroupBox.Content = new Board_Panel_4();
                descriptionText.Text = XUZ.ZZ(2761);
            }
            else if (design.Part_ID == PartID.SI5125)
            {
                vddPinsText.Text = vddPinsText.Text.BZ(design.Config.IO_Pins.Find_By_Pad_Number(9).Pin_Number,
                    design.Config.IO_Pins.Find_By_Pad_Number(2).Pin_Number);
                descriptionText.Text = XUZ.ZZ(3709);
                pinsGroupBox.Content = new Si512xThirdOverToneClockEdit();
            }
            else if (design.Part_ID == PartID.SI5188)
            {
                vddPinsText.Text = vddPinsText.Text.BZ(design.Config.IO_Pins.Find_By_Pad_Number(9).Pin_Number,
                    design.Config.IO_Pins.Find_By_Pad_Number(2).Pin_Number);
                descriptionText.Text = XUZ.ZZ(4677);
                pinsGroupBox.Content = new Si512xThirdOverToneClockEdit();
            }
        }

        private void UpdateVddoVisibility()
        {
            if (design.Part_ID == PartID.SI5127 || design.Part_ID == PartID.SI5187) return;
            vddoLabel.Visibility = Visibility.Hidden;
            vddoComboEdit.Visibility = Visibility.Hidden;
            vddoPinsText.Visibility = Visibility.Hidden;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocator = new Uri(XUZ.ZZ(5635), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    pinsGroupBox = (Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)target;
                    return;
                case 2:
                    supplyGroupBox = (Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)target;
                    return;
                case 3:
                    vddComboEdit = (Com.ValmeRix.Timing.WPF.Controls.FormattedDoubleComboEditControl)target;
                    return;
                case 4:
                    vddPinsText = (System.Windows.Controls.TextBlock)target;
                    return;
                case 5:
                    vddoLabel = (System.Windows.Controls.Label)target;
                    return;
                case 6:
                    vddoComboEdit = (Com.ValmeRix.Timing.WPF.Controls.FormattedDoubleComboEditControl)target;
                    return;
                case 7:
                    vddoPinsText = (System.Windows.Controls.TextBlock)target;
                    return;
                case 8:
                    descriptionText = (System.Windows.Controls.TextBlock)target;
                    return;
                case 9:
                    outputsGroupBox = (Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)target;
                    return;
                default:
                    _contentLoaded = true;
                    return;
            }
        }
    }
}
