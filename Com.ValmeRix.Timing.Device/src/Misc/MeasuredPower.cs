/*
 * Loads measured per-regulator power figures from a comma-separated file and offers lookups and
 * totals over them. Each data line must have seven columns: name, frequency, format, then four
 * numbers parsed with the invariant culture. A two-column marker line and the header row are
 * skipped. Any other column count, or a bad number, fails with the line number added. Regulators
 * are found by name, and the supply helpers build names from localized prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using LN = Com.ValmeRix.Timing.Misc.Localization.TimingDeviceStrings;

namespace Com.ValmeRix.Timing.Device.Misc {
  //
  //
  //
  public class MeasuredPower {
    //
    //
    //
    [Serializable]
    public class Regulator {
      public string Name;
      public string      Frequency;
      public string Format;
      public double Config_Voltage;
      public double Meas_Voltage;
      public double Meas_Current;
      public double Meas_Power;

      public Regulator Clone() {
        return this.Xml_Clone();
      } //Clone

    } // Regulator
    public List <Regulator> Regulators = new List <Regulator>();

    //
    //
    //
    public MeasuredPower() {
    }

    //
    //
    //
    public MeasuredPower(string csv_filename) {
      using (var reader = new LineReader(csv_filename)) {
        string[] columns;
        var                 line_number = 0;
        while ((columns = reader.Read_Line_And_Split_On_Commas()) != null) {
          // Skipped lines are counted too, so reported numbers follow the order of lines read.
          line_number++;
          try {
            // Only the specific marker line is skipped. Any other two-column line falls through to
            // the column-count check and fails.
            if (columns.Length == 2) {
              if (columns[1] == LN.Automation_Misc_ImportMeasured_Regulator_Of_Interests)
                continue;
            }
            if (columns.Length != 7) {
              throw new Exception(string.Format(LN.Automation_Misc_ImportMeasured_Unexpected_Number_Of_Columns, columns.Length));
            }
            if (columns[0] == LN.Automation_Misc_ImportMeasured_Regulator) {
              continue;
            }
            var record = new Regulator();
            record.Name           = columns[0];
            record.Frequency      = columns[1];
            record.Format         = columns[2];
            record.Config_Voltage = Parse_Double(columns[3]);
            record.Meas_Voltage   = Parse_Double(columns[4]);
            record.Meas_Current   = Parse_Double(columns[5]);
            record.Meas_Power     = Parse_Double(columns[6]);
            Regulators.Add(record);
          } catch (Exception exc) {
            // Every failure, including the column-count one, is rethrown as a new message that
            // carries the line number and the inner message text.
            throw new Exception(string.Format(LN.Automation_Misc_ImportMeasured_Parse_Error, line_number, exc.Message));
          }
        }
      }
    } //ctor

    //
    //
    //
    public Regulator this[string name] {
      get {
        // Returns the first regulator with that name, or null. Later duplicates are never reached.
        return Regulators.FirstOrDefault(regulator => regulator.Name == name);
      }
    } //this

    //
    //
    //
    public Regulator VDD() {
      return this[LN.Common_VDD];
    }

    //
    //
    //
    public Regulator VDDA() {
      return this[LN.Common_VDDA];
    }

    //
    //
    //
    public Regulator VDDO(int supply_index) {
      // VDDO(2) looks up the name formed by the VDDO prefix followed by "2".
      return this[LN.Common_VDDO + supply_index.ToString()];
    }

    //
    //
    //
    public double Total_Current  {
      get {
        // A NaN from an empty cell makes the whole sum NaN.
        return Regulators.Sum(regulator => regulator.Meas_Current);
      }
    } //Total_Current

    //
    //
    //
    public double Total_Power  {
      get {
        return Regulators.Sum(regulator => regulator.Meas_Power);
      }
    } //Total_Power

    //
    //
    //
    private double Parse_Double(string text) {
      // An empty cell becomes NaN instead of an error, which lets a row be stored without every
      // measurement.
      if (string.IsNullOrEmpty(text)) {
        return double.NaN;
      }
      try {
        // Parsed with the invariant culture; a value with a unit suffix fails and is reported as
        // such.
        return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
      } catch {
        throw new Exception(LN.Automation_Misc_ImportMeasured_Invalid_Number + text + LN.Automation_Misc_ImportMeasured_Expecting_No_Unit);
      }
    } //Parse_Double
  } //MeasuredPower
} //Com.ValmeRix.Timing.Device.Misc
