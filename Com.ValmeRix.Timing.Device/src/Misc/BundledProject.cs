/*
 * Describes bundled sample projects, each tied to a part, and builds listings from them. The part
 * is looked up in the global part table from Part_ID, and family and package label come from that
 * part. The project's YieldLine lists are formatted as prefixed lines or as HTML report cells.
 * BundledProjectList filters projects by name, part, application or function, and can then apply
 * the user filter and sort. The file also holds a quotient set that keeps its clocks, and a
 * Hz-to-MHz formatter.
 */
using YieldLine = A.MultiLineText;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using LN = Com.ValmeRix.Timing.Misc.Localization.TimingDeviceStrings;

namespace Com.ValmeRix.Timing.Device.Misc {
  //
  //
  //
  public abstract class BundledProject {
    public abstract string              Repo_Pathname { get; }
    public abstract ISingleDeviceDesignWithPlan Design();

    public string                       Basename { get; set; }
    public PartID                     Part_ID { get; set; }

    /// <summary>
    /// This is resolved on every access, so it always reflects the current Part_ID. Part_Family_ID
    /// and Package_Label both go through it.
    /// </summary>
    public Part                       Part {  get { return TimingDeviceGlobals.Parts[Part_ID]; } }
    public PartFamilyID Part_Family_ID {  get { return Part.Family_ID; } }

    public PartID[]                   Proxy_EVBs { get; set; }

    public BoardTypeID                Board_Targets { get; set; }

    public string                       Short_Descr { get; set; }

    public string                       Long_Descr { get; set; }

    public YieldLine                    Typical_Applications { get; set; }
    public string                       Typical_Applications_As_Text_Bullets { get { return Typical_Applications_Formatted(LN.Automation_Misc_BundledProject_typical_application_prefix); } }

    public YieldLine                    Sample_Frequencies { get; set; }
    public string                       Sample_Frequencies_As_Text_Bullets   { get { return Sample_Frequencies_Formatted(LN.Automation_Misc_BundledProject_typical_application_prefix); } }

    public  bool                        Show_In_Samples { get; set; }

    /// <summary>
    /// Basename plus the global project extension; a Basename of "demo" yields "demo" followed by
    /// that extension.
    /// </summary>
    public string                       Filename { get { return Basename + TimingDeviceGlobals.Project_Filename_Extension; } }

    public BundledProject() {
      // An empty array rather than null, so Supports_EVB can call Contains without a check.
      Proxy_EVBs = new PartID[0];
      // By default a project targets both board types and shows in samples until a caller changes
      // them.
      Board_Targets = BoardTypeID.Customer | BoardTypeID.Engineering;
      Show_In_Samples = true;
    }

    public string                       Package_Label        { get { return Part.Package_Label; } }

    public string                       Sample_Frequencies_Formatted(string prefix_before_each_app) {
      return List_Formatted(Sample_Frequencies, prefix_before_each_app);
    } //Sample_Frequencies

    public string                       Typical_Applications_Formatted(string prefix_before_each_app) {
      return List_Formatted(Typical_Applications, prefix_before_each_app);
    } //Typical_Applications

    public bool                         Supports_EVB(PartID evb_part_id) {
      // True for the project's own part or any part listed as a proxy EVB.
      return Part_ID == evb_part_id || Proxy_EVBs.Contains(evb_part_id);
    } //Supports_EVB

    //
    //
    //
    public static void                  Save_HTML_Report(IEnumerable <BundledProject> bundled_projects, string filename) {
      var row_builder = new LineBuilder(filename, LineOutputFormat.HTML);
      // The seven header cells line up with the seven values added per project below, so both
      // lists must change together.
      row_builder.Add_Header(
        LN.Automation_Misc_BundledProject_Base_Filename,
        LN.Automation_Misc_BundledProject_Part_ID,
        LN.Common_Board,
        LN.Automation_Misc_BundledProject_Long_Descr,
        LN.Automation_Misc_BundledProject_Typical_Application + " ",
        LN.Automation_Misc_BundledProject_Sample_Frequencies + " ",
        LN.Automation_Misc_BundledProject_Package
        );
      foreach (var bundled_project in bundled_projects) {
        row_builder.Add(
          bundled_project.Basename,
          bundled_project.Part.Name,
          bundled_project.Board_Targets,
          bundled_project.Long_Descr,
          bundled_project.Typical_Applications?.As_Text(LineOutputFormat.HTML) ?? "",
          bundled_project.Sample_Frequencies?.As_Text(LineOutputFormat.HTML) ?? "",
          bundled_project.Package_Label
          );
      }
      // Close is needed after the last row for the report to be complete.
      row_builder.Close();
    } //Save_HTML_Report

