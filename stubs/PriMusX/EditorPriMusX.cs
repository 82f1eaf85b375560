// Stand-in for the editor (PriMusOcx.IPriMusXEditor) of the editor control: one DCF document, its general
// data, measurement rows and price rows, kept in memory. A DCF file is the document's XML, HexData the same
// XML as hexadecimal text. No window: the window's state is kept in flags. Not the editor's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using PriMusOcx;

namespace PriMusXForOffice
{
	public class RigaPriMusX
	{
		public int Id;
		public Dictionary<string, string> Valori = new Dictionary<string, string>();
		public string Immagine = "";
		public bool SommaParziale;
		public bool Cambiata;
	}

	public class EditorPriMusX : IPriMusXEditor
	{
		/// <summary>The attributes of Constant.XML_VC_EMPTY and Constant.XML_EP_EMPTY, in their order.</summary>
		public static readonly string[] ATTR_VC = { "Nr", "Tar", "Des", "ParUg", "Lung", "Larg", "HPeso", "QT", "Prz", "Tot", "ClDes", "ClQT", "Line" };
		public static readonly string[] ATTR_EP = { "Tariffa", "Voce", "UMisura", "Lung", "Prezzo" };
		private const string FILTRO = "Documento DCF (*.dcf)|*.dcf|Tutti i file (*.*)|*.*";

		private MainPriMusX FMain;
		private int FTipoDoc;
		private int FUltimoId;
		public List<string[]> DatiGenerali = new List<string[]>();
		public List<RigaPriMusX> RigheVC = new List<RigaPriMusX>();
		public List<RigaPriMusX> RigheEP = new List<RigaPriMusX>();
		public int Vista;
		public bool Cambiato;
		public bool Nuovo = true;
		public bool Iniettato;
		public bool Abilitato = true;
		public bool ControlloAttivo = true;
		public bool ToolBoxVisibile = true;
		public bool PuoChiudere = true;
		public string Caption = "";
		/// <summary>Answers the next file or address dialog instead of the user (a test's own call sets it).</summary>
		public string RispostaDialogo;

		public EditorPriMusX(MainPriMusX aMain, int aTipoDoc)
		{
			FMain = aMain;
			FTipoDoc = aTipoDoc;
		}

		public int TipoDoc { get { return FTipoDoc; } }

		public int VistaAttiva
		{
			get { return Vista; }
			set { Vista = value; }
		}

		#region Documento
		public XElement Xml()
		{
			return new XElement("DCF", new XAttribute("TipoDoc", FTipoDoc),
				DatiGenerali.Select(d => new XElement("ItemDG", new XAttribute("Des", d[0]), new XAttribute("Val", d[1]))),
				RigheVC.Select(r => XmlRiga("ItemVC", r)), RigheEP.Select(r => XmlRiga("ItemEP", r)));
		}

		private static XElement XmlRiga(string aNome, RigaPriMusX aRiga)
		{
			return new XElement(aNome, new XAttribute("Id", aRiga.Id), aRiga.Valori.Select(v => new XAttribute(v.Key, v.Value)),
				new XAttribute("Img", aRiga.Immagine), new XAttribute("SomParz", aRiga.SommaParziale ? "1" : "0"));
		}

		public void Carica(XElement aXml)
		{
			FTipoDoc = (int)aXml.Attribute("TipoDoc");
			DatiGenerali = aXml.Elements("ItemDG").Select(d => new string[] { (string)d.Attribute("Des"), (string)d.Attribute("Val") }).ToList();
			RigheVC = aXml.Elements("ItemVC").Select(r => LeggiRiga(r, ATTR_VC)).ToList();
			RigheEP = aXml.Elements("ItemEP").Select(r => LeggiRiga(r, ATTR_EP)).ToList();
		}

