/*
 * A user control that draws an arrow from a Body shape and two heads, Left_Head and Right_Head,
 * all defined in its markup. Fill pushes one brush into both heads' Fill and the body's Stroke.
 * The two Show flags hide or show each head and move the body's margin on that side. Both flag
 * callbacks share one routine that reapplies the whole layout from the current flag values.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
  {
  public partial class ArrowControl3: UserControl
    {
    public ArrowControl3()
      {
      InitializeComponent();
      // Change callbacks run only when a value changes, so without this call the defaults (left
      // head shown, right head hidden) would never reach the shapes.
      On_Visibility_Changed();
      }

    public static DependencyProperty Show_Left_Arrow_Head_Property =
      DependencyProperty.Register("Show_Left_Arrow_Head", typeof(bool), typeof(ArrowControl3),
        new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None,
          (obj, evt) => ((ArrowControl3)obj).On_Show_Left_Arrow_Head_Changed(evt)));

    public static DependencyProperty Show_Right_Arrow_Head_Property =
      DependencyProperty.Register("Show_Right_Arrow_Head", typeof(bool), typeof(ArrowControl3),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
          (obj, evt) => ((ArrowControl3)obj).On_Show_Right_Arrow_Head_Changed(evt)));

    public static DependencyProperty Fill_Property =
      DependencyProperty.Register("Fill", typeof(Brush), typeof(ArrowControl3),
        new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.None,
          (obj, evt) => ((ArrowControl3)obj).On_Fill_Changed(evt)));

    [Category("ValmeRix"), Description("Whether to show the left arrow head")]
    public bool Show_Left_Arrow_Head
      {
      get { return (bool)GetValue(Show_Left_Arrow_Head_Property); }
      set { SetValue(Show_Left_Arrow_Head_Property, value); }
      }

    [Category("ValmeRix"), Description("Whether to show the right arrow head")]
    public bool Show_Right_Arrow_Head
      {
      get { return (bool)GetValue(Show_Right_Arrow_Head_Property); }
      set { SetValue(Show_Right_Arrow_Head_Property, value); }
      }

    [Category("ValmeRix"), Description("Fill for the arrow")]
    public Brush Fill
      {
      get { return (Brush)GetValue(Fill_Property); }
      set { SetValue(Fill_Property, value); }
      }

    protected void On_Fill_Changed(DependencyPropertyChangedEventArgs e)
      {
      // The body is coloured through its Stroke, not its Fill, so it takes the brush as an
      // outline.
      Right_Head.Fill = Left_Head.Fill = Body.Stroke = Fill;
      }

    protected void On_Show_Right_Arrow_Head_Changed(DependencyPropertyChangedEventArgs e)
      {
      On_Visibility_Changed();
      }

    protected void On_Show_Left_Arrow_Head_Changed(DependencyPropertyChangedEventArgs e)
      {
      On_Visibility_Changed();
      }

    private void On_Visibility_Changed()
      {
      Right_Head.SetVisible(Show_Right_Arrow_Head);
      // With a head visible, the body is inset 5 on that side; with the defaults the left margin
      // is 5 and the right margin 0.
      Body.SetMarginRight(Show_Right_Arrow_Head ? 5 : 0);

      Left_Head.SetVisible(Show_Left_Arrow_Head);
      Body.SetMarginLeft(Show_Left_Arrow_Head ? 5 : 0);
      }
    }
  }
