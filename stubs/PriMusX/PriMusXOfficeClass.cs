// Stand-in for the editor's Office host component (PriMusXForOffice), its control and the control's main
// object. The control's licence check refuses every caller, so GetPriMusXMain never hands the main object
// out here: tests and tries create MainPriMusX themselves. Not the editor's code.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PriMusOcx;

namespace PriMusXForOffice
{
	public class PriMusXOfficeClass
	{
		private ControlloPriMusX FControllo = new ControlloPriMusX();

		public IPriMusX GetPriMusX()
		{
			return FControllo;
		}
	}

	public class ControlloPriMusX : IPriMusX
	{
		public void SonoAutorizzatoAllUso(string aApplicazione, string aPassword)
		{
			throw new COMException("PriMus-DCF: l'applicazione '" + aApplicazione + "' non è autorizzata all'uso del controllo.");
		}

		public IPriMusXMain GetPriMusXMain()
		{
			throw new COMException("PriMus-DCF: controllo non autorizzato.");
		}
	}

	/// <summary>The main object: it makes and closes the editors, one document each.</summary>
	public class MainPriMusX : IPriMusXMain
	{
		public List<EditorPriMusX> Editori = new List<EditorPriMusX>();

		public IPriMusXEditor OfficeNuovoEditor(int aTipoDoc, bool aMsg)
		{
			EditorPriMusX vEditor = new EditorPriMusX(this, aTipoDoc);
			Editori.Add(vEditor);
			return vEditor;
		}

		public void OfficeChiudiEditor(ref IPriMusXEditor aIEditor)
		{
			Editori.Remove((EditorPriMusX)aIEditor);
			aIEditor = null;
		}

		public IPriMusXEditor NuovoEditor(int aTipoDoc) { throw new NotSupportedException(); }
		public IPriMusXEditor ApriWeb(string aFileName) { throw new NotSupportedException(); }
		public IPriMusXEditor ApriDoc(string aFileName) { throw new NotSupportedException(); }
		public void OfficeEnableAllApplication(bool aValue) { throw new NotSupportedException(); }
		public bool ConvertiDoc(string aSrcFileName, string aTrgFileName) { throw new NotSupportedException(); }
	}
}