		private RigaPriMusX LeggiRiga(XElement aXml, string[] aAttributi)
		{
			RigaPriMusX vRiga = new RigaPriMusX();
			vRiga.Id = (int?)aXml.Attribute("Id") ?? FUltimoId + 1;
			FUltimoId = Math.Max(FUltimoId, vRiga.Id);
			foreach (string vAttr in aAttributi)
				vRiga.Valori[vAttr] = (string)aXml.Attribute(vAttr) ?? "";
			vRiga.Immagine = (string)aXml.Attribute("Img") ?? "";
			vRiga.SommaParziale = (string)aXml.Attribute("SomParz") == "1";
			return vRiga;
		}

		/// <summary>Null or empty: a new, empty document of the editor's type.</summary>
		public string HexData
		{
			get
			{
				byte[] vByte = Encoding.UTF8.GetBytes(Xml().ToString(SaveOptions.DisableFormatting));
				return string.Concat(vByte.Select(b => b.ToString("X2")));
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					Carica(new XElement("DCF", new XAttribute("TipoDoc", FTipoDoc)));
					Nuovo = true;
					return;
				}
				byte[] vByte = new byte[value.Length / 2];
				for (int i = 0; i < vByte.Length; i++)
					vByte[i] = Convert.ToByte(value.Substring(2 * i, 2), 16);
				Carica(XElement.Parse(Encoding.UTF8.GetString(vByte)));
				Nuovo = false;
			}
		}

		/// <summary>The user's answer: the preset one, else a Windows Forms file dialog ("" when cancelled).</summary>
		private string ChiediFile(FileDialog aDialogo)
		{
			string vRisposta = RispostaDialogo;
			RispostaDialogo = null;
			if (vRisposta == null)
				using (aDialogo)
				{
					aDialogo.Filter = FILTRO;
					vRisposta = aDialogo.ShowDialog() == DialogResult.OK ? aDialogo.FileName : "";
				}
			return vRisposta;
		}

		/// <summary>Imports the document into this editor, or opens it in a new editor of the same main object.</summary>
		private bool Importa(XElement aXml, bool aNuovaIstanza)
		{
			EditorPriMusX vEditor = aNuovaIstanza ? (EditorPriMusX)FMain.OfficeNuovoEditor(FTipoDoc, false) : this;
			vEditor.Carica(aXml);
			vEditor.Cambiato = true;
			vEditor.Nuovo = false;
			foreach (RigaPriMusX vRiga in vEditor.RigheVC.Concat(vEditor.RigheEP))
				vRiga.Cambiata = true;
			return true;
		}

		public bool Apri(string aFileName, bool aForceInNewIstanze, bool aShowMsgOffice)
		{
			string vFile = aFileName == "" ? ChiediFile(new OpenFileDialog()) : aFileName;
			if (vFile == "")
				return false;
			return Importa(XElement.Load(vFile), aForceInNewIstanze);
		}

		public bool ApriWeb()
		{
			string vIndirizzo = RispostaDialogo ?? Microsoft.VisualBasic.Interaction.InputBox("Indirizzo del documento DCF:", "PriMus-DCF", "");
			RispostaDialogo = null;
			if (vIndirizzo == "")
				return false;
			using (WebClient vClient = new WebClient())
				return Importa(XElement.Parse(vClient.DownloadString(vIndirizzo)), false);
		}

		public bool SalvaConNome(string aFileName)
		{
			string vFile = aFileName == "" ? ChiediFile(new SaveFileDialog()) : aFileName;
			if (vFile == "")
				return false;
			Xml().Save(vFile);
			return true;
		}

		/// <summary>Commits the document: the changes are the document's now.</summary>
		public bool Salva()
		{
			Cambiato = false;
			Nuovo = false;
			foreach (RigaPriMusX vRiga in RigheVC.Concat(RigheEP))
				vRiga.Cambiata = false;
			return true;
		}

		public bool GetDocChanged() { return Cambiato; }
		public bool OfficeIsNewDoc() { return Nuovo; }
		public bool CanClose() { return PuoChiudere; }

		/// <summary>Orders the rows by their id.</summary>
		public bool OfficeDataCmpInit(sbyte aMode)
		{
			RigheVC = RigheVC.OrderBy(r => r.Id).ToList();
			RigheEP = RigheEP.OrderBy(r => r.Id).ToList();
			return true;
		}

