/*
 * Serializable dictionary from setting name to 64-bit value whose clone is another
 * DUTSettingsDictionary rather than the base type.
 */
using System;
using System.Collections.Generic;


using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device
{
  using My = Com.ValmeRix.Timing.Device;

  [Serializable]
  public class DUTSettingsDictionary : CloneableDictionary<string, UInt64>
  {

    #region:    Constructor(s):

    public DUTSettingsDictionary()
    {
    }

    #endregion:    Constructor(s):

    #region:    Clone:

    /// <summary>
    /// Both clone modes are ignored: keys are strings and values are UInt64, so copying each entry
    /// into a new dictionary keeps later changes to either one from affecting the other.
    /// </summary>
    public override IDictionary<string, UInt64> Clone(IKeyClone key_clone_mode, IKeyClone value_clone_mode)
    {
      DUTSettingsDictionary clone = new DUTSettingsDictionary();

      foreach (KeyValuePair<string, UInt64> kv in this)
      {
        clone[kv.Key] = kv.Value;
      }

      return clone;
    }

    public new DUTSettingsDictionary Clone()
    {
      return (DUTSettingsDictionary)this.Clone(IKeyClone.KeyReferenceCopy, IKeyClone.KeyReferenceCopy);
    }

    #endregion:    Clone:
  }
}
