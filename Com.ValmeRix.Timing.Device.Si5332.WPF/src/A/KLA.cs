using Com.ValmeRix.Timing.Device.Common1.IO;

namespace A
{
  /// <summary>
  /// The field-programmer info panel's (AKA) name for the identifier control: UQ attaches the
  /// field programmer's DUT as Set_VBC does.
  /// </summary>
  internal class KLA : Si5332IdentifierControl
  {
    public void UQ(FieldProgrammerDeviceAPI api)
    {
      Set_VBC(api);
    }
  }
}
