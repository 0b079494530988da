/*
 * Shows exactly one of four note panels in the chip outputs view, choosing it from the design's
 * part ID and, for other parts, from the design's input count.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using System.Windows;
using System.Windows.Controls;

namespace A
{
    internal partial class ChipOutputsView : UserControl
    {
        public ChipOutputsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each branch collapses three panels and shows one, so repeated calls leave only one panel
        /// visible.
        /// </summary>
        public void Bind(Si5332Design design)
        {
            if (design.Part_ID == PartID.Si5332A)
            {
                v_noNMOSTA.Visibility = Visibility.Collapsed;
                v_noPMOS.Visibility = Visibility.Collapsed;
                v_only1A.Visibility = Visibility.Collapsed;
                v_partA.Visibility = Visibility.Visible;
            }
            else if(design.Part_ID == PartID.Si5332B || design.Part_ID == PartID.Si5332C)
            {
                v_noNMOSTA.Visibility = Visibility.Collapsed;
                v_noPMOS.Visibility = Visibility.Collapsed;
                v_only1A.Visibility = Visibility.Visible;
                v_partA.Visibility = Visibility.Collapsed;
            }
            else if(design.Part.Num_Inputs < 3)
            {
                v_noNMOSTA.Visibility = Visibility.Visible;
                v_noPMOS.Visibility = Visibility.Collapsed;
                v_only1A.Visibility = Visibility.Collapsed;
                v_partA.Visibility = Visibility.Collapsed;
            }
            else
            {
                v_noNMOSTA.Visibility = Visibility.Collapsed;
                v_noPMOS.Visibility = Visibility.Visible;
                v_only1A.Visibility = Visibility.Collapsed;
                v_partA.Visibility = Visibility.Collapsed;
            }
        }
    }
}
