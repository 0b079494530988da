/*
 * Shows loss-of-signal settings as a grid with one row per input in the design's configuration.
 * Each row holds a label, an auto-remove checkbox, a lock image, two percent entries, a
 * clear-periods spinner and a second-stage checkbox, all tied to that input's LOS object. The
 * first Bind call builds the grid and its rows, and later calls only rebind the existing rows.
 * Each row listens to both its input and the LOS object, and it recomputes labels, ranges and
 * enabled states on any change.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.LOS
{
  public partial class Si55xxLOSControl : UserControl, ISi55xxDesignBind
  {
    /// <summary>
    /// Null until the first Bind; its null check decides between building the grid and rebinding
    /// the existing rows.
    /// </summary>
    private Si55xxDesign Meta;

    public Si55xxLOSControl() : base()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Holds the editors for one input and keeps their ranges and enabled states in step with that
    /// input's LOS settings.
    /// </summary>
    private class Input_Row : GridFullyDynamicControl.RowInfo
    {
      public Si55xxInputConfig Input;

      public TextBlock LabelT;
      public LockedImageSmallControl LImg;
      public SiCheckEdit Enable_CBox;
      public PercentTextEntryControl ValueP;
      public PercentTextEntryControl PeriodPercentP;
      public SpinEditControl NPeriodsS;
      public SiCheckEdit Use2nd_CBox;
     
      public Input_Row(Si55xxInputConfig input)
      {
        this.Input = input;
        this.LabelT = new System.Windows.Controls.TextBlock();
        this.LabelT.VerticalAlignment = VerticalAlignment.Center;
        this.LImg = new LockedImageSmallControl();
        this.Enable_CBox = new SiCheckEdit();
        this.Enable_CBox.Content = "Auto. Remove";
        this.Enable_CBox.Show_Unchecked_When_Disabled = true;
        this.ValueP = new PercentTextEntryControl();
        // Bound only here, so a re-bind through Bind_AKA_And_Init leaves this binding as it is.
        this.ValueP.Bind(input.LOS, "Frequency_Drift_Percent");
        this.PeriodPercentP = new PercentTextEntryControl();
        this.NPeriodsS = new SpinEditControl();
        this.NPeriodsS.Decimal_Places = 0;
        this.NPeriodsS.Increment = 1;
        // Spinner limits are read once at construction; PopulateUI does not refresh them.
        this.NPeriodsS.Minimum = input.LOS.Clear_Periods_Range.Min;
        this.NPeriodsS.Maximum = input.LOS.Clear_Periods_Range.Max;
        this.Use2nd_CBox = new SiCheckEdit();
        this.Use2nd_CBox.Content = "Use 2nd stage";
        // Must come after every control is created, because PopulateUI reads all of them.
        this.Bind_AKA_And_Init();

        // Any property change on the input or its LOS object reruns PopulateUI.
        input.PropertyChanged += Input_PropertyChanged;
        input.LOS.PropertyChanged += LOS_PropertyChanged;
      }

      private void PopulateUI()
      {
        LabelT.Text = Input.Label();
        ValueP.Min_Value = RationalFraction.From_Double(Input.LOS.Short_Period_Offset_Range.Min);
        ValueP.Max_Value = RationalFraction.From_Double(Input.LOS.Short_Period_Offset_Range.Max);
        PeriodPercentP.Min_Value = RationalFraction.From_Double(Input.LOS.Long_Period_Offset_Range.Min);
        PeriodPercentP.Max_Value = RationalFraction.From_Double(Input.LOS.Long_Period_Offset_Range.Max);
        Enable_CBox.Show_Unchecked_When_Disabled = true;

        // All controls are first set from Supports_LOS, then narrowed one by one; an unsupported
        // input ends with everything disabled, auto-remove shown unchecked and the lock image
        // collapsed.
        bool tmp_val = Input.Supports_LOS;
        this.Controls().For_Each((c) => c.IsEnabled = tmp_val);
        if (tmp_val)
        {
          Enable_CBox.Show_Unchecked_When_Disabled = false;
          ValueP.IsEnabled = Input.LOS.Is_Short_Period_Editable;
          PeriodPercentP.IsEnabled = Input.LOS.Is_Long_Period_Editable;
          NPeriodsS.IsEnabled = Input.LOS.Is_Clear_Periods_Editable;
          // The second-stage option can only be edited while LOS is enabled.
          Use2nd_CBox.IsEnabled = Input.LOS.Enable;

          UIUtils.Set_Lock_Status(Input.LOS.Enable_Fixed_Value, LImg, Enable_CBox);
        }
        else
        {
          LImg.Visibility = Visibility.Collapsed;
        }
      }

      public void Bind_AKA_And_Init()
      {
        Enable_CBox.Bind(Input.LOS, "Is_Auto_Removed");
        PeriodPercentP.Bind(Input.LOS, "Loss_Detection_Percent");
        NPeriodsS.Bind(Input.LOS, "Clear_Periods");
        Use2nd_CBox.Bind(Input.LOS, "Use_Long_Period");

        PopulateUI();
      }

      private void Input_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
        PopulateUI();
      }
      private void LOS_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
        PopulateUI();
      }
    } // class Input_Row

    /// <summary>
    /// Builds the grid on the first call; later calls rebind each existing row to its own input and
    /// do not use the design argument.
    /// </summary>
    public void Bind(Si55xxDesign design)
    {
      if (Meta == null)
      {
        Meta = design;
        this.EMain.Init<Input_Row>(GridFullyDynamicControl.GridMode.Block);
        var tmp = this.EMain.Helper;

        tmp.Add_Sized_Cols("Input", "45", "",
                        "100", "80", "",
                        "", "45", "",
                        "110", "80", 
                        "Frequency × Drift% = 2)0 ppm " + ((double?)2e+07).To_Display_String() + "↨", "110", "80",
                        "120", 

                        "135", "85", "125",
                        "125", "95", "");

        // One row per configured input, in configuration order.
        foreach (var input in Meta.Config.Inputs)
        {
          var tmp_row = new Input_Row(input);
          // Cells go in the order label, auto-remove, lock image, short-period percent,
          // long-period percent, clear periods, second stage.
          tmp.Add_Cells(tmp_row.LabelT, tmp_row.Enable_CBox, tmp_row.LImg,
                        tmp_row.ValueP, tmp_row.PeriodPercentP,
                        tmp_row.NPeriodsS, tmp_row.Use2nd_CBox);
          tmp.Add_Row(tmp_row);
        }
      }
      else
      {
        // Re-bind.
        this.EMain.Helper.Rows.Cast<Input_Row>().For_Each((r) => r.Bind_AKA_And_Init());
      }
    }
  }
}
