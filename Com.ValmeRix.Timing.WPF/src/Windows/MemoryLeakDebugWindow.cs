/*
 * Debug window for taking two delegate snapshots and viewing the differences between them. Two
 * Snapshot_Info slots each pair a browser tab with the snapshot it shows and that snapshot's
 * rendered HTML; a third browser shows the delta list. The page mode follows from how many slots
 * are filled: none gives Take, one gives Compare, and both give Delta. The Take and Clear buttons
 * move snapshots between the slots according to the current mode and then recompute the mode.
 * Set_Page_Mode has to run after any slot change, because the mode, the selected tab and the Clear
 * button's state all depend on the slots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Windows
{
   public partial class MemoryLeakDebugWindow : Window
   {
      /// <summary>
      /// Take means no slot holds a snapshot, Compare means exactly one does, and Delta means both
      /// do.
      /// </summary>
      private enum Page_Mode
      {
         Take,
         Compare,
         Delta
      }

      private class Snapshot_Info
      {
         public Controls.WebBrowserControl Browser;
         public string                     Html;
         public A.DelegateSnapshots.Snapshot  Snapshot { get; private set; }

         /// <summary>
         /// Passing null renders an empty snapshot page and empties the slot. The HTML is rendered
         /// and navigated to first, and Snapshot is assigned last.
         /// </summary>
         public void Set_Snapshot(A.DelegateSnapshots.Snapshot ss = null)
         {
            Html = MemoryLeakSnapshot.Format_As_Html(ss);
            Browser.Browser.NavigateToString(Html);
            Snapshot = ss;
         }
      }

      /// <summary>
      /// Public so a caller can replace how snapshots are taken. The default callback just creates
      /// a new Snapshot.
      /// </summary>
      public Func<A.DelegateSnapshots.Snapshot>      Take_Snapshot_Callback;

      private Snapshot_Info[] Snapshots;
      private Page_Mode       Mode;
      /// <summary>
      /// The HTML last sent to the delta browser, reused when copying from the delta tab.
      /// </summary>
      private string          Last_Delta_Html;

      public MemoryLeakDebugWindow(A.DelegateSnapshots.Snapshot snapshot_1 = null, A.DelegateSnapshots.Snapshot snapshot_2 = null, List<A.DelegateSnapshots.Delta> deltas = null)
      {
         Take_Snapshot_Callback       = () => new A.DelegateSnapshots.Snapshot();

         InitializeComponent();

         Snapshots = new[] { new Snapshot_Info { Browser = Browser_One },
                             new Snapshot_Info { Browser = Browser_Two }
                           };

         // A null argument leaves its slot empty but still shows an empty page in that slot's tab.
         Snapshots[0].Set_Snapshot(snapshot_1);
         Snapshots[1].Set_Snapshot(snapshot_2);

         // This runs even when deltas is null, so the delta tab always gets a page, but
         // Snapshot_Delta_Attributes may stay null.
         Show_Delta_Html(deltas);

         // Post snapshot setting because initial setting affects mode.
         Set_Page_Mode();

         if (deltas != null)
         {
            Tab_Delta.IsSelected = true;
         }
      }

      /// <summary>
      /// The delta list behind the delta tab. It is null until one is shown, and Clear empties it
      /// in place rather than replacing it.
      /// </summary>
      private List<A.DelegateSnapshots.Delta> Snapshot_Delta_Attributes { get; set; }

      private void Button_Take_Snapshot_Click(object sender, RoutedEventArgs e)
      {
         A.DelegateSnapshots.Snapshot snapshot = Take_Snapshot_Callback();

         Store_Snapshot(snapshot);
      }

      private void Button_Clear_Snapshot_Click(object sender, RoutedEventArgs e)
      {
         Clear_Snapshot_Delta_Attributes();

         // In Delta mode, slot 2 moves into slot 1 and slot 2 is emptied, which leaves Compare. In
         // Compare mode, slot 1 is emptied.
         if (Mode == Page_Mode.Delta)
         {
            Snapshots[0].Set_Snapshot(Snapshots[1].Snapshot);
            Snapshots[1].Set_Snapshot(null);
         }
         else if (Mode == Page_Mode.Compare)
         {
            Snapshots[0].Set_Snapshot(null);
         }

         Set_Page_Mode();
      }

      private void Button_Copy_Contents_Click(object sender, RoutedEventArgs e)
      {
         Copy_Contents_To_Clipboard();
      }

      private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
      {
         // Opens the link with the system's default handler for that URI.
         Process.Start(e.Uri.AbsoluteUri);
      }

      private void Copy_Contents_To_Clipboard()
      {
         // The active tab decides the source. A snapshot tab uses its slot's HTML and that
         // snapshot's own Diff; the delta tab uses the stored delta list and Last_Delta_Html.
         WebBrowser browser = UIUtils.Find_Child_Under_Active_Tab<WebBrowser>(Tabs);

         List<A.DelegateSnapshots.Delta> deltas = new List<A.DelegateSnapshots.Delta>();

         string html;

         if (browser != Browser_Delta.Browser)
         {
            // First requires that the active tab's browser belongs to one of the two slots;
            // otherwise it throws InvalidOperationException.
            Snapshot_Info si = Snapshots.First(s => s.Browser.Browser == browser);

            html = si.Html;

            if (si.Snapshot != null)
            {
               deltas = si.Snapshot.Diff();
            }
         }
         else
         {
            if (Snapshot_Delta_Attributes != null)
            {
               deltas = Snapshot_Delta_Attributes;
            }

            html = Last_Delta_Html;
         }

         string newline = Environment.NewLine;
         var    delta   = new StringBuilder();

         foreach (var d in deltas)
         {
            // Null entries in the delta list are skipped.
            if (d != null)
            {
               delta.Append(@"Event: " + d.Event + newline + newline);

               // Additional_Targets, Additional_Methods and Count are read at the same index, with
               // the loop bounded by Additional_Targets. For example, a delta with 2 targets gives
               // one Event line followed by two Target / Attach Method / Count blocks.
               for (int i = 0; i < d.Additional_Targets.Count; i++)
               {
                  delta.Append(@"  Target: " + d.Additional_Targets[i] + newline);
                  delta.Append(@"  Attach Method: " + d.Additional_Methods[i] + newline);
                  delta.Append(@"  Count: " + d.Count[i] + newline + newline);
               }
            }
         }

         UIUtils.Copy_HTML_To_Clipboard(html, delta.ToString());
      }

      private void Store_Snapshot(A.DelegateSnapshots.Snapshot snapshot)
      {
         // Take fills slot 1. Compare fills slot 2 and diffs the pair. Delta shifts slot 2 into
         // slot 1 and stores the new snapshot in slot 2, so the diff always covers the two most
         // recent snapshots.
         switch (Mode)
         {
            case Page_Mode.Take:
               Snapshots[0].Set_Snapshot(snapshot);
               break;

            case Page_Mode.Compare:
               Snapshots[1].Set_Snapshot(snapshot);
               Show_Delta_Html(Snapshots[0].Snapshot, Snapshots[1].Snapshot);
               break;

            case Page_Mode.Delta:
               Snapshots[0].Set_Snapshot(Snapshots[1].Snapshot);
               Snapshots[1].Set_Snapshot(snapshot);
               Show_Delta_Html(Snapshots[0].Snapshot, Snapshots[1].Snapshot);
               break;
         }

         Set_Page_Mode();
      }

      private Page_Mode Calculate_Page_Mode()
      {
         // All-empty is tested first and all-full second, so anything that reaches the final
         // return has exactly one slot filled.
         if (Snapshots.All(s => s.Snapshot == null))
         {
            return Page_Mode.Take;
         }

         if (Snapshots.All(s => s.Snapshot != null))
         {
            return Page_Mode.Delta;
         }

         return Page_Mode.Compare;
      }

      /// <summary>
      /// The previous Mode is read before it is overwritten. Dropping from Delta to Compare selects
      /// the second tab; reaching Compare any other way selects the first.
      /// </summary>
      private void Set_Page_Mode()
      {
         switch (Calculate_Page_Mode())
         {
            case Page_Mode.Take:
               Text_Info.Text = @"Click 'Take' button to snapshot current state.";

               Tab_Snapshot_1.IsSelected = true;

               Button_Clear.IsEnabled    = false;

               Mode                      = Page_Mode.Take;
               break;

            case Page_Mode.Compare:
               Text_Info.Text = @"Click 'Take' button to snapshot state to compare with current snapshot. Click 'Clear' button to remove current snapshot and clear comparison data.";

               if (Mode == Page_Mode.Delta)
               {
                  Tab_Snapshot_2.IsSelected = true;
               }
               else
               {
                  Tab_Snapshot_1.IsSelected = true;
               }

               Button_Clear.IsEnabled = true;

               Mode = Page_Mode.Compare;
               break;

            case Page_Mode.Delta:
               Text_Info.Text = @"Click 'Take' button to replace snapshot 1 with snapshot 2 and snapshot 2 with current state. Click 'Clear' button to remove both snapshots and clear comparison data.";

               Tab_Snapshot_2.IsSelected = true;
               Button_Clear.IsEnabled = true;

               Mode = Page_Mode.Delta;
               break;
         }
      }

      private void Show_Delta_Html(A.DelegateSnapshots.Snapshot ss1, A.DelegateSnapshots.Snapshot ss2)
      {
         // ToList makes a new list, so clearing it later leaves the diff's source sequence alone.
         List<A.DelegateSnapshots.Delta> deltas = MemoryLeakSnapshot.Delta_Attributes_Diff(ss1, ss2).ToList();

         Show_Delta_Html(deltas);
      }

      private void Show_Delta_Html(List<A.DelegateSnapshots.Delta> deltas)
      {
         // The page is stamped with the current local time.
         Last_Delta_Html               = MemoryLeakSnapshot.Format_As_Html(deltas, DateTime.Now.ToString(), false);
         Browser_Delta.Browser.NavigateToString(Last_Delta_Html);
         Snapshot_Delta_Attributes = deltas;
      }

      /// <summary>
      /// Does nothing when no delta list has been set. Otherwise it empties the list in place and
      /// shows an empty delta page. A list passed to the constructor is the same object, so that
      /// list is emptied as well.
      /// </summary>
      private void Clear_Snapshot_Delta_Attributes()
      {
         if (Snapshot_Delta_Attributes != null)
         {
            string html = MemoryLeakSnapshot.Format_As_Html(null, DateTime.Now.ToString(), false);
            Snapshot_Delta_Attributes.Clear();

            Last_Delta_Html = html;
            Browser_Delta.Browser.NavigateToString(html);
         }
      }
   }
}
