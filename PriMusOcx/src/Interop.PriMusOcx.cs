/*
 * Declares the managed view of a COM type library. It has four dual interfaces, which can be
 * called through either the vtable or IDispatch, one dispatch-only event interface, delegate types
 * matching that event interface, and a coclass interface so the control can be created with new.
 * Calls start at IPriMusX, whose GetPriMusXMain yields IPriMusXMain; that object returns
 * IPriMusXEditor instances, and an editor can be given an IPriMusXEditorEvents object through its
 * EditorEvents property. No member has a managed body: the runtime forwards every call to the COM
 * object and converts each string to and from a BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PriMusOcx
{
	/// <summary>
	/// ComImport with this Guid makes the runtime QueryInterface the COM object for exactly this
	/// IID, so changing the Guid makes casts to IPriMusXEditor throw InvalidCastException. For a
	/// dual interface the vtable slots follow declaration order. Members must therefore stay in
	/// this order even where DispIds skip around, and reordering or inserting members would send
	/// early-bound calls to the wrong method.
	/// </summary>
	[Guid("AA663E25-4873-4005-992A-9211DA7CAF59")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface IPriMusXEditor
	{
		/// <summary>
		/// HexData travels as a BSTR both ways: the getter returns a string built from the callee's
		/// BSTR, and the setter passes a newly allocated BSTR copy of the managed string. Get and
		/// set share DispId 201, as the get and put halves of one COM property.
		/// </summary>
		[DispId(201)]
		string HexData
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(201)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(201)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		/// <summary>
		/// aMode is an sbyte, so it crosses as a one-byte signed integer limited to -128 through
		/// 127. Because PreserveSig is not set, a failing HRESULT from this or any other member of
		/// this interface is raised as a COMException instead of being returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(202)]
		bool OfficeIniectInizialize([In] sbyte aMode, [In][MarshalAs(UnmanagedType.BStr)] string aCaption);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(203)]
		void OfficeIniectInsertWin();

		[DispId(204)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OfficeIniectRemoveWin();

		[DispId(205)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int GetObject();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(207)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetVCRTF([In] bool IsEdExcel);

		[DispId(208)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int OfficeGetVCIDRowCount();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(209)]
		int OfficeGetVCIDRowValue([In] int aIDX);

		[DispId(210)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OfficeEnableAppl([In] bool aFlag);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(211)]
		void SetFocusWin();

		[DispId(212)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		bool OfficeDataCmpInit([In] sbyte aMode);

		/// <summary>
		/// Val, IsReadOnly and Changed are [In][Out] refs: their current values go to the COM
		/// object, and whatever it leaves in them is copied back into the caller's variables. A
		/// caller reads all three after the call rather than assuming they keep their input values;
		/// Row, Col and IsEdExcel travel one way only.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(213)]
		bool OfficeModificaVCRow([In] int Row, [In] int Col, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string Val, [In][Out] ref bool IsReadOnly, [In][Out] ref bool Changed, [In] bool IsEdExcel);

		[DispId(214)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int OfficeGetVCIDRowChangeCount();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(215)]
		int OfficeGetVCIDRowChangeValue([In] int aIDX);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(216)]
		bool Apri([In][MarshalAs(UnmanagedType.BStr)] string aFileName, [In] bool aForceInNewIstanze, [In] bool aShowMsgOffice);

		/// <summary>
		/// Each of the eight string refs is sent in as a BSTR and rebuilt from whatever BSTR the
		/// COM object leaves in that slot. aIDX and IsEdExcel are input only, and the bool result
		/// is whatever the callee returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(217)]
		bool OfficeGetVCRowValuesFromID([In] int aIDX, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aDes, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aParU, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aLung, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aLarg, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aHPeso, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aQT, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aPrz, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aTOT, [In] bool IsEdExcel);

		[DispId(218)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OfficeDataCmpUpdateLs();

		[DispId(219)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetEPRTF([In] bool IsEdExcel);

		[DispId(223)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetDGRTF();

		/// <summary>
		/// TipoDoc has only a getter, so managed code cannot assign it through this interface.
		/// </summary>
		[DispId(224)]
		int TipoDoc
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(224)]
			get;
		}

		[DispId(220)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		bool GetDocChanged();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(225)]
		bool Salva();

		/// <summary>
		/// VistaAttiva is a read-write int property; both accessors use DispId 221, so late-bound
		/// callers reach them through that one id with the get or put flag.
		/// </summary>
		[DispId(221)]
		int VistaAttiva
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(221)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(221)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(222)]
		bool OfficeModificaDatiGenerali([In] int aIDRow, [In] int aIDCol, [In][MarshalAs(UnmanagedType.BStr)] string aSTR);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(226)]
		int OfficeGetEPIDRowCount();

		[DispId(227)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int OfficeGetEPIDRowValue([In] int aIDX);

		[DispId(228)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int OfficeGetEPIDRowChangeCount();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(229)]
		int OfficeGetEPIDRowChangeValue([In] int aIDX);

		/// <summary>
		/// Follows the same in/out pattern as OfficeModificaVCRow with one more flag: Val,
		/// IsReadOnly, Changed and IsValidNr all carry values in and bring back whatever the COM
		/// object writes into them.
		/// </summary>
		[DispId(230)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		bool OfficeModificaEPRow([In] int Row, [In] int Col, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string Val, [In][Out] ref bool IsReadOnly, [In][Out] ref bool Changed, [In][Out] ref bool IsValidNr, [In] bool IsEdExcel);

		/// <summary>
		/// The six string refs, aTar through aTOT, each go in as a BSTR and come back holding
		/// whatever the COM object leaves there; aIDX and IsEdExcel are input only.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(231)]
		bool OfficeGetEPRowValuesFromID([In] int aIDX, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aTar, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aDes, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aUnMis, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aPrz, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aQT, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string aTOT, [In] bool IsEdExcel);

		[DispId(232)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		bool SalvaConNome([In][MarshalAs(UnmanagedType.BStr)] string aFileName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(233)]
		bool ApriWeb();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(234)]
		void StampaEPWord();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(235)]
		void StampaVCWord();

		/// <summary>
		/// DispId 206 sits here after 235 because its position in the list fixes its vtable slot;
		/// the DispId number only matters for late-bound calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(206)]
		int GetDocumento();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(236)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetDGXml();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(237)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetVCXml([In] bool SaveImage, [In] bool IsEdExcel);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(238)]
		int OfficeGetLsSomParzCount();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(239)]
		int OfficeGetLsSomParzIDRow([In] int aIDX);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(240)]
		int OfficeGetLsImageVCCount();

		[DispId(241)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int OfficeGetLsImageVCIDRow([In] int aIDX);

		[DispId(242)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetLsImageVCValue([In] int aIDX);

		[DispId(243)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		int OfficeGetLsImageEPCount();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(244)]
		int OfficeGetLsImageEPIDRow([In] int aIDX);

		[DispId(245)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetLsImageEPValue([In] int aIDX);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(246)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string OfficeGetEPXml([In] bool SaveImage, [In] bool IsEdExcel);

		[DispId(247)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RefreshGrid();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(248)]
		bool OfficeIsNewDoc();

		[DispId(249)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void DeactiveControl();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(250)]
		bool CanClose();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(251)]
		void HideActiveToolBox();

		/// <summary>
		/// All three arguments are passed by value as signed integers, two of 32 bits and one of 8
		/// bits; the sbyte again limits aTypeApp to -128 through 127.
		/// </summary>
		[DispId(252)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InizializeHandle([In] int aHanldeApp, [In] int aHandleEditor, [In] sbyte aTypeApp);

		/// <summary>
		/// Setting EditorEvents passes an interface pointer to an IPriMusXEditorEvents
		/// implementation, and the getter returns the pointer the COM object currently holds as an
		/// IPriMusXEditorEvents reference. MarshalAs Interface sends it as the declared interface
		/// type rather than as a plain IDispatch.
		/// </summary>
		[DispId(253)]
		IPriMusXEditorEvents EditorEvents
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(253)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(253)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}
	}

	/// <summary>
	/// A managed class that implements this dual interface and is passed to EditorEvents is exposed
	/// to the COM side under this Guid. Its single method must keep DispId 201 for dispatch
	/// callers, and its vtable position for early-bound ones.
	/// </summary>
	[Guid("E31264C4-CCC7-41E3-ADE3-04B74DC25DD8")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface IPriMusXEditorEvents
	{
		/// <summary>
		/// aItemEP arrives as an IDispatch pointer typed as object, so a handler reaches its
		/// members only through late binding or a cast to a matching interface. aContinue is
		/// in/out: whatever value the handler leaves in it is marshaled back to the COM caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(201)]
		void OnBeforeDeleteEP([In][MarshalAs(UnmanagedType.IDispatch)] object aItemEP, [In][Out] ref bool aContinue);
	}

	/// <summary>
	/// Unlike the other interfaces, this one is dispatch-only: calls go through IDispatch::Invoke
	/// by DispId, so member order fixes no vtable slot. Its eight methods line up one to one with
	/// the delegate types declared after it.
	/// </summary>
	[Guid("7881E977-4162-4FA1-8AB0-704BBCA1AF43")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IPriMusXEvents
	{
		[DispId(201)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnActivate();

		[DispId(202)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnClick();

		[DispId(203)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnCreate();

		[DispId(204)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnDblClick();

		[DispId(205)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnDestroy();

		[DispId(206)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnDeactivate();

		/// <summary>
		/// Key is passed by reference both ways, so the sink can replace the value and the changed
		/// short goes back to the caller.
		/// </summary>
		[DispId(207)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnKeyPress([In][Out] ref short Key);

		[DispId(208)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnPaint();
	}

	/// <summary>
	/// Each delegate mirrors the signature of one IPriMusXEvents method. ComVisible(false) keeps
	/// these types out of any type library exported from this assembly.
	/// </summary>
	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnActivateEventHandler();

	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnClickEventHandler();

	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnCreateEventHandler();

	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnDblClickEventHandler();

	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnDeactivateEventHandler();

	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnDestroyEventHandler();

	/// <summary>
	/// The ref short keeps the in/out contract of OnKeyPress, so a handler's change to Key is
	/// visible to whoever invoked the delegate.
	/// </summary>
	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnKeyPressEventHandler([In][Out] ref short Key);

	[ComVisible(false)]
	public delegate void IPriMusXEvents_OnPaintEventHandler();

	/// <summary>
	/// NuovoEditor, OfficeNuovoEditor, ApriWeb and ApriDoc each return an IPriMusXEditor interface
	/// pointer. ApriWeb here takes a file name and returns an editor, while IPriMusXEditor.ApriWeb
	/// takes nothing and returns bool; they are separate members of separate interfaces.
	/// </summary>
	[Guid("94D6A2E7-4008-4BF9-990C-62C9DA48E256")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[ComImport]
	public interface IPriMusXMain
	{
		[DispId(201)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		IPriMusXEditor OfficeNuovoEditor([In] int aTipoDoc, [In] bool aMsg);

		/// <summary>
		/// aIEditor is passed by reference in both directions. The editor pointer goes in, and the
		/// caller's variable is overwritten with whatever interface pointer the COM object leaves
		/// there, which need not be the one passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(202)]
		void OfficeChiudiEditor([In][Out][MarshalAs(UnmanagedType.Interface)] ref IPriMusXEditor aIEditor);

		[DispId(203)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IPriMusXEditor NuovoEditor([In] int aTipoDoc);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(204)]
		IPriMusXEditor ApriWeb([In][MarshalAs(UnmanagedType.BStr)] string aFileName);

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(205)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		IPriMusXEditor ApriDoc([In][MarshalAs(UnmanagedType.BStr)] string aFileName);

		[DispId(207)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OfficeEnableAllApplication([In] bool aValue);

		[DispId(206)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		bool ConvertiDoc([In][MarshalAs(UnmanagedType.BStr)] string aSrcFileName, [In][MarshalAs(UnmanagedType.BStr)] string aTrgFileName);
	}

	/// <summary>
	/// Default interface of the PriMusX control; the DispIds are those of PriMusXClass.
	/// </summary>
	[Guid("6A0972AF-946B-4813-B78C-422FE73854B0")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface IPriMusX
	{
		/// <summary>
		/// 0xdb and 0xde are DispIds 219 and 222 written in hex. As a dual interface its vtable
		/// follows declaration order, so GetPriMusXMain must stay before SonoAutorizzatoAllUso.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(0xdb)]
		IPriMusXMain GetPriMusXMain();

		/// <summary>
		/// Both strings go in as BSTRs and nothing comes back. Because PreserveSig is not set, a
		/// failing HRESULT from the COM object surfaces as a COMException.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(0xde)]
		void SonoAutorizzatoAllUso([In][MarshalAs(UnmanagedType.BStr)] string aApplicazione, [In][MarshalAs(UnmanagedType.BStr)] string aPassword);
	}

	/// <summary>
	/// Event interface of IPriMusXEvents; PriMusXClass declares no events, so it carries none.
	/// </summary>
	[ComVisible(false)]
	public interface IPriMusXEvents_Event
	{
	}

	/// <summary>
	/// Sharing IPriMusX's Guid and naming PriMusXClass in CoClass lets C# code write new PriMusX():
	/// the compiler turns that into construction of the coclass, and the object is then used
	/// through the IPriMusX members inherited here.
	/// </summary>
	[Guid("6A0972AF-946B-4813-B78C-422FE73854B0")]
	[ComImport]
	[CoClass(typeof(PriMusXClass))]
	public interface PriMusX : IPriMusX, IPriMusXEvents_Event
	{
	}
}
