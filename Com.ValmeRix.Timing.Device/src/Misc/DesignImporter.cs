/*
 * Base for importers that turn an external design-tool file into a design for one part, looked up
 * by ID at construction. Each subclass names its scheme, which maps to a source label; unknown
 * schemes and non-overridden import methods throw NotSupportedException.
 */
using Com.ValmeRix.Timing.Device.Data;
using System;

namespace Com.ValmeRix.Timing.Device.Misc {
public abstract class DesignImporter {
  public readonly Part To_Part;
  public enum SchemeID {
    CBProProjectFile,
    CBDesktopNVMFile,
  }
  public abstract SchemeID Scheme { get; }
  public abstract string Intro_Text ();
  //
  public DesignImporter (PartID to_part_id) {
    To_Part = TimingDeviceGlobals.Parts[to_part_id];
  }
  //
  public string Scheme_Source_Label {
    get => Scheme switch {
      SchemeID.CBProProjectFile => "Clock Builder Pro",
      SchemeID.CBDesktopNVMFile => "Clock Builder Desktop",
      _ => throw new NotSupportedException(),
    };
  }
  //
  public virtual ISingleDeviceDesignWithPlan Import_Project (string filename) => throw new NotSupportedException();
  public virtual ISingleDeviceDesign Import_NVM (string filename) => throw new NotSupportedException();
}
}
