/*
 * Font family and size for power measurement output, both held as text.
 */
namespace Com.ValmeRix.Timing.Device.QA
{
  public class MeasureAndComparePowerOptions
  {

    public string Font_Family = "Segoe UI";
    public string Font_Size = "11";
  }
}
