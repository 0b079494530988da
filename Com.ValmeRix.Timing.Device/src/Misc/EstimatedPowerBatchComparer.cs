/*
 * Matches measured power CSV captures to their design project files, averages the readings, and
 * writes a spreadsheet comparing computed and measured currents. Process must run first: it groups
 * CSVs by project, then by temperature tag and before/after sequence, finds each project's .cbproj
 * file and averages regulator readings. Save_XLSX_Summary then reads the filled Projects list,
 * restores each design again, estimates its power at the set's temperature and writes one row per
 * measurement set. Regulator_Names fixes the sheet's column groups, so the header pass and the
 * data pass must walk that list in the same order.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Misc {
public class EstimatedPowerBatchComparer {
  public string[] Project_File_Dirs;
  public string Mesured_CSV_Dir;
  public string Output_Dir;
  /// <summary>
  /// Optional filter on each CSV path; null accepts every file, and only an explicit false result
  /// skips one.
  /// </summary>
  public Func<string, bool> Process_CSV_Pathname;
  //
  private List<ProjectInfo> projects;
  public List<ProjectInfo> Projects {
    get => projects;
    private set => projects = value;
  }
  //
  private string[] regulator_names;
  public string[] Regulator_Names {
    get => regulator_names;
    private set => regulator_names = value;
  }
  //
  public enum SequenceID {
    Before,
    After,
    None,
  }
  public class ProjectInfo {
    public string ID;
    public string EVB;
    public string Filename;
    public List<MeasurementSet> Sets = new List<MeasurementSet>();
    /// <summary>
    /// Get-or-create keyed by tag and sequence, so CSVs that share both end up in one set and are
    /// averaged together.
    /// </summary>
    public MeasurementSet Set (string tag, SequenceID sequence) {
      var set = Sets.FirstOrDefault(other => other.Tag==tag && other.Sequence==sequence);
      if (set != null) return set;
      //
      set = new MeasurementSet { Tag = tag, Sequence = sequence };
      Sets.Add(set);
      return set;
    }
  }
  public class MeasurementSet {
    public string Tag;
    public SequenceID Sequence;
    public XStringList CSV_Files = new XStringList();
    public List<MeasuredPower> Measurements = new List<MeasuredPower>();
    public MeasuredPower Averages = new MeasuredPower();
    //
    public double Temperature () {
      var match = Regex.Match(Tag, @"TA(-?[0-9.]*)");
      if (match.Success) return double.Parse(match.Result("$1"), CultureInfo.InvariantCulture);
      return double.NaN;
    }
  }
  //
  public void Process () {
    // All three locations are checked before any file is read, so a missing setting fails with an
    // ArgumentException; Projects is then rebuilt, so a repeated call discards earlier results.
    if (Project_File_Dirs == null || Project_File_Dirs.Count() == 0) throw new ArgumentException($"At least one project files directory required");
    if (string.IsNullOrEmpty(Mesured_CSV_Dir)) throw new ArgumentException($"Measurement CSVs directory required");
    if (string.IsNullOrEmpty(Output_Dir)) throw new ArgumentException($"Output Excel directory required");
    //
    Projects = new List<ProjectInfo>();
    //
    foreach (var filename in Directory.EnumerateFiles(Mesured_CSV_Dir, "*.csv")) {
      if (Process_CSV_Pathname?.Invoke(filename) == false) continue;
      //
      Console.WriteLine($"Process_CSV_Pathname: {Path.GetFileName(filename)}");
      var nopathname = Path.GetFileNameWithoutExtension(filename);
      // Example: "EVB-Si1234-AB-CUI-x-12345C-TA-40-AFTER" gives ID "Si1234-AB" (group 1), EVB
      // "CUI-x-12345C" (group 2), tag "TA-40" (group 4) and sequence "AFTER" (group 6); without
      // the trailing suffix group 6 is empty and the sequence becomes None.
      var match = Regex.Match(nopathname, @"^EVB-(Si[0-9]{3,5}-[A-Z]{2})-(CUI-([a-z]*)-[0-9]{4,5}C)-(TA-?[0-9.]*)(-(BEFORE|AFTER))?$");
      if (!match.Success) throw new Exception($"Measured CSV filename '{nopathname}' doesn't conform to expected patterns");
      var id = match.Result("$1");
      var evb = match.Result("$2");
      var tag = match.Result("$4");
      var sequence = match.Result("$6");
      var sequenceID = string.IsNullOrEmpty(sequence) ? SequenceID.None : sequence.Parse<SequenceID>();
      //
      var info = Projects.FirstOrDefault(other => other.ID == id);
      if (info == null) {
        info = new ProjectInfo { ID = id, EVB = evb };
        Projects.Add(info);
      }
      //
      info.Set(tag, sequenceID).CSV_Files.Add(filename);
    }
    //
    foreach (var foldername in Project_File_Dirs) {
      // A project file is paired when its name without extension equals the ID; if several
      // directories hold the same name, the last one enumerated wins, and project files with no
      // matching CSV are ignored.
      foreach (var filename in Directory.EnumerateFiles(foldername, "*.cbproj")) {
        var id = Path.GetFileNameWithoutExtension(filename);
        var proj = Projects.FirstOrDefault(other => other.ID == id);
        if (proj != null) proj.Filename = filename;
      }
    }
    //
    var problems = new XStringList();
    // Every CSV of a project still lacking a project file is collected, so the error lists all
    // unmatched captures at once rather than stopping at the first.
    foreach (var project in Projects) if (string.IsNullOrEmpty(project.Filename)) {
      var sets = project.Sets;
      var measured_files = sets.SelectMany(set => set.CSV_Files);
      problems.AddRange(measured_files.Select(filename => Path.GetFileName(filename)));
    }
    if (problems.Any()) throw new Exception($"Projects for measured power CSVs not found: {problems.Join()}"); 
    //
    foreach (var info in Projects) {
      Console.WriteLine($"Reading design {Path.GetFileName(info.Filename)}...");
      var design = (ISingleDeviceDesignWithPlan)info.Filename.Restore_Design();
      //
      foreach (var set in info.Sets) {
        foreach (var file in set.CSV_Files) {
          Console.WriteLine($"Measuring {Path.GetFileName(file)}");
          var measurements = new MeasuredPower(file);
          set.Measurements.Add(measurements);
        }
        // Measurements[0] exists because a set is only created together with its first CSV. The
        // first capture's regulators decide which get averages; each is looked up by name in every
        // capture and its current, voltage and power are averaged, e.g. readings 10 and 12 give
        // 11.
        foreach (var regulator in set.Measurements[0].Regulators) {
          var avg_regulator = regulator.Clone();
          avg_regulator.Meas_Current = set.Measurements.Average(other => other[regulator.Name].Meas_Current);
          avg_regulator.Meas_Voltage = set.Measurements.Average(other => other[regulator.Name].Meas_Voltage);
          avg_regulator.Meas_Power = set.Measurements.Average(other => other[regulator.Name].Meas_Power);
          set.Averages.Regulators.Add(avg_regulator);
        }
      }
    }
  }
  /// <summary>
  /// Fixed order of regulator names; it sets the left-to-right order of the column groups after
  /// Total in the summary sheet.
  /// </summary>
  public EstimatedPowerBatchComparer () {
    Regulator_Names = new[] { "10V", "3.3VL", "3.3VU", "2.8V", "2.6V", "2.5V", "2.4V", "2.0V", "1.9V", "1.8V", "1.5L", "1.5U" };
  }
  //
  private void Avg (string title, ref SheetCursor tm) {
    var width = 1886;
    tm.Excel.SetColWidth(tm.Top, tm.Top, width);
    tm.Excel.SetColWidth(tm.Top + 1, tm.Top + 1, width);
    tm.Excel.SetColWidth(tm.Top + 2, tm.Top + 2, width);
    tm.Excel.SetColWidth(tm.Top + 3, tm.Top + 3, 200);
    //
    tm.Excel.MergeCells(1, tm.Top, 1, tm.Top + 2);
    tm.Format = tm.Excel.GetCellVisibleFormatDef(1, tm.Top);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Format.HAlignment = THFlxAlignment.center;
    tm.Excel.SetCellFormat(1, tm.Top, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(1, tm.Top, title);
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(1, tm.Top + 1);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Format.HAlignment = THFlxAlignment.center;
    tm.Excel.SetCellFormat(1, tm.Top + 1, tm.Excel.AddFormat(tm.Format));
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(1, tm.Top + 2);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Format.HAlignment = THFlxAlignment.center;
    tm.Excel.SetCellFormat(1, tm.Top + 2, tm.Excel.AddFormat(tm.Format));
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(2, tm.Top);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Excel.SetCellFormat(2, tm.Top, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(2, tm.Top, "Calculated I (mA)");
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(2, tm.Top + 1);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Excel.SetCellFormat(2, tm.Top + 1, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(2, tm.Top + 1, "Measured I (mA)");
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(2, tm.Top + 2);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Excel.SetCellFormat(2, tm.Top + 2, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(2, tm.Top + 2, "%Error");
    //
    tm.Top += 4;
  }
  /// <summary>
  /// Writes one group's values in row Row: both currents multiplied by 1000 with two decimals, and
  /// an error formula rather than a computed value. Top is left unchanged; the caller steps it by 4
  /// to match the header layout.
  /// </summary>
  private void Cell (double dir_calc_ma, double dir_meas_ma, ref SheetCursor tm) {
    tm.Format = tm.Excel.GetStyle(/*idx*/tm.Excel.GetBuiltInStyleName(TBuiltInStyle.Comma, 0), /*fromxf*/true);
    tm.Format.Format = "0.00";
    tm.Excel.SetCellFormat(tm.Row, tm.Top, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(tm.Row, tm.Top, dir_calc_ma * 1000);
    //
    tm.Format = tm.Excel.GetStyle(/*idx*/tm.Excel.GetBuiltInStyleName(TBuiltInStyle.Comma, 0), /*fromxf*/true);
    tm.Format.Format = "0.00";
    tm.Excel.SetCellFormat(tm.Row, tm.Top + 1, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(tm.Row, tm.Top + 1, dir_meas_ma * 1000);
    //
    tm.Format = tm.Excel.GetStyle(/*idx*/tm.Excel.GetBuiltInStyleName(TBuiltInStyle.Percent, 0), /*fromxf*/true);
    tm.Format.Format = "#,##0.00%;[Red]-#,##0.00%";
    tm.Excel.SetCellFormat(tm.Row, tm.Top + 2, tm.Excel.AddFormat(tm.Format));
    //
    var meas = $"{TCellAddress.EncodeColumn(tm.Top + 1)}{tm.Row}";
    var calc = $"{TCellAddress.EncodeColumn(tm.Top + 0)}{tm.Row}";
    tm.Excel.SetCellValue(tm.Row, tm.Top + 2, new TFormula($"=({meas} - {calc})/{calc}"));
  }
  /// <summary>
  /// Needs Process to have filled Projects first. Rows 1 and 2 hold headers, with EVB, temperature
  /// and sequence each merged over both rows, and data starts at row 3.
  /// </summary>
  public void Save_XLSX_Summary (string xlsx_filename) {
    Console.WriteLine($"Saving summary to Excel file...");
    //
    var tm = new SheetCursor();
    //
    tm.Excel = new XlsFile(true);
    tm.Excel.NewFile(1, TExcelFileFormat.v2013);
    tm.Excel.ActiveSheet = 1;
    tm.Excel.SheetName = "Summary";
    tm.Excel.OptionsCheckCompatibility = false;
    tm.Excel.PrintOptions = TPrintOptions.Orientation | TPrintOptions.NoPls;
    // Freezing at D3 keeps the two header rows and the three label columns in view while
    // scrolling.
    tm.Excel.FreezePanes(new TCellAddress("D3"));
    tm.Excel.SetColWidth(1, 1, 8338);
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(2, 1);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Excel.SetCellFormat(2, 1, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(1, 1, "EVB");
    tm.Excel.MergeCells(1, 1, 2, 1);
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(1, 2);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Format.HAlignment = THFlxAlignment.center;
    tm.Excel.SetCellFormat(1, 2, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(1, 2, "Temperature (°C)");
    tm.Excel.MergeCells(1, 2, 2, 2);
    //
    tm.Format = tm.Excel.GetCellVisibleFormatDef(1, 3);
    tm.Format.Font.Style = TFlxFontStyles.Bold;
    tm.Format.HAlignment = THFlxAlignment.center;
    tm.Excel.SetCellFormat(1, 3, tm.Excel.AddFormat(tm.Format));
    tm.Excel.SetCellValue(1, 3, "Sequence");
    tm.Excel.SetColWidth(3, 3, 3500);
    tm.Excel.MergeCells(1, 3, 2, 3);
    //
    tm.Top = 4;
    Avg("Total", ref tm);
    foreach (var regulator_name in Regulator_Names) {
      Avg(regulator_name, ref tm);
    }
    //
    tm.Row = 3;
    foreach (var project in Projects) {
      Console.WriteLine($"Measuring {Path.GetFileName(project.Filename)}");
      // Process keeps only the file name, so the design is restored again here to compute its
      // estimate.
      var design = (ISingleDeviceDesignWithPlan)project.Filename.Restore_Design();
      //
      foreach (var set in project.Sets) {
        //
        tm.Excel.SetCellValue(tm.Row, 1, Path.GetFileNameWithoutExtension(project.Filename));
        //
        var options = new EstimatedPowerOpts {
          Theta_JA_Mode = ThetaJAMode.Custom,
          Custom_ThetaJA = 18,
        };
        // Without a parsed temperature the cell stays empty and Ta keeps its field default of 0.
        var temperature = set.Temperature();
        if (!double.IsNaN(temperature)) {
          tm.Format = tm.Excel.GetStyle(/*idx*/tm.Excel.GetBuiltInStyleName(TBuiltInStyle.Comma, 0), /*fromxf*/true);
          tm.Format.Format = "0.00";
          tm.Excel.SetCellFormat(tm.Row, 2, tm.Excel.AddFormat(tm.Format));
          tm.Excel.SetCellValue(tm.Row, 2, temperature);
          options.Ta = temperature;
        }
        var estm = design.Compute_Power(options);
        // None writes an empty string; any other enum value throws.
        var seq = set.Sequence == SequenceID.None ? "" : set.Sequence == SequenceID.Before ? "before" : set.Sequence == SequenceID.After ? "after" : throw new NotSupportedException();
        tm.Format = tm.Excel.GetFormat(tm.Excel.GetCellFormat(tm.Row, 3));
        tm.Format.HAlignment = THFlxAlignment.right;
        tm.Excel.SetCellFormat(tm.Row, 3, tm.Excel.AddFormat(tm.Format));
        tm.Excel.SetCellValue(tm.Row, 3, seq);
        //
        tm.Top = 4;
        Cell(estm.Total_Current, set.Measurements.Average(other => other.Total_Current), ref tm);
        tm.Top += 4;
        //
        foreach (var name in Regulator_Names) {
          var reg_meas = set.Averages[name];
          // When the averages have no entry for this name the group stays blank, but Top still
          // advances so later groups stay aligned.
          if (reg_meas != null) {
            Cell(estm.Current(name), reg_meas.Meas_Current, ref tm);
          }
          tm.Top += 4;
        }
        tm.Row++;
      }
    }
    // Focus goes to the first data row, an autofilter is set on row 1 over columns 1 to 3, and
    // column 1 is autofitted before saving.
    tm.Excel.SelectCell(3, 1, /*show_focus*/false);
    tm.Excel.SetAutoFilter(1, 1, 3);
    tm.Excel.AutofitCol(1, false, 1.2);
    tm.Excel.Save(xlsx_filename);
  }
  /// <summary>
  /// Cursor shared by the sheet writers: Top is the first column of the current group, Row the data
  /// row and Format a scratch format. Being a struct, it must be passed by ref or helper updates
  /// are lost.
  /// </summary>
  private struct SheetCursor {
    public XlsFile Excel;
    public int Top;
    public TFlxFormat Format;
    public int Row;
  }
}
}
