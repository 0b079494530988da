/*
 * Window that shows an ISimpleTable through its table control. When the caller leaves the title or
 * the default file base name empty, defaults are filled in.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Windows
{
   public partial class SimpleTableWindow : Window
   {
      public SimpleTableWindow()
      {
         InitializeComponent();

         Icon   = SiApp.Engine.Icon;
      }

      public SimpleTableWindow(ISimpleTable table, string title, string default_file_basename = "")
         : this()
      {
         // An empty title falls back to "Advanced Help", and an empty base name then falls back to
         // that possibly defaulted title. This is why the title check must come first.
         if (string.IsNullOrEmpty(title))
         {
            title = @"Advanced Help";
         }

         if (string.IsNullOrEmpty(default_file_basename))
         {
            default_file_basename = title;
         }

         Title = SiApp.Engine.Form_Title(title);

         Bind(table, default_file_basename);
      }

      public void Bind(ISimpleTable table, string default_file_basename)
      {
         Table_Control.Bind(table, default_file_basename);
      }
   }
}
