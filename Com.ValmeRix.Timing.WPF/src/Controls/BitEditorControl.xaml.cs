/*
 * A user control that edits a 16-bit value as a row of bit checkboxes, with number labels and
 * divider rectangles wired up from markup through each element's Tag. Value flows both ways.
 * Ticking a box rebuilds Value from the boxes, and setting Value redraws the boxes, writes to any
 * member bound with Bind and raises ValueUpdated. A counter stops the redraw from feeding back
 * through the checkbox events, and a stored last value keeps ValueUpdated from firing twice for
 * one change. Num_Bits limits how many bits are shown and edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Com.ValmeRix.Timing.WPF.Misc;
using Tools = BSL.Tools;

namespace Com.ValmeRix.Timing.WPF.Controls
  {
  public partial class BitEditorControl: UserControl, IBitEditor
    {
    // In case you change the size of this control, don't display more bits than this.
    private Label[] tblNums = new Label[16];
    /// <summary>
    /// Both tables are indexed by the bit number parsed from each element's Tag, so slot n holds
    /// the label and checkbox for bit n.
    /// </summary>
    private BitCheckboxControl[] tblChecks = new BitCheckboxControl[16];

    private class Divider
      {
      public int Index;
      public Rectangle Rectangle;
      }
    private List<Divider> tblDividers = new List<Divider>();

    public event EventHandler<ValueUpdatedEventArgs> ValueUpdated;
    private int numEvents;
    private static int Default_Num_Bits = 16, Max_Num_Bits = 16, Max_Num_Dividers = 2;
    /// <summary>
    /// The last value reported through ValueUpdated. It is null until the first report, so the
    /// first call to OnValueUpdated always raises the event.
    /// </summary>
    private ushort? OldValue;

    public BitEditorControl()
      {
      InitializeComponent();

      foreach (FrameworkElement e in UIUtils.Find_Controls(this))
        {
        if (e.Tag != null)
          {
          // Tags must be integer strings, and labels and checkboxes need a number from 0 to 15 to
          // fit the tables. ResetView touches all 16 slots, so the markup must supply a tagged
          // label and checkbox for every bit.
          int nBit = int.Parse((string)e.Tag);

          if (e is Label control)
            tblNums[nBit] = control;

          if (e is BitCheckboxControl checkbox)
            {
            tblChecks[nBit] = checkbox;

            checkbox.CheckChanged += checkbox_CheckChanged;
            }

          if (e is Rectangle rect)
            {
            Divider divider = new Divider() { Index = nBit, Rectangle = rect };
            tblDividers.Add(divider);
            }
          }
        }
      ResetView();

      // Pushes the initial IsReadOnly value to the checkboxes, since the change callback does not
      // run for the default.
      On_IsReadOnly_Changed();
      }

    //********************************************************************************
    // Properties
    //********************************************************************************
    //
    public static DependencyProperty Value_Property = DependencyProperty.Register("Value", typeof(ushort), typeof(BitEditorControl),
      new FrameworkPropertyMetadata((ushort)0, FrameworkPropertyMetadataOptions.None,
        (obj, evt) => ((BitEditorControl)obj).On_Value_Changed(evt)));

    public static DependencyProperty Num_Bits_Property = DependencyProperty.Register("Num_Bits", typeof(int), typeof(BitEditorControl),
      new FrameworkPropertyMetadata(16, FrameworkPropertyMetadataOptions.None,
        (obj, evt) => ((BitEditorControl)obj).On_Num_Bits_Changed(evt)));

    public static DependencyProperty Horiz_Alignment_Property = DependencyProperty.Register("Horiz_Alignment", typeof(HorizontalAlignment), 
      typeof(BitEditorControl),
      new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.None,
        (obj, evt) => ((BitEditorControl)obj).On_Horiz_Alignment_Changed(evt)));

    public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register("IsReadOnly", typeof(bool),
      typeof(BitEditorControl),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
        (obj, evt) => ((BitEditorControl)obj).On_IsReadOnly_Changed(evt)));

    [Category("ValmeRix"), Description("The value to show. You can also use Bind() to auto bind to a property.")]
    public ushort Value
      {
      get { return (ushort)GetValue(Value_Property); }
      set { SetValue(Value_Property, value); }
      }

    [Category("ValmeRix"), Description("The number of bits to display. This also enforces runtime checks on value being to large when Value is set and binding is in place.")]
    public int Num_Bits
      {
      get { return (int)GetValue(Num_Bits_Property); }
      set { SetValue(Num_Bits_Property, value); }
      }

    [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
    public HorizontalAlignment Horiz_Alignment
      {
      get { return (HorizontalAlignment)GetValue(Horiz_Alignment_Property); }
      set { SetValue(Horiz_Alignment_Property, value); }
      }

    [Category("ValmeRix"), Description("When true, user won't be able to make any edits but the button will not appear greyed out.")]
    public bool IsReadOnly
      {
      get { return (bool)GetValue(IsReadOnly_Property); }
      set { SetValue(IsReadOnly_Property, value); On_IsReadOnly_Changed(); }
      }

    //********************************************************************************
    // Bind()
    //********************************************************************************
    //
    // Note: you can bind to a byte[] member
    //
    Misc.PropWatcher pw;

    /// <summary>
    /// Reads the member's current value into Value at once. After that, the watcher follows changes
    /// to the member, and changes to Value are written back to it.
    /// </summary>
    public void Bind(object obj, string property)
      {
      pw = new Misc.PropWatcher(obj, property, Bound_Member_PropertyChanged);
      On_Member_Changed();
      }

    protected void On_Horiz_Alignment_Changed(DependencyPropertyChangedEventArgs e)
      {
      DockPanel_Main.HorizontalAlignment = Horiz_Alignment;
      }

    private void checkbox_CheckChanged(object sender, EventArgs e)
      {
      // Nonzero while On_Value_Changed is setting the boxes, so check changes caused by that
      // redraw are ignored instead of rebuilding Value from partly updated boxes.
      if (numEvents > 0)
        return;

      ushort b = 0;
      // Only the first Num_Bits boxes count, so with Num_Bits at 8, any bits of Value from 8
      // upward are dropped when the user ticks a box.
      for (int n = 0; n < Num_Bits; n++)
        {
        if (tblChecks[n].IsChecked == true)
          b += Tools.BitMath.A_Power_N<ushort>(n);
        }
      Value = b;

      // Setting Value above may already have raised ValueUpdated through On_Value_Changed;
      // OldValue makes this second call return without a duplicate event.
      OnValueUpdated();
      }

    protected void On_Value_Changed(DependencyPropertyChangedEventArgs e)
      {
      numEvents++;

      for (int n = 0; n < Num_Bits; n++)
        tblChecks[n].IsChecked = Tools.BitMath.BitIsSet((uint)Value, n);

      if (pw != null)
        SetNewValuesToMemberControl();

      OnValueUpdated();

      numEvents--;
      }

    private void SetNewValuesToMemberControl()
      {
      // A byte member gets only the low 8 bits (0x1234 becomes 0x34 in the default unchecked
      // context), a byte[] member gets the A_To_Bytes form, and any other member gets the ushort
      // itself.
      object newValue;

      // Update value in control being watched
      if (pw.Property_Type == typeof(byte))
        newValue = (byte)Value;

      else if (pw.Property_Type == typeof(byte[]))
        newValue = Tools.BitMath.A_To_Bytes(Value);

      else
        newValue = Value;

      pw.Set_With_Catch(newValue);
      }

    protected void On_Num_Bits_Changed(DependencyPropertyChangedEventArgs e)
      {
      // Above 16 there are no more table slots; a value of zero or less hides every bit in
      // ResetView.
      if (Num_Bits > Max_Num_Bits)
        throw new BSL.Exceptions.Formatter_Exception("Num_Bits is {0} which is greater than {1}.", Num_Bits, Max_Num_Bits);

      ResetView();
      }

    private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
      On_Member_Changed();
      }

    private void On_Member_Changed()
      {
      // Values are unboxed, so the member must hold exactly a byte, a byte[] or a ushort. A byte[]
      // that fails to convert leaves Value unchanged. A changed Value is written straight back to
      // the member through On_Value_Changed.
      if (pw.Property_Type == typeof(byte))
        Value = (byte)pw.Get();

      else if (pw.Property_Type == typeof(byte[]))
        {
        try
          {
          byte[] value = (byte[])pw.Get();
          Value = Tools.BitMath.A_From_Bytes(value);
          }
        catch { }
        }

      else
        Value = (ushort)pw.Get();
      }

    void ResetView()
      {
      // Loops over all 16 slots rather than Num_Bits, so boxes beyond the current count are hidden
      // again after Num_Bits shrinks.
      for (int n = 0; n < Max_Num_Bits; n++)
        {
        bool visible = (n < Num_Bits);

        tblNums[n].SetVisible(visible);
        tblChecks[n].SetVisible(visible);
        }

      foreach (Divider obj in tblDividers)
        {
        bool visible = (obj.Index < Num_Bits);

        obj.Rectangle.SetVisible(visible);
        }
      }

    //********************************************************************************
    // OnValueUpdated()
    //********************************************************************************
    //
    protected virtual void OnValueUpdated()
      {
      if (OldValue == Value)
        return;

      OldValue = Value;

      EventHandler<ValueUpdatedEventArgs> handler = this.ValueUpdated;
      if (handler != null)
        {
        var evt = new ValueUpdatedEventArgs();
        handler(this, evt);
        }
      }

    //********************************************************************************
    // On_IsReadOnly_Changed()
    //********************************************************************************
    //
    protected void On_IsReadOnly_Changed(DependencyPropertyChangedEventArgs e)
      {
      On_IsReadOnly_Changed();
      }

    private void On_IsReadOnly_Changed()
      {
      tblChecks.ForEach(b => b.IsReadOnly = IsReadOnly);
      }
    }
  }
