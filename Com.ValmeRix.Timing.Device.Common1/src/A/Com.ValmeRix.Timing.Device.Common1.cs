/*
 * Reads a byte table once from an embedded resource, whose name comes from a Base64 UTF-8 string
 * and whose stream goes through ORZ.RZ, then returns strings from it by offset as interned UTF-16
 * text.
 */
namespace A 
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Text;
	
	internal class StringTable 
	{
		internal static readonly byte[] Data;
		
		static StringTable() 
		{
			if ( Data == null ) 
			{
				byte[] bytes = Convert.FromBase64String( "Q29tLlNpTGFicy5UaW1pbmcuRGV2aWNlLkNvbW1vbjEk" );
				string resourceName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				Data =         ORZ.RZ( 97L, stream );
			}
		}
		
		internal static string GetString( int offset ) 
		{
			 int   length;
			
			// The top bits of the first byte give the prefix size: 0 means one byte, 10 means two
			// bytes and 11 means four bytes. For example, 0x81 0x04 gives length 260.
			if( ( StringTable.Data[ offset ] & 0x80 ) == 0 )
			{
				length = StringTable.Data[ offset ];
				offset++;
			}
			else if( ( StringTable.Data[ offset ] & 0x40 ) == 0 )
			{
				length  = ( StringTable.Data[ offset ] & ~0x80 ) << 8;
				length |=   StringTable.Data[ offset + 1 ];     
				offset += 2;
			}
			else
			{
				length  = ( StringTable.Data[ offset ] & ~0xC0 ) << 24;
				length |=   StringTable.Data[ offset + 1 ] << 16;
				length |=   StringTable.Data[ offset + 2 ] << 8; 
				length |=   StringTable.Data[ offset + 3 ];     
				offset += 4;
			}
			
			if ( length < 1 )
			{
				return string.Empty;
			}
			
			// Length counts bytes, so 260 bytes decode to 130 characters.
			string text = Encoding.Unicode.GetString( StringTable.Data, offset, length );
			return string.Intern( text );
		}
	}
}
