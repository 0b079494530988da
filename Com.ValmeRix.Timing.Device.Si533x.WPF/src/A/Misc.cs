/*
 * Wizard pages for the Si533x part wizard, one class per step. Each page's Show calls base.Show
 * first, then sets the wizard's button states and binds its embedded control to the current
 * Design. Several pages also report Ready_For_Calculation from the validity of Config's inputs or
 * outputs. OutputFreqsPage listens to Config.PropertyChanged only while it is shown, so its Next
 * button follows output-frequency validity as the user edits. ProfilePage serves three page IDs
 * and turns the current one into a profile index.
 */
using System;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace A
{
  //------------------------------------------------------------------------------------------------------
  public partial class OverviewPage: Si533xWizardPageControl
  {
    public OverviewPage()
    {
      InitializeComponent();
      // Both dimensions follow the page's content, while every other page here calls
      // Sizes_To_Parent.
      Size_Mode_Width = WizardPageSizeMode.SizeToContents;
      Size_Mode_Height = WizardPageSizeMode.SizeToContents;
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      // Clears the header by passing an empty title and null for the second argument.
      Wizard.Set_Header (string.Empty, null);
      Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;
      Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
      // The write-to-EVB button ID comes from Wizard2 through an explicit cast, which throws
      // InvalidCastException if Wizard2 does not implement IPartWizardEngine.
      Wizard[((IPartWizardEngine) Wizard2).Write_To_EVB_Button_ID] = WizardButtonState.Hidden;
      // The intro control is initialized again from Design each time the page is shown.
      introControl.Init (Design);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class NotesPage: Si533xWizardPageControl
  {
    public NotesPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
      notesControl.Bind (Design);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class UniversalPinsPage: Si533xWizardPageControl
  {
    public UniversalPinsPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      // True only on the first display, and it is set before Bind_Design so the control can see it
      // while binding.
      pinsControl.First_Bind = mode == WizardShowPageMode.FirstTime;
      pinsControl.Bind_Design (Design);
      Update_Next_Button();
    }

    /// <summary>
    /// Readiness depends only on input validity, not on what this page's control shows.
    /// </summary>
    public override bool Ready_For_Calculation { get { return Config.Inputs.Is_Valid; } }

    private void Update_Next_Button()
    {
      // Next is enabled whatever Config.Inputs.Is_Valid says; validity is reported through
      // Ready_For_Calculation instead.
      Wizard.Set_Button_Enable (WizardButtonID.Next, true);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class SupplyVoltagesPage: Si533xWizardPageControl
  {
    public SupplyVoltagesPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      supplyControl.Bind_Design (Design);
      Update_Next_Button();
    }

    public override bool Ready_For_Calculation { get { return Config.Inputs.Is_Valid; } }

    private void Update_Next_Button()
    {
      Wizard.Set_Button_Enable (WizardButtonID.Next, true);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class InputClocksPage: Si533xWizardPageControl
  {
    public InputClocksPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      // As on the pin page, the first-display flag must be set before Bind_Design runs.
      inputsControl.First_Bind = mode == WizardShowPageMode.FirstTime;
      inputsControl.Bind_Design (Design);
      Update_Next_Button();
    }

    public override bool Ready_For_Calculation { get { return Config.Inputs.Is_Valid; } }

    private void Update_Next_Button()
    {
      Wizard.Set_Button_Enable (WizardButtonID.Next, true);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class OutputFreqsPage: Si533xWizardPageControl
  {
    public OutputFreqsPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      freqsControl.Bind_Design (Design);
      // Subscribed on every Show and removed in Leaving_Page, so edits update Next only while this
      // page is current.
      Config.PropertyChanged += Config_PropertyChanged;
      Update_Next_Button();
    }

    protected override void Leaving_Page()
    {
      base.Leaving_Page();
      // Removes the handler added in Show so config changes stop driving this page's Next button
      // once it is left.
      Config.PropertyChanged -= Config_PropertyChanged;
    }

    public override bool Ready_For_Calculation
    {
      // Also ready when no outputs are in the frequency plan: with Num_Included_In_Freq_Plan equal
      // to 0, this returns true even if Is_Valid is false.
      get { return Config.Outputs.Is_Valid || Config.Outputs.Num_Included_In_Freq_Plan == 0; }
    }

    private void Config_PropertyChanged (object sender, PropertyChangedEventArgs e)
    {
      // The update runs synchronously on the UI thread, so the handler returns only after Next
      // reflects the change.
      UIUtils.Run_On_UI_Thread_Sync (() => Update_Next_Button());
    }

    private void Update_Next_Button()
    {
      // Next follows Is_Freqs_Valid, a different check from Ready_For_Calculation's Is_Valid.
      Wizard.Set_Button_Enable (WizardButtonID.Next, Config.Outputs.Is_Freqs_Valid);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class OutputDriverPage: Si533xWizardPageControl
  {
    public OutputDriverPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      // Frequency validity is read once when the page is shown; this page does not subscribe to
      // config changes.
      Wizard.Set_Button_Enable (WizardButtonID.Next, Config.Outputs.Is_Freqs_Valid);
      driverControl.Bind_Design (Design);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class FreqPhaseOffsetPage: Si533xWizardPageControl
  {
    public FreqPhaseOffsetPage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      Wizard.Set_Button_Enable (WizardButtonID.Next, Config.Outputs.Is_Freqs_Valid);
      offsetControl.Bind_Design (Design);
    }
  };
  //------------------------------------------------------------------------------------------------------
  public partial class ProfilePage: Si533xWizardPageControl
  {
    public ProfilePage()
    {
      InitializeComponent();
      Sizes_To_Parent();
    }

    public override void Show (WizardShowPageMode mode)
    {
      base.Show (mode);
      int profile;
      // Three page IDs share this class, and the current ID picks the zero-based profile:
      // Profile_1 gives 0, Profile_2 gives 1, Profile_3 gives 2.
      switch (Wizard2.Current_Page_ID)
        {
          case Si533xWizardPageID.Profile_1: profile = 0; break;
          case Si533xWizardPageID.Profile_2: profile = 1; break;
          case Si533xWizardPageID.Profile_3: profile = 2; break;
          // Any other ID throws before any button state or binding is changed.
          default: throw new InvalidOperationException();
        }
      Wizard.Set_Button_Enable (WizardButtonID.Next, true);
      profileControl.First_Bind = mode == WizardShowPageMode.FirstTime;
      profileControl.Bind_Design (Design, profile);
    }
  };
  //------------------------------------------------------------------------------------------------------
}
