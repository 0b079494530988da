/*
 * Shows how the clock outputs of one Si535x design are mapped. Set_Item_Source stores the design
 * and index and subscribes to property changes on the config and on its Misc object. It then
 * builds the output cells into OutputsGrid and pushes the current FSEL pin states to them.
 * Register or output changes, and FSEL assertion or optional changes, repeat that rebuild and push
 * in the same order, so newly built cells always receive the pin states.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;

using Com.ValmeRix.Timing.Device.Si535x.Data;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;


using Com.ValmeRix.Timing.Device.Si535x.IO;


namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  /// <summary>
  /// Interaction logic for SI535x_DI_Design_Clock_Config_View.xaml
  /// </summary>
  internal partial class SI535x_DI_Design_Clock_Config_View: UserControl
  {
    #region private data
    /// <summary>
    /// design stays null until Set_Item_Source runs, and both refresh methods read it.
    /// </summary>
    Si535xDesign design;
    int index;
    #endregion

    #region constructor
    public SI535x_DI_Design_Clock_Config_View()
    {
      InitializeComponent();


    }
    #endregion

    #region public methods
    public void Set_Item_Source
      (
      Si535xDesign design,
      int index)
    {
      this.design = design;
      this.index = index;

      // Misc raises the FSEL keys checked in Design_PropertyChanged, and the config raises the
      // register and output keys.
      design.Config.Misc.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);
      design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

      Refresh_Outputs();

      // This must follow Refresh_Outputs because it styles the cells currently found in the grid.
      Refresh_Pin_Controlled_Functions();
    }
    #endregion


    #region private methods
    void Refresh_Outputs()
    {
      Clock_Output_Mapping_Builder.Build_Outputs(design, OutputsGrid, index);
    }

    void Refresh_Pin_Controlled_Functions()
    {
      bool fsel0 = design.Config.Misc.FSEL0_Asserted;
      bool fsel1 = design.Config.Misc.FSEL1_Asserted;

      // Both pin states are read once and applied to each cell found under OutputsGrid.
      foreach (Clock_Output_Mapping_Matrix_Cell cell in UIUtils.Find_Controls<Clock_Output_Mapping_Matrix_Cell>(new FrameworkElement[] { OutputsGrid }))
      {
        cell.FSEL_Changed(fsel0, fsel1);
      }
    }
    #endregion

    #region event handling
    void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == Si535xConfig.REGISTERS_KEY ||
          args.PropertyName == Si535xConfig.Outputs_Key)
      {
        Refresh_Outputs();

        Refresh_Pin_Controlled_Functions();
      }


    }

    void Design_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == Si535xDesignMisc.FSEL0_ASSERTED_KEY ||
          args.PropertyName == Si535xDesignMisc.FSEL1_ASSERTED_KEY ||
          args.PropertyName == Si535xDesignMisc.FSELX_OPTIONAL_KEY)
      {
        // Even a pin-state change rebuilds the cells, which also covers a change to the FSELX
        // optional setting.
        Refresh_Outputs();

        Refresh_Pin_Controlled_Functions();
      }

     
    }
    #endregion
  }
}
