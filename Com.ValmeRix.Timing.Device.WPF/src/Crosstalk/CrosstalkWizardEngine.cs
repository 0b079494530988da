// ================================================================================
// Crosstalk_Wizard_Engine
// ================================================================================
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.WPF.Crosstalk
  {
  /// <summary>
  /// Runs a three-page crosstalk wizard over one device design. At construction it snapshots the
  /// design's clock outputs and keeps a separate refined list, which the manual-adjust page or
  /// Refine_Outputs() replaces and the approve page reads. The manual-adjust page's entry in the
  /// page order carries the introduction page's Manual_Mode. Can_Improve_Crosstalk scores the
  /// original or refined outputs against a freshly minimized arrangement on the thread pool.
  /// </summary>
  public class CrosstalkWizardEngine: PageListWizardEngine <CrosstalkWizardEngine.CrosstalkWizardPageID>
    {
    public enum CrosstalkWizardPageID 
      {
      [PageControl(typeof (CrosstalkSetupModePage))]       Introduction,
      [PageControl(typeof (CrosstalkManualAdjustPage))]    AdjustManually,
      [PageControl(typeof (CrosstalkApprovePage))]         Approve
      }

    public readonly ISingleDeviceDesignWithPlan Design;

    internal  readonly IEnumerable <IDesignCrosstalkativeClockOutputConfig>  Original_Outputs;

    private   readonly List    <IDesignCrosstalkativeClockOutputConfig>     Refined_Output_List;
    // ■■■■■ Construction
    public CrosstalkWizardEngine (IWizardControl host, ISingleDeviceDesignWithPlan design): base (host, false)
      {
      Design = design;

      // Stays empty when the design, its Config or its Outputs is null. Otherwise it is a
      // read-only copy, and Cast throws if an output is not an
      // IDesignCrosstalkativeClockOutputConfig.
      Original_Outputs =   Enumerable.Empty <IDesignCrosstalkativeClockOutputConfig> ( );
      if (Design != null)
        {
        if (Design.Config != null)
          {
          if (Design.Config.Outputs != null)  Original_Outputs = Design.Config.Outputs.Cast <IDesignCrosstalkativeClockOutputConfig> ( ).ToList ( ).AsReadOnly ( );
          }
        }

      // Starts as a copy of the originals, so the approve page shows the unchanged order if
      // nothing refines it.
      Refined_Output_List = new List <IDesignCrosstalkativeClockOutputConfig> (Original_Outputs);
      }

    /// <summary>
    /// AsReadOnly wraps the live list, so callers see later refinements but cannot edit the list.
    /// </summary>
    public IEnumerable <IDesignCrosstalkativeClockOutputConfig>  Refined_Outputs { get { return Refined_Output_List.AsReadOnly ( ); } }
    // ■■■■■
    private bool Is_Manual_Mode
      {
      get
        {
        CrosstalkSetupModePage Introduction = Get_Page_Control <CrosstalkSetupModePage> (CrosstalkWizardPageID.Introduction);
        return (Introduction != null && Introduction.Manual_Mode);
        }
      }
    // ■■■■■
    protected override IEnumerable <WizardPageFlowInfo <CrosstalkWizardPageID>> Peek_Page_Order ( )
      {
      yield return Create_PageFlowInfo    (CrosstalkWizardPageID.Introduction,         true,                            true);
      // Is_Manual_Mode is read as this iterator runs, so a mode change on the introduction page
      // takes effect on the next peek.
      yield return Create_PageFlowInfo    (CrosstalkWizardPageID.AdjustManually,       true,                            Is_Manual_Mode);
      yield return Create_PageFlowInfo    (CrosstalkWizardPageID.Approve,              true,                            true);
      }
    // ■■■■■
    internal void Refine_Outputs ()
      {
      if (Design != null)
        {
        // With no design, config or outputs, the current refined list is kept.
        if (Design.Config != null && Design.Config.Outputs != null) Refine_Outputs (Design.Config.Outputs.Minimize_Crosstalk (true));
        }
      }

    internal void Refine_Outputs (IEnumerable <IDesignCrosstalkativeClockOutputConfig> outputs)
      {
      // A null argument leaves the refined list empty; a lazy sequence is enumerated once, here.
      Refined_Output_List.Clear ( );
      if (outputs != null) Refined_Output_List.AddRange (outputs);
      }
    // ■■■■■
    internal async Task <bool> Can_Improve_Crosstalk (bool useOriginal)
      {
      if (Design != null && Design.Config != null && Design.Config.Outputs != null)
        {
        IEnumerable <IDesignCrosstalkativeClockOutputConfig> deIn = useOriginal ? Original_Outputs : Refined_Output_List;
        // Minimization and scoring of the input run concurrently. The result is true only when the
        // input scores strictly higher than the minimized outputs, so a lower score counts as
        // better and a tie gives false.
        Task <IEnumerable <IDesignCrosstalkativeClockOutputConfig>> deOut = Task.Run (( ) => Minimize_Crosstalk_Outputs ( ));
        double deInScore = await Compute_Score_Async (deIn);
        return (deInScore > await Compute_Score_Async (await deOut));
        }
      return false;
      }
    // ■■■■■
    protected override void Before_Shown ( )
      {
      base.Before_Shown ( );
      Host_Window.Icon  = SiApp.Engine.Icon;
      Host_Window.Title = "Crosstalk wizard";
      }

    private static Task <double> Compute_Score_Async (IEnumerable <IDesignCrosstalkativeClockOutputConfig> outputs)
      {
      Task <double> deOut = Task.Run (( ) => outputs.Compute_Overall_Crosstalk_Score ( ));
      return deOut;
      }

    private IEnumerable <IDesignCrosstalkativeClockOutputConfig> Minimize_Crosstalk_Outputs ( )
      {
      // Relies on the caller having checked that Design, Config and Outputs are non-null.
      return Design.Config.Outputs.Minimize_Crosstalk (true);
      }
    // ■■■■■
    }
  }
