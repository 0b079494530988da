#nullable disable

namespace Com.ValmeRix.Timing.WPF.Controls
{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

//============================================================================================================

/// <summary>
/// A lighter arrow control that draws its shape as a Polygon declared in XAML.
/// </summary>
public partial class ArrowControl2 : UserControl
   {
   //*****************************************************************************
   //    CONSTRUCTION
   //*****************************************************************************
   public ArrowControl2 ()
      {
      InitializeComponent();
      // Ties the Polygon's fill to the standard solid-shape state styling. The object is not kept
      // in a field, so it must hold its own hooks.
      new StandardSolidShapeStateFiller(Arrow);
      }
   }
}
