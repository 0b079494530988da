using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
  /// <summary>
  /// Blank placeholder for the clock-inputs view's texts (a string table not in the source):
  /// every entry reads as empty.
  /// </summary>
  public static class Pfmt
  {
    public static class _
    {
      public static string INField { get { return string.Empty; } }
      public static string Help_IN0_In { get { return string.Empty; } }
      public static string Column_Name { get { return string.Empty; } }
      public static string Pin_Configuration_Group_Box { get { return string.Empty; } }
      public static string Column_State { get { return string.Empty; } }
      public static string Column_Buffer_Type { get { return string.Empty; } }
      public static string Column_PLL_Select { get { return string.Empty; } }
      public static string Column_Frequency { get { return string.Empty; } }
      public static string Column_Frequency_Scale { get { return string.Empty; } }
      public static string Column_Holdover_Reference { get { return string.Empty; } }
      public static string Column_Frequency_Offset_Limit { get { return string.Empty; } }
      public static string Column_Frequency_Offset_Limit_Scale { get { return string.Empty; } }
      public static string Column_Frequency_Offset_Time_Const { get { return string.Empty; } }
      public static string Column_Frequency_Offset_Time_Const_Scale { get { return string.Empty; } }
      public static string Title_Zero_Delay_Buffers_Help { get { return string.Empty; } }
      public static string Controls_FD_EF_Label { get { return string.Empty; } }
    }

    public static class INF
    {
      public static string ZDBHelp1 { get { return string.Empty; } }
    }
  }

  /// <summary>The phase-delay help's text pieces: a tab, and numbers to three significant digits.</summary>
  public static class Tabs
  {
    public const string Tab = "\t";

    public static readonly SignificantFigures SIGFIG3 = new SignificantFigures(3);

    public class SignificantFigures
    {
      private readonly int Digits;

      public SignificantFigures(int digits)
      {
        Digits = digits;
      }

      public string Format(double value)
      {
        return value.ToString("G" + Digits, CultureInfo.InvariantCulture);
      }
    }
  }

  /// <summary>Help text gathered line by line; ToString gives the lines as HTML, one per line.</summary>
  public class HtmlLines
  {
    private readonly List<string> Lines = new List<string>();

    public void add(string line)
    {
      Lines.Add(line);
    }

    public override string ToString()
    {
      return string.Join("<br/>\n", Lines);
    }
  }

  /// <summary>The output views' name for a bound model member (the Timing WPF library's GenericBinding).</summary>
  public class WPFBindable : GenericBinding
  {
    public WPFBindable(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
  }
}
