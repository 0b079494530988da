/*
 * Hosts one interrupt-settings editor for a Si538x design inside a Grid and picks the editor type
 * from the part ID. For the Si5381 part, the write revision also decides the type. Bind stores the
 * design and creates a new child only when the chosen type differs from the one already hosted. It
 * then binds the editor and rewrites the tooltip of every HelpTooltipControl under this host from
 * its string Tag. Change_Help reads _Design, so Bind must assign the design before tooltips are
 * refreshed. At design time the constructor binds a sample SI5369 design so the designer shows a
 * populated editor.
 */
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.WPF.Utils;

namespace A
{
    [DesignTimeVisible(false)]
    internal class Si538xINTRHost : Grid
    {

        public Si538xINTRHost() : base()
        {

            // Only in the designer; at run time the host stays empty until Bind is called.
            if (UIUtils.Is_Design_Time(this))
                Bind(new Si538xDesign(Com.ValmeRix.Timing.Device.Misc.PartID.SI5369));

        }

        /// <summary>
        /// Type of the editor currently hosted; null before the first Bind, so the first call
        /// always creates a control.
        /// </summary>
        Type _T;
        /// <summary>
        /// The hosted editor seen through ISi538xBindDesign; the same object that was added to
        /// Children as a Control.
        /// </summary>
        ISi538xBindDesign _INTR_Control;

        /// <summary>
        /// Most recently bound design; Change_Help reads its Meta and Arch_ID when building tooltip
        /// text.
        /// </summary>
        Si538xDesign _Design;
        public void Bind(Si538xDesign design)
        {
            _Design = design;

            var t = Get_INTR_Control_Type(design);
            // Reuse check: binding Si5380 and then Si5382 maps both to Si538xINTRQuadUserControl,
            // so the existing control is kept and only rebound.
            if (_T != t)
            {
                UIUtils.Clear_Children(this);

                // Needs a public parameterless constructor; every mapped type must implement
                // ISi538xBindDesign and derive from Control, or this cast or the next throws
                // InvalidCastException.
                _INTR_Control = (ISi538xBindDesign)Activator.CreateInstance(t);
                var psi = (Control)_INTR_Control;
                psi.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                psi.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Children.Add(psi);

                // Recorded only after the new child is in place, so a failed creation leaves the
                // old type recorded.
                _T = t;
            }
            // Runs on every Bind, including when the control was reused.
            _INTR_Control.Bind(design);

            // The search starts at this host, so it reaches labels inside the hosted editor; it
            // runs after binding so the text reflects the new design.
            foreach (HelpTooltipControl label in Com.ValmeRix.Timing.WPF.Misc.UIUtils.Find_Controls<HelpTooltipControl>(new[] { this }))
            {
                // Labels without a string Tag keep their tooltip, while a string Tag that
                // Change_Help does not list throws.
                if(label.Tag is string)
                    label.ToolTip = Change_Help(label.Tag as string);
            }

        }

        /// <summary>
        /// Maps the part to an editor type. Any part not listed falls to Si538xINTRDefaultUserControl.
        /// </summary>
        Type Get_INTR_Control_Type(Si538xDesign design)
        {

            // Several part IDs share one editor type; for example, SI5387 and SI5393 both get
            // Si5387INTRUserControl.
            switch (design.Part_ID)
            {
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5380:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5382:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5386:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5388:
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5390:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5392:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5394:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5396:
                    return typeof(Si538xINTRQuadUserControl);
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5375:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5383:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5389:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5395:
                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5397:
                    return typeof(Si5375INTRUserControl);

                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5368:
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5369:
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5394S:
                    return typeof(Si5368INTRUserControl);

                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5381:
                    // For SI5381 the write revision decides the editor: C5 or later gets
                    // Si5381C5INTRUserControl and earlier revisions get Si5381PreC5INTRUserControl.
                    if(design.Die_Revision_For_Write >= Com.ValmeRix.Timing.Device.Misc.Revision.C5)
                    {
                        return typeof(Si5381C5INTRUserControl);
                    }
                    else
                    {
                        return typeof(Si5381PreC5INTRUserControl);
                    }
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5387:
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5393:
                    return typeof(Si5387INTRUserControl);

                case Com.ValmeRix.Timing.Device.Misc.PartID.Si5391:
                    return typeof(Si5391INTRUserControl);

                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5385:
                    return typeof(Si5385INTRUserControl);

                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5376:
                case Com.ValmeRix.Timing.Device.Misc.PartID.SI5378:
                    return typeof(Si5376INTRUserControl);

                default:
                    return typeof(Si538xINTRDefaultUserControl);
            }

        }

