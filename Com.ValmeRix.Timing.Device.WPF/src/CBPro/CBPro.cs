/*
 * Holds the options and step descriptors a part wizard uses, the record of which board and API the
 * wizard is talking to, and the generic base each part family's wizard helper derives from. The
 * helper reads the engine's current page and shared wizard data. On pages listed as per-PLL, it
 * steps the shared PLL_Tag through the tags the family supplies before it moves to another page,
 * and it calls the engine's Simple_Goto either way. Families must supply the intro pages, the
 * plan-exempt pages, the page order and the dashboard shortcuts. The other members have defaults,
 * and the base versions of Show_PLL_Page and Create_Estimated_Power_Tooltip throw
 * NotImplementedException.
 */
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Chart;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Services;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Misc.Task;
using Com.ValmeRix.Timing.Misc.Unit;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Data.Interop;
using Com.ValmeRix.Timing.WPF.Misc;
using Free.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Badge;
using DevExpress.Xpf.Charts;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
  /// <summary>
  /// Carries what opens a wizard. The parameterless constructor leaves Project_Filename_To_Open
  /// null and Wizard_Design_Mode at NewDesign, the enum's first value. Embedded is created for
  /// every instance, so it is never null after construction.
  /// </summary>
  public class PartWizardEngineOptions
  {
    public string Project_Filename_To_Open;
    public WizardDesignMode Wizard_Design_Mode;
    public CBProEmbeddedData Embedded = new CBProEmbeddedData();
    public PartWizardEngineOptions(string project_filename, WizardDesignMode wizard_design_mode)
    {
      Project_Filename_To_Open = project_filename;
      Wizard_Design_Mode = wizard_design_mode;
    }
    public PartWizardEngineOptions() {}
  }

  /// <summary>
  /// Identifies one wizard step. Equality and the hash use only the page token, the step number and
  /// the PLL tag, so two steps that differ only in Caption or Step_Num_Extra compare equal.
  /// </summary>
  public class PartWizardStepInfo
  {
    public readonly string Page_ID_Token;
    public readonly string Caption;
    public readonly object PLL_Tag;
    readonly uint Step_Num;
    readonly string Step_Num_Extra;
    /// <summary>
    /// The short form stores a boxed -1 as the PLL tag rather than null, and object.Equals makes
    /// two such tags equal.
    /// </summary>
    public PartWizardStepInfo(string page_id_token, string caption, uint step_num) : this(page_id_token, caption, step_num, -1, null) {}
    public PartWizardStepInfo(string page_id_token, string caption, uint step_num, object pll_tag, string step_num_extra)
    {
      Page_ID_Token = page_id_token;
      Caption = caption;
      Step_Num = step_num;
      PLL_Tag = pll_tag;
      Step_Num_Extra = step_num_extra;
    }
    /// <summary>
    /// Yields an empty string when Step_Num is 0, because the format stays empty. Otherwise it
    /// gives a leading space, the number and the extra text: step 3 with extra "b" gives " 3b", and
    /// a null extra formats as nothing.
    /// </summary>
    public string Caption_Step { get {
      var format = string.Empty;
      if (Step_Num > 0)
      {
        format = " {0}{1}";
      }
      return string.Format(format, Step_Num, Step_Num_Extra);
    }}
    /// <summary>
    /// With total_steps 7, the step above gives " 3b of 7: Caption", keeping the leading space. A
    /// step numbered 0 returns the bare caption.
    /// </summary>
    public string Format_Long_Caption(uint total_steps)
    {
      var caption = Caption;
      if (Step_Num > 0)
      {
        caption = $"{Caption_Step} of {total_steps}: {Caption}";
      }
      return caption;
    }
    public override bool Equals(object obj) {
      return EqualityHelper.Equals<PartWizardStepInfo, object>(this, obj, Fields_Equal);}
    public override int GetHashCode()
    {
      return EqualityHelper.Hash_Code(Page_ID_Token, Step_Num, PLL_Tag);
    }
    static bool Fields_Equal(PartWizardStepInfo x, PartWizardStepInfo y)
    {
      return x.Page_ID_Token == y.Page_ID_Token && x.Step_Num == y.Step_Num && object.Equals(x.PLL_Tag, y.PLL_Tag);
    }
  }

  public class DeviceState
  {
    public DeviceStateID State;
    public Com.ValmeRix.Timing.Device.Misc.PartID EVB_Part_ID;
    ICommonDeviceAPI1 api = null;
    public List<ICommonDeviceAPI1> Compatible_APIs = new List<ICommonDeviceAPI1>();
    public Exception Exception = null;

    internal DeviceState(DeviceStateID state)
    {
      State = state;
    }
    public ICommonDeviceAPI1 API
    {
      get { return api; }
      // Broadcasts "Design API set" with the new value only when it differs from the old one under
      // the default comparer. The broadcast happens before the field is assigned, so a listener
      // that reads API during it may still see the old value.
      set
      {
        if (!EqualityComparer<ICommonDeviceAPI1>.Default.Equals(api, value))
          Notifier.NotifyAll("Design API set", value);
        api = value;
      }
    }
    /// <summary>
    /// Null whenever API is null or isn't a FieldProgrammerDeviceAPI.
    /// </summary>
    public FieldProgrammerDeviceAPI API_FP
    {
      get { return API as FieldProgrammerDeviceAPI; }
    }
  }



  /// <summary>
  /// TPageID is the family's page enum. The engine passed in is kept as Wizard and is the helper's
  /// only route to the current page, the shared data and navigation.
  /// </summary>
  public abstract class PartFamilyWizardHelper<TDesign, TAPI, TPageID> : IPartFamilyWizardHelper
    where TDesign : ISingleDeviceDesignWithPlan
    where TAPI : ICommonDeviceAPI1
    where TPageID : struct
  {
    protected readonly IPartWizardEngine<TDesign, TAPI, TPageID> Wizard;

    protected internal abstract IEnumerable<TPageID> Intro_Pages { get; }
    protected abstract IEnumerable<TPageID> Frequency_Plan_Exempt_Pages { get; }
    protected internal abstract IEnumerable<WizardPageFlowInfo<TPageID>> Peek_Page_Order();
    public abstract IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts();

    // Override if needed

    // Override if any pages are supposed to show only for enabled PLLs.
    protected internal virtual IEnumerable<TPageID> Per_PLL_Pages { get { return Enumerable.Empty<TPageID>(); } }

    // Override if any pages are supposed to show once for each PLL even if that PLL isn't enabled.
    protected internal virtual IEnumerable<TPageID> PLL_Assignment_Required_Pages { get { return Enumerable.Empty<TPageID>(); } }

    protected internal virtual string External_Reference_Label { get { return "External Reference"; } }
    protected internal virtual WizardPageControl Create_Page_Control(TPageID page_id) { return PageControlFactory.Create<TPageID, WizardPageControl>(page_id); }
    /// <summary>
    /// Moves forward. On a per-PLL page of a part with more than one PLL, it advances PLL_Tag to
    /// the next tag whose Show_PLL_Page is true and reshows the same page. For example, with tags
    /// [A, B, C], current tag A, B hidden and C shown, PLL_Tag becomes C and the page reloads. Past
    /// the last tag, or when the current tag isn't in the list, it falls through to the target
    /// page.
    /// </summary>
    protected internal virtual void Next(TPageID new_page_id)
    {
      if (IsPerPLLPage(Wizard.Current_Page_ID))
      {
        if (Wizard.Wizard_Data.Part.Num_PLLs > 1)
        {
          var tags = Available_PLL_Tags(Wizard.Current_Page_ID).ToList();
          var showPLLPage = false;
          do
          {
            var i = tags.IndexOf(Wizard.Wizard_Data.PLL_Tag);
            if (i == -1 || i == tags.Count - 1)
              break;
            Wizard.Wizard_Data.PLL_Tag = tags[i + 1];
            showPLLPage = Show_PLL_Page(Wizard.Current_Page_ID, Wizard.Wizard_Data.PLL_Tag);
          } while (!showPLLPage);
          if (showPLLPage)
          {
            Wizard.Simple_Goto(Wizard.Current_Page_ID);
            return;
          }
        }
      }
      // The target page starts at its first configurable PLL, which is null when none qualifies.
      // Pages that aren't per-PLL clear the tag.
      if (IsPerPLLPage(new_page_id))
        Wizard.Wizard_Data.PLL_Tag = PLL_ID_For_First_Configured_PLL(new_page_id);
      else
        Wizard.Wizard_Data.PLL_Tag = null;
      Wizard.Simple_Goto(new_page_id);
    }
    /// <summary>
    /// Mirrors Next, first walking the current page's tags toward index 0.
    /// </summary>
    protected internal virtual void Prev(TPageID new_page_id)
    {
      if (IsPerPLLPage(Wizard.Current_Page_ID))
      {
        if (Wizard.Wizard_Data.Part.Num_PLLs > 1)
        {
          var tags = Available_PLL_Tags(Wizard.Current_Page_ID).ToList();
          bool showPLLPage = false;
          do
          {
            var i = tags.IndexOf(Wizard.Wizard_Data.PLL_Tag);
            if (i == -1 || i == 0)
              break;
            Wizard.Wizard_Data.PLL_Tag = tags[i - 1];
            showPLLPage = Show_PLL_Page(Wizard.Current_Page_ID, Wizard.Wizard_Data.PLL_Tag);
          } while (!showPLLPage);
          if (showPLLPage)
          {
            Wizard.Simple_Goto(Wizard.Current_Page_ID);
            return;
          }
        }
      }
      // Entering a per-PLL page backwards starts at its last tag and walks down to the first tag
      // that is shown. With tags [A, B, C] and only A shown, the tag ends at A. If no tag is
      // shown, the loop breaks at index 0 and the tag is cleared below.
      if (Per_PLL_Pages.Contains(new_page_id))
      {
        var tags = Available_PLL_Tags(new_page_id).ToList();
        Wizard.Wizard_Data.PLL_Tag = tags.Last();
        while (Wizard.Wizard_Data.PLL_Tag != null)
        {
          if (Show_PLL_Page(new_page_id, Wizard.Wizard_Data.PLL_Tag))
          {
            Wizard.Simple_Goto(new_page_id);
            return;
          }
          var i = tags.IndexOf(Wizard.Wizard_Data.PLL_Tag);
          if (i == -1 || i == 0)
            break;
          Wizard.Wizard_Data.PLL_Tag = tags[i - 1];
        }
      }
      Wizard.Wizard_Data.PLL_Tag = null;
      Wizard.Simple_Goto(new_page_id);
    }
    protected virtual IEnumerable<object> Available_PLL_Tags(TPageID page_id) { return Enumerable.Empty<object>(); }
    /// <summary>
    /// Families that list per-PLL pages must override this, because Next, Prev and
    /// PLLs_Configurable_For_Page call it for each tag they test.
    /// </summary>
    protected virtual bool Show_PLL_Page(TPageID page_id, object pll_tag) { throw new NotImplementedException(); }

    /// <summary>
    /// Filters the family's tags for this page through Show_PLL_Page. The filter is lazy, so
    /// nothing is evaluated until the result is enumerated.
    /// </summary>
    protected internal IEnumerable<object> PLLs_Configurable_For_Page(TPageID page_id)
    {
      return Available_PLL_Tags(page_id).Where(tag => Show_PLL_Page(page_id, tag));
    }

    /// <summary>
    /// A null page is never treated as per-PLL.
    /// </summary>
    bool IsPerPLLPage(TPageID? page_id)
    {
      var result = false;
      if (page_id != null)
      {
        result = Per_PLL_Pages.Contains(page_id.Value);
      }
      return result;
    }
    protected PartFamilyWizardHelper(IPartWizardEngine<TDesign, TAPI, TPageID> wizard)
    {
      Wizard = wizard;
    }
    protected TDesign Design
    {
      get { return Wizard.Design; }
    }
    /// <summary>
    /// Points the plan back at the current design before reporting, then signals success or failure
    /// from the plan's Has_Error flag.
    /// </summary>
    protected internal virtual void Run_Post_Plan_Calc_Tasks()
    {
      Design.Plan.Design = Design;
      if (!Design.Plan.Has_Error)
        Design.Plan.Plan_Calc_Successful();
      else
        Design.Plan.Plan_Calc_Unsuccessful();
    }
    protected internal virtual bool Ready_To_Calculate_Plan()
    {
      return Design.Is_Ready_To_Calculate_Plan();
    }
    protected static WizardPageFlowInfo<TPageID> Create_PageFlowInfo(TPageID page_id, bool applicable, bool navigable)
    {
      return new WizardPageFlowInfo<TPageID>(page_id, applicable, navigable);
    }


    public virtual PartWizardCustomDesignWriteResult Custom_Design_Write(Window parent_window, ISingleDeviceDesignWithPlan design, ICommonDeviceAPI1 api)
    {
      return PartWizardCustomDesignWriteResult.NotHandled;
    }
    public virtual string Format_Step_Caption(TPageID page_id, object pll_id)
    {
      return null;
    }
    public virtual string Create_Estimated_Power_Tooltip() { throw new NotImplementedException(); }
    public virtual Size? Power_Window_Size() { return null; }
    /// <summary>
    /// Lists each value that Enums returns for TPageID. A page is both applicable and navigable
    /// exactly when pages_to_show contains it. The sequence is lazy, so changes to the set appear
    /// on the next enumeration.
    /// </summary>
    protected IEnumerable<WizardPageFlowInfo<TPageID>> Create_Peek_Page_Order_Via_Show_Page_Hashset(HashSet<TPageID> pages_to_show)
    {
      foreach (var page_id in default(TPageID).Enums<TPageID>())
      {
        var v = pages_to_show.Contains(page_id);
        yield return Create_PageFlowInfo(page_id, v, v);
      }
    }
    public virtual void Before_Dashboard_Shown(WizardActionMode action_mode) { }
    public virtual void After_Dashboard_Shown(WizardActionMode action_mode) { }
    /// <summary>
    /// Returns null when no tag for the page passes Show_PLL_Page.
    /// </summary>
    public object PLL_ID_For_First_Configured_PLL(TPageID page_id)
    {
      return PLLs_Configurable_For_Page(page_id).FirstOrDefault();
    }

    // Override if design export should work differently from the default
    public virtual PartWizardDashboardItemState Dashboard_Export_State()
    {
      // A master design is disabled outright. Otherwise a profile gets its own label, and Enabled
      // follows the design metadata's Supports_Export, with a description for each case.
      var state = new PartWizardDashboardItemState();
      state.Label = "Export...";
      if (Wizard.Design_Common.Is_Master)
      {
        state.Enabled = false;
        state.Description = "Export isn't available for this part, which is made at a foundry.";
      }
      else
      {
        if (Wizard.Design_Common.Is_Profile)
          state.Label = "Export Configured Profile...";
        state.Enabled = Wizard.Design_Common.Meta.Supports_Export();
        state.Description =  state.Enabled? "Select this option to export this design to a file to be used in a production programmer." : 
          "Export isn't available for this project because the design doesn't support export. Please save the design in a project for this part (" + Wizard.Design_Common.Part_Name_Graded + ") and then open that project in order to export.";
      }
      return state;
    }

    // Override if design export should work differently from the default
    public virtual void Dashboard_Export()
    {
      CBProUIUtils.Show_Export_Window(Wizard.Design_Common);
    }

    /// <summary>
    /// These default save-project texts apply unless a family overrides them.
    /// </summary>
    public virtual string Profile_Dashboard_Save_Project_Label { get { return "Save Project..."; } }
    public virtual string Profile_Dashboard_Save_Project_Description { get { return "Save the frequency profiles to a project, which can be opened both in the full timing software tool as well as a timing profile only tool."; } }

    // Override if you want the option of overriding unsupported OPN.
    public virtual SupportsOPN Supports_OPN { get { return Design.Part.Supports_OPN; } }
    public virtual string OPN_Factory_Only_Explain { get { return "The PriteDex dynamic OPN programming for this part is available only part number frequencies that are between 200 MHz and 220 MHz.<br/><br/>If you need a higher frequency, please contact PriteDex to make a timing file to order."; } }
  }
}
