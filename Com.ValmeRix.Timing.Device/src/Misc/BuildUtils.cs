/*
 * Runs an XSLT stylesheet over an XML file, writing the result either to a named output file or to
 * a caller-supplied stream. Each call loads and compiles the stylesheet anew.
 */
using System.IO;
using System.Xml.Xsl;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public static class	BuildUtils
	{
        public static void	Xslt(string xslt_file, string xml_infile, string xml_outfile)
		{
			XslCompiledTransform transform = new XslCompiledTransform();
			transform.Load(xslt_file);
			transform.Transform(xml_infile, xml_outfile);
		}

		public static void	Xslt(string xslt_file, string xml_infile, Stream results)
		{
			XslCompiledTransform transform = new XslCompiledTransform();
			transform.Load(xslt_file);
			// The null argument passes no XSLT parameters; the stream stays open for the caller.
			transform.Transform(xml_infile, null, results);
		}
	}
}