        /// <summary>
        /// Returns tooltip text for a label tag: some tags give fixed text, and others vary with
        /// the design's Meta flag or Arch_ID.
        /// </summary>
        string Change_Help(string tag)
        {

            switch (tag)
            {
                
                case "Supports_Input_Clock_On_XAXB":
                    // The text follows the metadata flag, so the same label reads TRUE or FALSE
                    // depending on the bound part.
                    if (_Design.Meta.Supports_Input_Clock_On_XAXB)
                        return "TRUE - Supports Input Clock on XA/XB\n\nThe controller will adjust the field value to select if the input clock is XAXB." +
                            "\n\nTo determine the value, search for XAXB in the data sheet." +
                            "\n\nExample is Si5385A-A 'G5' where XA/XB is an input clock.";
                    else
                        return "FALSE - No Input Clock on XA/XB\n\nThe controller will adjust the field value to select if the input clock is XAXB" +
                            "\n\nTo determine the value, search for XAXB in the data sheet.";

                case "LOS_IRQ_EN_XAXB_FLGR_PFDERR":
                    return "Valid for A-G5, B-G4 and F-G5, and R720-A1.";

                case "FOS_DET_SCALE_CTRL_FLGR_BW_ERR":
                    // Three-way choice: G5 gives the first text, G4 the second, and any other
                    // architecture the third.
                    if (_Design.Arch_ID == Si538xArchID.G5)
                        return "Valid for G5, F-G5, B-G4.";
                    else if (_Design.Arch_ID == Si538xArchID.G4)
                        return "Valid for A-G5, B-G4, F-G5.";
                    else
                        return "Valid for A-G5, B-G4 and F-G5, and R720-A1.";

                case "COMPARATOR_PWRDN_BANK1_COMMONC_BANK9_COMMONC_XAXB_REG_0_2":
                    return "Valid for A-G5, B-G4 and F-G5, and R720-A1.";

                case "QUIET_HOLDOVER_COMMON_MUX_SEL_VCO_CORE_BIAS_XAXB_CNT_EN_XAXB_REG_0_11":
                    return "Valid for A-G5, B-G4 and F-G5, and R720-A1.";

                case "CUSTOM_HLDVR_MUX_SEL_CUSTOM_HOLDOVER_FINC_DECB_OUTPUTS_FIXED_XAXB_EN":
                    return "Valid for A-G5, B-G4 and F-G5, and R720-A1.";

                case "BW_ERR_MAN_REQ":
                    // G4 gives the first text, and every other architecture gives the second.
                    if (_Design.Arch_ID == Si538xArchID.G4)
                        return "Valid for G5, F-G5, B-G4.";
                    else
                        return "Valid for A-G5, B-G4, F-G5.";

                case "COMPARATOR_DIV1583_BANK1_COMMON_DIV1583_BANK9_COMMON_XAXB_REG_0_3":
                    // Same three-way pattern as above but with different texts, so G4 here
                    // mentions R720-A1 and the fallback does not.
                    if (_Design.Arch_ID == Si538xArchID.G5)
                        return "Valid for G5, F-G5, B-G4.";
                    else if (_Design.Arch_ID == Si538xArchID.G4)
                        return "Valid for A-G5, B-G4, F-G5, and R720-A1.";
                    else
                        return "Valid for A-G5, B-G4, F-G5.";

                case "CAL_FORCE_XAXB_REG_0_10":
                    return "Valid for A-G5, B-G4, F-G5.";

                case "OUT_CM_XAXB_REG_0_1":
                    return "Valid for A-G5, B-G4, F-G5, and R720-A1.";

                case "COMPARATOR_PTP_XAXB_PRTIO_SEL_XAXB_REG_0_5":
                    return "Valid for A-G5, B-G4, F-G5, and R720-A1.";

                default:
                    // Throws instead of returning empty text, so every string Tag on a
                    // HelpTooltipControl in a hosted editor must appear in this switch.
                    throw new AGL("Unknown help tag '{0}'.", new object[] { tag });
            }
        }

    }
}
