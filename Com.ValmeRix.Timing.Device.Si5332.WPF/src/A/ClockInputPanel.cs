/*
 * Configures a WPF panel for one clock input of an Si5332 design. Configure binds the child
 * controls, stores the design and one input config, adds weak property-changed handlers, then runs
 * three refresh methods. Each handler filters on a single property name and reruns either the
 * crystal/package refresh or the ball-count refresh. Configure must run before any handler fires,
 * because every refresh reads the stored fields.
 */
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace A
{
  /// <summary>
  /// Interaction logic for POA_XGA.xaml
  /// </summary>
  public partial class ClockInputPanel : UserControl
  {
    Si5332Design m_design;
    /// <summary>
    /// The input taken from design.Config.Inputs in Configure; its Clock_Input_Type decides whether
    /// the crystal control or the frequency control is shown.
    /// </summary>
    Si5332ClockInputConfig m_clockInputConfig;

    public ClockInputPanel()
    {
      InitializeComponent();
      frequencyRangeHelp.ToolTip = "Frequency Range:\n" + "Non-Prefiltered: 10MHz to 1.5GHz\n" + "PreFiltered: 470MHz to 1.5GHz";
    }

    /// <summary>
    /// isEnabled only gates mainGrid; the bindings, handlers and refreshes are set up either way.
    /// </summary>
    public void Configure(Si5332Design design, bool isEnabled = true)
    {
      this.mainGrid.IsEnabled = isEnabled;

      Com.ValmeRix.Timing.Device.Si5332.WPF.Misc.Si5332UI.Bind_Clock_Controls(design, this.mainGrid);
      this.m_clockInputConfig = design.Config.Inputs[SIA.ZZ(9967)];
      this.designInfoControl.Bind(design);

      // With more than two inputs the panel is titled for line A alone; with two or fewer it
      // covers A and B together.
      if (design.Config.Inputs.Count > 2)
      {
        this.inputLineTitleRun.Text = "Clock Input Line A";
      }
      else
      {
        this.inputLineTitleRun.Text = "Clock Input Line A/B";
      }

      // m_design is set before the handlers subscribe and before the Actualize calls, since all of
      // them dereference it.
      this.m_design = design;
      this.m_design.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);
      this.m_design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
      this.m_design.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_Config_PropertyChanged);

      this.clockInputModeControl.Bind(this.m_clockInputConfig);
      this.m_clockInputConfig.Add_PropertyChanged_Weak_Handler(Xtal_PropertyChanged);

      this.ballCountControl.Show_Package_Type(this.m_design);

      Actualize_External_XTAL_Mode();
      Actualize_Ball_Count();
      Actualize_Part_Info();
    }

    private void Xtal_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == SIA.ZZ(10416))
      {
        Actualize_External_XTAL_Mode();
      }
    }

    private void Misc_Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == SIA.ZZ(7337))
      {
        Actualize_Ball_Count();
      }
    }

    /// <summary>
    /// A change to Inputs can change whether any input is in Frequency mode, so the ball count is
    /// recomputed.
    /// </summary>
    private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == Si5332Config.Inputs_Key)
      {
        Actualize_Ball_Count();
      }
    }

    private void Design_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == SIA.ZZ(10449))
      {
        Actualize_External_XTAL_Mode();
      }
    }

    private void Actualize_Part_Info()
    {
      // Replace acts only while the <XB> token is still in the text, so the first call fixes the
      // wording: Si5332A gets <XA>, other parts get <XB/XA>.
      if (this.m_design.Part_ID == PartID.Si5332A)
      {
        partInfoRun.Text = partInfoRun.Text.Replace("<XB>", "<XA>");
      }
      else
      {
        partInfoRun.Text = partInfoRun.Text.Replace("<XB>", "<XB/XA>");
      }
    }

    private void Actualize_Ball_Count()
    {
      // isHidden is true when either CKIN1P or CKIN2P passes Check_Assignment on the input pins.
      bool isHidden = this.m_design.Config.Misc.Input_Pins.Check_Assignment(Si5332PinControlledFunction.CKIN1P) || this.m_design.Config.Misc.Input_Pins.Check_Assignment(Si5332PinControlledFunction.CKIN2P);
      ObservableCollection<Si5332ClockInputConfig> clockInputs = this.m_design.Config.Inputs.Items;
      // The ball count shows only if at least one input is in Frequency mode and isHidden is
      // false. For example, one Frequency input with CKIN2P assigned still gets the NA caption
      // "CKIN<i> Only". An empty input list also takes the else branch.
      if ((clockInputs.Any(_ => _.Mode == ClockConfigMode.Frequency)) && (!isHidden))
      {
        this.ballCountControl.Visibility = Visibility.Visible;
        this.ballCountNAControl.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.ballCountNAControl.Caption_NA = isHidden ? "CKIN<i> Only" : "LA_LB";
        this.ballCountNAControl.Show_Caption_NA();
        this.ballCountControl.Visibility = Visibility.Collapsed;
        this.ballCountNAControl.Visibility = Visibility.Visible;
      }
    }

    private void Actualize_External_XTAL_Mode()
    {
      Si5332PackageType packageType = this.m_design.Config.Misc.Package_Type;
      // Row 3 of inputGrid gets true for these four package types and false for every other type,
      // each with its own text.
      if ((packageType == Si5332PackageType.G10887) || (packageType == Si5332PackageType.GV4144) || (packageType == Si5332PackageType.GV4139) || (packageType == Si5332PackageType.GV4140))
      {
        UIUtils.Set_Grid_Row_Visibility(this.inputGrid, 3, true, "Hide XTAL Clock Input for this Package Type");
      }
      else
      {
        UIUtils.Set_Grid_Row_Visibility(this.inputGrid, 3, false, "Show XTAL Clock Input for this Package Type");
      }

      // Exactly one of the two controls stays visible: the crystal control only for Enabled_Xtal,
      // the frequency control otherwise.
      if (this.m_clockInputConfig.Clock_Input_Type == Si5332ClockInputType.Enabled_Xtal)
      {
        this.xtalControl.Visibility = Visibility.Visible;
        this.inputFrequencyControl.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.xtalControl.Visibility = Visibility.Collapsed;
        this.inputFrequencyControl.Visibility = Visibility.Visible;
      }
    }
  }
}
