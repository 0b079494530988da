/*
 * Supplies Si5332-specific thermal limits and junction-to-ambient thermal resistance to the shared
 * estimated-power base class, reading both from the wrapped design. VDD is read-only,
 * junction-temperature checks are enabled, and default preferences select JEDEC theta-JA.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    public class Si5332EstimatedPowerHelper : EstimatedPowerHelper<Si5332Design>
    {
        public override EstimatedPowerConfigurability Configurable_VDD { get { return EstimatedPowerConfigurability.ReadOnly;} }
        public override bool Apply_Tj_Checks { get { return true; } }

        public override double Max_Ta
        {
            get {
                // Automotive parts allow 105 °C ambient; all others stop at 85 °C.
                if (Design.Meta.Is_Automotive) 
                    return 105;
                return 85;
            }
        }
        public override double Max_Tj { get { return 125; } }

        public Si5332EstimatedPowerHelper(Si5332Design design) 
            : base(design) {
        }

        public override double Theta_JA_JEDEC(EstimatedPowerAirflow airflow)
        {
            var package_selection = Design.Config.Misc.Crystal_Package_Selection;
            // The internal 50 MHz crystal package gets no lookup; NaN marks that no resistance
            // value is available.
            if (package_selection == Si5332PackageSelection.Internal_50M_Crystal)
                return double.NaN;

            // Takes the first entry for this part whose package and airflow both match.
            var info = Si5332Globals.Thermal_Info[Design.Part_ID].FirstOrDefault((Si5332Globals.ThermalInfo i) =>
            {
                return i.Package == package_selection && i.Airflow == airflow;
            });

            // No matching package/airflow pair also yields NaN rather than a default.
            if (info == null)
                return double.NaN;

            return info.Thermal_Resistance;
        }

        public override double Theta_JA_EVB()
        {
            return base.Theta_JA_EVB();
        }

        public override EstimatedPowerPrefs Create_Default_Prefs()
        {
            var retval = base.Create_Default_Prefs();

            // Defaults to JEDEC mode, so the values from Theta_JA_JEDEC are used.
            retval.ThetaJA_Mode = ThetaJAMode.JEDEC;

            return retval;
        }
    }
}
