/*
 * Combo box listing the regulator voltage levels a Si55xx CEVB supports, plus a leading "None
 * (leave the same)" entry whose value is null. Bind fills the list from the board's regulator
 * voltage table. Selection_Info then maps the chosen ID back to that table's entry. Outside of
 * design time the list stays empty until Bind is called.
 */
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.EEVB.Internal;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

using CEVBTables = Com.ValmeRix.Timing.Device.Common1.IO.CommonCEVB1WithTables<Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB, Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.InfoTables, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.BoardInfo, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.I2CDevice, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Common1.IO.CEVBRegulatorVoltageID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorInfo, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorInfoDictionary, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.VoltageMuxChannel, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.VoltageMuxInfo, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.MCUSignalID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxPinID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxDUTSignal, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxDUTSignalDictionary>;
using EVBTables = Com.ValmeRix.Timing.Device.Common1.IO.CommonEVB1WithTables<Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.InfoTables, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.I2CDevice, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Common1.IO.CEVBRegulatorVoltageID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxPinID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxDUTSignal, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxDUTSignalDictionary>;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB.Internal
{
  public class Si55xxCEVBRegulatorVoltageLevelEnumComboEdit :
   Com.ValmeRix.Timing.WPF.Controls.EnumComboEditControl<CEVBRegulatorVoltageID?>
  {
    #region Fields
      /// <summary>
      /// Board whose voltage table fills the list. It is null until Bind, and Selection_Info
      /// depends on it.
      /// </summary>
      private Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB _cevb;
    #endregion
    #region Constructors
    public Si55xxCEVBRegulatorVoltageLevelEnumComboEdit()
    {
      this.Loaded += new RoutedEventHandler(Handle_Loaded);
      return ;
    }
    #endregion

    #region Properties
    #region Selection_Info
    public CEVBTables.RegulatorVoltageInfo Selection_Info
    {
      get
      {
          // The "None" entry carries a null ID, so choosing it yields null here instead of a table
          // lookup.
          if (this.Selection.Item.HasValue == false)
          { return null ; }

        // The lookup must cast through the EVB tables type to reach the CEVB regulator voltage
        // table. It throws if Bind has not run, because _cevb is still null.
        return (((CEVBTables.CEVBInfoTables) ((EVBTables) this._cevb).Tables).Regulator_Voltages)[this.Selection.Item.Value];
      }

    }
    #endregion
    #endregion

    #region Methods
    #region Public
    public void Bind(Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB eevb)
    {
      this._cevb = eevb;
      // The null "None" entry is added first so it heads the list, ahead of the table entries.
      this.Add_None( null , "None (leave the same)" ) ;
      // The board is cast to the EVB tables type to reach Tables, which is then cast to the CEVB
      // info tables to get the regulator voltage dictionary. Each entry's ID becomes the item
      // value and its Description becomes the shown text.
      foreach (CEVBTables.RegulatorVoltageInfo level in (((CEVBTables.CEVBInfoTables) ((EVBTables) _cevb).Tables).Regulator_Voltages).Values)
      {
        this.Add(level.ID, level.Description);
      }
      // Called once every entry has been added.
      this.Finished_Adding();
      return ;
    }

    #region Handle_Loaded
    private void Handle_Loaded(object sender, RoutedEventArgs e)
    {
      // Only in the designer: one sample 0.9 V entry is added and selected so the control has a
      // value without a bound board. At runtime this handler changes nothing, and the list comes
      // from Bind.
      if (UIUtils.Is_Design_Time((DependencyObject) this))
      {
          this.Add(CEVBRegulatorVoltageID.V_0900_mV, "0.9 V");
          this.Selection = CEVBRegulatorVoltageID.V_0900_mV;
      }

      return;
    }
    #endregion
    #endregion
    #endregion
  }
}
