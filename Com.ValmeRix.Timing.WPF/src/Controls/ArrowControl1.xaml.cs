/*
 * A user control that shares its Fill brush with the Arrow polygon from its markup: the
 * constructor binds the polygon's Fill two-way to this control's Fill.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Com.ValmeRix.Timing.WPF.Controls
  {
  public partial class ArrowControl1: UserControl
    {
    public ArrowControl1()
      {
      InitializeComponent();

      // This has to come after InitializeComponent, because Arrow only exists once the markup has
      // loaded.
      Binding b = new Binding();

      b.Source = this;
      b.Path = new PropertyPath("Fill");
      b.Mode = BindingMode.TwoWay;

      Arrow.SetBinding(Polygon.FillProperty, b);
      }

    public static readonly DependencyProperty Fill_Property = Polygon.FillProperty.AddOwner(typeof(ArrowControl1));

    [Category("ValmeRix"), Description("Fill for this arrow.")]
    public Brush Fill 
      {
      get { return (Brush)GetValue(Fill_Property); }
      set { SetValue(Fill_Property, value); }
      }
    }
  }
