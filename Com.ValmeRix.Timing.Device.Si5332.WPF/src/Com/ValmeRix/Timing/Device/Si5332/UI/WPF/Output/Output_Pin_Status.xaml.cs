/*
 * Shows the status of twelve output controls and labels for input pins 1 to 7 for a design.
 * Init_UI gives the design to each output control with its index and hides separators from the
 * last configured output onward. It then writes each input pin's name into its label and decides
 * which labels are shown. The design is kept in a field that both label methods read, so Init_UI
 * must run before them.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.UI.WPF.Output
{
  /// <summary>
  /// Interaction logic for Output_Pin_Status.xaml
  /// </summary>
  public partial class Output_Pin_Status : UserControl
  {
    static int Column_Space_Width;
    static int Column_Pin_Width;

    public Output_Pin_Status()
    {
      InitializeComponent();

      // Array order matches output indices, so element i is output i for the separator loop in
      // Init_UI.
      array_of_output_pin_status_uis = new Output_Pin_CTRL_Status_User_Interface [] {Output_0, Output_1, Output_2, Output_3, Output_4, Output_5,
                                                                                     Output_6, Output_7, Output_8, Output_9, Output_10, Output_11};
    }

    public void Init_UI (Si5332Design design)
    {
      this.design = design;

      Output_0.Init_UI (design, 0);
      Output_1.Init_UI (design, 1);
      Output_2.Init_UI (design, 2);
      Output_3.Init_UI (design, 3);
      Output_4.Init_UI (design, 4);
      Output_5.Init_UI (design, 5);
      Output_6.Init_UI (design, 6);
      Output_7.Init_UI (design, 7);
      Output_8.Init_UI (design, 8);
      Output_9.Init_UI (design, 9);
      Output_10.Init_UI (design, 10);
      Output_11.Init_UI (design, 11);

      // Example: with 8 outputs, i runs from 7 to 11, so outputs 7 through 11 lose their
      // separators. With exactly 12 outputs only output 11 does, and with more than 12 the loop
      // does not run.
      for (int i = design.Config.Outputs.Count - 1; i < 12; i++)
      {
        array_of_output_pin_status_uis [i].Hide_Separator = true;
      }

      Load_Pin_Labels_Name ();

      Refresh_Pin_Labels_Visibility ();
    }

    #region Load Input Pins

    /// <summary>
    /// A pin whose index is outside 1 to 7 leaves label null and is skipped.
    /// </summary>
    void Load_Pin_Labels_Name ()
    {
      foreach (Si5332PinConfig input_pin in design.Config.Misc.Input_Pins)
      {
        TextBlock label = null;
        switch (input_pin.Index)
        {
          case 1:
            label = Pin_1_Label;
            break;
          case 2:
            label = Pin_2_Label;
            break;
          case 3:
            label = Pin_3_Label;
            break;
          case 4:
            label = Pin_4_Label;
            break;
          case 5:
            label = Pin_5_Label;
            break;
          case 6:
            label = Pin_6_Label;
            break;
          case 7:
            label = Pin_7_Label;
            break;
        }
        if (label != null)
        {
          label.Text = input_pin.Name;
        }
      }
    }

    /// <summary>
    /// Labels 6 and 7 are collapsed first for the two 8/10 package types. The loop below runs
    /// afterward, so it can make them visible again if those pins are listed with the OEB flag.
    /// </summary>
    void Refresh_Pin_Labels_Visibility ()
    {
      if ((design.Config.Misc.Package_Type == Si5332PackageType.S10_QFN4_STANDARD_CLOCK_8_10) ||
          (design.Config.Misc.Package_Type == Si5332PackageType.S10_QFN_RADIAL_CLOCK_8_10))
      {
        Pin_6_Label.Visibility = Visibility.Collapsed;
        Pin_7_Label.Visibility = Visibility.Collapsed;
      }

      foreach (Si5332PinConfig input_pin in design.Config.Misc.Input_Pins)
      {
        TextBlock label;
        switch (input_pin.Index)
        {
          case 1:
            label = Pin_1_Label;
            break;
          case 2:
            label = Pin_2_Label;
            break;
          case 3:
            label = Pin_3_Label;
            break;
          case 4:
            label = Pin_4_Label;
            break;
          case 5:
            label = Pin_5_Label;
            break;
          case 6:
            label = Pin_6_Label;
            break;
          case 7:
            label = Pin_7_Label;
            break;
          default:
            continue;
        }
        // A listed pin's label shows only when OEB is set in its selection.
        if (Enum_Methods.Is_Flag_Set (input_pin.Control_Function_Selection, Si5332PinControlledSelection.OEB))
        {
          label.Visibility = Visibility.Visible;
        }
        else
        {
          label.Visibility = Visibility.Collapsed;
        }
      }
    }

    #endregion

    readonly Output_Pin_CTRL_Status_User_Interface [] array_of_output_pin_status_uis;

    Si5332Design design;
  }
}
