/*
 * Holds the capability flags of one Si512x I/O pin, set by Si512xIOPin's Init_Meta when the pin is
 * built or loaded. Every flag starts false, and the internal setters mean only code in the same
 * assembly can change them.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    public class Si512xIOPinMeta
    {
        public Si512xIOPinMeta()
        {
        }

        /// <summary>
        /// Backing fields for the properties below; any flag an initializer leaves out stays false.
        /// </summary>
        private bool bool_active_state_type_cfgable;
        private bool bool_pull_mode_type_cfgable;

        private bool bool_only_output;
        private bool bool_only_clock_output;
        private bool bool_can_power_down;
        private bool bool_can_fsel;

        public bool Active_State_Configurable
        {
            get { return bool_active_state_type_cfgable; }
            internal set { bool_active_state_type_cfgable = value; }
        }

        public bool Pull_Mode_Configurable
        {
            get { return bool_pull_mode_type_cfgable; }
            internal set { bool_pull_mode_type_cfgable = value; }
        }

        public bool Only_Output
        {
            get { return bool_only_output; }
            internal set { bool_only_output = value; }
        }

        public bool Only_Clock_Output
        {
            get { return bool_only_clock_output; }
            internal set { bool_only_clock_output = value; }
        }

        public bool Can_Power_Down
        {
            get { return bool_can_power_down; }
            internal set { bool_can_power_down = value; }
        }

        public bool Can_FSEL
        {
            get { return bool_can_fsel; }
            internal set { bool_can_fsel = value; }
        }
    }
}
