using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
   /// <summary>
   /// Interaction logic for Si5341ClockInputsControl.xaml
   /// </summary>
   public partial class Si5341ClockInputsControl
   {
      private Si538xDesign Design;

      // Texts of the port diagram as they were before the ZDB keyword was first replaced.
      private readonly Dictionary<DependencyObject, string> OriginalTexts = new Dictionary<DependencyObject, string>();

      public Si5341ClockInputsControl()
      {
         InitializeComponent();
         Unloaded += Si5341ClockInputsControl_Unloaded;
      }

      public void Bind(Si538xDesign design)
      {
         Design = design;

         (Design.Config.ZDB as INotifyPropertyChanged).PropertyChanged += ZDB_PropertyChanged;
         Si538xUIUtils.Bind_Clock_Controls(design, Grid_Pages);

         Popup_RecomendedXAXBModes.Bind(design);
         ConnectedClockInspector.Bind(design, design.Config.XA_XB);
         Si538xZDBControl_ZDB.Bind(design.Config);

         HelpTooltipControl_ZDB.ToolTip = AboutString.Install_Assistant_ZDB;

         // Run once at bind so the diagram shows the current ZDB output before any property
         // changes.
         Scale_ZDB_Text();

         // These two runs are rewritten only here, always with the recommended output, whatever
         // the ZDB state.
         VisualStateManager_ZDB(Run_ZDBInput);
         VisualStateManager_ZDB(Run_ZDBRef);
      }

      private void ZDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         Scale_ZDB_Text();
      }

      private void Si5341ClockInputsControl_Unloaded(object sender, RoutedEventArgs e)
      {
         if (Design != null)
            Design.Config.ZDB.PropertyChanged -= ZDB_PropertyChanged;
      }

      /// <summary>
      /// Replaces the ZDB keyword in the texts of the port diagram
      /// </summary>
      private void Scale_ZDB_Text()
      {
         // A TextBlock's text follows its runs, so its original is taken before any run changes.
         var textBlocks = Com.ValmeRix.Timing.WPF.Misc.UIUtils.Find_Logical_Children<TextBlock>(PortDiagram).ToArray();
         foreach (var textBlock in textBlocks)
            Get_Original_Text(textBlock, textBlock.Text);

         // ToArray takes a snapshot of the runs before any text is changed.
         foreach (var run in Com.ValmeRix.Timing.WPF.Misc.UIUtils.Find_Logical_Children<Run>(PortDiagram)
            .ToArray())
         {
            run.Text = Scale_ZDB_String(Get_Original_Text(run, run.Text));
         }

         foreach (var textBlock in textBlocks)
            textBlock.Text = Scale_ZDB_String(Get_Original_Text(textBlock, textBlock.Text));
      }

      /// <summary>
      /// Returns the text of the element before any ZDB keyword replacement, storing it on first use
      /// </summary>
      private string Get_Original_Text(DependencyObject element, string currentText)
      {
         string original;
         if (!OriginalTexts.TryGetValue(element, out original))
         {
            original = currentText;
            OriginalTexts[element] = original;
         }
         return original;
      }

      /// <summary>
      /// Replaces the ZDB keyword with the ZDB output, or with the recommended output when ZDB is disabled or invalid
      /// </summary>
      private string Scale_ZDB_String(string inputString)
      {
         // When ZDB is off or invalid, the recommended output stands in, so the keyword is always
         // replaced with something.
         string zdb_keyword = (Design.Config.ZDB.Enable && Design.Config.ZDB.Is_Valid)
            ? Design.Config.ZDB.Output
            : Design.Config.ZDB.Recommended_Output;

         // The keyword is treated as a regular expression pattern, so any special characters in it
         // act as pattern syntax.
         string outputString = Regex.Replace(inputString, ClockConfig.kZDBKeyword, zdb_keyword);

         return outputString;
      }

      /// <summary>
      /// Replaces some of ZDB placeholder text
      /// </summary>
      private void VisualStateManager_ZDB(Run run)
      {
         // This is a plain string replace, unlike the regex used for the diagram texts.
         run.Text = run.Text.Replace(Si538xStringRepository.kHelpTooltip_Add_To_ZDB_Tooltip,
            Design.Config.ZDB.Recommended_Output);
      }
   }
}
