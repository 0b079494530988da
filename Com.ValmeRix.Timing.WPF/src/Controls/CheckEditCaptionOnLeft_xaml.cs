/*
 * A user control pairing a caption text block with a DevExpress check edit, with the editor's
 * checked state bound two-way to this control's IsChecked property. At run time, clicking the
 * caption clicks the check box. The editor's Checked, Unchecked and EditValueChanged notifications
 * are re-raised as this control's own events, with the control as sender. Bind passes an outside
 * object and property to DevExUtil, which binds the inner editor.
 */
namespace Com.ValmeRix.Timing.WPF.Controls
{
 using System.ComponentModel;
 using System.Windows;
 using System.Windows.Controls;
 using System.Windows.Controls.Primitives;
 using System.Windows.Data;
 using System.Windows.Input;

 using Com.ValmeRix.Timing.WPF.Misc;
 using DevExpress.Xpf.Core;

 /// <summary>
 /// Interaction logic for CheckEditCaptionOnLeft.xaml
 /// </summary>
 public partial class CheckEditCaptionOnLeft : UserControl ,ISimpleBinding
 {
  # region is_checked

  /// <summary>
  /// Reuses ToggleButton's IsChecked property through AddOwner, so it keeps that property's
  /// nullable bool type and metadata.
  /// </summary>
  public static readonly DependencyProperty IsChecked_Property = ToggleButton.IsCheckedProperty.AddOwner( typeof( CheckEditCaptionOnLeft ) );

  [ Category( "ValmeRix" )]
  [ Description( "Whether the checkbox is checked." )]
  public bool? IsChecked
  {
   get { return ( bool? )GetValue( IsChecked_Property ); }
   set { SetValue( IsChecked_Property ,value ); }
  }

  public event RoutedEventHandler Checked;
  public event RoutedEventHandler Unchecked;
  public event RoutedEventHandler EditValueChanged;

  # endregion

  # region caption

  /// <summary>
  /// A change flows through On_Caption_Changed into the caption text block.
  /// </summary>
  public static DependencyProperty Caption_Property = DependencyProperty.Register( "Caption" ,typeof( string ) ,typeof( CheckEditCaptionOnLeft )
   ,new FrameworkPropertyMetadata( null ,FrameworkPropertyMetadataOptions.None ,( d ,e ) => { ( d as CheckEditCaptionOnLeft ).On_Caption_Changed( e ); } )
  );

  [ Category( "ValmeRix" )]
  [ Description( "The caption for the check edit." )]
  public string Caption
  {
   get { return ( string )GetValue( Caption_Property ); }
   set { SetValue( Caption_Property ,value );}
  }

  protected void On_Caption_Changed( DependencyPropertyChangedEventArgs e )
  {
   Text_Caption.Text = Caption;
  }

  # endregion

  public CheckEditCaptionOnLeft()
  {
   InitializeComponent();

   // Setting the caption fires the change callback. That callback writes to Text_Caption, so this
   // line must come after InitializeComponent.
   Caption = "Caption";

   Binding b = new Binding();
   b.Source = this;
   b.Path = new PropertyPath( "IsChecked" );
   b.Mode = BindingMode.TwoWay;
   // The binding is two-way: ticking the editor updates IsChecked, and setting IsChecked in code
   // or XAML updates the editor.
   BindingExpressionBase bi = Check_Edit.SetBinding( DevExpress.Xpf.Editors.CheckEdit.IsCheckedProperty ,b );

   // Handlers are attached only when UIUtils reports run time, so in a designer the caption click
   // and the re-raised events do nothing.
   if( UIUtils.Is_Run_Time( this ) )
   {
    Text_Caption.MouseUp += this.Text_Caption_MouseUp;
    Check_Edit.Checked += this.Check_Edit_Checked;
    Check_Edit.Unchecked += this.Check_Edit_Unchecked;
    Check_Edit.EditValueChanged += this.Check_Edit_EditValueChanged;
   }
  }

  public DevExpress.Xpf.Editors.CheckEdit Check_Edit
  {
   get { return Check_Caption_Edit; }
  }

  public void Bind( object obj ,string property )
  {
   DevExUtil.Bind_Check_Edit( Check_Edit ,obj ,property );
  }

  void Text_Caption_MouseUp( object sender ,MouseButtonEventArgs e )
  {
   Check_Edit.PerformClick();
  }

  void Check_Edit_EditValueChanged( object sender ,DevExpress.Xpf.Editors.EditValueChangedEventArgs e )
  {
   OnEditValueChanged();
  }

  void Check_Edit_Unchecked( object sender ,RoutedEventArgs e )
  {
   OnUnchecked();
  }

  void Check_Edit_Checked( object sender ,RoutedEventArgs e )
  {
   OnChecked();
  }

  // Create the OnChecked method to raise the Checked event
  protected virtual void OnChecked()
  {
   // A fresh RoutedEventArgs with no routed event is passed, and the event is invoked as a plain
   // CLR event rather than routed through the element tree.
   if( Checked != null ) Checked( this ,new RoutedEventArgs() );
  }

  protected virtual void OnUnchecked()
  {
   if( Unchecked != null ) Unchecked( this ,new RoutedEventArgs() );
  }

  protected virtual void OnEditValueChanged()
  {
   if( EditValueChanged != null ) EditValueChanged( this ,new RoutedEventArgs() );
  }
 }
}
