/*
 * Declares the .NET view of a COM ActiveX control, whose instances are created through the CLSID
 * in its Guid attribute. Each method is an extern stub that the runtime forwards to the control's
 * dispatch member carrying the given DispId. Events come from the source interface named in
 * ComSourceInterfaces and are exposed through IPriMusXEvents_Event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PriMusOcx
{
	/// <summary>
	/// Represents the  ActiveX control PriMusX
	/// </summary>
	[ComImport, TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), Guid("CB0EEA65-ACBA-477A-A169-10540F204AD7"), ComSourceInterfaces("PriMusOcx.IPriMusXEvents\0\0")]
	public class PriMusXClass : IPriMusX, PriMusX, IPriMusXEvents_Event
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		[return: ComAliasName("stdole.IFontDisp")]
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-512)]
		public extern virtual stdole.IFontDisp get_Font();
		/// <summary>
		/// Font put by value (property put), while set_Font takes it by reference (putref); all
		/// three Font members share DispId -512, the standard OLE font dispatch id.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-512)]
		public extern virtual void let_Font([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")] stdole.IFontDisp Value);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-512)]
		public extern virtual void set_Font([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")] ref stdole.IFontDisp Value);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0xd9)]
		public extern virtual bool CloseQueryOcx();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0xda)]
		public extern virtual void CloseOcx();
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0xdb)]
		public extern virtual IPriMusXMain GetPriMusXMain();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0xdd)]
		public extern virtual void ShowMainInEXE();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0xde)]
		public extern virtual void SonoAutorizzatoAllUso([In, MarshalAs(UnmanagedType.BStr)] string aApplicazione, [In, MarshalAs(UnmanagedType.BStr)] string aPassword);
	}

}
