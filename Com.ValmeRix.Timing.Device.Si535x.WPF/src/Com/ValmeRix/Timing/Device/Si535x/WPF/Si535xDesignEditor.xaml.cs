/*
 * Hosts the editor panel for one design. After construction, the caller passes a design to
 * RegMapDesignEditorBackendLoaded, which writes its part ID into two titles and binds two input
 * controls to its configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;

// ***************************************************************************
using Com.ValmeRix.Timing.Device.Si535x;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.WPF.Misc.UserInput;
using Com.ValmeRix.Timing.Misc;

// ***************************************************************************

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  /// <summary>
  /// Interaction logic for Si535xDesignEditor.xaml
  /// </summary>
  public partial class Si535xDesignEditor : UserControl
  {
    public Si535xDesignEditor()
    {
      InitializeComponent();
    }

    public void RegMapDesignEditorBackendLoaded(Si535xDesign design)
    {
      // Replace swaps every "xxxxx" placeholder, so only the first call changes the titles. A
      // second call with another design finds no placeholder left.
      Header_TextBlock.Text = Header_TextBlock.Text.Replace("xxxxx", design.Part_ID.ToString());
      MyDeviceTitleBlock.Text = MyDeviceTitleBlock.Text.Replace("xxxxx", design.Part_ID.ToString());


      // Both edit controls bind to the same Config object under the same member name.
      uC_SpinEdit_OffsetInPPM.Bind(design.Config, EditableInput.DefaultMemberName);
      uC_HexEdit_OffsetValueInPPM.Bind(design.Config, EditableInput.DefaultMemberName);
    }

  }
}
