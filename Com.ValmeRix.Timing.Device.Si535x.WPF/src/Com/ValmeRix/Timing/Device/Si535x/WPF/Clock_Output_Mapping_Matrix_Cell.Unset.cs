namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  internal partial class Clock_Output_Mapping_Matrix_Cell
  {
    /// <summary>
    /// The text of a cell field that has no value: a disabled output, or no frequency-select pin.
    /// </summary>
    const string Unset_String = "-";
  }
}
