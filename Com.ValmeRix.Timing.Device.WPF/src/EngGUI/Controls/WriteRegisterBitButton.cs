/*
 * Abstract base for register-write buttons whose Value is always 1; all other behaviour comes from
 * WriteRegisterButton and concrete subclasses.
 */
using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Free.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    public abstract class WriteRegisterBitButton : WriteRegisterButton, IDUTDeviceAPIControl
    {
        protected WriteRegisterBitButton() : base()
        {
        }

        /// <summary>
        /// Returns the constant 1 whatever the button's state, and defines no setter.
        /// </summary>
        public override byte Value
        {
            get { return 1; }
        }
    }
}
