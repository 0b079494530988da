/*
 * Shows the design plan's Fvco, Fpfdi and M_Inner values and keeps a Plans list of PlanEntry items
 * alongside Combo_Plan's selection. Each entry's Index is its combo position minus one, so
 * position 0 is Current and position n shows "Plan #n". Add, Delete and the two index properties
 * all depend on that offset.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
  /// <summary>
  /// Interaction logic for UserControl1.xaml
  /// </summary>
  public partial class Si5347AltFreqPlanWindow : Window
  {
    private Si538xAPI API;
    private Si538xDesign Design;

        /// <summary>
        /// Index -1 labels the entry "Current"; any other n labels it "Plan #(n+1)", so Index 0
        /// reads "Plan #1".
        /// </summary>
        private class PlanEntry
        {
            public Int32 Index;

            public PlanEntry (Int32     Index)
                                       {
            this.Index = Index;
            }

            public override String ToString()
            {
                if(Index!=-1)
                return "Plan #" + (Index+1).ToString() ;
                else
                    return "Current";

            }

        }

       ObservableCollection<PlanEntry> Plans = new ObservableCollection<PlanEntry>();  

       public Si5347AltFreqPlanWindow(Si538xAPI api, Si538xDesign design)
    {
      InitializeComponent();
      API = api;
      Design = design;
            Title = design.Part_Name+ " Alternate Frequency Plans";
      Icon = SiApp.Engine.Icon;
      Text_Fvco.Text = design.Plan.Fvco.ToFreqString();
      Text_Fpfdi.Text = design.Plan.Fpfdi.ToFreqString();
      Text_M_Inner.Text = design.Plan.M_Inner.ToDividerString();
      Button_Write.IsEnabled = api != null;
            // Adds a 1-unit-high rectangle before every assigned PLL except the first, so three
            // PLLs give two separators.
            Boolean First= true;
            foreach (var pll in design.Meta.Assigned_PLLs(true, false))
            {
                if(!First)
                {
                    System.Windows.Shapes.Rectangle r = new  Rectangle();
                    
                    r.Height = 1;
                    r.Margin = new Thickness(0, 5, 0, 5);
                    Stack.Children.Add( r);
                   }

                First = false;
            }

    }


            /// <summary>
            /// Converts the combo position to PlanEntry numbering: position 0 (Current) gives -1,
            /// and position 2 gives 1, which is "Plan #2".
            /// </summary>
            Int32 Current_Alt_Plan_Index
            {
                get {
                return Combo_Plan.SelectedIndex - 1;
   }
            }
             /// <summary>
             /// Raw combo position, used in the delete prompt; selecting "Plan #2" yields "Delete
             /// Plan 2 ?".
             /// </summary>
             Int32 Current_Plan_Number
             {
            get {
                 return Combo_Plan.SelectedIndex;
                 }

                 }

   private void Button_Add_Click(object sender, RoutedEventArgs e)
    {
                 // Count-1 taken before the add gives the next Index: with Current and Plan #1
                 // present (Count 2), the new entry gets 1, "Plan #2". On an empty list it gets
                 // -1, "Current".
                 Plans.Add (new PlanEntry(Plans.Count-1));
      Combo_Plan.SelectedIndex = Plans.Count -1;

    }

    private void Button_Delete_Click(object sender, RoutedEventArgs e)
    {

            MessageWindow.MessageButtons mb = MessageWindow.MessageButtons.YesNoCancel;
            String title = "WARNING";
            String text = "Delete Plan ";

            text += Current_Plan_Number;
            text += " ?";

            MessageWindow.ResultID result =  MessageWindow.Do_Show_Dialog(mb,text,title,"");

            // Only a Yes answer carries on to the deletion.
            if(result!=MessageWindow.ResultID.Yes)
                return;

            // Guards the RemoveAt below against no selection (-1), the Current entry (0) or a position beyond the list.
            if (Combo_Plan.SelectedIndex < 1 || Combo_Plan.SelectedIndex >= Plans.Count)
                return;

           // Taken before the removal, so the selection moves to the entry that preceded the
           // deleted one; deleting position 1 falls back to Current.
           Int32 index = Combo_Plan.SelectedIndex-1;
            Plans.RemoveAt(Combo_Plan.SelectedIndex);
            Combo_Plan.SelectedIndex=index;
            // Renumbers every entry after Current so that Index equals position minus one again.
            // For example, after deleting #2 from Current, #1, #2, #3, the old #3 becomes "Plan
            // #2".
            for(Int32 i = 1;i<Plans.Count;i++)
            {
                Plans[i].Index = i-1;
           }


    }

    private void Button_Write_Click(object sender, RoutedEventArgs e)
    {
      UIUtils.Show_To_Do();
    }

    private void Button_Export_Click(object sender, RoutedEventArgs e)
    {
      UIUtils.Show_To_Do();
    }
     private void Button_Close_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

        private void Combo_Plan_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
        Do_Plan_Selection();
    }

        void Do_Plan_Selection()
        {
        }
  }
}
