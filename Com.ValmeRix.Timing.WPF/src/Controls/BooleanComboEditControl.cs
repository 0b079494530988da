/*
 * A combo editor for bool values that shows configurable captions instead of the raw values. Bind
 * hands the base class the two items false and true. The Caption_Fixed override turns each item
 * into Caption_True or Caption_False, which default to "True" and "False".
 */
using System.ComponentModel;
using System.Windows;
using BSL.Tools;

namespace Com.ValmeRix.Timing.WPF.Controls
  {
  public class BooleanComboEditControl: ComboEditControl<bool>
    {
    public BooleanComboEditControl()
      {
      }

    //********************************************************************************
    // Properties
    //********************************************************************************
    //
    private static string Default_Caption_True = "True";
    /// <summary>
    /// The default comes from the static field above, which must stay declared before this one
    /// because static initialisers run in textual order; moved below, the default would be null.
    /// </summary>
    public static DependencyProperty Caption_True_Property = DependencyProperty.Register("Caption_True", typeof(string), typeof(BooleanComboEditControl),
      new FrameworkPropertyMetadata(Default_Caption_True));

    private static string Default_Caption_False = "False";
    public static DependencyProperty Caption_False_Property = DependencyProperty.Register("Caption_False", typeof(string), typeof(BooleanComboEditControl),
      new FrameworkPropertyMetadata(Default_Caption_False));
    
    [Category("ValmeRix"), Description("What to display when the value is true.")]
    public string Caption_True
      {
      get { return (string)GetValue(Caption_True_Property); }
      set { SetValue(Caption_True_Property, value); }
      }

    [Category("ValmeRix"), Description("What to display when the value is false.")]
    public string Caption_False
      {
      get { return (string)GetValue(Caption_False_Property); }
      set { SetValue(Caption_False_Property, value); }
      }

    //********************************************************************************
    // Bind()
    //********************************************************************************
    //
    public void Bind(object obj, string property)
      {
      // The items are listed false first, then true.
      Bind(obj, property, new bool[] { false, true }, false, false);
      }

    //********************************************************************************
    // Caption_Fixed()
    //********************************************************************************
    //
    protected override string Caption_Fixed(ComboEditCaptionMode mode, bool item)
      {
      // The mode is ignored, so every caption mode shows the same text for a given value.
      return item ? Caption_True : Caption_False;
      }
    }
  }
