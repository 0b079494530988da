/*
 * Shows the LOL settings for a Si538x design. Each Bind call rebinds the LOL_Cfg list and the
 * LOL_Desc description to the given design. Only the first call builds a diagram that matches the
 * design's variant and adds it to Diagram_Grid. The design from the last Bind is kept in Design.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

// ReSharper disable once CheckNamespace
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    [DesignTimeVisible(false)]
    internal partial class LOL_CfgView : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>
    {
        private Si538xDesign Design;

        #region Properties

        /// <summary>
        /// Reads through Design, so it can only be used after Bind has set that field.
        /// </summary>
        private Si538xLOLConfigList LOL_Config => Design.Config.Monitor.LOL;

        #endregion

        public LOL_CfgView()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            // Bind
            LOL_Cfg.Bind(design);
            LOL_Desc.Configure(design, "LOLDesc");

            // Set diagram according to Variant type
            if (Design == null)
            {
                UserControl content;
                // Design is null only before the first Bind, so the diagram is created once; later
                // binds keep the first diagram even if the variant differs.
                switch (design.Variant_ID)
                {
                    case Si538xVariantID.Si5383:
                        content = new Si5383LOLDiagram();
                        break;
                    case Si538xVariantID.Si5388:
                        content = new Si5388LOLDiagram();
                        break;
                    default:
                        // Variants other than Si5383 and Si5388 end here, before Design is
                        // assigned, so Design stays null.
                        throw new System.NotSupportedException();
                }

                // Puts the ungraded part name into the diagram's text block named Diagram_Si538x.
                UIUtils.Edit_TextBlock_Exact(content, "Diagram_Si538x", design.Part_Name_Ungraded);
                this.Diagram_Grid.Children.Add(content);
            }
            Design = design;
        }
    }
}
