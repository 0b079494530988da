/*
 * Identifies a baseline by part ID; equality and hashing both go through the ID's string form.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Misc {
[Serializable]
public class BaselineTarget {
  public PartID Part_ID;
  public override int GetHashCode () => ToString().GetHashCode();
  public override bool Equals (object obj) => obj != null && GetHashCode() == obj.GetHashCode();
  public override string ToString () => $"{Part_ID}";
}
}
