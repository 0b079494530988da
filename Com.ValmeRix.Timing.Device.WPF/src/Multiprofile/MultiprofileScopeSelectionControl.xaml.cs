using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
  public class MultiprofileScopeSelectionControl : UserControl, IComponentConnector
  {
    private MultiprofileScopeSelectionControl.Internal_Data data = new MultiprofileScopeSelectionControl.Internal_Data();
    private ISingleDeviceDesign design;
    private int function;
    internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap Widget_Shim_Radio_Global;
    internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap Widget_Shim_Radio_Local;
    private bool _contentLoaded;

    public MultiprofileScopeSelectionControl()
    {
      this.InitializeComponent();
      this.Widget_Shim_Radio_Global.Bind((object) this.data, Strings._31717, (object) MultiprofileFunctionScope.Global);
      this.Widget_Shim_Radio_Local.Bind((object) this.data, Strings._31717, (object) MultiprofileFunctionScope.Profile);
      this.data.PropertyChanged += new PropertyChangedEventHandler(this.Shim_Data_PropertyChanged);
    }

    public void Bind(ISingleDeviceDesign design, object function)
    {
      this.design = design;
      this.function = (int) function;
      this.data.Scope = design.Config.Profiles.Get_Function_Scope(this.function);
    }

    private void Shim_Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.Widget_Shim_Radio_Global.Input_Needed = this.Widget_Shim_Radio_Local.Input_Needed = this.data.Scope == MultiprofileFunctionScope.Undefined;
      if (this.design == null)
        return;
      this.design.Config.Profiles.Set_Function_Scope(this.function, this.data.Scope);
    }

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new System.Uri(Strings._31533, UriKind.Relative));
    }

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.Widget_Shim_Radio_Global = (Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap) target;
          break;
        case 2:
          this.Widget_Shim_Radio_Local = (Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap) target;
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }

    private class Internal_Data : NotifyPropertyChanged
    {
      public static string PROP_SCOPE;

      public MultiprofileFunctionScope Scope
      {
        get
        {
          return this.Get_Property<MultiprofileFunctionScope>(Strings._31717);
        }
        set
        {
          this.Set_Property(Strings._31717, (object) value);
        }
      }
    }
  }
}
