/*
 * Adapts the documentation bullet list to one design. The constructor takes the clock-synthesizer
 * item out of the list. Attach then binds the output style grid and shows the canvas panel only in
 * Worst_Case_CBPro mode. It adds or removes list items according to the design's automotive flag,
 * multiprofile mode, clock-buffer flag and part ID. AddList adds an item only if it is absent, so
 * Attach never duplicates an item.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
  /// <summary>
  /// Interaction logic for DocumentationOverview.xaml
  /// </summary>
  internal partial class DocumentationOverview : UserControl
  {
    public DocumentationOverview()
    {
      InitializeComponent();

      // The item stays out of the list unless Attach puts it back in Worst_Case_CBPro mode.
      cdc_usage_bullet_list.ListItems.Remove(_ClockSynthesizer);
    }

    public void Attach(Si5332Design design)
    {
      outputStyleGrid.Attach(design);

      stackPanelCanvasGrid.SetVisible(design.Meta.Multiprofile_Mode == MultiprofileMode.Worst_Case_CBPro);
      if (design.Meta.Is_Automotive)
      {
        AddList(_AMT);
        AddList(_AAC);
      }
      else
      {
        RemoveList(_AMT);
        RemoveList(_AAC);
      }

      if (design.Meta.Multiprofile_Mode == MultiprofileMode.Worst_Case_CBPro)
      {
        if (!cdc_usage_bullet_list.ListItems.Contains(_ClockSynthesizer))
        {
          // Inserting before the roll-off item keeps its usual place; if the roll-off item has
          // been removed, it goes at the end instead.
          if (cdc_usage_bullet_list.ListItems.Contains(_RollOffLimit))
            cdc_usage_bullet_list.ListItems.InsertBefore(_RollOffLimit, _ClockSynthesizer);
          else
            cdc_usage_bullet_list.ListItems.Add(_ClockSynthesizer);
        }
      }
      else
      {
        RemoveList(_ClockSynthesizer);
        if (design.Meta.Is_Clock_Buffer)
        {
          RemoveList(_IndependentOutputGroup);
          RemoveList(_SynchronousDividerOutputGroup);
          RemoveList(_RollOffLimit);
          // For clock-buffer parts other than 5332D, the limit is written into both runs, for
          // example "N outputs" and "N"; 5332D drops the pin-23 item instead.
          if (design.Part_ID != PartID._5332D)
          {
            Virtual_Clocks_And_Interrupts_Run.Text = Si5332Design.Virtual_Output_And_Interrupt_Limit + " outputs";
            number_of_intr_text_run.Text = Si5332Design.Virtual_Output_And_Interrupt_Limit + "";
          }
          else { RemoveList(_Pin23LOSLOL); }
        }
      }
    }

    private void AddList(ListItem e)
    {
      if (!cdc_usage_bullet_list.ListItems.Contains(e)) cdc_usage_bullet_list.ListItems.Add(e);
    }
    private void RemoveList(ListItem e)
    {
      if (cdc_usage_bullet_list.ListItems.Contains(e)) cdc_usage_bullet_list.ListItems.Remove(e);
    }
  }
}
