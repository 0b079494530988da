/*
 * Sets up the clock input view for one design. Bind wires the PLL picker and shows the grade
 * labels for P-like grades. It then picks the diagram by part ID: a bitmap from the image
 * resources, or, for listed parts without ZDB, a live diagram control added to GRID_Diagram.
 * Injected_Diagram remembers that control so that binding again removes it before anything new is
 * shown. A part ID with no case throws, so the view is only built for the listed parts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    public partial class Si538xClockInputsControl : UserControl, ISi538xBindDesign {
        /// <summary>
        /// Kept so that Inject_Design can read the ungraded part name. Bind sets it before any
        /// diagram is injected.
        /// </summary>
        private Si538xDesign Design;
        /// <summary>
        /// The control currently added to GRID_Diagram, or null while the bitmap is in use.
        /// </summary>
        private UserControl Injected_Diagram;
        
        public Si538xClockInputsControl() {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design) {
            Design = design;

            PLL_Picker.Bind_On_Clock_Selected_Action(design);

            // Both labels show only for P-like grades. PxR9P then reads "P" for Si5388B/C and "K"
            // for Si5388D, and it is collapsed for any other part, which leaves only PxG9P
            // visible.
            UIUtils.Set_Visible(design.Meta.Is_P_Like_Grade, PxR9P, PxG9P);
            if (design.Meta.Is_P_Like_Grade) {
                switch (design.Part.ID) {
                    case PartID.Si5388B:
                    case PartID.Si5388C:
                        PxR9P.Text = "P";
                        break;
                    case PartID.Si5388D:
                        PxR9P.Text = "K";
                        break;
                    default:
                        PxR9P.Visibility = Visibility.Collapsed;
                        break;
                }
            }

            // Without this, binding one design after another would stack the old and new diagram
            // controls in the grid.
            if (Injected_Diagram != null) {
                GRID_Diagram.Children.Remove(Injected_Diagram);
                Injected_Diagram = null;
            }

            switch (design.Part_ID) {
                case PartID.Si5380A:
                case PartID.Si5380B:
                case PartID.Si5388A:
                case PartID.Si5388B:
                case PartID.Si5388C:
                case PartID.Si5388D:
                case PartID.Si5388K:
                case PartID.Si5388L:
                case PartID.Si5389A:
                case PartID.Si5389B:
                case PartID.Si53881:
                case PartID.Si53882:
                case PartID.Si53885:
                case PartID.Si53886:
                case PartID.Si53891:
                case PartID.Si53894:
                case PartID.Si53895:
                case PartID.Si53896:
                case PartID.Si53897:
                case PartID.Si53898:
                    // Parts without ZDB get a live diagram control in place of the bitmap. The
                    // bitmap stays hidden while that control is shown.
                    if (!design.Part.Supports_ZDB) {
                        Inject_Design(new Si538xClockInputDiagram4InputsNoZDB());
                    } else {
                        // Here the bitmap depends on the meta flag: true gives "ClockDiagramPxG",
                        // false gives "ClockDiagramPxPlain".
                        string img_src = design.Meta.Supports_ZDB ? "ClockDiagramPxG" : "ClockDiagramPxPlain";
                        Set_Unzoomed_Sized_Image(img_src);
                    }
                    break;
                case PartID.Si5381A:
                case PartID.Si5381B:
                case PartID.Si5391A:
                    Set_Unzoomed_Sized_Image("ClockDiagramPxD");
                    break;
                case PartID.Si5383A:
                case PartID.Si5383B:
                case PartID.Si5393A:
                case PartID.Si5393B:
                    Set_Unzoomed_Sized_Image("ClockDiagramPxA");
                    break;
                // Any new part ID needs its own case above, or Bind fails before a diagram is
                // shown.
                default:
                    throw new Exception("Si5383 part num not supported.");
            }
        }

        private void Set_Unzoomed_Sized_Image(string name) {
            // The path is the prefix plus the name, so "ClockDiagramPxD" becomes
            // "Resources/Images/ClockDiagramPxD".
            IMG_Clock_Input_Diagram.Source = UIUtils.Get_Bitmap_Source_From_Resource("Resources/Images/" + name);
            // Visibility is set back here because an earlier Inject_Design may have collapsed the
            // bitmap.
            IMG_Clock_Input_Diagram.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Design must already be set, because the part name written into the diagram comes from
        /// it. Bind removes the previously injected diagram before a new one is added.
        /// </summary>
        private void Inject_Design(UserControl diagram) {
            IMG_Clock_Input_Diagram.Visibility = Visibility.Collapsed;
            diagram.HorizontalAlignment = HorizontalAlignment.Left;
            diagram.VerticalAlignment = VerticalAlignment.Top;
            TimingUIUtils.Replace_Part_Num(diagram, Design.Part_Name_Ungraded);
            GRID_Diagram.Children.Add(diagram);
            Injected_Diagram = diagram;
        }

    }
}
