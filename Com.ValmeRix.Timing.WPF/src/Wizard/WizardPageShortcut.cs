/*
 * Shortcut to a wizard page, identified by an enum value's name and shown with a caption and an
 * enabled flag that can be changed later.
 */
using System;

namespace Com.ValmeRix.Timing.WPF.Wizard
{
   public class WizardPageShortcut
   {
      public readonly string Page_ID_Token;
      public readonly string Caption;
      public bool Enabled;
      
      public WizardPageShortcut(object page_id, string caption, bool enabled)
      {
         // A null ID or any non-enum ID throws. An enum value such as Page.Summary is stored as
         // "Summary", so same-named values from different enum types give equal tokens.
         if (!(page_id is System.Enum))
         {
            throw new ArgumentException("Page ID shortcut identifier must be an enum type.");
         }

         Page_ID_Token = page_id.ToString();
         Caption = caption;  
         Enabled = enabled;
      }
   }
}
