/*
 * Binds a design's misc comms settings to paired radio buttons, writes the ungraded part name into
 * two text blocks, then passes the design to the diagram and the SPI control. Design is stored
 * first because Misc and the name replacement both read it.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    public partial class Si538xCommsRelatedControl : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>
    {



        public Si538xCommsRelatedControl()
        {
            InitializeComponent();
        }



        private const string PartNamePlaceholder = "PART_NAME";

        /// <summary>
        /// Null until Bind has stored a design.
        /// </summary>
        private Si538xMiscConfig Misc => Design == null ? null : Design.Config.Misc;

        private Si538xDesign Design;



        public void Bind(Si538xDesign design)
        {
            Design = design;

            // Each radio pair shares one config key, and each button in the pair is bound to its
            // own value.
            rdoPadPowerI.Bind(Misc, Si538xMiscConfig.Pad_Power_IO_Key, Si538xPadPowerIO.Pad_Power_Is_IOVDD);
            rdoPadPowerIO.Bind(Misc, Si538xMiscConfig.Pad_Power_IO_Key, Si538xPadPowerIO.Pad_Power_Is_IOVDD_or_VD);
            rdo4WireSPI.Bind(Misc, Si538xMiscConfig.SPI_Mode_Key, SPIMode.SPI4Wire);
            rdo3WireSPI.Bind(Misc, Si538xMiscConfig.SPI_Mode_Key, SPIMode.SPI3Wire);


            ReplacePartName(UnderlyingCircuits_tblk, txtUnderlyingCircuit);


            comsDiagram.Customize(design);

            spiControl.Bind(design);
        }



        private void ReplacePartName(params TextBlock[] textBlocks)
        {
            foreach (TextBlock textBlock in textBlocks)
            {
                // Edits the text in place, so once the placeholder is replaced, a later Bind with
                // another design keeps the old name.
                textBlock.Text = textBlock.Text.Replace(PartNamePlaceholder, Design.Part_Name_Ungraded);
            }
        }



    }
}
