/*
 * Control contract with asynchronous Loaded, synchronous Unloaded and a settable IsEnabled flag.
 */
using Com.ValmeRix.Timing.WPF;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.WPF.FieldProgrammer
{
    public interface IFieldProgrammerNVMBurnControl
    {
        Task Loaded();
        void Unloaded();

        bool IsEnabled { get; set; }
    }
}
