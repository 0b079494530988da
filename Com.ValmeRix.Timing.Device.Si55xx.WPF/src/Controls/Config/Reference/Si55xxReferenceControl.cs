/*
 * Builds the reference-clock settings panel of a design and keeps it in step with the design's
 * reference and topology configuration. Bind attaches the design once, wires the child entry and
 * combo controls to configuration properties with their allowed ranges, and subscribes to change
 * events. Reference changes, topology changes and locked-feature toggles all lead to Refresh,
 * which shows or hides grid rows from the reference type, whether a format applies and whether
 * dual clocking is enabled. Two combo controls in the same file fill their item lists from the
 * design and bind to the reference clock's buffer mode and the reference type.
 */
using Com.ValmeRix.Timing.Device.Data;
using LockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Properties;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Reference
{
    internal partial class Si55xxReferenceControl : UserControl
    {

        /// <summary>
        /// Set by the first Bind call and kept for the life of the control. Reference and Topology
        /// dereference it, so they work only after Bind.
        /// </summary>
        private Si55xxDesign Design;

        public Si55xxReferenceControl()
        {
            InitializeComponent();

            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, Locked_Feature_Enable_Changed);
        }

        private Si55xxReferenceConfig Reference
        {
            get
            {
                return Design.Config.Reference;
            }
        }

        private Si55xxTopologyConfig Topology
        {
            get
            {
                return Design.Config.Topology;
            }
        }

        /// <summary>
        /// Can be called again. Later calls skip wiring and only run Refresh, so the first design
        /// passed stays bound even if another is given.
        /// </summary>
        public void Bind(Si55xxDesign design)
        {
            if (Design == null)
            {
                Design = design;

                // Refresh reads the whole reference state, so any reference property change
                // redraws the panel. This anonymous handler cannot be unsubscribed.
                Reference.PropertyChanged +=
                    delegate
                    {
                        Refresh();
                    };

                Topology.PropertyChanged += Topology_PropertyChanged;

                Si55xxReferenceModeControl_Popup_Mode.Bind(Topology, "Operating_Mode");
                Si55xxReferenceModeControl_Popup_Mode.Popup_Width = 300;

                // Each numeric entry takes its limits from the matching range on the reference
                // config.
                Entry_VCXO_Fullscale_Tuning_Gain.Minimum = Reference.VCXO_Fullscale_Tuning_Gain_Range.Min;
                Entry_VCXO_Fullscale_Tuning_Gain.Maximum = Reference.VCXO_Fullscale_Tuning_Gain_Range.Max;
                Entry_VCXO_Fullscale_Tuning_Gain.Bind(Reference, "VCXO_Fullscale_Tuning_Gain");

                Entry_VCXO_Fullscale_Tuning_Voltage.Minimum = Reference.VCXO_Fullscale_Tuning_Voltage_Range.Min;
                Entry_VCXO_Fullscale_Tuning_Voltage.Maximum = Reference.VCXO_Fullscale_Tuning_Voltage_Range.Max;
                Entry_VCXO_Fullscale_Tuning_Voltage.Bind(Reference, "VCXO_Fullscale_Tuning_Voltage");

                Si55xxReferenceFormatControl.Bind(Design);

                Si55xxReferenceFrequencyControl.Bind(Design, Reference.Clock);

                Entry_XTAL_Offset.Minimum = Reference.XTAL_Offset_Range.Min;
                Entry_XTAL_Offset.Maximum = Reference.XTAL_Offset_Range.Max;
                Entry_XTAL_Offset.Bind(Reference, "XTAL_Offset");

                Entry_ILBW_Percent.Bind(Reference, "ILBW_Percent");
                Entry_ILBW_Percent.Minimum = Reference.ILBW_Percent_Range.Min;
                Entry_ILBW_Percent.Maximum = Reference.ILBW_Percent_Range.Max;

                Si55xxReferenceTypeControl.Bind(Design);
            }

            // Runs on every Bind, not only the first, so the rows match the current state.
            Refresh();
        }

        private void Topology_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }

        private void Link_Help_Click(object sender, RoutedEventArgs e)
        {
            MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Info,
                                              Properties.Resources.ReferenceHelp1, "Reference Help Block Diagrams", "https://support.vendor.example/appnotehelp/?an=rt_zd_ct_buffers");
        }

        /// <summary>
        /// Sets row visibility from the current reference type, format flag and dual-clocking
        /// feature. Rows come in pairs with a "dual" and a "single" key.
        /// </summary>
        private void Refresh()
        {
            string key;

            // Rows 6 to 9 alternate keys by parity. For example, 6 and 8 get "dual" and 7 and 9
            // get "single". All four depend on whether the type is SINGLE_OUTPUT.
            foreach (int i in new int[] { 6, 7, 8, 9 })
            {
                key = i % 2 == 0 ? "dual" : "single";

                Grid1.Set_Grid_Row_Visibility(i, Reference.Type == Si55xxRefType.SINGLE_OUTPUT, key);
            }

            // The ILBW percent label, unit and entry appear only when the Dual_Clocking locked
            // feature is enabled.
            UIUtils.Set_Visible(TimingAPI.Is_Locked_Feature_Enabled(LockedFeature.Dual_Clocking), Label_ILBW_Percent, Label_ILBW_Percent_Unit, Entry_ILBW_Percent);

            Grid1.Set_Grid_Row_Visibility(10, Reference.Has_Format, "dual");

            Grid1.Set_Grid_Row_Visibility(11, Reference.Has_Format, "single");

            // Rows 12 and 13 depend on whether the reference type is EXTERNAL.
            Grid1.Set_Grid_Row_Visibility(12, Reference.Type == Si55xxRefType.EXTERNAL, "dual");

            Grid1.Set_Grid_Row_Visibility(13, Reference.Type == Si55xxRefType.EXTERNAL, "single");

            Grid1.Set_Grid_Row_Visibility(2, TimingAPI.Is_Locked_Feature_Enabled(LockedFeature.Dual_Clocking), "dual");
        }

        /// <summary>
        /// Subscribed in the constructor, so feature toggles redraw the panel without a new Bind.
        /// </summary>
        private void Locked_Feature_Enable_Changed(TimingAPI.VBL state)
        {
            Refresh();
        }

    }

    /// <summary>
    /// Combo editor for the reference clock's nullable input buffer mode.
    /// </summary>
    public class Si55xxReferenceFormatControl : EnumComboEditControl<Si55xxInputBufferMode?>
    {
        public Si55xxReferenceFormatControl()
            : base()
        {

        }

        /// <summary>
        /// Clears existing items before adding and binding, so a repeated Bind does not duplicate
        /// the list.
        /// </summary>
        public void Bind(Si55xxDesign design)
        {
            base.Clear_Items();

            Add();

            Bind(design.Config.Reference.Clock, Si55xxInputConfig.Buffer_Mode_Key);
        }
    }

    /// <summary>
    /// Combo editor for the reference type, whose choices depend on the topology.
    /// </summary>
    public class Si55xxReferenceTypeControl : EnumComboEditControl<Si55xxRefType?>
    {
        private Si55xxDesign Design;

        public Si55xxReferenceTypeControl()
            : base()
        { }

        /// <summary>
        /// The item list is rebuilt from Valid_Types on every call, so it follows the current
        /// design state.
        /// </summary>
        public void Bind(Si55xxDesign design)
        {
            Auto_Caption_Source = Com.ValmeRix.Timing.Misc.DisplayLabelAttributeSource.CODE;

            // Subscribes to topology changes only once, on the first Bind, so repeated Binds do
            // not stack handlers.
            if (Design == null)
            {
                Design = design;

                Design.Config.Topology.PropertyChanged += Topology_PropertyChanged;
            }

            Clear_Items();

            foreach (Si55xxRefType type in design.Config.Reference.Valid_Types())
            {
                Add(type);
            }

            Bind(design.Config.Reference, "Type");
        }

        private void Topology_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Supports_Excite_XTAL rebuilds the list. Other topology changes
            // leave the items as they are.
            if (e.PropertyName == "Supports_Excite_XTAL")
            {
                Bind(Design);
            }
        }

    }
}
