/*
 * Contract for controls bound to one named field of a design.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard
{
    public interface ucControl
    {
        void Bind(Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign design, string fieldName);
        object Tag { get; set; }
    }
}
