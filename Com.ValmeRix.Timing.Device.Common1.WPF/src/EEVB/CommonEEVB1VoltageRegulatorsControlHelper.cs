/*
 * Adapts a board that exposes regulator classes to the generic voltage-regulators helper. The
 * constructor stores the board and copies its Regulators reference into the base property. The
 * three overrides forward power-on defaults and the power-on and power-off orderings directly to
 * that stored board.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    public class CommonEEVB1VoltageRegulatorsControlHelper<TRegulatorID> : VoltageRegulatorsControlHelper where TRegulatorID : struct {
        private ICommonEEVB1WithRegulatorClasses __EEVB;
        public CommonEEVB1VoltageRegulatorsControlHelper(ICommonEEVB1WithRegulatorClasses eevb) {
            this.EEVB = eevb;
            this.Regulators = eevb.Regulators;
        }

        public ICommonEEVB1WithRegulatorClasses EEVB {
            get {
                return __EEVB;
            }
            // The setter is private and called only by the constructor, so the board stays fixed
            // for this helper's lifetime.
            private set {
                __EEVB = value;
            }
        }

        public override void Set_Power_On_Defaults() {
            // The call takes no values from this helper; the board persists whatever levels and
            // enables it currently holds.
            EEVB.Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory();
        } // Set_Power_On_Defaults()

        public override IEnumerable<IVoltageRegulator> Regulators_On_Order() {
            // The sequence comes entirely from the board, and this helper adds no sorting or
            // filtering of its own.
            return EEVB.Regulators_Power_On_Order;
        }

        public override IEnumerable<IVoltageRegulator> Regulators_Off_Order() {
            return EEVB.Regulators_Power_Off_Order;
        }
    } // class
} // namespace
