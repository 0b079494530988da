/*
 * A user control showing one of a set of standard dialog pictures, chosen by the Picture property,
 * which defaults to Info. The image is loaded once in the constructor and again whenever Picture
 * changes.
 */
namespace Com.ValmeRix.Timing.WPF.Controls
{
 using System;
 using System.ComponentModel;
 using System.Windows;
 using System.Windows.Controls;
 using System.Windows.Media.Imaging;

 using Com.ValmeRix.Timing.Core.Misc;

 /// <summary>
 /// Interaction logic for DialogImageControl.xaml
 /// </summary>
 public partial class DialogImageControl : UserControl
 {
  public static DependencyProperty Picture_Property = DependencyProperty.Register( "Picture" ,typeof( DialogPictureID ) ,typeof( DialogImageControl )
   ,new FrameworkPropertyMetadata( DialogPictureID.Info ,FrameworkPropertyMetadataOptions.None ,( d ,e ) => { ( d as DialogImageControl ).On_Picture_Changed( e ); } )
  );

  [ Category( "ValmeRix" )]
  [ Description( "Standard picture to show." )]
  public DialogPictureID Picture
  {
   get { return ( DialogPictureID )GetValue( Picture_Property ); }
   set { SetValue( Picture_Property ,value ); }
  }

  protected void On_Picture_Changed( DependencyPropertyChangedEventArgs e )
  {
   Update_Picture();
  }

  public DialogImageControl()
  {
   InitializeComponent();
   Update_Picture();
  }

  void Update_Picture()
  {
   // The enum name is lower-cased to build the file name, so Info loads info.jpg from the
   // PictureResources folder of the WPF assembly.
   Uri uri = new Uri( "/Com.ValmeRix.Timing.WPF;component/Resources/PictureControl/PictureResources/" + Picture.ToString().ToLowerInvariant() + ".jpg" ,UriKind.Relative );
   Image1.Source = new BitmapImage( uri );
  }
 }
}
