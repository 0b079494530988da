/*
 * Combo box for choosing a current-mux channel of a CommonEEVB1 board. Bind fills it from the
 * board's current-mux table, optionally with Off at the top. In the designer, the Loaded handler
 * adds OUT1 as a sample entry.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    public class CommonEEVB1CurrentMuxChannelEnumComboEdit : EnumComboEditControl<CommonEEVB1.CurrentMuxChannel>
    {
        #region Constructor
        public CommonEEVB1CurrentMuxChannelEnumComboEdit()
            :
            base()
        {
            Loaded += Handle_Loaded;
        }
        #endregion

        #region Bind
        public void Bind(ICommonEEVB1 eevb, bool include_off)
        {
            Caption_None = "<off>";
            // Off is added before the table entries only when include_off is set. The table
            // channels then follow in the order of the Values collection.
            if(include_off)
                Add(CommonEEVB1.CurrentMuxChannel.Off);
            foreach (CommonEEVB1.CurrentMuxInfo mux_info in eevb.Tables.Current_Muxes.Values)
                Add(mux_info.ID);
            Finished_Adding();

        }
        #endregion
        #region Handle_Loaded
        private void Handle_Loaded(object sender, RoutedEventArgs e)
        {
            // Outside design time this handler does nothing, so at run time the list holds only
            // what Bind adds.
            if (UIUtils.Is_Design_Time(this))
            {
                Add(CommonEEVB1.CurrentMuxChannel.OUT1);
            }
        }
        #endregion
    }

}
