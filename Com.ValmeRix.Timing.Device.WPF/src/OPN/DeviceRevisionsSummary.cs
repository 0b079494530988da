/*
 * Turns a list of device revisions into two index-aligned lists, plain revision strings and the
 * same strings with a footnote marker, plus the long footnote texts those markers refer to. The
 * constructor walks the revisions once, skipping obsoleted ones and any restricted ones the
 * current user may not see. It then adds each footnote kind that was used.
 */
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.OPN;

namespace Com.ValmeRix.Timing.Device.WPF.OPN
{
  public class DeviceRevisionsSummary
  {
    /// <summary>
    /// Strings that are revisions
    /// </summary>
    public List<string> Revisions_Filtered { get; private set; } = new List<string>();
    /// <summary>
    /// Strings that are decorated revisions
    /// </summary>
    public List<string> Revisions_Filtered_Labels { get; private set; } = new List<string>();
    public PelsaRel<string> Footnotes { get; private set; } = new PelsaRel<string>();
    public IList<DeviceRevisionInfo> Revisions_Full { get; private set; } = new List<DeviceRevisionInfo>();

    public DeviceRevisionsSummary(IList<DeviceRevisionInfo> revisions)
    {
      // Keeps the caller's list as passed, including revisions filtered out below.
      this.Revisions_Full = revisions;
      bool isPreProd = false;
      bool isOutOfTopline = false;
      foreach (var rev in revisions)
      {
        string revString = rev.Revision;
        string revStringDecorated;
        switch (rev.Availability)
        {
          case DeviceRevisionAvailability.Unqualified:
            revStringDecorated = revString.ToString();
            break;
          case DeviceRevisionAvailability.PreProduction:
            // Skipping with continue leaves both filtered lists untouched, so index i in each
            // still refers to the same revision.
            if (!UserAccess.IsFeatureEnabled(RestrictedFeature.Bug35334, UserLevel.InternalSystest))
            {
              continue;
            }
            revStringDecorated = $"{rev.Revision}{FootnoteIndex.PreProductionQualified.AsKeyString()}";
            isPreProd = true;
            break;
          case DeviceRevisionAvailability.OutOfProductionToplineRange:
            // A missing active App is treated as a user who is not internal, so the revision is
            // hidden.
            if (App.Active == null || !App.Active.CurrentUserIsInternalSystest)
            {
              continue;
            }
            revStringDecorated = $"{rev.Revision}{FootnoteIndex.OutOfToplineRange.AsKeyString()}";
            isOutOfTopline = true;
            break;
          default:
            // Any availability value without a case here throws.
            throw new System.Exception("Invalid revision qualification type.");
          case DeviceRevisionAvailability.Obsoleted:
            continue;
        }
        Revisions_Filtered.Add(revString);
        Revisions_Filtered_Labels.Add(revStringDecorated);
      }
      Footnotes = new PelsaRel<string>();
      // Each footnote is added at most once, however many revisions carry its marker.
      if (isPreProd)
      {
        Footnotes.Add(FootnoteIndex.PreProductionQualified.AsLongString());
      }
      if (isOutOfTopline)
      {
        Footnotes.Add(FootnoteIndex.OutOfToplineRange.AsLongString());
      }
    }
  }
}
