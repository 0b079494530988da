/*
 * Lists SiMock2 multiprofile function choices, from None to Host_Interface.
 */
namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    public enum SiMock2MultiprofileFunction { None, Inputs, Output_Frequencies, Output_Drivers, Output_Skew, Host_Interface }
}
