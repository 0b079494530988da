/*
 * Chooses between two locations for a register map report, Server or Repo.
 */
namespace Com.ValmeRix.Timing.Device.API;

public enum RegmapReportLocation
{
  Server, Repo
}
