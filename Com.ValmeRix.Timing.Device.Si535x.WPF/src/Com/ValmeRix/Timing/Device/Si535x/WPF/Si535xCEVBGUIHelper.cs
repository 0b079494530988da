/*
 * Sets up the Si535x CEVB's evaluation window: one main panel with the regulators' readback, and a
 * status bar with only the DUT info panel. Status_Bar_Panel_Content throws for every panel that
 * Show_Status_Bar_Panel hides, so the two must change together.
 */
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    public class Si535xCEVBGUIHelper : CEVBGUIHelper<Si535xAPI, Si535xCEVB>
    {
        /// <summary>
        /// api is read for its CEVB here, so it must not be null.
        /// </summary>
        internal Si535xCEVBGUIHelper(Si535xAPI api) : base(api, api.CEVB)
        {
        }

        public override IEnumerable<EVBGUIPanel> Create_Main_Panels()
        {
            // An iterator: each enumeration builds a new panel, so enumerating twice gives two
            // panels.
            yield return new EVBGUIPanel(this)
            .Panel_Interface(new RegulatorsVerticalPanel(API))
            .Panel_Display(new PanelDisplay()
            .Title("Regulators (Readback)")
            .Prevent_Clipping(ScrollBarVisibility.Auto,ScrollBarVisibility.Auto));


        }

        public override bool Show_Status_Bar_Panel(StatusBarPanelID panel_id)
        {
            if(panel_id == StatusBarPanelID.DUT_Info)
            {
                return true;
            }


            return false;
        }


        public override object Status_Bar_Panel_Content(StatusBarPanelID panel_id)
        {
            if (panel_id == StatusBarPanelID.DUT_Info)
            {
                return Si535xStatusBar.Board_Info(API);
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof(panel_id));
            }
        }



    }
}
