/*
 * A combo editor for a JESD204 output's SYSREF pulser mode. Its item list is rebuilt on each Bind,
 * so rebinding does not duplicate entries. It is then bound to the JESD config under a property
 * key.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OutputSkew {
    public class Si55xxPulserModeControl : EnumComboEditControl<Si55xxJESD204SysrefPulserMode> {
        #region Fields
        private Si55xxOutputJESD204Config JESD;
        #endregion

        #region Lifetime
        public Si55xxPulserModeControl() {
        }
        #endregion

        #region Methods
        public void Bind( Si55xxOutputJESD204Config jesd ) {
            JESD = jesd;
            // The disabled caption is used whenever the output is not SYSREF or its pulser is
            // unsupported.
            Use_Caption_Disabled = !( jesd.Is_SYSREF && jesd.Is_SYSREF_Pulser_Supported );
            Caption_Disabled = A.YFK.ZZ( 15394 );
            Clear_Items();
            foreach ( Si55xxJESD204SysrefPulserMode mode in A.IBL.WF<Si55xxJESD204SysrefPulserMode>() ) {
                Add( mode, mode.Format() );
            }
            Bind( jesd, A.YFK.ZZ( 21503 ) );
            // The same condition as the disabled caption decides whether the editor is enabled.
            IsEnabled = JESD.Is_SYSREF && JESD.Is_SYSREF_Pulser_Supported;
        }
        #endregion
    }
}
