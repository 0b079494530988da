using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
 /// <summary>
 /// Interaction logic for StatusRegisterFieldControl.xaml
 /// </summary>
 public partial class StatusRegisterFieldControl : UserControl, IDUTBindable
 {
  /// <summary>
  /// Color scheme for 0 and 1 state.
  /// </summary>
  [System.ComponentModel.Description("Color scheme for 0 and 1 state.")]
  [System.ComponentModel.Category("ValmeRix")]
  public ColorScheme Color_Scheme
  {
   get { return (ColorScheme)GetValue(Color_Scheme_Property); }
   set { SetValue(Color_Scheme_Property, value); }
  }
  public static DependencyProperty Color_Scheme_Property = DependencyProperty.Register(nameof(Color_Scheme), typeof(ColorScheme), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata(ColorScheme.BlankOrRed, FrameworkPropertyMetadataOptions.None, (d, e) => ((StatusRegisterFieldControl)d).On_Color_Scheme_Changed(e)));
  protected void On_Color_Scheme_Changed(DependencyPropertyChangedEventArgs e)
  {
   StatusRegisterFieldControl_Updated();
  }

  /// <summary>
  /// State to preview at design time. True represents 1. False 0.
  /// </summary>
  [System.ComponentModel.Description("State to preview at design time. True represents 1. False 0.")]
  [System.ComponentModel.Category("ValmeRix")]
  public bool? Preview_Value
  {
   get { return (bool?)GetValue(Preview_Value_Property); }
   set { SetValue(Preview_Value_Property, value); }
  }
  public static DependencyProperty Preview_Value_Property = DependencyProperty.Register(nameof(Preview_Value), typeof(bool?), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (d, e) => ((StatusRegisterFieldControl)d).On_Preview_Value_Changed(e)));
  protected void On_Preview_Value_Changed(DependencyPropertyChangedEventArgs e)
  {
   StatusRegisterFieldControl_Updated();
  }

  /// <summary>
  /// Register to bind to when Bind(dut) is called. This is optional. You can instead
  /// pass a setting via Bind(dut, setting). If the setting is wider than 1 bit, you
  /// must specify a bit index via NAME[x] syntax.
  /// </summary>
  [System.ComponentModel.Description("Register to bind to when Bind(dut) is called. This is optional. You can instead pass a setting via Bind(dut, setting). If the setting is wider than 1 bit, you must specify a bit index via NAME[x] syntax.")]
  [System.ComponentModel.Category("ValmeRix")]
  public string Setting_Name
  {
   get { return (string)GetValue(Setting_Name_Property); }
   set { SetValue(Setting_Name_Property, value); }
  }
  public static DependencyProperty Setting_Name_Property = DependencyProperty.Register(nameof(Setting_Name), typeof(string), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((StatusRegisterFieldControl)d).On_Setting_Name_Changed(e)));
  protected void On_Setting_Name_Changed(DependencyPropertyChangedEventArgs e)
  {
   StatusRegisterFieldControl_Updated();
  }

  /// <summary>
  /// When not empty, this will override the register name as the caption when displaying
  /// customer names. You can set this at design time even if you will use Bind(dut, setting)
  /// to define the actual DUT setting to bind to.
  /// </summary>
  [System.ComponentModel.Category("ValmeRix")]
  [System.ComponentModel.Description("When not empty, this will override the register name as the caption when displaying customer names. You can set this at design time even if you will use Bind(dut, setting) to define the actual DUT setting to bind to.")]
  public string Custom_Customer_Mode_Caption
  {
   get { return (string)GetValue(Custom_Customer_Mode_Caption_Property); }
   set { SetValue(Custom_Customer_Mode_Caption_Property, value); }
  }
  public static DependencyProperty Custom_Customer_Mode_Caption_Property = DependencyProperty.Register(nameof(Custom_Customer_Mode_Caption), typeof(string), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.None, (d, e) => ((StatusRegisterFieldControl)d).On_Custom_Caption_Changed(e)));
  protected void On_Custom_Caption_Changed(DependencyPropertyChangedEventArgs e)
  {
   StatusRegisterFieldControl_Updated();
  }

  /// <summary>
  /// When not empty, this will override the register name as the caption when not displaying
  /// customer names. You can set this at design time even if you will use Bind(dut, setting)
  /// to define the actual DUT setting to bind to.
  /// </summary>
  [System.ComponentModel.Description("When not empty, this will override the register name as the caption when not displaying customer names. You can set this at design time even if you will use Bind(dut, setting) to define the actual DUT setting to bind to.")]
  [System.ComponentModel.Category("ValmeRix")]
  public string Custom_Engineering_Mode_Caption
  {
   get { return (string)GetValue(Custom_Engineering_Mode_Caption_Property); }
   set { SetValue(Custom_Engineering_Mode_Caption_Property, value); }
  }
  public static DependencyProperty Custom_Engineering_Mode_Caption_Property = DependencyProperty.Register(nameof(Custom_Engineering_Mode_Caption), typeof(string), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((StatusRegisterFieldControl)d).On_Custom_Engineering_Mode_Caption_Changed(e)));
  /// <summary>
  /// Unlike the other caption, changing this property does not refresh the caption. It is picked up
  /// on the next update.
  /// </summary>
  protected void On_Custom_Engineering_Mode_Caption_Changed(DependencyPropertyChangedEventArgs e)
  {
  }

  /// <summary>
  /// What to do when a setting is not supported on the device when Bind() is called.
  /// </summary>
  [System.ComponentModel.Description("What to do when a setting is not supported on the device when Bind() is called.")]
  [System.ComponentModel.Category("ValmeRix")]
  public UnknownSettingMode Unknown_Setting_Mode
  {
   get { return (UnknownSettingMode)GetValue(Unknown_Setting_Mode_Property); }
   set { SetValue(Unknown_Setting_Mode_Property, value); }
  }
  /// <summary>
  /// There is no change callback. The mode is only read when Bind resolves a setting by name.
  /// </summary>
  public static DependencyProperty Unknown_Setting_Mode_Property = DependencyProperty.Register(nameof(Unknown_Setting_Mode), typeof(UnknownSettingMode), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata(UnknownSettingMode.Collapse));

  public enum UnknownSettingMode
  {
   Collapse,
   Disable
  }

  public enum ColorScheme
  {
   BlankOrYellow,
   BlankOrGreen,
   BlankOrRed,
   GreenOrRed
  }

  public bool? Value
  {
   get { return m_value; }
   set
   {
    m_value = value;
    StatusRegisterFieldControl_Updated();
   }
  }
  bool? m_value = null;

  Color m_on_background_color = Colors.LightGray;
  Color m_on_foreground_color = Colors.DarkGray;
  Color m_off_background_color = Colors.White;
  Color m_off_foreground_color = Colors.Black;
  int m_bit_index = -1;

  EventSubscriptionHelper<IDUT> m_dut_eventsub;

  public IDUT DUT
  {
   get { return m_dut; }
   private set
   {
    m_dut = value;
   }
  }
  IDUT m_dut;

  /// <summary>
  /// See code comment
  /// </summary>
  [System.ComponentModel.Description("See code comment")]
  [System.ComponentModel.Category("ValmeRix")]
  public bool Force_Collapsed
  {
   get { return (bool)GetValue(Force_Collapsed_Property); }
   set { SetValue(Force_Collapsed_Property, value); }
  }

  public static DependencyProperty Force_Collapsed_Property = DependencyProperty.Register(nameof(Force_Collapsed), typeof(bool), typeof(StatusRegisterFieldControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (d, e) => ((StatusRegisterFieldControl)d).On_Force_Collapsed_Changed(e)));
  protected void On_Force_Collapsed_Changed(DependencyPropertyChangedEventArgs e)
  {
   update_visibility();
  }

  /// <summary>
  /// Gets if the value is sticky. A sticky value can be cleared by clicking it.
  /// </summary>
  public bool Is_Sticky { get { return Setting != null && Setting.Name.Contains("_STKY_"); } }

  /// <summary>
  /// The absolute bit position within the first register. Start_Bit 4 with bit index 2 gives 6. A
  /// single-bit setting keeps m_bit_index at -1 and so uses Start_Bit alone. Setting must not be
  /// null here.
  /// </summary>
  private int Bit_Offset { get { return Setting.Registers.First().Start_Bit + (m_bit_index >= 0 ? m_bit_index : 0); } }

  bool Show_To_Customer
  {
   get
   {
    // Without a DUT, every bit counts as shown to the customer.
    if (DUT != null)
    {
     return DUT.Reg_Map.Show_To_Customer(DUT.Part_ID, Setting.Name, m_bit_index);
    }

    return true;
   }
  }

  public StatusRegisterFieldControl()
  {
   InitializeComponent();

   // Applies the default colours and caption before any binding happens, so the designer preview
   // shows them too.
   StatusRegisterFieldControl_Updated();

   // Switching engineering names or locked features on or off changes both visibility and
   // captions, so both are recomputed.
   UIUtils.Run_On_TimingAPI_EngineeringSettingNamesEnableChanged(this, (ena) =>
   {
    update_visibility();
    StatusRegisterFieldControl_Updated();
   });
   UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, (ena) =>
   {
    update_visibility();
    StatusRegisterFieldControl_Updated();
   });

   m_dut_eventsub = new EventSubscriptionHelper<IDUT>(this);
   m_dut_eventsub.Wire = (dut) => dut.RegisterRead += Dut_RegisterRead;
   m_dut_eventsub.Unwire = (dut) => dut.RegisterRead -= Dut_RegisterRead;
  }

  /// <summary>
  /// Bind to TimingAPIEVB.DUT. Register must be specified by setting the Setting_Name dependency property.
  /// </summary>
  public void Bind(IDUT dut)
  {
   // Subscribes to register reads before anything else, even when the method later throws or
   // collapses the control. Calling Bind again goes through the same helper.
   m_dut_eventsub.Wireup(dut);

   // If a setting was already chosen by Bind(dut, setting), this only attaches the DUT. Otherwise
   // the name is resolved first, and that path calls back into this method once Setting is set.
   if (Setting != null)
   {
    DUT = dut;
    // Clears the old value so the indicator shows the unknown colours until the first read of the
    // new register.
    Value = null;

    StatusRegisterFieldControl_Updated();
   }
   else if (!string.IsNullOrWhiteSpace(Setting_Name))
   {
    Bind(dut, Setting_Name);
   }
   else
   {
    throw new Exception("You must set Setting_Name or pass a setting to Bind()");
   }

   update_visibility();
  }

  /// <summary>
  /// Bind to DUT and setting. If the setting is multi-bit, bit_index must be specified.
  /// </summary>
  public void Bind(IDUT dut, string setting, int bit_index = -1)
  {
   // Splits "NAME[x]" into NAME and x. An index in the name replaces the bit_index argument. A
   // bracket part that is not a number makes int.Parse throw.
   var match = System.Text.RegularExpressions.Regex.Match(setting, @"^(.*)\[(.*)\]$");
   if (match.Success)
   {
    setting = match.Result("$1");
    bit_index = int.Parse(match.Result("$2"));
   }

   // A setting the device does not have is not bound at all. Depending on Unknown_Setting_Mode,
   // the caption is greyed out or the whole control is collapsed.
   if (!dut.Reg_Map.Has_Setting(setting))
   {
    if (Unknown_Setting_Mode == UnknownSettingMode.Disable)
    {
     this.TextBlock_SettingName.Foreground = new SolidColorBrush(Colors.LightGray);
    }
    else
    {
     this.Visibility = Visibility.Collapsed;
    }

    return;
   }

   Bind(dut, dut.Reg_Map[setting], bit_index);
  }

  /// <summary>
  /// Bind to DUT and setting. If the setting is multi-bit, bit_index must be specified.
  /// </summary>
  public void Bind(IDUT dut, IRegmapSetting setting, int bit_index = -1)
  {
   // A multi-bit setting needs an index from 0 to Num_Bits-1. For a 1-bit setting only -1 or 0 is
   // accepted. Both leave Bit_Offset at Start_Bit.
   if (setting.Num_Bits != 1)
   {
    if (bit_index < 0)
    {
     throw new UserMessageException($"Bit index must be specified for setting \"{setting.Name}\" as it is multibit.");
    }
   }

   if (setting.Num_Bits != 1)
   {
    if (bit_index >= setting.Num_Bits)
    {
     throw new UserMessageException($"Bit index {bit_index} is out of range for setting \"{setting.Name}\" with with {setting.Num_Bits}. Valid range is 0 to {setting.Num_Bits - 1}.");
    }
   }

   if (setting.Num_Bits == 1 && bit_index > 0)
   {
    throw new UserMessageException($"Bit index is meaningless for setting \"{setting.Name}\" as it is 1 bit.");
   }

   // The index has to be stored before Setting is assigned and before Bind(dut) runs, because
   // Bit_Offset and the caption read it.
   m_bit_index = bit_index;
   Setting = setting;

   Bind(dut);
  }

  /// <summary>
  /// A convenience method that binds to a TimingAPIEVB. This allows you to use legacy code and only have to change the class of your line like "XYZ { get; private set; } = new XYZ()" to "XYZ { get; private set; } = new XYZWPF()"
  /// </summary>
  public void Bind(IDUTEVBDeviceAPI api)
  {
   Bind(api.DUT);
  }

  public void Unbind()
  {
   // The null check covers Unbind being called during construction, before the subscription helper
   // exists.
   m_dut_eventsub?.Wiredown();
   Value = null;
  }

  public IRegmapSetting Setting;

  private void Dut_RegisterRead(object sender, DUTRegisterReadEventArgs e)
  {
   UIUtils.Run_On_UI_Thread_Async(() =>
   {
    // Any register read on the DUT raises this event. Only reads of this setting's start address
    // update the value. The check runs on the UI thread, so Setting is looked up at that time.
    if (e.Address == Setting?.Start_Addr)
    {
     // Bit_Offset is taken from the first register only, so a setting that spans more than one
     // register is tested against this one address.
     Value = ((uint)e.Data).Test_Bit(Bit_Offset);

     StatusRegisterFieldControl_Updated();
    }
   });
  }

  /// <summary>
  /// Click on this control to clear it if it is sticky.
  /// </summary>
  protected override void OnMouseUp(MouseButtonEventArgs e)
  {
   base.OnMouseUp(e);

   // Only a bit that reads as 1 is cleared. A null (not yet read) or 0 value ignores the click,
   // and so does an unbound control, because Setting is null.
   if (Value == true && Is_Sticky)
   {
    if (Setting != null)
    {
     try
     {
      // The lock keeps the write and the read-back together, so no other register access on the
      // DUT can come between them.
      using (DUT.Lock())
      {
       // Writes a byte with every bit set except the target one, so a 1 is written only to the
       // other bits and a 0 to this bit. The other bits get 1 written to them as well, so the
       // register has to tolerate that. With Bit_Offset 3 this gives ~0x08, that is 0xF7.
       byte v = (byte)~(1 << Bit_Offset);
       DUT.Write_Register(Setting.Start_Addr, v);

       //force read back
       DUT.Read_Register(Setting.Start_Addr);
      }
     }
     catch (Exception ex)
     {
      Com.ValmeRix.Timing.WPF.Windows.MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Error setting register.", "");
     }
    }
   }
  }
  void update_visibility()
  {
   if (Force_Collapsed)
   {
    this.Visibility = Visibility.Collapsed;
   }
   else
   {
    // Before a setting is bound, visibility is left as it is. Show_To_Customer needs Setting.Name
    // as soon as a DUT is present.
    if (Setting != null)
    {
     // Shows the control when the part allows it for customers, or when this flag is not set.
     bool people_are_watching = EngineeringFlags.HasFlag(EngineeringFlag._STOP_PUBLIC_ACCSESS_TO_ENGINEERNG_SETTINGS);
     this.SetVisible(Show_To_Customer || !people_are_watching);
    }
   }
  }

  void StatusRegisterFieldControl_Updated()
  {
   bool isDesignTime = UIUtils.Is_Design_Time(this);
   // The designer shows Preview_Value. At run time, null means "not read yet".
   bool? value = isDesignTime ? Preview_Value : Value;
   Color backgroundColor, foregroundColor;

   // The unknown state always uses the grey pair, whatever the scheme.
   if (value == null)
   {
    backgroundColor = m_on_background_color;
    foregroundColor = m_on_foreground_color;
   }
   else
   {
    switch (Color_Scheme)
    {
     case ColorScheme.BlankOrGreen:
      if (value == true)
      {
       backgroundColor = Colors.Green;
       foregroundColor = Colors.White;
      }
      else
      {
       backgroundColor = m_off_background_color;
       foregroundColor = m_off_foreground_color;
      }
      break;
     case ColorScheme.BlankOrRed:
      if (value == true)
      {
       backgroundColor = Colors.DarkRed;
       foregroundColor = Colors.White;
      }
      else
      {
       backgroundColor = m_off_background_color;
       foregroundColor = m_off_foreground_color;
      }
      break;
     case ColorScheme.BlankOrYellow:
      if (value == true)
      {
       backgroundColor = Colors.Yellow;
       foregroundColor = Colors.Black;
      }
      else
      {
       backgroundColor = m_off_background_color;
       foregroundColor = m_off_foreground_color;
      }
      break;
     case ColorScheme.GreenOrRed:
      if (value == true)
      {
       backgroundColor = Colors.DarkRed;
       foregroundColor = Colors.White;
      }
      else
      {
       backgroundColor = Colors.Green;
       foregroundColor = Colors.White;
      }
      break;
     default:
      throw new Exception("Unknown color scheme.");
    }
   }

   TextBlock_SettingName.Foreground = new SolidColorBrush(foregroundColor);

   Rectangle_BackbackgroundColor.Fill = new SolidColorBrush(backgroundColor);

   string caption;
   // The customer caption only wins while engineering names are off. Otherwise the engineering
   // caption is used, then the register's display name, then a placeholder.
   if (!string.IsNullOrWhiteSpace(Custom_Customer_Mode_Caption) && !EngineeringFlags.Engineering_Setting_Names_Enable)
   {
    caption = Custom_Customer_Mode_Caption;
   }
   else if (!string.IsNullOrWhiteSpace(Custom_Engineering_Mode_Caption))
   {
    caption = Custom_Engineering_Mode_Caption;
   }
   else if (!string.IsNullOrWhiteSpace(Setting_Name) || Setting != null)
   {
    caption = string.IsNullOrWhiteSpace(Setting_Name) ? Setting.Name : Setting_Name;
    if (Setting != null)
    {
     try
     {
      // When the display-name lookup fails, the error is logged and the raw Setting_Name (or the
      // setting's name when Setting_Name is empty) is kept as the caption.
      caption = DUT.Reg_Map.Display_Name(DUT.Part_ID, Setting.Name);
      if (Setting.Num_Bits > 1)
      {
       // A multi-bit setting shows its index, so two indicators on the same register can be told
       // apart, for example "NAME[2]".
       caption = caption + "[" + m_bit_index + "]";
      }
     }
     catch (Exception ex)
     {
      Logger.Log_Exception(ex, "Error getting display name.");
     }
    }
   }
   else if (isDesignTime)
   {
    caption = "Indicator";
   }
   else
   {
    caption = "Unset";
   }

   if (!Show_To_Customer)
   {
    caption += " (Not for customer's use)";
   }

   TextBlock_SettingName.Text = caption;

   if (Setting != null)
   {
    var builder = new LineBuilder();
    builder.Add_Line(caption);
    builder.Add_Line($"Register=0x{DUT.Format_Address(Setting.Start_Addr)} Bit Index={Bit_Offset}");

    if (!string.IsNullOrWhiteSpace(Setting.Description) && EngineeringFlags.Engineering_Setting_Names_Enable)
    {
     builder.Add_Line(Setting.Description.Word_Wrap());
    }

    // The hand cursor and the clear hint only appear when a click would actually do something: the
    // value is set and the setting is sticky.
    if (Value == true && Is_Sticky)
    {
     Cursor = Cursors.Hand;
     builder.Add_Line();
     builder.Add_Line("Click to clear.");
    }
    else
    {
     Cursor = Cursors.Arrow;
    }

    if (!Show_To_Customer)
    {
     builder.Add_Line();
     builder.Add_Line("This register is for internal testing and/or debugging of an evaluation board. It is internal to Fabrikam and no such feature is available on the actual chip. Ignore it.");
    }

    this.ToolTip = builder.ToString().Trim();
   }
  }
 }
}
