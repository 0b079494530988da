using System.Windows;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si5332.WPF.FieldProgrammer;

namespace A
{
    /// <summary>
    /// The field-programmer helper's name for the Si5332 NVM burn control.
    /// </summary>
    internal class CKA : Si5332FieldProgrammerNVMBurnControl
    {
        public CKA(Window owner, FieldProgrammerDeviceAPI api) : base(owner, api)
        {
        }
    }
}
