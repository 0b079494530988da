/*
 * Names the three input pins of an Mxx device.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [System.Serializable]
    public enum MxxInputPin
    {
        In1,
        In2,
        In3
    }
}
