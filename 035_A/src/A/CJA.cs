using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace A
{
    /// <summary>
    /// A profile or design view that takes the current design (VF); ISi533xDesignControl is the same view.
    /// </summary>
    public interface CJA
    {
        void VF(Si533xDesign design);
    }
}
