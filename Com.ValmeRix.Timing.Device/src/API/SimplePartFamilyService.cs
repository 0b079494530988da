/*
 * Base part-family service for families without design support. It reports no design and no parts,
 * and returns a new empty bundled-project list on each read.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System.Collections.Generic;
using System.Linq;
namespace Com.ValmeRix.Timing.Device.API;

public abstract class SimplePartFamilyService: PartFamilyService
{
  protected SimplePartFamilyService ()
  :base() { }

  public override bool Has_Design
    => false;

  public override IEnumerable<Part> Get_Parts ()
    => Enumerable.Empty<Part>();

  public override IList<BundledProject> Bundled_Projects
    => new List<BundledProject>();
}
