/*
 * Binds SPI-only configuration options of a Si538x design to the controls on this page and adjusts
 * its text and diagram for the chosen part. Bind stores the design, then ties pad-power and
 * SPI-mode controls to keys of the design's misc config, and finally rewrites the note title and
 * customizes the diagram.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF;
using System;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    public partial class Si538xSPIOnlyControl : UserControl, Misc.ISi538xBindDesign
    {
        Si538xDesign design;
        /// <summary>
        /// Yields null until Bind has stored a design.
        /// </summary>
        Si538xMiscConfig Misc
        {
            get
            {
                if (design == null)
                    return null;
                else
                    return design.Config.Misc;
            }
        }

        public Si538xSPIOnlyControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            this.design = design;

            // Each pair of controls shares one config key, with each control carrying its own
            // value for that key.
            PGPadPowerIO.Bind(Misc, Si538xMiscConfig.Pad_Power_IO_Key, Si538xPadPowerIO.VddCore);
            XGPadPowerIO.Bind(Misc, Si538xMiscConfig.Pad_Power_IO_Key, Si538xPadPowerIO.V3P3);
            SPIFourWire.Bind(Misc, Si538xMiscConfig.SPI_Mode_Key, SPIMode.SPI4Wire);
            SPIThreeWire.Bind(Misc, Si538xMiscConfig.SPI_Mode_Key, SPIMode.SPI3Wire);

            // Must run after the design is stored, because the replacement reads design.Part.Name.
            Replace_5380_TextBlocks(NoteTitle);
            Diagram.Customize(design);
        }

        /// <summary>
        /// Replaces "Si5380" in the given text blocks with the active part number.
        /// </summary>
        void Replace_5380_TextBlocks(params TextBlock[] tbs)
        {
            // Every occurrence of "Si5380" in the text is replaced, not just the first.
            foreach (var tb in tbs)
                tb.Text = tb.Text.Replace("Si5380", design.Part.Name);
        }
    }
}
