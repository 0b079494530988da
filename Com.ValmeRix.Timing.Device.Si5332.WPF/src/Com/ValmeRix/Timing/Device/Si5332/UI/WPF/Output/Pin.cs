/*
 * A combo box that picks which input pin controls frequency selection for an output's divider. The
 * pin's Control_Functions flags record the choice: selecting a pin adds this divider's flag to it
 * and removes the flag from the pin selected before. Changes to the first output's divider or
 * control method, and to the selected pin's Control_Functions, resync the selection to the first
 * pin that carries the flag. A shared counter stops these handlers from re-entering through the
 * Select calls they make. Init must be called, with at least one output, before anything else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.UI.WPF.Output
{
  public class Input_Pin_Designator : ComboEditControl<Si5332PinConfig>
  {
    #region Control Data Members

    /// <summary>
    /// Nonzero while OnSelectedItemChanged or Update_Selected_Pins_With_Control runs, so selections
    /// and flag edits they cause do not start them again.
    /// </summary>
    int modification_counter = 0;
    /// <summary>
    /// Only pins whose Control_Function_Selection equals this value are offered.
    /// </summary>
    Si5332PinControlledSelection control_function_selection;
    /// <summary>
    /// Only element 0 is read, and Design comes from it.
    /// </summary>
    Si5332ClockOutputConfig [] outputs;
    /// <summary>
    /// Holds the subscription to the selected pin's Control_Functions changes. It is disposed when
    /// the selection becomes none.
    /// </summary>
    EventHandlerRemover_PropertyChanged function_remover;

    #endregion

    #region Design

    Si5332Design Design
    { get { return outputs [0].Design; } }

    #endregion

    #region Initialization

    /// <summary>
    /// Outputs are stored first because loading items reads Design through them. Refresh_Enabled
    /// runs last so it can select among the loaded items.
    /// </summary>
    public void Init (Si5332PinControlledSelection control_function_selection, params Si5332ClockOutputConfig [] outputs)
    {
      this.outputs = outputs;

      Auto_Set_Input_Needed = false;
      Input_Needed = false;
      this.control_function_selection = control_function_selection;

      // Only the first output's changes are observed.
      outputs [0].Add_PropertyChanged_Weak_Handler (Output_PropertyChanged);

      Refresh_With_New_Items ();

      Refresh_Enabled ();
    }

    #endregion

    #region On PropertyChange That Indicates Need to Update Enabled

    /// <summary>
    /// Only a divider or control-method change matters. The enabled state is settled first, then
    /// the selection is resynced to the pin carrying the flag.
    /// </summary>
    void Output_PropertyChanged (object sender, PropertyChangedEventArgs property)
    {
      if ((property.PropertyName == Si5332ClockOutputConfig.Divider_Key) ||
          (property.PropertyName == nameof (Si5332ClockOutputConfig.Frequency_Select_Control_Method)))
      {
        Refresh_Enabled ();

        Update_Selected_Pins_With_Control ();
      }
    }

    #endregion

    #region On Pin Function PropertyChange

    void Pin_Function_PropertyChanged (Object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      Update_Selected_Pins_With_Control ();
    }

    #endregion

    #region OnSelectedItemChanged

    /// <summary>
    /// The flag moves from the previous pin to the new one. With no divider, my_control_function is
    /// None and no pin flags are touched.
    /// </summary>
    protected override void OnSelectedItemChanged ()
    {
      if (modification_counter > 0)
      {
        return;
      }
      modification_counter++;
      ComboItem previous = Previous_Selected_Value as ComboItem;
      Si5332PinControlledFunction my_control_function = Get_My_Control_Function ();
      if (previous?.Item != null && my_control_function != 0)
      {
        previous.Item.Control_Functions &= ~my_control_function;
      }

      // Selection is read only after the base call.
      base.OnSelectedItemChanged ();

      if (!Selection.Is_None)
      {
        Selection.Item.Control_Functions |= my_control_function;
        function_remover = new EventHandlerRemover_PropertyChanged (Selection.Item, Si5332PinConfig.Control_Functions_Key, Pin_Function_PropertyChanged);

        Update_Selected_Pins_With_Control ();
      }
      else
      {
        function_remover?.Dispose ();
        function_remover = null;
      }
      modification_counter--;
    }

    /// <summary>
    /// Builds an enum member name as "Divider_" plus the divider's Name and parses it. A divider
    /// whose Name is N gives Divider_N, and Enum.Parse throws if no such member exists.
    /// </summary>
    Si5332PinControlledFunction Get_My_Control_Function ()
    {
      if (outputs [0].Divider != null)
      {
        string output_divider = @"Divider_" + (outputs[0].Divider.HasValue ? outputs[0].Divider.Value.Name : null);
        Si5332PinControlledFunction my_control_function = (Si5332PinControlledFunction) Enum.Parse (typeof (Si5332PinControlledFunction), output_divider);
        return my_control_function;
      }
      return Si5332PinControlledFunction.None;
    }

    #endregion

    #region Refresh_Enabled

    /// <summary>
    /// The control is disabled and cleared unless the output has a divider and is
    /// Input_Pin_Controlled. When enabled, it selects the pin already holding this divider's flag.
    /// </summary>
    void Refresh_Enabled ()
    {
      bool control_method_applies = outputs [0].Divider != null;
      if ((! control_method_applies) || (outputs[0].Frequency_Select_Control_Method != Si5332FunctionControlMethod.Input_Pin_Controlled))
      {
        IsEnabled = false;
        Select (null);
      }
      else
      {
        IsEnabled = true;
        IEnumerable<Si5332PinConfig> items = Get_Input_Pins ();
        Si5332PinConfig selected_pin = Get_Pin_Selected (items);
        Select (selected_pin);
      }
      Refresh_No_Selected_Caption ();
    }

    #endregion 

    #region Update_Selected_Pins_With_Control

    void Update_Selected_Pins_With_Control ()
    {
      if (modification_counter > 0)
      {
        return;
      }

      modification_counter++;

      Si5332PinControlledFunction control_function = Get_My_Control_Function ();
      bool input_needed = true;

      // Scans the input pins relevant to the package and selection, and takes the first pin with
      // the flag.
      foreach (Si5332PinConfig pin in Get_Input_Pins ())
      {
        // The control_function != 0 check keeps an empty flag from matching every pin.
        if (control_function != 0 && Enum_Methods.Is_Flag_Set (pin.Control_Functions, control_function))
        {
          Select (pin);
          input_needed = false;
          break;
        }
      }
      // Input is flagged as needed only when the control is enabled and no relevant pin carries
      // the flag.
      Input_Needed = input_needed && IsEnabled;

      modification_counter--;
    }

    #endregion 

    #region Items

    /// <summary>
    /// Builds the initial item list with any pre-flagged pin selected, and subscribes to that pin's
    /// changes.
    /// </summary>
    void Refresh_With_New_Items ()
    {
      IEnumerable <Si5332PinConfig> items = Get_Input_Pins ();
      Si5332PinConfig selected_pin = Get_Pin_Selected (items);
      if (selected_pin != null)
      {
        function_remover = new EventHandlerRemover_PropertyChanged (selected_pin, Si5332PinConfig.Control_Functions_Key, Pin_Function_PropertyChanged);
      }
      Init (items, false, false, selected_pin);
    }

    IEnumerable<Si5332PinConfig> Get_Input_Pins ()
    {
      return Design.Config.Misc.Input_Pins.Where (Is_Input_Pin_Relevant_Now);
    }

    /// <summary>
    /// A pin counts only if its index fits the package's input-pin count. Example: a package with 5
    /// input pins excludes pins 6 and 7.
    /// </summary>
    bool Is_Input_Pin_Relevant_Now (Si5332PinConfig arg)
    {
      return arg.Index <= Si5332Globals.Number_Of_Input_Pins [Design.Config.Misc.Package_Type] &&
                   arg.Control_Function_Selection == control_function_selection;
    }

    #endregion

    #region Get_Pin_Selected

    /// <summary>
    /// Returns null when there is no divider or no pin carries the flag, otherwise the first
    /// matching pin.
    /// </summary>
    Si5332PinConfig Get_Pin_Selected(IEnumerable<Si5332PinConfig> items)
    {
      Si5332PinControlledFunction control_function = Get_My_Control_Function ();
      if (control_function == Si5332PinControlledFunction.None)
      {
        return null;
      }
      return items.FirstOrDefault (item => Enum_Methods.Is_Flag_Set (item.Control_Functions, control_function));
    }

    #endregion

    #region Caption_For_None

    /// <summary>
    /// Uses the same test as Refresh_Enabled: "---" when pin control does not apply, and "Not
    /// Selected" when it applies but no pin is chosen.
    /// </summary>
    protected override string Caption_For_None (ComboEditCaptionMode mode)
    {
      bool control_method_applies = outputs [0].Divider != null;
      if ((! control_method_applies) || (outputs[0].Frequency_Select_Control_Method != Si5332FunctionControlMethod.Input_Pin_Controlled))
        return "---";
      else
        return "Not Selected";
    }

    #endregion 

    #region Caption_Fixed

    protected override string Caption_Fixed (ComboEditCaptionMode mode, Si5332PinConfig item)
    {
      return item.Name;
    }

    #endregion
  }

  #region Input_Pin_DesignatorRadioButtonWrapper

  /// <summary>
  /// Closes the generic binder over Si5332PinConfig, giving it a non-generic type name.
  /// </summary>
  public class Input_Pin_DesignatorRadioButtonWrapper : RadioButtonWithTextWrapBinder <Si5332PinConfig>
  {
  }

  #endregion
}
