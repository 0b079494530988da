/*
 * Code-behind for the steered-RF diagram; it only loads the layout defined in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.AdvancedModes
   {
   /// <summary>
   /// Interaction logic for Si55xxSteeredRFDiagram.xaml
   /// </summary>
   public partial class Si55xxSteeredRFDiagram : UserControl
      {
      public Si55xxSteeredRFDiagram()
         {
         InitializeComponent();
         }
      }
   }
