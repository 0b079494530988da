/*
 * Binds the communications page of a Si5389 design. It keeps the design, connects two I2C address
 * controls to the pad power setting, fills in part-specific text and diagrams, and copies the
 * base-address and pad-power explanations from the design's Si5388 data.
 */
using System;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si5389CommsRelatedControl.xaml
    /// </summary>
    public partial class Si5389CommsRelatedControl : UserControl, ISi538xBindDesign
    {
        Si538xDesign Design;
        public Si5389CommsRelatedControl ()
        {
            InitializeComponent ();
        }
        /// <summary>
        /// Evaluates to null while no design is bound.
        /// </summary>
        Si538xMiscConfig Misc => Design?.Config.Misc;
        public void Bind (Si538xDesign design)
        {
            Design = design;
            // Both controls are bound to the same pad power key, one for PowerDown and one for
            // PowerUp.
            PermanentI2CAddressControl.Bind (Misc, Si538xMiscConfig.Pad_Power_IO_Key, Si538xPadPowerIO.PowerDown);
            PermanentI2CAddressControl2.Bind (Misc, Si538xMiscConfig.Pad_Power_IO_Key, Si538xPadPowerIO.PowerUp);
            // Runs after Design is set, since FixText reads Part_Name_Ungraded from it.
            FixText (TextBlock_Explain1, TextBlock_Explain2);
            Si538x1ppsCommunicationDiagram.Customize (design);
            Si5389IODiagram.Customize (design);
            //base addr sentence
            TextBlock_BaseAddressAccessSentence.Text = design.Si5388.Base_I2C_Address_Programming_Explain;
            //pad power sentence
            TextBlock_PadPowerSentence.Text = design.Si5388.Pad_Power_IO_Programming_Explain;
        }
        private void FixText (params TextBlock[] targetTextBlocks)
        {
            foreach (TextBlock textBlock in targetTextBlocks)
            {
                // The placeholder is replaced in the text itself, so only the first Bind call
                // changes this text.
                textBlock.Text = textBlock.Text.Replace ("$Part", Design.Part_Name_Ungraded);
            }
        }
    }
}
