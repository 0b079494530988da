/*
 * A XAML markup extension that looks up a static resource and returns it as a PropertyPath. A
 * resource that is already a PropertyPath is returned unchanged; any other value, such as a path
 * string, goes through PropertyPathConverter.
 */
namespace Com.ValmeRix.Timing.WPF.Inline
{
 using System;
 using System.Xaml;
 using System.Windows;
 using System.Windows.Media.Animation;
 using System.Windows.Markup;

 [ MarkupExtensionReturnType( typeof( PropertyPath ) ) ]
 public class PathResourceExtension : StaticResourceExtension
 {
  public PathResourceExtension( object resourceKey ) : base( resourceKey )
  {
   converter = new PropertyPathConverter();
  }

  public override object ProvideValue( IServiceProvider serviceProvider )
  {
   object value = base.ProvideValue( serviceProvider );
   PropertyPath rv = value as PropertyPath;
   if( rv == null )
   {
    rv = converter.ConvertFrom( value ) as PropertyPath;
   }
   return rv;
  }

  readonly PropertyPathConverter converter;
 }
}
