/*
 * Adds a hex number format to the export format options, stored in the same keyed property store.
 */
using System;

using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.Device
{
  [Serializable]
  public class ExportHexOptions : ExportFormatOptions
  {
    #region:    Private data members:

    public static readonly string Hex_Format_Key  = "Hex_Format";

    #endregion:    Private data members:
    #region:    Constructor(s):

    public ExportHexOptions() : base()
    {
      this.Hex_Format = HexFormat.CSVAlt;
    }

    #endregion:    Constructor(s):
    #region:    Properties:

    /// <summary>
    /// Left out of XML serialization, so a deserialized instance keeps the CSVAlt default set by
    /// the constructor.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public HexFormat Hex_Format
    {
      get { return this.Get_Property<HexFormat>(ExportHexOptions.Hex_Format_Key); }
      set { this.Set_Property(ExportHexOptions.Hex_Format_Key, value); }
    }

    #endregion:    Properties:
  }
}
