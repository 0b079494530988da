/*
 * Builds an Excel workbook from an embedded template, with one row per theta-JA series. Each row
 * holds junction temperature at every ambient temperature from Ta_Start to Ta_End. There are eight
 * series: three JEDEC airflows and the EVB case, each at typical and at maximum power. Each series
 * is first estimated at Ta_End so rows can be ordered by descending Tj. Then labels are written,
 * the template columns are widened to fit the Ta range, the Ta header row is filled, and each
 * series row gets its Tj values plus its last theta-JA before saving with sheet 1 active.
 */
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Com.ValmeRix.Timing.Device.Misc;
using LN = Com.ValmeRix.Timing.Misc.Localization.TimingDeviceStrings;

namespace Com.ValmeRix.Timing.Device.Misc {
  //
  //
  //
  public static class EstimatedPowerTempAnalysisSpreadsheet {
    //
    //
    //
    public class Options {
      public ISingleDeviceDesignWithPlan Design;
      public int      Ta_Start = -40;
      public int      Ta_End = 85;
      public int      Ta_Step = 1;
      public string   XLS_Filename;
      public bool     Sort_Series_By_Tj = true;
    } //Options

    //
    //
    //
    public static void Create(Options opts) {
      var excel = new XlsFile(true);

      using (var stm = Timing.Misc.GlobalsCore.Reflection_Assembly_Open_Resource(System.Reflection.Assembly.GetExecutingAssembly(), LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_xlsx)) {
        excel.Open(stm);
      }
      // The data is written on sheet 2. Sheet 1 is made active only just before saving.
      excel.ActiveSheet = 2;
      SeriesTemplate[] template_sheets = new SeriesTemplate[] {
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_no_airflow,    Theta_JA_Mode = ThetaJAMode.JEDEC,  Airflow = EstimatedPowerAirflow.None,               Max_Power = false },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_1m_s_airflow,  Theta_JA_Mode = ThetaJAMode.JEDEC,  Airflow = EstimatedPowerAirflow.OneMeterPerSecond,  Max_Power = false },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_2m_s_airflow,  Theta_JA_Mode = ThetaJAMode.JEDEC,  Airflow = EstimatedPowerAirflow.TwoMetersPerSecond, Max_Power = false },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_EVBs_no_airflow,     Theta_JA_Mode = ThetaJAMode.EVB,    Airflow = EstimatedPowerAirflow.NotApplicable,     Max_Power = false },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_no_airflow,    Theta_JA_Mode = ThetaJAMode.JEDEC,  Airflow = EstimatedPowerAirflow.None,               Max_Power = true  },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_1m_s_airflow,  Theta_JA_Mode = ThetaJAMode.JEDEC,  Airflow = EstimatedPowerAirflow.OneMeterPerSecond,  Max_Power = true  },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_2m_s_airflow,  Theta_JA_Mode = ThetaJAMode.JEDEC,  Airflow = EstimatedPowerAirflow.TwoMetersPerSecond, Max_Power = true  },
        new SeriesTemplate { Label = LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_EVBs_no_airflow,     Theta_JA_Mode = ThetaJAMode.EVB,    Airflow = EstimatedPowerAirflow.NotApplicable,     Max_Power = true  },
      };
      foreach (var template_sheet in template_sheets) {
        // This Ta_End estimate is used only as the sort key below.
        template_sheet.Estimate = Estimate_Power(opts.Design, template_sheet, opts.Ta_End);
      }
      if (opts.Sort_Series_By_Tj) {
        template_sheets = template_sheets.OrderByDescending(s => s.Estimate.Tjunction).ToArray();
      }
      var col = 3;
      foreach (var template_sheet in template_sheets) {
        // Series rows start at row 3 in final sort order, with the label in column 1.
        template_sheet.Row = col++;
        excel.SetCellValue(template_sheet.Row, 1, template_sheet.Label);
      }
      // With the defaults, (85 - -40) / 1 + 1 = 126 Ta points. The template already holds three
      // data columns, so 123 copies of column 5 are inserted, covering rows 1 through 5 plus the
      // series count.
      int             rows = (opts.Ta_End - opts.Ta_Start) / opts.Ta_Step + 1;
      int     template_rows = 3;
      rows = rows - template_rows;
      var templates = template_sheets.Length;
      excel.InsertAndCopyRange(new TXlsCellRange(1,5,5+templates,5), 1,5, rows, TFlxInsertMode.ShiftRangeRight);

      int first_series_row = 4;
      int       series_row = first_series_row;
      {
        for (double ta = opts.Ta_Start;  ta <= opts.Ta_End;  ta += opts.Ta_Step) {
              // Ta values fill row 2 from column 4 onward, one column per step.
              excel.SetCellValue(2, series_row++, ta);
        }
        foreach (var template_sheet in template_sheets) {
          LN.Log_Element_Key(LN.Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_processing_X, template_sheet);
          var theta_ja = 0.0;
          // Each series restarts at column 4 so its Tj values sit under the matching Ta header
          // cells.
          series_row = first_series_row;
          for (double ta = opts.Ta_Start;  ta <= opts.Ta_End;  ta += opts.Ta_Step) {
            var estimate = Estimate_Power(opts.Design, template_sheet, ta);
            theta_ja = estimate.Theta_JA;
            excel.SetCellValue(template_sheet.Row, series_row++, estimate.Tjunction);
            }
          // Column 2 gets the theta-JA of the last estimate, the one at the highest Ta reached.
          excel.SetCellValue(template_sheet.Row, 2, theta_ja);
        }
        excel.SelectCell(8, 10, false);
        excel.ActiveSheet = 1;
        excel.Save(opts.XLS_Filename);
      }
    } //Create

    /// <summary>
    /// Each call builds fresh options from the series settings, so only the ambient temperature
    /// varies within a row.
    /// </summary>
    private static EstimatedPower Estimate_Power(ISingleDeviceDesignWithPlan design, SeriesTemplate template, double ta) {
      EstimatedPowerOpts              estimator_opts = new EstimatedPowerOpts {
          Theta_JA_Mode = template.Theta_JA_Mode, //.JEDEC or .EVB
          Airflow       = template.Airflow,
          Max_Power     = template.Max_Power,
          Ta            = ta,
      };
      return design.Compute_Power(estimator_opts);
    } //Estimate_Power

    //
    //
    //
    private class SeriesTemplate {
      public EstimatedPower          Estimate;
      public string                  Label;
      public int                     Row;
      public bool                    Max_Power;
      public EstimatedPowerAirflow   Airflow;
      public ThetaJAMode             Theta_JA_Mode;
      public override string ToString() {
        // This is the text logged per series; for example, JEDEC, None, false gives
        // "JEDECxNonexFalse".
        return string.Format("{0}x{1}x{2}", Theta_JA_Mode, Airflow, Max_Power);
      }
    } //SeriesTemplate
  } //EstimatedPowerTempAnalysisSpreadsheet
} //Com.ValmeRix.Timing.Device.Misc
