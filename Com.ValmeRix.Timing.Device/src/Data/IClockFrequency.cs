/*
 * Describes one clock's frequency in three linked forms: the text the user typed in
 * Frequency_User, which may be an expression, an exact RationalFraction in Frequency, and a double
 * in Frequency_Double. Alongside these it gives error strings, validity flags and sample
 * expressions, and the ToString overloads render the value under a chosen fraction format.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IClockFrequency : MAL, ICollectionNotifier, IWeakPropertyChanged {
      string Calc_Error(string prop_name);
      ClockEditMode Edit_Mode { get; }
      string Error { get; }
      string Error_For_Frequency_Editor();
      ClockFrequency.ErrorType Error_Type { get; }
      /// <summary>
      /// The fully qualified name pins this property's type to the Timing.Misc RationalFraction.
      /// </summary>
      Com.ValmeRix.Timing.Misc.RationalFraction Frequency { get; set; }
      double Frequency_Double { get; set; }
      FrequencyRangeList Frequency_Ranges();
      string Frequency_Error { get; }
      string Frequency_User_Error { get; set; }
      string Frequency_User { get; set; }
      bool Is_Freq_Valid { get; }
      bool Is_Frequency_Empty { get; }
      bool Frequency_User_Is_Expression_Different_Than_Frac_Representation { get; }
      string ToString();
      string ToString(RationalFraction.FormatMode frac_mode,
                      RationalFraction.HOL repeating_decimal_mode,
                      int max_decimal_places);
      string ToString(RationalFraction.FormatMode frac_mode,
                      RationalFraction.HOL repeating_decimal_mode);
      string ToString(RationalFraction.FormatMode frac_mode);
      IEnumerable<string> Frequency_Expression_Samples { get; }
      bool Is_Ready_For_Frequency_Entry { get; }
      bool Frequency_User_Is_Expression { get; }
      IEnumerable<RationalFraction> Fixed_Frequencies { get; }
   }
}
