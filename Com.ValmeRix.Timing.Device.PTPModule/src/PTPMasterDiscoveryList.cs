/*
 * List of master-discovery entries that takes part in design checks through IAccuTimeDesignCheck.
 * Apart from the stored Design_Error_Category, its check members are fixed: no validator, no
 * disabled property, and always checked. ToString formats the count through HYL.JZ as "{n
 * elements}".
 */
using System.ComponentModel.DataAnnotations;

using HYL = A.HYL;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data {
    public class PTPMasterDiscoveryList
        : A.HGL<PTPMasterDiscoveryInfo>,
            IAccuTimeDesignCheck {

        private string design_error_category;

        public PTPMasterDiscoveryList() : base() {}

        ////////////////////////////////

        [System.ComponentModel.Browsable(false)]
        public string Design_Error_Category {
            get { return design_error_category; }
            set { design_error_category = value; }
        }

        ////////////////////////////////

        [System.ComponentModel.Browsable(false)]
        public PTPModuleConfigDynamicPropertyValidator Validator {
            // Always null, and assignments are dropped.
            get { return null; }
            set {}
        }

        ////////////////////////////////

        public bool Prop_Disabled(string prop_name) {
            return false;
        }

        ////////////////////////////////

        public bool Should_Check() {
            return true;
        }

        public override string ToString() {
            var count_as_string =
                HYL.JZ((double)Count, "ERROR: cannot calculate number of elements", true);
            // Doubled braces in the interpolated string produce literal braces, giving the same
            // "{n elements}" shape as the other lists.
            return $"{{{count_as_string} elements}}";
        }

    }

}
