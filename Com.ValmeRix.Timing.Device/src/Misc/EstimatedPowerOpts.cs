/*
 * Settings passed to a design's Compute_Power: ambient temperature, theta-JA mode or custom value,
 * airflow, max-power flag.
 */
using static System.Math;

namespace Com.ValmeRix.Timing.Device.Misc {
public class EstimatedPowerOpts {
  public bool Max_Power;
  public double Ta;  // °C
  public ThetaJAMode Theta_JA_Mode;
  public EstimatedPowerAirflow Airflow;
  public double Custom_ThetaJA;  // C/W
}
}
