/*
 * Declares COM interop views of the MSHTML window, document, element and frames-collection
 * interfaces, each tied to its GUID and marked TypeIdentifier so it is matched by type
 * equivalence. A caller gets a document's window through IHTMLDocument2.parentWindow, then runs
 * script text on it with execScript. Elements expose attribute reads, scrolling, and their outer
 * HTML or text.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace mshtml {
	
	// 332C4427-26CB-11D0-B483-00C04FD90119

	[ComImport(), DefaultMember("item"), Guid("332C4427-26CB-11D0-B483-00C04FD90119"), TypeIdentifier()]
	public interface IHTMLWindow2 : IHTMLFramesCollection2 {
		/// <summary>
		/// Redeclared with new to hide the identical base member; dispatch id 0 matches
		/// DefaultMember("item").
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new object item([In, MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
        /// <summary>
        /// Code and language go over as BSTRs; omitting language sends "JScript". The script's
        /// VARIANT result comes back as object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
		[DispId(1165), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		object execScript([In, MarshalAs(UnmanagedType.BStr)] string code, [In, MarshalAs(UnmanagedType.BStr)] string language = "JScript");
	}

	// 332C4425-26CB-11D0-B483-00C04FD90119
	[ComImport(), Guid("332C4425-26CB-11D0-B483-00C04FD90119"), TypeIdentifier()]
	public interface IHTMLDocument2 : IHTMLDocument {

		/// <summary>
		/// The getter returns the hosting window as an interface pointer typed IHTMLWindow2.
		/// </summary>
		[DispId(1034)]
		IHTMLWindow2 parentWindow {
			[DispId(1034), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

    // 3050F1FF-98B5-11CF-BB82-00AA00BDCE0B
    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier()]
	public interface IHTMLElement {

		/// <summary>
		/// lFlags defaults to 0; the VARIANT result arrives as object, so callers must cast it.
		/// </summary>
		[DispId(-2147417610), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object getAttribute([In, MarshalAs(UnmanagedType.BStr)] string strAttributeName, [In] int lFlags = 0);

		/// <summary>
		/// varargStart is Optional, so the call may omit it.
		/// </summary>
		[DispId(-2147417093), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void scrollIntoView([In, MarshalAs(UnmanagedType.Struct), Optional] object varargStart);

        /// <summary>
        /// Both accessors marshal the markup as a BSTR.
        /// </summary>
        [DispId(-2147417084)]
		string outerHTML {
            [DispId(-2147417084), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
            [DispId(-2147417084), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
		}

        /// <summary>
        /// Read and written as a BSTR, like outerHTML.
        /// </summary>
        [DispId(-2147417083)]
        string outerText {
            [DispId(-2147417083), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(-2147417083), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    // 332C4426-26CB-11D0-B483-00C04FD90119
    [ComImport(), DefaultMember("item"), Guid("332C4426-26CB-11D0-B483-00C04FD90119"), TypeIdentifier()]
	public interface IHTMLFramesCollection2 {

		/// <summary>
		/// The index is a VARIANT passed by reference, so callers supply it in an object variable.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		object item([In, MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
	}
}
