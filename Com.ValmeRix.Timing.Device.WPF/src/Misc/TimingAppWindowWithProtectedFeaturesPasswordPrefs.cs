/*
 * Holds window preferences that persist a protected-features password as raw bytes in XML and a
 * user flag for showing engineering register names. The method at the end combines that flag with
 * a protected feature bit to set whether engineering names are enabled.
 */
#region

using System.Xml.Serialization;
using Com.ValmeRix.Timing.Security;
using Com.ValmeRix.Timing.WPF.Misc;

#endregion

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
  /// <summary>This class extends the prefs for a <see cref="WindowApp" />. The is an instance<br />
  /// of this class given to every <see cref="Com.ValmeRix.Timing.Device.WPF.DeviceEngAppWindow" />.</summary>
  public class TimingAppWindowWithProtectedFeaturesPasswordPrefs : WindowAppPrefs, IKeyProvider, A.RLL
  {

    [XmlElement("Protected_Features_Password_Bytes")]
    public byte[] Protected_Features_Password_Bytes;

    #region Settings Keys

    /// <summary>Xml Settings file keys for the individual properties</summary>
    public static readonly string Show_Engineering_Register_Names_Key = "Es_Show_EngRegIds";

    #endregion Settings Keys
    #region Password
    /// <summary>
    /// The string form is skipped by the XML serializer, so the password is saved only through the
    /// byte array above.
    /// </summary>
    [XmlIgnore]
    public string Protected_Features_Password
    {
      get
      {
        // Any exception from the byte conversion is swallowed, and the password then reads as an
        // empty string.
        try
        {
          return this.Protected_Features_Password_Bytes.Convert_To_String();
        }
        catch
        {
          return "";
        }
      }

      set
      {
        this.Protected_Features_Password_Bytes = value.Convert_To_Bytes();
      }
    }
    #endregion

    #region Show Engineering Register Names
    /// <summary>Toggle boolean to show the engineering register names</summary>
    public bool Show_Engineering_Register_Names
    {
      get
      {
        return this.Get_Property_Value<bool>(TimingAppWindowWithProtectedFeaturesPasswordPrefs.Show_Engineering_Register_Names_Key);
      }
      set
      {
        bool change = this.Set_Property_Value(TimingAppWindowWithProtectedFeaturesPasswordPrefs.Show_Engineering_Register_Names_Key, value);
      }
    }
    #endregion Show Engineering Register Names

    #region IKeyProvider Members
    public void Set_Engineering_Name_Enable_Disable()
    {
      // Enabled only when both the feature bit and the user preference are true; the value is set
      // once per call, so later preference changes need another call to take effect.
      Feature_Bit_Vector.Engineering_Name_Enabled = Feature_Bit_Vector.Get_Bit(Protected_Feature.Engineering_Name)
                                                    && this.Show_Engineering_Register_Names;
    }
    #endregion IKeyProvider Members
  }
}
