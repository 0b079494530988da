/*
 * Binds the Anti_PTP control to the design's Enable_Anti_PTP topology setting, then enables it
 * only when the topology reports Anti_PTP_Supported.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.AdvancedModes
   {
   public partial class Si55xxAdvancedModesControl:UserControl
      {
      #region Design

      private Si55xxDesign _design;

      #endregion

      #region Constructors

      public Si55xxAdvancedModesControl()
         {
         InitializeComponent();
         }

      #endregion

      public void Bind(Si55xxDesign design)
         {
         _design = design;

         Anti_PTP.Bind(_design.Config.Topology, "Enable_Anti_PTP");

         Update_UI_State();
         }

      private void Update_UI_State()
         {
         // This is evaluated once per Bind; nothing here re-runs it if support changes later.
         Anti_PTP.IsEnabled = _design.Config.Topology.Anti_PTP_Supported;
         }
      }
   }
