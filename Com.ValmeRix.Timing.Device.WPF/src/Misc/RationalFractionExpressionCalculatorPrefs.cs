/*
 * Serializable preferences that hold the expression text of the rational fraction expression
 * calculator. The value is read and written through the base class's property-change helpers.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Misc {
  using Com.ValmeRix.Timing.Misc;
  using System;

  [Serializable]
  public class RationalFractionExpressionCalculatorPrefs : NotifyPropertyChanged {
    public RationalFractionExpressionCalculatorPrefs() {
    } // RationalFractionExpressionCalculatorPrefs()

    /// <summary>
    /// Getter and setter share this key, so both reach the same stored entry.
    /// </summary>
    public static readonly string Expression_Key = "Expression";

    public string Expression {
      get { return Get_NPC<string>(Expression_Key); }
      set { Set_NPC(Expression_Key, value); }
    }
  } // RationalFractionExpressionCalculatorPrefs class
} // Com.ValmeRix.Timing.Device.WPF.Misc
