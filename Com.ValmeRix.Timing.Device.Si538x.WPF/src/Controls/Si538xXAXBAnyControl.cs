/*
 * Chooses and hosts the XA/XB editor that fits the design's part. Bind gets the control type from
 * Get_Type. It rebuilds the grid's child only when that type differs from the current one, then
 * binds the hosted control to the design every time. At design time, a sample design is bound so
 * the designer shows content.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si538xXAXBAnyControl : Grid
    {
        #region Data Members
        private Type _control_type;
        private ISi538xBindDesign _control;
        #endregion

        #region Methods
        public Si538xXAXBAnyControl()
        {
            if (UIUtils.Is_Design_Time(this))
            {
                Bind(Si538xDesign.Sample());
            }
        }
        public void Bind(Si538xDesign design)
        {
            Type type = Get_Type(design);

            if (_control_type != type)
            {
                UIUtils.Clear_Children(this);

                // The chosen type needs a parameterless constructor, must implement
                // ISi538xBindDesign and must derive from Control, or one of these casts fails.
                _control = (ISi538xBindDesign)Activator.CreateInstance(type);
                Children.Add((Control)_control);
                _control_type = type;
            }

            _control.Bind(design);
        }
        /// <summary>
        /// The first matching check wins. Si5348 and Si5340 are tested first, then
        /// second-generation-or-later parts by variant, arch and meta, then embedded XA/XB support,
        /// then the M4 arch. Anything else falls back to Si538xXAXBControl. A later-generation part
        /// that matches none of the inner tests falls through to the checks below.
        /// </summary>
        private Type Get_Type(Si538xDesign design)
        {
            if (design.Part_ID == PartID.Si5348 || design.Part_ID == PartID.Si5340)
            {
                return typeof(Si538x_XAXB_V1_Control);
            }
            if (design.Part.Gen_ID >= Si538xGenerationID.Second) // Since 538xV1 *should* be handled above, we should be 538xV2 or above *unless* the part is an unknown new part
            {
                if (design.Variant_ID == Si538xVariantID.B) return typeof(Si538xXAXBControl);
                else if (design.Arch_ID == Si538xArchID.M3) return typeof(Si538x_XAXB_M3_Control);
                else if (design.Variant_ID == Si538xVariantID.A) return typeof(Si538x_XAXB_Control);
                else if (design.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part) return typeof(Si538x_XAXB_MixedGainCal_Control);
            }
            if (design.Part.Supports_Embedded_XAXB)
            {
                return typeof(Si538x_XAXB_EmbeddedXAXB_Control);
            }

            if (design.Arch_ID == Si538xArchID.M4)
            {
                return typeof(Si5348XAXBControl);
            }

            return typeof(Si538xXAXBControl);
        }
        #endregion
    }
}
