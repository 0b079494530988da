/*
 * Holds the outcome of saving a project: a result ID, the filename and an exception, all public
 * fields filled in by the caller.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Misc {
  using Latino;
  using System;

  public class SaveProjectResult {
    public SaveProjectResultID Result;
    public string Filename;
    public System.Exception Exception;

    public SaveProjectResult() {
    } // new()

  } // SaveProjectResult class
} // Com.ValmeRix.Timing.Device.WPF.Misc
