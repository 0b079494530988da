/*
 * Holds a design's firmware choice: a select mode, an embedded release, a custom release and the
 * custom firmware's image blocks, each read through SLZ and written through TLZ under a fixed key.
 * Firmware_Release picks the applicable release from the mode. Check turns a missing or
 * unsupported release into a continuable design error. Both constructors call Set_Defaults first.
 * The design constructor then calls Attach_Design, which subscribes Design_PropertyChanged, an
 * empty hook here that subclasses can override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;

using A;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
  [Serializable]
  public class Si55xxFirmwareConfig : Si55xxNotifyPropertyChanged, IDesignCheck
  {
    [Serializable]
    [XmlType(Namespace = "http://www.vendor.example/timing/Si55xx")]
    public enum FirmwareSelectMode
    {
      Embedded,
      Custom,
      // The config view's automatic choice (a value of its own).
      Auto
    };

    /// <summary>
    /// These keys hold the same text that the accessors below pass as literals, such as "FW_Mode"
    /// for Firmware_Select_Mode.
    /// </summary>
    public static string Firmware_Select_Mode_Key = "FW_Mode";
    public static string Firmware_Embedded_Release_Key = "FW_Emb_Rls";
    public static string Firmware_Custom_Release_Key = "FW_Cust_Rls";
    public static string Firmware_Custom_Key = "FW_Cust";

    internal Si55xxFirmwareConfig()
    {
      Set_Defaults();
    }

    internal Si55xxFirmwareConfig(Si55xxDesign design) : base(design)
    {
      Set_Defaults();
      Attach_Design(design);
    }

    public Si55xxFirmwareConfig.FirmwareSelectMode Firmware_Select_Mode
    {
      get
      {
        return SLZ<Si55xxFirmwareConfig.FirmwareSelectMode>("FW_Mode");
      }
      set
      {
        TLZ("FW_Mode", (object)value);
      }
    }

    /// <summary>The config view's name for Firmware_Release.</summary>
    public Si55xxFirmwareSpecification Firmware { get { return Firmware_Release; } }

    public Si55xxFirmwareSpecification Firmware_Release
    {
      get
      {
        // Only Embedded picks the embedded release. Custom and Auto both return
        // Firmware_Custom_Release, so in Auto mode with no custom firmware loaded this is null.
        return Firmware_Select_Mode != Si55xxFirmwareConfig.FirmwareSelectMode.Embedded ? Firmware_Custom_Release : (Si55xxFirmwareSpecification) Firmware_Embedded_Release;
      }
    }

    public Si55xxFirmwareSpecification Firmware_Embedded_Release
    {
      get
      {
        return SLZ<Si55xxFirmwareSpecification>("FW_Emb_Rls");
      }
      set
      {
        TLZ("FW_Emb_Rls", (object)value);
      }
    }

    public Si55xxFirmwareSpecification Firmware_Custom_Release
    {
      get
      {
        return SLZ<Si55xxFirmwareSpecification>("FW_Cust_Rls");
      }
      set
      {
        TLZ("FW_Cust_Rls", (object)value);
      }
    }

    public List<FirmwareImage.Block> Firmware_Custom
    {
      get
      {
        return SLZ<List<FirmwareImage.Block>>(Si55xxFirmwareConfig.Firmware_Custom_Key);
      }
      set
      {
        TLZ(Si55xxFirmwareConfig.Firmware_Custom_Key, (object) value);
      }
    }

    public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
    {
      DesignCheckResult designCheckResult = new DesignCheckResult();
      // A null release gives one error whose wording depends on the mode: Custom reports missing
      // custom firmware, while Embedded and Auto report that no embedded firmware exists. A
      // non-null release is checked against the design only in Embedded mode, and that error names
      // the part and its write revision.
      if (Firmware_Release == null)
      {
        if (Firmware_Select_Mode == Si55xxFirmwareConfig.FirmwareSelectMode.Custom)
          designCheckResult.Add_Error(PlanCalc.Continuable, "No custom firmware has been specified.");
        else
          designCheckResult.Add_Error(PlanCalc.Continuable, "No embedded firmware to select for this configuration. The custom firmware feature must be used.");
      }
      else if (Firmware_Select_Mode == Si55xxFirmwareConfig.FirmwareSelectMode.Embedded && !Firmware_Release.Is_Supported_Embedded_Release(Design))
        designCheckResult.Add_Error(PlanCalc.Continuable, "The embedded firmware release {0} is not available on part {1} revision {2}.", new object[3]
        {
          Firmware_Release,
          Design.Part_Name,
          Design.Device_Revision_For_Write
        });
      return designCheckResult;
    }

    public void Clear_Custom_Firmware()
    {
      // Clearing both makes Firmware_Release null in Custom or Auto mode, so Check reports an
      // error until Set_Custom_Firmware is called.
      Firmware_Custom = (List<FirmwareImage.Block>) null;
      Firmware_Custom_Release = (Si55xxFirmwareSpecification) null;
    }

    public void Set_Custom_Firmware(string standalone_hexfile)
    {
      // The release is assigned before the blocks, so if building the image or its specification
      // throws, neither stored value changes.
      FirmwareImage nwl = new FirmwareImage(standalone_hexfile);
      Firmware_Custom_Release = new Si55xxFirmwareSpecification(nwl);
      Firmware_Custom = nwl.ZZ;
    }

    internal virtual void Attach_Design(Si55xxDesign design)
    {
      Design = design;
      Design.PropertyChanged += new PropertyChangedEventHandler(Design_PropertyChanged);
      // An empty block list is normalised to null; a null or non-empty list is left as it is.
      if (Firmware_Custom == null || Firmware_Custom.Count != 0)
        return;
      Firmware_Custom = (List<FirmwareImage.Block>) null;
    }

    protected virtual void Set_Defaults()
    {
      Firmware_Select_Mode = Si55xxFirmwareConfig.FirmwareSelectMode.Embedded;
      // When Design is null here, only the mode is set. Otherwise a new specification is built
      // from the design's recommended embedded release.
      if (Design == null)
        return;
      Firmware_Embedded_Release = new Si55xxFirmwareSpecification((Si55xxFirmwareSpecification) Design.FW.Recommended_Embedded_Firmware_Release());
    }

    protected virtual void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }
  }
}
