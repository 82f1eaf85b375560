// Stand-in for Excel's interop assembly (Microsoft.Office.Interop.Excel): an in-memory Excel whose
// workbooks are read and written as XML Spreadsheet 2003 files, with their XML maps and tables.
// Only the members that the add-ins call; not Excel's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
	public enum XlMousePointer { xlDefault = -4143, xlWait = 2 }
	public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }
	public enum Constants { xlRight = -4152 }
	public enum XlPlacement { xlMoveAndSize = 1 }
	public enum XlPasteType { xlPasteFormats = -4122 }
	public enum XlPasteSpecialOperation { xlPasteSpecialOperationMultiply = 4 }
	public enum XlXmlImportResult { xlXmlImportSuccess = 0 }

	public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);
	public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
	public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
	public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);
	public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
	public delegate void WorkbookEvents_BeforeXmlImportEventHandler(XmlMap Map, string Url, bool IsRefresh, ref bool Cancel);
	public delegate void WorkbookEvents_AfterXmlImportEventHandler(XmlMap Map, bool IsRefresh, XlXmlImportResult Result);

	public class _Application
	{
		public Application Application { get { return (Application)this; } }
	}

	/// <summary>One Excel application; `new ApplicationClass()` starts another one.</summary>
	public class Application : _Application
	{
		internal const string FILTRO = "Cartella di lavoro Excel (*.xls)|*.xls|Foglio di calcolo XML (*.xml)|*.xml|Testo (*.txt)|*.txt|Tutti i file (*.*)|*.*";
		public Workbooks Workbooks;
		public CommandBars CommandBars = new CommandBars();
		public XlMousePointer Cursor = XlMousePointer.xlDefault;
		public bool DisplayAlerts = true;
		public bool DisplayDocumentActionTaskPane = true;
		public bool Visible;
		public XlWindowState WindowState = XlWindowState.xlNormal;
		internal Range Appunti;
		private Workbook FAttiva;
		private List<Workbook> FOrdine = new List<Workbook>(); // by activation, the active one last
		private Dictionary<MsoFileDialogType, FileDialog> FDialoghi = new Dictionary<MsoFileDialogType, FileDialog>();

		public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
		public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
		public event AppEvents_WindowActivateEventHandler WindowActivate;
		public event AppEvents_NewWorkbookEventHandler NewWorkbook;
		public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;

		public Application()
		{
			Workbooks = new Workbooks(this);
		}

		public Workbook ActiveWorkbook { get { return FAttiva; } }
		public Window ActiveWindow { get { return FAttiva == null ? null : FAttiva.Finestra; } }

		/// <summary>The same dialog object for each type, as Office hands out.</summary>
		public FileDialog get_FileDialog(MsoFileDialogType fileDialogType)
		{
			if (!FDialoghi.ContainsKey(fileDialogType))
			{
				Action<string> vEsegui = delegate (string aFile) { Workbooks.Open(aFile); };
				if (fileDialogType == MsoFileDialogType.msoFileDialogSaveAs)
					vEsegui = delegate (string aFile) { FAttiva.SaveAs(aFile); };
				FDialoghi[fileDialogType] = new FileDialog(fileDialogType, FILTRO, vEsegui);
			}
			return FDialoghi[fileDialogType];
		}

		/// <summary>Makes aWb the active workbook: the one left gets WorkbookDeactivate, aWb gets WindowActivate, then the command bars update.</summary>
		internal void Attiva(Workbook aWb)
		{
			if (FAttiva == aWb)
				return;
			Workbook vLasciata = FAttiva;
			FAttiva = aWb;
			FOrdine.Remove(aWb);
			if (aWb != null)
				FOrdine.Add(aWb);
			if (vLasciata != null && WorkbookDeactivate != null)
				WorkbookDeactivate(vLasciata);
			if (aWb != null && WindowActivate != null)
				WindowActivate(aWb, aWb.Finestra);
			CommandBars.Aggiorna();
		}

		internal bool PrimaDiSalvare(Workbook aWb, bool aSaveAsUI)
		{
			bool vCancel = false;
			if (WorkbookBeforeSave != null)
				WorkbookBeforeSave(aWb, aSaveAsUI, ref vCancel);
			return !vCancel;
		}

		internal bool PrimaDiChiudere(Workbook aWb)
		{
			bool vCancel = false;
			if (WorkbookBeforeClose != null)
				WorkbookBeforeClose(aWb, ref vCancel);
			return !vCancel;
		}

		internal void Aperta(Workbook aWb, bool aNuova)
		{
			Attiva(aWb);
			if (aNuova && NewWorkbook != null)
				NewWorkbook(aWb);
			if (!aNuova && WorkbookOpen != null)
				WorkbookOpen(aWb);
		}

		internal void Chiusa(Workbook aWb)
		{
			FOrdine.Remove(aWb);
			if (FAttiva == aWb)
				Attiva(FOrdine.LastOrDefault());
		}
	}

	public class ApplicationClass : Application { }

	public class Workbooks : IEnumerable
	{
		private Application FApp;
		private List<Workbook> FLista = new List<Workbook>();
		private int FNuove;

		internal Workbooks(Application aApp) { FApp = aApp; }

		public int Count { get { return FLista.Count; } }
		/// <summary>
		/// Only a number works as the index in this stub: Convert.ToInt32 throws FormatException on
		/// a workbook's name, which Excel also accepts.
		/// </summary>
		public Workbook this[object Index] { get { return FLista[Convert.ToInt32(Index) - 1]; } }
		public IEnumerator GetEnumerator() { return FLista.ToList().GetEnumerator(); }

		/// <summary>A new workbook, copy of the template file, named after it as Excel does (Documento1).</summary>
		public Workbook Add(object Template)
		{
			string vFile = Convert.ToString(Template);
			FNuove++;
			Workbook vWb = Workbook.Leggi(FApp, vFile);
			vWb.Name = System.IO.Path.GetFileNameWithoutExtension(vFile) + FNuove;
			return Aggiungi(vWb, true);
		}

		public Workbook Open(string Filename)
		{
			string vFile = System.IO.Path.GetFullPath(Filename);
			foreach (Workbook vAperta in FLista)
				if (vAperta.FullName == vFile)
				{
					vAperta.Activate();
					return vAperta;
				}
			Workbook vWb = Workbook.Leggi(FApp, vFile);
			vWb.Name = System.IO.Path.GetFileName(vFile);
			vWb.Path = System.IO.Path.GetDirectoryName(vFile);
			return Aggiungi(vWb, false);
		}

		private Workbook Aggiungi(Workbook aWb, bool aNuova)
		{
			aWb.Finestra.Caption = aWb.Name;
			aWb.Saved = true;
			FLista.Add(aWb);
			FApp.Aperta(aWb, aNuova);
			return aWb;
		}

		internal void Togli(Workbook aWb)
		{
			FLista.Remove(aWb);
			FApp.Chiusa(aWb);
		}
	}

	public class Window
	{
		public object Caption = "";
		public XlWindowState WindowState = XlWindowState.xlNormal;
		public double Top = 0;
		public double Left = 0;
		public double Width = 800;
		public double Height = 600;
	}

	public class Workbook
	{
		private static readonly XNamespace SS = "urn:schemas-microsoft-com:office:spreadsheet";
		private static readonly XNamespace X2 = "http://schemas.microsoft.com/office/excel/2003/xml";
		private Application FApp;
		internal Window Finestra = new Window();
		public string Name = "";
		public string Path = "";
		public bool Saved = true;
		public Sheets Sheets = new Sheets();
		public XmlMaps XmlMaps = new XmlMaps();
		public SmartDocument SmartDocument = new SmartDocument();

		public event WorkbookEvents_BeforeXmlImportEventHandler BeforeXmlImport;
		public event WorkbookEvents_AfterXmlImportEventHandler AfterXmlImport;

		public Application Application { get { return FApp; } }
		public string FullName { get { return Path == "" ? Name : System.IO.Path.Combine(Path, Name); } }

		/// <summary>The first sheet that is not hidden.</summary>
		public object ActiveSheet
		{
			// This stub gives the first visible sheet, whereas Excel gives whichever sheet is
			// active, which may be any visible one.
			get { return Sheets.Lista.FirstOrDefault(s => s.Visible == XlSheetVisibility.xlSheetVisible); }
		}

		public void Activate() { FApp.Attiva(this); }

		/// <summary>Raises WorkbookBeforeSave, then writes the file; a workbook never saved goes to the current folder.</summary>
		public void Save()
		{
			if (Path == "")
			{
				SaveAs(System.IO.Path.Combine(Environment.CurrentDirectory, Name + ".xls"));
				return;
			}
			if (FApp.PrimaDiSalvare(this, false))
				Scrivi();
		}

		public void SaveAs(object Filename)
		{
			if (!FApp.PrimaDiSalvare(this, true))
				return;
			string vFile = System.IO.Path.GetFullPath(Convert.ToString(Filename));
			Name = System.IO.Path.GetFileName(vFile);
			Path = System.IO.Path.GetDirectoryName(vFile);
			Finestra.Caption = Name;
			Scrivi();
		}

		/// <summary>Raises WorkbookBeforeClose and closes unless it was cancelled.</summary>
		public void Close()
		{
			// This stub closes at once even when Saved is false; Excel, with DisplayAlerts on,
			// first asks whether to save the changes.
			if (FApp.PrimaDiChiudere(this))
				FApp.Workbooks.Togli(this);
		}

		internal bool PrimaDiImportare(XmlMap aMap, string aUrl)
		{
			bool vCancel = false;
			if (BeforeXmlImport != null)
				BeforeXmlImport(aMap, aUrl, false, ref vCancel);
			return !vCancel;
		}

		internal void DopoImportato(XmlMap aMap)
		{
			if (AfterXmlImport != null)
				AfterXmlImport(aMap, false, XlXmlImportResult.xlXmlImportSuccess);
		}

		internal static Workbook Leggi(Application aApp, string aFile)
		{
			Workbook vWb = new Workbook();
			vWb.FApp = aApp;
			XElement vRadice = XDocument.Load(aFile).Root;
			XElement vSoluzione = vRadice.Element(X2 + "SmartDocument");
			if (vSoluzione != null)
			{
				vWb.SmartDocument.SolutionID = (string)vSoluzione.Attribute(X2 + "SolutionID") ?? "";
				vWb.SmartDocument.SolutionURL = (string)vSoluzione.Attribute(X2 + "SolutionURL") ?? "";
			}
			foreach (XElement vMappa in vRadice.Elements(X2 + "MapInfo").Elements(X2 + "Map"))
				vWb.XmlMaps.Lista.Add(new XmlMap(vWb, (string)vMappa.Attribute(X2 + "ID"), (string)vMappa.Attribute(X2 + "RootElement"), (string)vMappa.Attribute(X2 + "Namespace")));
			foreach (XElement vFoglio in vRadice.Elements(SS + "Worksheet"))
			{
				Worksheet vWs = new Worksheet(vWb, (string)vFoglio.Attribute(SS + "Name"));
				vWs.Visible = (XlSheetVisibility)Enum.Parse(typeof(XlSheetVisibility), "xl" + ((string)vFoglio.Attribute(SS + "Visible") ?? "SheetVisible"));
				vWs.ProtectContents = (string)vFoglio.Attribute(SS + "Protected") == "1";
				int vRiga = 0;
				foreach (XElement vRow in vFoglio.Elements(SS + "Table").Elements(SS + "Row"))
				{
					vRiga = (int?)vRow.Attribute(SS + "Index") ?? vRiga + 1;
					int vCol = 0;
					foreach (XElement vCell in vRow.Elements(SS + "Cell"))
					{
						vCol = (int?)vCell.Attribute(SS + "Index") ?? vCol + 1;
						XElement vData = vCell.Element(SS + "Data");
						if (vData != null)
							vWs.Cella(vRiga, vCol).Valore = (string)vData.Attribute(SS + "Type") == "Number" ? (object)(double)vData : vData.Value;
					}
				}
				foreach (XElement vLista in vFoglio.Elements(X2 + "ListObject"))
				{
					XmlMap vMappa = vWb.XmlMaps.Lista.First(m => m.Name == (string)vLista.Attribute(X2 + "Map"));
					vWs.ListObjects.Lista.Add(new ListObject(vWs, vMappa, (int)vLista.Attribute(X2 + "Row"), (int)vLista.Attribute(X2 + "Column"),
						(int)vLista.Attribute(X2 + "Rows"), vLista.Elements(X2 + "ListColumn").Select(c => (string)c.Attribute(X2 + "Name")).ToList()));
				}
				vWb.Sheets.Lista.Add(vWs);
			}
			return vWb;
		}

		/// <summary>
		/// This stub writes XML Spreadsheet 2003 whatever the file's extension, and keeps only
		/// values, visibility, protection, maps and tables. Alignment, number formats, row heights
		/// and pictures are lost on saving, where Excel keeps them all.
		/// </summary>
		private void Scrivi()
		{
			XElement vRadice = new XElement(SS + "Workbook", new XAttribute("xmlns", SS), new XAttribute(XNamespace.Xmlns + "ss", SS), new XAttribute(XNamespace.Xmlns + "x2", X2));
			if (SmartDocument.SolutionID != "" || SmartDocument.SolutionURL != "")
				vRadice.Add(new XElement(X2 + "SmartDocument", new XAttribute(X2 + "SolutionID", SmartDocument.SolutionID), new XAttribute(X2 + "SolutionURL", SmartDocument.SolutionURL)));
			vRadice.Add(new XElement(X2 + "MapInfo", XmlMaps.Lista.Select(m => new XElement(X2 + "Map",
				new XAttribute(X2 + "ID", m.Name), new XAttribute(X2 + "RootElement", m.RootElementName), new XAttribute(X2 + "Namespace", m.RootElementNamespace.Uri)))));
			foreach (Worksheet vWs in Sheets.Lista)
			{
				XElement vTabella = new XElement(SS + "Table");
				foreach (var vRiga in vWs.Celle.Where(c => c.Value.Valore != null).GroupBy(c => c.Key / Worksheet.COLONNE).OrderBy(g => g.Key))
					vTabella.Add(new XElement(SS + "Row", new XAttribute(SS + "Index", vRiga.Key), vRiga.OrderBy(c => c.Key).Select(c => new XElement(SS + "Cell",
						new XAttribute(SS + "Index", c.Key % Worksheet.COLONNE),
						new XElement(SS + "Data", new XAttribute(SS + "Type", c.Value.Valore is string ? "String" : "Number"), Convert.ToString(c.Value.Valore, System.Globalization.CultureInfo.InvariantCulture))))));
				vRadice.Add(new XElement(SS + "Worksheet", new XAttribute(SS + "Name", vWs.Name),
					new XAttribute(SS + "Visible", vWs.Visible.ToString().Substring(2)), vWs.ProtectContents ? new XAttribute(SS + "Protected", "1") : null, vTabella,
					vWs.ListObjects.Lista.Select(l => new XElement(X2 + "ListObject", new XAttribute(X2 + "Map", l.Mappa.Name), new XAttribute(X2 + "Row", l.Riga),
						new XAttribute(X2 + "Column", l.Colonna), new XAttribute(X2 + "Rows", l.Righe), l.Colonne.Select(c => new XElement(X2 + "ListColumn", new XAttribute(X2 + "Name", c)))))));
			}
			new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""), vRadice).Save(FullName);
			Saved = true;
		}
	}

	public class Sheets
	{
		internal List<Worksheet> Lista = new List<Worksheet>();
		public int Count { get { return Lista.Count; } }
		/// <summary>
		/// As with Workbooks, a sheet's name as the index throws FormatException in this stub,
		/// where Excel accepts it.
		/// </summary>
		public object this[object Index] { get { return Lista[Convert.ToInt32(Index) - 1]; } }
	}

	internal class Cella
	{
		public object Valore;
		public object Allineamento;
		public object Formato;
	}

	public class Worksheet
	{
		internal const long COLONNE = 16384;
		internal const double ALTEZZA_RIGA = 15;
		internal const double LARGHEZZA_COLONNA = 48;
		internal Workbook Libro;
		internal Dictionary<long, Cella> Celle = new Dictionary<long, Cella>();
		internal Dictionary<int, double> Altezze = new Dictionary<int, double>();
		public string Name;
		public XlSheetVisibility Visible = XlSheetVisibility.xlSheetVisible;
		public bool ProtectContents;
		public ListObjects ListObjects = new ListObjects();
		public Shapes Shapes = new Shapes();
		public Range Selezione;

		internal Worksheet(Workbook aWb, string aName)
		{
			Libro = aWb;
			Name = aName;
		}

		public Range Cells { get { return new Range(this, 1, 1, 1048576, (int)COLONNE - 1); } }

		/// <summary>
		/// This stub ignores the password, so protection here asks for none when lifted, unlike
		/// Excel.
		/// </summary>
		public void Protect(object Password) { ProtectContents = true; }

		public object Pictures(object Index) { return Shapes.Lista[Convert.ToInt32(Index) - 1]; }

		internal Cella Cella(int aRiga, int aCol)
		{
			long vChiave = aRiga * COLONNE + aCol;
			if (!Celle.ContainsKey(vChiave))
				Celle[vChiave] = new Cella();
			return Celle[vChiave];
		}

		internal double AltezzaRiga(int aRiga)
		{
			return Altezze.ContainsKey(aRiga) ? Altezze[aRiga] : ALTEZZA_RIGA;
		}
	}

	/// <summary>A block of cells from (R1, C1) to (R2, C2) of a sheet.</summary>
	public class Range
	{
		internal Worksheet Foglio;
		internal int R1, C1, R2, C2;

		internal Range(Worksheet aFoglio, int aR1, int aC1, int aR2, int aC2)
		{
			Foglio = aFoglio;
			R1 = aR1; C1 = aC1; R2 = aR2; C2 = aC2;
		}

		private IEnumerable<Cella> Tutte()
		{
			for (int r = R1; r <= R2; r++)
				for (int c = C1; c <= C2; c++)
					yield return Foglio.Cella(r, c);
		}

		public object Value2
		{
			// This stub returns the top-left cell's value for any range; Excel returns a
			// two-dimensional array when the range has more than one cell.
			get { return Foglio.Cella(R1, C1).Valore; }
			set
			{
				foreach (Cella vCella in Tutte())
					vCella.Valore = value;
				Foglio.Libro.Saved = false;
			}
		}

		public object HorizontalAlignment
		{
			get { return Foglio.Cella(R1, C1).Allineamento; }
			set { foreach (Cella vCella in Tutte()) vCella.Allineamento = value; }
		}

		public object NumberFormat
		{
			get { return Foglio.Cella(R1, C1).Formato; }
			set { foreach (Cella vCella in Tutte()) vCella.Formato = value; }
		}

		public Range Cells { get { return this; } }
		public Range Rows { get { return this; } }

		/// <summary>One-based, relative to the top-left cell.</summary>
		public object this[object RowIndex, object ColumnIndex]
		{
			get
			{
				int r = R1 + Convert.ToInt32(RowIndex) - 1;
				int c = C1 + Convert.ToInt32(ColumnIndex) - 1;
				return new Range(Foglio, r, c, r, c);
			}
		}

		/// <summary>An A1 address such as "C1:C9", relative to the top-left cell.</summary>
		public Range this[string Address]
		{
			get
			{
				string[] vParti = Address.Split(':');
				int[] vInizio = Indirizzo(vParti[0]);
				int[] vFine = Indirizzo(vParti[vParti.Length - 1]);
				return new Range(Foglio, R1 + vInizio[0] - 1, C1 + vInizio[1] - 1, R1 + vFine[0] - 1, C1 + vFine[1] - 1);
			}
		}

		private static int[] Indirizzo(string aCella)
		{
			int vCol = 0, i = 0;
			for (; i < aCella.Length && char.IsLetter(aCella[i]); i++)
				vCol = vCol * 26 + char.ToUpper(aCella[i]) - 'A' + 1;
			return new int[] { int.Parse(aCella.Substring(i)), vCol };
		}

		public double Left { get { return (C1 - 1) * Worksheet.LARGHEZZA_COLONNA; } }
		public double Width { get { return (C2 - C1 + 1) * Worksheet.LARGHEZZA_COLONNA; } }
		public double Top { get { return Enumerable.Range(1, R1 - 1).Sum(r => Foglio.AltezzaRiga(r)); } }
		public double Height { get { return Enumerable.Range(R1, R2 - R1 + 1).Sum(r => Foglio.AltezzaRiga(r)); } }

		public double RowHeight
		{
			get { return Foglio.AltezzaRiga(R1); }
			set { for (int r = R1; r <= R2; r++) Foglio.Altezze[r] = value; }
		}

		public void AutoFit()
		{
			// This stub only restores the 15-point default height, where Excel measures each row's
			// content.
			for (int r = R1; r <= R2; r++)
				Foglio.Altezze.Remove(r);
		}

		public void Clear()
		{
			foreach (long vChiave in Foglio.Celle.Keys.ToList())
			{
				long r = vChiave / Worksheet.COLONNE, c = vChiave % Worksheet.COLONNE;
				if (r >= R1 && r <= R2 && c >= C1 && c <= C2)
					Foglio.Celle.Remove(vChiave);
			}
			Foglio.Libro.Saved = false;
		}

		public void Copy() { Foglio.Libro.Application.Appunti = this; }

		/// <summary>Pastes the formats of the copied cell into every cell of this range.</summary>
		public void PasteSpecial(XlPasteType Paste, XlPasteSpecialOperation Operation, object SkipBlanks, object Transpose)
		{
			// This stub ignores Operation, SkipBlanks and Transpose. It copies only the alignment
			// and number format of the copied range's top-left cell onto every cell, where Excel
			// pastes each copied cell's full formatting in its own place.
			Range vCopia = Foglio.Libro.Application.Appunti;
			HorizontalAlignment = vCopia.HorizontalAlignment;
			NumberFormat = vCopia.NumberFormat;
		}

		public void Select() { Foglio.Selezione = this; }
	}

	/// <summary>The data rows of a table: reached also as DataBodyRange.Range["C1:C9"].</summary>
	public class CorpoTabella : Range
	{
		internal CorpoTabella(Worksheet aFoglio, int aR1, int aC1, int aR2, int aC2) : base(aFoglio, aR1, aC1, aR2, aC2) { }
		public Range Range { get { return this; } }
	}

	public class ListObjects
	{
		internal List<ListObject> Lista = new List<ListObject>();
		public ListObject this[object Index] { get { return Lista[Convert.ToInt32(Index) - 1]; } }
	}

	/// <summary>A table bound to an XML map: header in row Riga, data rows below it, one column an attribute.</summary>
	public class ListObject
	{
		internal Worksheet Foglio;
		internal XmlMap Mappa;
		internal int Riga, Colonna, Righe;
		internal List<string> Colonne;

		internal ListObject(Worksheet aFoglio, XmlMap aMappa, int aRiga, int aColonna, int aRighe, List<string> aColonne)
		{
			Foglio = aFoglio; Mappa = aMappa; Riga = aRiga; Colonna = aColonna; Righe = aRighe; Colonne = aColonne;
		}

		private int UltimaColonna { get { return Colonna + Colonne.Count - 1; } }

		public CorpoTabella DataBodyRange { get { return new CorpoTabella(Foglio, Riga + 1, Colonna, Riga + Righe, UltimaColonna); } }
		public ListRows ListRows { get { return new ListRows(this); } }
		public ListColumns ListColumns { get { return new ListColumns(this); } }

		internal Range Riga_(int aIndice)
		{
			if (aIndice < 1 || aIndice > Righe)
				throw new ArgumentOutOfRangeException("Index");
			return new Range(Foglio, Riga + aIndice, Colonna, Riga + aIndice, UltimaColonna);
		}

		/// <summary>One row an item element, its attributes in the table's column order; at least one row stays.</summary>
		internal void Riempi(List<XElement> aVoci)
		{
			DataBodyRange.Clear();
			Righe = Math.Max(1, aVoci.Count);
			for (int i = 0; i < aVoci.Count; i++)
				for (int j = 0; j < Colonne.Count; j++)
					Foglio.Cella(Riga + 1 + i, Colonna + j).Valore = (string)aVoci[i].Attribute(Colonne[j]) ?? "";
		}
	}

	public class ListRow
	{
		public Range Range;
	}

	public class ListRows
	{
		private ListObject FLista;
		internal ListRows(ListObject aLista) { FLista = aLista; }
		public int Count { get { return FLista.Righe; } }
		public ListRow this[object Index] { get { return new ListRow { Range = FLista.Riga_(Convert.ToInt32(Index)) }; } }
	}

	public class ListColumn
	{
		public Range Range;
	}

	public class ListColumns
	{
		private ListObject FLista;
		internal ListColumns(ListObject aLista) { FLista = aLista; }
		public ListColumn this[object Index]
		{
			get
			{
				int c = FLista.Colonna + Convert.ToInt32(Index) - 1;
				return new ListColumn { Range = new Range(FLista.Foglio, FLista.Riga, c, FLista.Riga + FLista.Righe, c) };
			}
		}
	}

	public class XmlNamespace
	{
		public string Uri;
	}

	public class XmlMaps
	{
		internal List<XmlMap> Lista = new List<XmlMap>();
		public int Count { get { return Lista.Count; } }
		public XmlMap this[object Index] { get { return Lista[Convert.ToInt32(Index) - 1]; } }
	}

	public class XmlMap
	{
		private Workbook FLibro;
		public string Name;
		public string RootElementName;
		public XmlNamespace RootElementNamespace;

		internal XmlMap(Workbook aLibro, string aName, string aRoot, string aNamespace)
		{
			FLibro = aLibro;
			Name = aName;
			RootElementName = aRoot;
			RootElementNamespace = new XmlNamespace { Uri = aNamespace };
		}

		/// <summary>
		/// Overwrite is ignored here as in ImportXml: each bound table is cleared and refilled,
		/// whereas Excel appends the rows when Overwrite is false.
		/// </summary>
		public XlXmlImportResult Import(string Url, object Overwrite)
		{
			return Importa(System.IO.File.ReadAllText(Url), Url);
		}

		public XlXmlImportResult ImportXml(string XmlData, object Overwrite)
		{
			return Importa(XmlData, "");
		}

		/// <summary>Fills every table bound to this map with the item elements under the root.</summary>
		private XlXmlImportResult Importa(string aXml, string aUrl)
		{
			XElement vRadice = XElement.Parse(aXml);
			if (vRadice.Name != XName.Get(RootElementName, RootElementNamespace.Uri))
				throw new InvalidOperationException("L'XML non corrisponde al mapping " + Name);
			if (!FLibro.PrimaDiImportare(this, aUrl))
				return XlXmlImportResult.xlXmlImportSuccess;
			foreach (Worksheet vWs in FLibro.Sheets.Lista)
				foreach (ListObject vLista in vWs.ListObjects.Lista.Where(l => l.Mappa == this))
					vLista.Riempi(vRadice.Elements().ToList());
			FLibro.Saved = false;
			FLibro.DopoImportato(this);
			return XlXmlImportResult.xlXmlImportSuccess;
		}
	}

	public class Shapes
	{
		internal List<Shape> Lista = new List<Shape>();
		public int Count { get { return Lista.Count; } }

		/// <summary>Saved with the document, the picture's bytes are read now, so the file may go.</summary>
		public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
		{
			Picture vImmagine = new Picture { Left = Left, Top = Top, Width = Width, Height = Height, File = Filename, Forme = this };
			if (SaveWithDocument == MsoTriState.msoTrue)
				vImmagine.Dati = System.IO.File.ReadAllBytes(Filename);
			Lista.Add(vImmagine);
			return vImmagine;
		}
	}

	public class Shape
	{
		internal Shapes Forme;
		public float Left, Top, Width, Height;
		public string File;
		public byte[] Dati;
		public XlPlacement Placement;
		public void Delete() { Forme.Lista.Remove(this); }
	}

	public class Picture : Shape { }
}
