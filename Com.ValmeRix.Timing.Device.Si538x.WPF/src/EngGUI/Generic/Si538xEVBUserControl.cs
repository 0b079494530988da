/*
 * Plugs this board family into the generic EVB control by keeping the bound EVB as its
 * table-capable interface.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic
{
    /////// Hook the EVB into the EVB Control UI
    public class Si538xEVBUserControl : EVBUserControl
    {
        public Si538xEVBUserControl()
        {
        }

        public ICommonEVB1WithTables EVB
        {
            get;
            private set;
        }

        public override void Bind(IEVB evb)
        {
            // A direct cast, so an EVB that lacks ICommonEVB1WithTables throws
            // InvalidCastException, while null is stored as null.
            EVB = (ICommonEVB1WithTables)evb;
        }
    }
}
