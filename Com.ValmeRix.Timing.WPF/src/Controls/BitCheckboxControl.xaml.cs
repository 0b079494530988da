/*
 * Shows a boolean as a DevExpress check editor whose template is restyled as a bit cell: a black
 * cell reading "1" when set and a light grey cell reading "0" when clear. The IsChecked dependency
 * property and the inner editor Check are kept in step both ways. Edits in Check are copied into
 * IsChecked and raise CheckChanged, and changes to IsChecked are pushed into Check and repaint the
 * caption. IsReadOnly is forwarded to Check. Painting looks up named parts of Check's template, so
 * the template must be applied before the first repaint, which the constructor does.
 */
#nullable disable

namespace Com.ValmeRix.Timing.WPF.Controls
{
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;

//============================================================================================================

/// <summary>
/// Interaction logic for BitCheckboxControl.xaml
/// </summary>
[System.ComponentModel.DefaultEvent("CheckChanged")]
public partial class BitCheckboxControl : UserControl, ISimpleBinding
   {
   //*****************************************************************************
   //    EVENTS
   //*****************************************************************************

   public event EventHandler CheckChanged;

   //*****************************************************************************
   //    DEPENDENCY PROPERTIES
   //*****************************************************************************

   public static DependencyProperty IsChecked_Property = DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(BitCheckboxControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (d, e) => ((BitCheckboxControl) d).On_IsChecked_Changed(e)));
   /// <summary>
   /// Like IsChecked_Property above, this defaults to false, and the lambda routes WPF's change
   /// callback to an instance handler. WPF calls it only when the effective value really changes,
   /// so assigning the same value again does nothing.
   /// </summary>
   public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(BitCheckboxControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (d, e) => ((BitCheckboxControl) d).On_IsReadOnly_Changed(e)));

   //*****************************************************************************
   //    PUBLIC PROPERTIES
   //*****************************************************************************

   #region Dependency Properties

   [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Get/set checked state.")]
   public bool IsChecked
      {
      get { return (bool) GetValue(IsChecked_Property); }
      set { SetValue(IsChecked_Property, value); }
      }

   //----------------------------------------------------------------------------------------------------------------

   [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("When true, user won't be able to make any edits but the button will not appear greyed out.")]
   public bool IsReadOnly
      {
      get { return (bool) GetValue(IsReadOnly_Property); }
      set { SetValue(IsReadOnly_Property, value); }
      }

   #endregion

   //*****************************************************************************
   //    CONSTRUCTION
   //*****************************************************************************

   public BitCheckboxControl()
      {
      InitializeComponent();
      // Builds Check's template now, because Refresh_Caption on the next line looks up template
      // parts by name and could not find them before the template is applied.
      Check.ApplyTemplate();
      Refresh_Caption();
      }

   //*****************************************************************************
   //    INTERFACE IMPLEMENTATIONS
   //*****************************************************************************

   #region ISimpleBinding
   public void Bind(object obj, string property)
      {
      // The binding is attached to the inner editor Check through DevExUtil, not to the IsChecked
      // property.
      DevExUtil.Bind_Check_Edit(Check, obj, property);
      }
   #endregion

   //*****************************************************************************
   //    EVENT HANDLERS
   //*****************************************************************************

   private void Check_Edit_EditValueChanged(object sender, EditValueChangedEventArgs e)
      {
      // Writing IsChecked runs On_IsChecked_Changed only when the value differs, and that handler
      // copies the value back into Check and repaints the caption.
      IsChecked = Check.IsChecked.GetValueOrDefault(false);   // Also works if Check.IsChecked is null
      // Raised after IsChecked already holds the new value, so handlers read the updated state.
      OnCheckChanged();
      }

   //---------------------------------------------------------------------

   protected void On_IsChecked_Changed(DependencyPropertyChangedEventArgs e)
      {
      // Pushes a programmatic change into the editor so Check shows it. When the change came from
      // Check itself, the two values already match.
      Check.IsChecked = IsChecked;
      Refresh_Caption();
      }

   //---------------------------------------------------------------------

   protected void On_IsReadOnly_Changed(DependencyPropertyChangedEventArgs e)
      {
      Check.IsReadOnly = IsReadOnly;
      }

   //*****************************************************************************
   //    PRIVATE FUNCTIONS
   //*****************************************************************************

   private T Find_Child<T>(string name)
      {
      // Looks up a named element inside Check's applied template. The cast is unchecked, so a
      // missing name yields null and a part of another type throws InvalidCastException.
      return (T) Check.Template.FindName(name, Check);
      }

   //---------------------------------------------------------------------

   protected virtual void OnCheckChanged()
      {
      if (CheckChanged != null)
         CheckChanged(this, new EventArgs());
      }

   //---------------------------------------------------------------------

   private void Refresh_Caption()
      {
      // Both parts must exist in Check's template under these exact names, because a null result
      // fails on the first assignment below.
      Border border = Find_Child<Border>("Background_Rect");
      Label text = Find_Child<Label>("Caption_Text");

      // The grey (#F4) matches the colors used for inputs shown as a greyed out dropdown.
      if (IsChecked)
         {
         border.Background = new SolidColorBrush(Colors.Black);
         text.Foreground = new SolidColorBrush(Colors.White);
         text.Content = "1";
         }
      else
         {
         border.Background = new SolidColorBrush(Color.FromRgb(0xF4, 0xF4, 0xF4));
         text.Foreground = new SolidColorBrush(Colors.Black);
         text.Content = "0";
         }
      }
   }
}
