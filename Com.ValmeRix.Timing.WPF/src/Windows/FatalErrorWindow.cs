/*
 * Modal dialog that reports an unrecoverable error. Show_Dialog builds a plain-text report from
 * the engine's about text, the formatted exception chain and the OS version string. It fills the
 * window with that report, the product and company names and a mail link, then blocks until the
 * window closes. The copy button puts the same report text on the clipboard in two forms, HTML and
 * plain text.
 */
using System;
using System.Text;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Windows
{
   public partial class FatalErrorWindow : Window
   {
      public FatalErrorWindow()
      {
         InitializeComponent();
      }

      public void Show_Dialog(Exception ex, string email_address)
      {
         // The report has three sections in a fixed order: program, error, OS. Each heading is
         // followed by a blank line.
         var ema = new StringBuilder();

         ema.AppendLine(@"Program: ");
         ema.AppendLine();
         ema.Append(SiApp.Engine.About_Exception_Text());
         ema.AppendLine();
         ema.AppendLine(@"Error: ");
         ema.AppendLine();
         ema.AppendLine(ex.Format_Chain());
         ema.AppendLine();
         ema.AppendLine(@"OS  Description: ");
         ema.AppendLine();
         ema.AppendLine(Environment.OSVersion.VersionString);

         Text_Title.Content     = SiApp.Engine.Product_Name;
         Text_Instructions.Text = ema.ToString();

         Hyperlink_Email.Url  = "mailto:" + email_address + "?Subject=" + SiApp.Engine.Product_Name + "%20Program%20Error"; // Note the mailto: action does not allow the newline (%0A) character, spaces are O.K.

         Hyperlink_Issues.Url = @"http://www.valmerix.com/system/files/pm_fcc_form_1490364211.pdf";

         Footer_Text.Text  = SiApp.Engine.Company_Name;
         Hyperlink_Email.Text  = email_address;

         Title = SiApp.Engine.Company_Name + @" Fatal Error";

         // Blocks until the window is closed; the dialog result is not used.
         bool? r = ShowDialog();
      }

      private void Button_Copy_To_Clipboard_Click(object sender, RoutedEventArgs e)
      {
         // The HTML form wraps the report in a pre block so its line layout is kept. The
         // plain-text form is the report itself.
         UIUtils.Copy_HTML_To_Clipboard(@"<html> <body> <pre> "+Text_Instructions.Text+@" </pre> </body> </html>",
                                        Text_Instructions.Text);
      }

      private void Button_Exit_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }
   }
}