		public void OfficeDataCmpUpdateLs() { }
		#endregion

		#region Finestra
		public bool OfficeIniectInizialize(sbyte aMode, string aCaption)
		{
			Caption = aCaption;
			return true;
		}

		public void OfficeIniectInsertWin() { Iniettato = true; }
		public void OfficeIniectRemoveWin() { Iniettato = false; }
		public void OfficeEnableAppl(bool aFlag) { Abilitato = aFlag; }
		public void DeactiveControl() { ControlloAttivo = false; }
		public void HideActiveToolBox() { ToolBoxVisibile = false; }
		#endregion

		#region Viste per Office
		private static string FileTemporaneo(string aEstensione, string aTesto)
		{
			string vFile = Path.Combine(Path.GetTempPath(), "PriMusX" + Guid.NewGuid().ToString("N") + aEstensione);
			File.WriteAllText(vFile, aTesto);
			return vFile;
		}

		private static XElement XmlVista(string aRadice, string aNamespace, string aVoce, List<RigaPriMusX> aRighe, string[] aAttributi)
		{
			XNamespace vNs = aNamespace;
			return new XElement(vNs + aRadice, aRighe.Select(r => new XElement(vNs + aVoce, aAttributi.Select(a => new XAttribute(a, r.Valori[a])))));
		}