    //
    //
    //
    private string List_Formatted(YieldLine items, string prefix_before_each_app) {
      // A null or empty list gives "" rather than a lone prefix.
      if (items == null || items.Count == 0) return "";
      // The prefix goes before the first item and after each line break; items "a","b" with prefix
      // "- " give "- a", a newline, then "- b".
      return prefix_before_each_app + items.Join(Environment.NewLine + prefix_before_each_app);
    } //List_Formatted
  } //BundledProject

  //
  //
  //
  public class BundledProjectList : List <BundledProject> {

    //
    //
    //
    public BundledProjectList() {
    } //ctor

    //
    //
    //
    public BundledProject Find_By_Name(string project_basename) {
      // List.Find returns the first match, or null when none matches, and string == compares
      // case-sensitively.
      return Find(project => project.Basename == project_basename);
    } //Find_By_Name

    //
    //
    //
    public bool Has_Project(string project_basename) {
      return Find_By_Name(project_basename) != null;
    } //Has_Project

    //
    //
    //
    public IEnumerable <BundledProject> Find_By_Part_ID(PartID part_id) {
      // This is lazy, so the list is scanned when the result is enumerated, not when it is
      // returned.
      return this.Where(project => project.Part_ID == part_id);
    } //Find_By_Part_ID

    //
    //
    //
    public List <BundledProject> Find_By_Application(TimingApplicationID? application_id = null, bool apply_user_permission_filter = true) {
      // A null id keeps every project. Otherwise a project whose Part or id list is null is
      // dropped by the == true test.
      var projects = application_id == null ? (IEnumerable <BundledProject>)this : this.Where(project => project.Part?.Application_Ids?.Contains((TimingApplicationID)application_id) == true);
      return Filter_And_Sort(apply_user_permission_filter, projects);
    } //Find_By_Application

    //
    //
    //
    public List <BundledProject> Find_By_Function(TimingFunctionID? function_id = null, bool apply_user_permission_filter = true) {
      var projects = function_id == null ? (IEnumerable <BundledProject>)this : this.Where(project => project.Part?.Function_Ids?.Contains((TimingFunctionID)function_id) == true);

      return Filter_And_Sort(apply_user_permission_filter, projects);
    } //Find_By_Function

    //
    //
    //
    public void                  Save_HTML_Report(string filename) {
      BundledProject.Save_HTML_Report(this, filename);
    } //Save_HTML_Report

    //
    //
    //
    private List <BundledProject> Filter_And_Sort(bool apply_user_permission_filter, IEnumerable <BundledProject> projects) {
      if (apply_user_permission_filter) {
          // With the filter on, a project is kept only if its part is shown to the current user
          // and the project itself is flagged for samples.
          projects = projects.Where(project => project.Part?.Show_In_Wizard_To_Current_User == true && project.Show_In_Samples);
      }
      // Sorts by the part's sort name, and by short description among projects of the same part.
      return projects.OrderBy(project => project.Part.Name_For_Sort).ThenBy(project => project.Short_Descr)
          .ToList();
    } //Filter_And_Sort
  } //BundledProjectList

  //
  //
  //
  public class ClockCommonQuotients : Quotients {
    public readonly IEnumerable <IClockConfig> Clocks;

    public ClockCommonQuotients(IEnumerable <IClockConfig> clocks, Quotients quotients) : base(quotients) {
      Clocks = clocks;
    } //ctor

    public long Number_of_Quotients => Count;

    // The index-th quotient in the given order.
    public RationalFraction Get_Quotient(A.FidSolveOrder order, long index) => Enumerate(order).ElementAt((int)index);
    // The quotients in the order.
    public IEnumerable<RationalFraction> this[A.FidSolveOrder order] => Enumerate(order);

  } //ClockCommonQuotients

  /// <summary>
  /// For example, 125000000.0 Hz with 2 decimals gives "125.00", formatted in the current culture.
  /// </summary>
  public static class FreqFormatExtensions {
    // A frequency in Hz shown in MHz with the given number of decimals ("" when unset).
    public static string To_MHz(this double? hz, int decimals) => hz.HasValue ? (hz.Value / 1e6).ToString("F" + decimals) : "";

  } //ClockCommonQuotients
} //Com.ValmeRix.Timing.Device.Misc
