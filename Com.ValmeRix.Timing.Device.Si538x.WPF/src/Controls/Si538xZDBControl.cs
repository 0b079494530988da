/*
 * Connects a ZDB settings panel to a configuration, with an enable checkbox and an output selector
 * bound to its ZDB settings. Bind must run first, and the Loaded and Unloaded handlers do nothing
 * until it has. Every ZDB property change enables the selector only while ZDB is enabled. When ZDB
 * is on, the change also assigns the ZDB input to PLLs and may clear hitless switching; when it is
 * off, the chosen output is disabled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
   /// <summary>
   /// Interaction logic for Si538xZDBControl.xaml
   /// </summary>
   public partial class Si538xZDBControl : IValidControl
   {
      public Si538xZDBControl()
      {
         InitializeComponent();
         Unloaded += Si538xZDBControl_Unloaded;
         Loaded += Si538xZDBControl_Loaded;
      }

      /// <summary>
      /// Valid only after Bind has set Config.
      /// </summary>
      public bool Is_Valid => Config.ZDB.Is_Valid;
      private Com.ValmeRix.Timing.Device.Misc.Part Part => Config.Design.Part;

      private Si538xClockOutputConfig ZDB_Output => Config.Outputs[Config.ZDB.Output];
      private Si538xClockOutputConfig ZDB_Primary_Output => Config.Outputs[Part.Primary_Output(Config.ZDB.Output)];

      private Si538xConfig Config;
      private string Recommended_Output;

      public void Bind(Si538xConfig config)
      {
         Config = config;
         Recommended_Output = Config.ZDB.Recommended_Output;

         CheckEdit_Enable.Bind(Config.ZDB, nameof(Si538xZDBConfig.Enable));
         ClockSelectControl_Outputs.Bind_Outputs(Part, Config.ZDB, nameof(Si538xZDBConfig.Output), false);
         Update_UI_State();

         Config.ZDB.PropertyChanged += Config_PropertyChanged;
      }

      private void Si538xZDBControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
      {
         if (Config != null)
            Config.ZDB.PropertyChanged -= Config_PropertyChanged;
      }

      private void Si538xZDBControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
      {
         if (Config == null)
            return;
         // Removing before adding keeps one subscription when Loaded follows Bind or comes again
         // after Unloaded.
         Config.ZDB.PropertyChanged -= Config_PropertyChanged;
         Config.ZDB.PropertyChanged += Config_PropertyChanged;
         Update_UI_State();
      }

      private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         Update_UI_State();

         if (Config.ZDB.Enable)
         {
            // The input is assigned here only on parts with more than one PLL available.
            if (Config.Design.Meta.Num_PLLs_Avail > 1)
               Config.Design.Meta.Assign_Input_PLLs(Config.ZDB.Input.Name, 1);

            // Hitless switching is cleared only while neither the dashboard nor the PLL wizard
            // page has been visited; after either, it is left as is.
            if (!Config.Design.Wizard_Dashboard_Visited && !Config.Design.Wizard_Page_IDs_Visited<Si538xWizardPageID>().Contains(Si538xWizardPageID.PLL))
               Config.ZDB.PLL.Hitless_Switching = false;
         }

         // disable ZDB output when ZDB is disabled
         else
         {
            // Indexing by the ZDB output name can give null, so the mode is only set when an
            // output is found.
            if (ZDB_Output != null)
               ZDB_Output.Mode = ClockConfigMode.Disabled;
         }
      }

      private void Update_UI_State()
      {
         ClockSelectControl_Outputs.IsEnabled = Config.ZDB.Enable;
      }
   }
}