		/// <summary>The view as RTF: a line for each row, its values separated by tabs.</summary>
		private static string Rtf(IEnumerable<IEnumerable<string>> aRighe)
		{
			StringBuilder vRtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\n");
			foreach (IEnumerable<string> vRiga in aRighe)
				vRtf.Append(string.Join("\\tab ", vRiga.Select(v => v.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}")))).Append("\\par\n");
			return vRtf.Append("}").ToString();
		}

		public string OfficeGetDGXml()
		{
			XNamespace vNs = "CYVELIA.DatiGenerali";
			return FileTemporaneo(".xml", new XElement(vNs + "DatiGenerali", DatiGenerali.Select(d => new XElement(vNs + "ItemDG", new XAttribute("Des", d[0]), new XAttribute("Val", d[1])))).ToString());
		}

		public string OfficeGetVCXml(bool SaveImage, bool IsEdExcel) { return XmlVista("Misurazioni", "CYVELIA.Misurazioni", "ItemVC", RigheVC, ATTR_VC).ToString(); }
		public string OfficeGetEPXml(bool SaveImage, bool IsEdExcel) { return XmlVista("Prezzi", "CYVELIA.Prezzi", "ItemEP", RigheEP, ATTR_EP).ToString(); }
		public string OfficeGetDGRTF() { return FileTemporaneo(".rtf", Rtf(DatiGenerali)); }
		public string OfficeGetVCRTF(bool IsEdExcel) { return FileTemporaneo(".rtf", Rtf(RigheVC.Select(r => ATTR_VC.Select(a => r.Valori[a])))); }
		public string OfficeGetEPRTF(bool IsEdExcel) { return FileTemporaneo(".rtf", Rtf(RigheEP.Select(r => ATTR_EP.Select(a => r.Valori[a])))); }
		#endregion

		#region Righe
		public int OfficeGetVCIDRowCount() { return RigheVC.Count; }
		public int OfficeGetVCIDRowValue(int aIDX) { return RigheVC[aIDX].Id; }
		public int OfficeGetEPIDRowCount() { return RigheEP.Count; }
		public int OfficeGetEPIDRowValue(int aIDX) { return RigheEP[aIDX].Id; }
		public int OfficeGetVCIDRowChangeCount() { return RigheVC.Count(r => r.Cambiata); }
		public int OfficeGetVCIDRowChangeValue(int aIDX) { return RigheVC.Where(r => r.Cambiata).ElementAt(aIDX).Id; }
		public int OfficeGetEPIDRowChangeCount() { return RigheEP.Count(r => r.Cambiata); }
		public int OfficeGetEPIDRowChangeValue(int aIDX) { return RigheEP.Where(r => r.Cambiata).ElementAt(aIDX).Id; }
		public int OfficeGetLsSomParzCount() { return RigheVC.Count(r => r.SommaParziale); }
		public int OfficeGetLsSomParzIDRow(int aIDX) { return RigheVC.Where(r => r.SommaParziale).ElementAt(aIDX).Id; }
		public int OfficeGetLsImageVCCount() { return RigheVC.Count(r => r.Immagine != ""); }
		public int OfficeGetLsImageVCIDRow(int aIDX) { return RigheVC.Where(r => r.Immagine != "").ElementAt(aIDX).Id; }
		public string OfficeGetLsImageVCValue(int aIDX) { return CopiaImmagine(RigheVC.Where(r => r.Immagine != "").ElementAt(aIDX)); }
		public int OfficeGetLsImageEPCount() { return RigheEP.Count(r => r.Immagine != ""); }
		public int OfficeGetLsImageEPIDRow(int aIDX) { return RigheEP.Where(r => r.Immagine != "").ElementAt(aIDX).Id; }
		public string OfficeGetLsImageEPValue(int aIDX) { return CopiaImmagine(RigheEP.Where(r => r.Immagine != "").ElementAt(aIDX)); }

		/// <summary>A temporary copy of the row's picture, which the caller deletes.</summary>
		private static string CopiaImmagine(RigaPriMusX aRiga)
		{
			string vFile = Path.Combine(Path.GetTempPath(), "PriMusX" + Guid.NewGuid().ToString("N") + Path.GetExtension(aRiga.Immagine));
			File.Copy(aRiga.Immagine, vFile);
			return vFile;
		}

		public bool OfficeGetVCRowValuesFromID(int aIDX, ref string aDes, ref string aParU, ref string aLung, ref string aLarg, ref string aHPeso, ref string aQT, ref string aPrz, ref string aTOT, bool IsEdExcel)
		{
			RigaPriMusX vRiga = RigheVC.First(r => r.Id == aIDX);
			aDes = vRiga.Valori["Des"]; aParU = vRiga.Valori["ParUg"]; aLung = vRiga.Valori["Lung"]; aLarg = vRiga.Valori["Larg"];
			aHPeso = vRiga.Valori["HPeso"]; aQT = vRiga.Valori["QT"]; aPrz = vRiga.Valori["Prz"]; aTOT = vRiga.Valori["Tot"];
			return true;
		}

		public bool OfficeGetEPRowValuesFromID(int aIDX, ref string aTar, ref string aDes, ref string aUnMis, ref string aPrz, ref string aQT, ref string aTOT, bool IsEdExcel)
		{
			RigaPriMusX vRiga = RigheEP.First(r => r.Id == aIDX);
			aTar = vRiga.Valori["Tariffa"]; aDes = vRiga.Valori["Voce"]; aUnMis = vRiga.Valori["UMisura"]; aPrz = vRiga.Valori["Prezzo"];
			aQT = ""; aTOT = "";
			return true;
		}
		#endregion

		#region Non usati dalle aggiunte
		public int GetObject() { throw new NotSupportedException(); }
		public void SetFocusWin() { throw new NotSupportedException(); }
		public bool OfficeModificaVCRow(int Row, int Col, ref string Val, ref bool IsReadOnly, ref bool Changed, bool IsEdExcel) { throw new NotSupportedException(); }
		public bool OfficeModificaDatiGenerali(int aIDRow, int aIDCol, string aSTR) { throw new NotSupportedException(); }
		public bool OfficeModificaEPRow(int Row, int Col, ref string Val, ref bool IsReadOnly, ref bool Changed, ref bool IsValidNr, bool IsEdExcel) { throw new NotSupportedException(); }
		public void StampaEPWord() { throw new NotSupportedException(); }
		public void StampaVCWord() { throw new NotSupportedException(); }
		public int GetDocumento() { throw new NotSupportedException(); }
		public void RefreshGrid() { throw new NotSupportedException(); }
		public void InizializeHandle(int aHanldeApp, int aHandleEditor, sbyte aTypeApp) { throw new NotSupportedException(); }
		public IPriMusXEditorEvents EditorEvents
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}
		#endregion
	}
}
