/*
 * Customises the generic EEVB engineering GUI for the Si55xx by overriding hooks that the base
 * helper calls while it builds panels and controls. The overrides build Si55xx-specific objects,
 * mostly through Si55xxEVBGUI, from the API and EEVB passed to the constructor, and hand every
 * other case back to the base behaviour.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.EEVB
{
    public class Si55xxEEVBGUIHelper : EEVBGUIHelper< Si55xxAPI, Si55xxEEVB >
    {
        internal Si55xxEEVBGUIHelper(Si55xxAPI api, Si55xxEEVB eevb) : base(api, eevb)
        { }


        /// <summary>
        /// Register addresses are three bytes wide in both factory and normal modes.
        /// </summary>
        public override int
            Num_Register_Address_Bytes_Factory
        { get { return 3; } }


        public override int
            Num_Register_Address_Bytes_Normal
        { get { return 3; } }


        public override void
            Adjust_MCU_And_DUT_Board_Status_Panel(
            EEVBInfoControl info_control)
        {
            // Only the DUT part text is filled in here, from the board's Part_ID; no other field
            // of the info control is touched.
            info_control.Text_DUT_Part.Text = API.EEVB.DUT_Board.Part_ID.ToString();
        }



        public override IRefreshableEVBControl 
            Create_DUT_Info_Control()
        {
            return new Si55xxIdentifierRegistersControl(this.API);
        }



        public override EVBGUIPanel 
            Create_Control_Panel()
        {
            return Si55xxEVBGUI.Create_Control_Panel(this, this.API);
        }



        public override EVBGUIPanel
            Create_Main_Panel(
            EVBGUIStandardPanelID panel_id)
        {
            // Status registers get the Si55xx panel, and every other ID falls through to the base
            // factory.
            if (panel_id == EVBGUIStandardPanelID.Status_Registers)
            {            
                return Si55xxEVBGUI.Create_Status_Register_Panel(base.API, this);
            }
            
            return base.Create_Main_Panel(panel_id);
        }


        public override bool
            Should_Create_Panel( EVBGUIStandardPanelID panel_id )
        {
            // SPREAD and DCO panels are never created for this part, and every other ID is left to
            // the base decision.
            switch (panel_id)
            {
                 case EVBGUIStandardPanelID.SPREAD: 
                 case EVBGUIStandardPanelID.DCO: 
                     return false;
            }            
            return base.Should_Create_Panel(panel_id);  
        }


        public override void GUI_Shown()
        {  
            base.GUI_Shown();
        }
         
        

        public override IEnumerable<EVBGUIPanel> Create_Main_Panels()
        { 
             var L = base.Create_Main_Panels().ToList();

             // The generic API panel goes just before the first panel whose caption contains
             // "Registers". For base captions [A, Foo Registers, B], the result is [A, generic,
             // Foo Registers, B]. If no caption matches, an exception is thrown instead of the
             // panel being appended.
             int index = L.FindIndex(x => x.Caption.Contains("Registers"));
             if (index < 0) { throw new Exception("add to L"); }
           
             var p = Si55xxEVBGUI.Create_Generic_API_Panel( API, this );
             L.Insert(index, p);   

             return L; 
        }



        protected override Control
            Create_Regulators_Control()
        {
            return new VoltageRegulatorsControl(
                new Si55xxEEVBVoltageRegulatorsControlHelper(API.EEVB));
        }
 
    }
}
