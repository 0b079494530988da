/*
 * Three output-diagram user controls each bind a design by handing their root OuterGrid to
 * Si538xUIUtils.Bind_Output_Controls. WHF and ZHF do nothing more. AHF also keeps the design and
 * the API it receives and fills a placeholder in its Info text with names from the design
 * metadata. It then places a diagram chosen by part ID at the front of BottomPanel. The two AHF
 * Bind overloads share no state, so they can be called in either order.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;

namespace A {
#pragma warning disable CS1591
    /// <summary>
    /// Interaction logic for WHF.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class WHF : UserControl, ISi538xBindDesign, IBindable<Si538xDesign> {
        public WHF() {
            this.InitializeComponent();
        }
        #region IBindable_Design
        public void Bind(Si538xDesign design) {
            Si538xUIUtils.Bind_Output_Controls(design, this.OuterGrid);
        }
        #endregion IBindable_Design
    }

    /// <summary>
    /// Interaction logic for ZHF.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Reviewed. Suppression is OK here.")]
    [DesignTimeVisible(false)]
    internal partial class ZHF : UserControl, ISi538xBindDesign, IBindable<Si538xDesign> {
        public ZHF() {
            this.InitializeComponent();
        }
        #region IBindable_Design
        public void Bind(Si538xDesign design) {
            Si538xUIUtils.Bind_Output_Controls(design, this.OuterGrid);
        }
        #endregion IBindable_Design
    }

    /// <summary>
    /// Interaction logic for AHF.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class AHF : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>, IBindable<Si538xAPI> {

        /// <summary>
        /// Holds the design from the most recent Bind(Si538xDesign) call.
        /// </summary>
        private Si538xDesign _Design;
        private Si538xAPI _API;


        public AHF() {
            this.InitializeComponent();
        }

        #region IBindable_Design

        public void Bind(Si538xDesign design) {
            this._Design = design;
            Si538xUIUtils.Bind_Output_Controls(design, this.OuterGrid);

            //Customize the TextBlock:
            this.Info.Text = this.Info.Text.Replace("[PART_NUMBER]", design.Meta.One_Hertz_Capable_Output_Names);

            UserControl userControl;
            // Only Si5388 and Si5389 are handled. Any other part throws NotImplementedException
            // after the grid and Info text have already been updated, and the old diagram stays in
            // place.
            switch (design.Part_ID) {
                case PartID.Si5388:
                    userControl = new Si5388OutputsDiagram();
                    break;
                case PartID.Si5389:
                    userControl = new Si5389OutputsDiagram();
                    break;
                default:
                    throw new NotImplementedException();
            }
            // Inserted at index 0 so the diagram sits before existing children; a diagram from an
            // earlier Bind call is removed first.
            if (this.BottomPanel.Children.Count > 0 && (this.BottomPanel.Children[0] is Si5388OutputsDiagram || this.BottomPanel.Children[0] is Si5389OutputsDiagram)) {
                this.BottomPanel.Children.RemoveAt(0);
            }
            this.BottomPanel.Children.Insert(0, userControl);
        }
        #endregion IBindable_Design

        #region IBindable_API
        public void Bind(Si538xAPI api) {
            // Only stores the reference; the design binding neither needs nor changes it.
            this._API = api;
        }
        #endregion IBindable_API
    }
#pragma warning restore CS1591
}
