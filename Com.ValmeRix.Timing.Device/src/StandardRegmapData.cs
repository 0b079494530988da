/*
 * Concrete register map data types that bind the generic setting and register parameters so the
 * map can be handled by XmlSerializer.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device
{
  /// <summary>
  /// Serialized with a root element named RegmapData in no namespace, rather than the class name.
  /// </summary>
  [XmlRoot(Namespace = "", ElementName = "RegmapData")]
  public class StandardRegmapData : RegmapData<StandardRegmapSetting, StandardRegmapRegister>
  {
    #region:    Constructor(s):

    /// <summary>
    /// Public parameterless constructors let XmlSerializer create these types.
    /// </summary>
    public StandardRegmapData() : base()
    {
    }

    #endregion:    Constructor(s):
  }

  public class StandardRegmapRegister : RegmapRegister
  {
    #region:    Constructor(s):

    public StandardRegmapRegister() : base()
    {
    }
    #endregion:    Constructor(s):
  }
    

  public class StandardRegmapSetting : RegmapSetting<StandardRegmapRegister>
  {
    #region:    Constructor(s):

    public StandardRegmapSetting() : base()
    {
    }
    #endregion: Constructor(s):
  }
}
