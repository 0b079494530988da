/*
 * Declares reading and writing device registers by name as 64-bit values, plus Lock and Release
 * calls.
 */
namespace Com.ValmeRix.Timing.Device.RegEditor
{
    public interface INamedRegisterProgrammer
    {
        void Write_DUT(string register, ulong data);
        ulong Read_DUT(string register);
        void Lock();
        void Release();
        RegisterList Registers { get; }
    }
}
