/*
 * Radio popup editor for an output group's supply mode. It offers LVPECL, CML, LVDS and HCSL, and
 * gives descriptions only for LVPECL.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    public class Si55xxOutputSupplyControl : EnumRadioPopupEditControl<Si55xxOutputGroupModeID>
    {
        Si55xxOutputGroup group;

        public Si55xxOutputSupplyControl()
        {
            Add(Si55xxOutputGroupModeID.LVPECL, "LVPECL", "Internal 50 Ohm termination", "Requires LVPECL termination network");
            Add(Si55xxOutputGroupModeID.CML, "CML", "", "");
            Add(Si55xxOutputGroupModeID.LVDS, "LVDS", "", "");
            Add(Si55xxOutputGroupModeID.HCSL, "HCSL", "", "");
        }

        public void Bind(Si55xxOutputGroup group)
        {
            this.group = group;

            // Binds the base editor to the group's property named Mode, so this name must match
            // that property.
            Bind(group, "Mode");
        }

    }
}
