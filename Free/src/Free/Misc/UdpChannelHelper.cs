/*
 * Converts remoting transport headers and a message stream to and from one byte array for a UDP
 * channel. MarshalArguments writes the request URI, then each header prefixed by pkt_header_mark,
 * then pkt_body_mark, the stream length and the stream bytes. UnmarshalArguments reads that layout
 * back, storing the URI under __RequestUri and exposing the body as a MemoryStream over the same
 * buffer. Parse splits a URL into authority and path for the reader. Both marshalling methods log
 * failures to the console and return null outputs instead of throwing.
 */
namespace Free.Misc {
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using System.Runtime.Remoting.Channels;

	/// <summary>
	/// Summary description for UdpChannelHelper.
	/// </summary>
	public class UdpChannelHelper {
		/// <summary>
		/// The two marks must differ, because the reader keeps reading header pairs until it meets
		/// the body mark.
		/// </summary>
		static ushort pkt_header_mark = 0xFFA1;
		static ushort pkt_body_mark = 0xFFA2;
		
		public UdpChannelHelper() {
		}

		// Parse the URI to extract
		// the authority and object uri strings
		public static string Parse(String Url, out String ObjectUri) {
			String ChannelUrl = null;
			ObjectUri = null;

			try {
				Uri my_uri = new Uri(Url);
				ChannelUrl = my_uri.Authority;
				ObjectUri = my_uri.AbsolutePath;
			}
			catch (Exception) {
				ObjectUri = null;
				ChannelUrl = null;
			}
			return ChannelUrl;
		}

		public static void UnmarshalArguments(byte [] buffer, out ITransportHeaders headers, out Stream ms) {
			try {
				BinaryReader reader = new BinaryReader(new MemoryStream(buffer));

				headers = new TransportHeaders();

				// First check if we stuffed the requestUri in here
				String thdr = reader.ReadString();
				if (thdr != null)
					if (thdr != "") {
						String modifiedUri;
						if (UdpChannelHelper.Parse(thdr, out modifiedUri) == null)
							modifiedUri = thdr;
						headers["__RequestUri"] = modifiedUri;
					}

				// read marshalled packet headers first
				ushort usertype = reader.ReadUInt16();
				// The first mark must be one of the two values: a header mark starts a key/value
				// pair and the body mark ends the header list.
				if ( (usertype != pkt_header_mark) && (usertype != pkt_body_mark) )
					throw new Exception("unexpected");
				while (usertype != pkt_body_mark) {
					String key   = reader.ReadString();
					String value = reader.ReadString();
					headers[key] = value;
					usertype = reader.ReadUInt16();
				}

				// The body length is the int written by MarshalArguments; the returned stream is a
				// view over buffer starting right after it, so it shares the caller's array.
				int fill = reader.ReadInt32();
				ms = new MemoryStream(buffer, (int)reader.BaseStream.Position, fill);
				
			}
			catch (Exception e) {
				// Any read error, such as a truncated buffer, leaves both outputs null rather than
				// propagating.
				Console.WriteLine("Unmarshal exception: " + e.Message);
				headers = null;
				ms = null;
			}
		}

		public static void MarshalArguments(String RequestUri, ITransportHeaders headers, Stream m, out byte[] buffer) {
			try {
				MemoryStream ms = new MemoryStream(2048);
				BinaryWriter writer = new BinaryWriter(ms, Encoding.UTF8);

				// Write the request URI
				writer.Write(RequestUri);

				// Write out the marsalled headers
				foreach (DictionaryEntry entry in headers) {
					String key = (String)entry.Key;
					// Don't marshal pseudo-headers as this gets passed around as a way
					// of requesting information from the transport
					if (key.Length >= 2) {
						if (key[0] == '_')
							continue;
						if (key[1] == '_')
							continue;
					}
					writer.Write(pkt_header_mark);
					writer.Write(key);
					writer.Write(entry.Value.ToString());
				}

				// Marker for transition from headers to body
				writer.Write(pkt_body_mark);

				// Write out the data in the stream

				byte [] buff = new Byte[256];
				int fill;

				// The length prefix comes from m.Length, so the stream must support Length or the
				// catch below yields a null buffer.
				writer.Write((int)m.Length);

				// Copies the stream in 256-byte chunks until Read returns 0.
				do {
					fill = m.Read(buff, 0, 256);
					if (fill > 0)
						writer.Write(buff);
				} while (fill != 0);

				writer.Flush();
				ms.Position = 0;

				// ToArray copies all written content whatever Position is.
				buffer = ms.ToArray();

			}
			catch (Exception e) {
				// Failures, including null headers, a null RequestUri or a null stream, leave
				// buffer null.
				Console.WriteLine("Marshal exception: " + e.Message);
				buffer = null;
			}
		}

	}
}
