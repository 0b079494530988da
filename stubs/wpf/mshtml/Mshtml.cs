// Stand-in for the MSHTML interop assembly (Microsoft.mshtml): the document and element-collection
// interfaces that the code reaches through the WPF WebBrowser's Document. They are dispatch interfaces,
// so each call goes to the browser's document by member name.
using System.Collections;
using System.Runtime.InteropServices;

namespace mshtml
{
	[ComImport, Guid("626FC520-A41E-11CF-A731-00A0C9082637"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDocument
	{
	}

	[ComImport, Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLElementCollection : IEnumerable
	{
		int length { get; }
	}

	/// <summary>The browser's document object as the code uses it.</summary>
	[ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface HTMLDocument
	{
		object body { get; }
		IHTMLElementCollection getElementsByTagName(string v);
	}
}
