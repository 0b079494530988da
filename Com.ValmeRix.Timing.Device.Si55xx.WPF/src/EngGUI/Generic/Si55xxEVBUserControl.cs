/*
 * Keeps the bound EVB as ICommonEVB1WithTables. The cast happens in Bind, so an EVB of another
 * type throws there rather than at a later use.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic
{
    public class Si55xxEVBUserControl : EVBUserControl
    {
        public Si55xxEVBUserControl()
            : base()
        {
        }

        public ICommonEVB1WithTables EVB
        {
            get;
            private set;
        }

        public override void Bind(IEVB evb)
        {
            this.EVB = (ICommonEVB1WithTables)evb;
        }
    }
}
