// Stand-in for Word's interop assembly (Microsoft.Office.Interop.Word): an in-memory Word whose documents
// are read and written as Word 2003 XML files, with their variables, fields and the attached schema's root
// node. Only the members that the add-ins call; not Word's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
	public enum WdCursorType { wdCursorWait = 0, wdCursorNormal = 2 }
	public enum WdTaskPanes { wdTaskPaneDocumentActions = 7 }
	public enum WdFieldType { wdFieldInclude = 36 }
	public enum WdProtectionType { wdNoProtection = -1, wdAllowOnlyRevisions = 0, wdAllowOnlyComments = 1, wdAllowOnlyFormFields = 2, wdAllowOnlyReading = 3 }

	public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
	public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
	public delegate void ApplicationEvents4_DocumentChangeEventHandler();
	public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
	public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);
	public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);

	/// <summary>One Word application; `new ApplicationClass()` starts another one.</summary>
	public class Application
	{
		private const string FILTRO = "Documento Word (*.doc)|*.doc|Documento XML (*.xml)|*.xml|Tutti i file (*.*)|*.*";
		public Documents Documents;
		public CommandBars CommandBars = new CommandBars();
		public WdSystem System = new WdSystem();
		public Selection Selection = new Selection();
		public TaskPanes TaskPanes = new TaskPanes();
		public bool Visible;
		private Document FAttivo;
		private Dictionary<MsoFileDialogType, FileDialog> FDialoghi = new Dictionary<MsoFileDialogType, FileDialog>();

		public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
		public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
		public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
		public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
		public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
		public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;

		public Application()
		{
			Documents = new Documents(this);
		}

		/// <summary>With no document open Word refuses it with a COM error.</summary>
		public Document ActiveDocument
		{
			get
			{
				if (FAttivo == null)
					throw new global::System.Runtime.InteropServices.COMException("Nessun documento aperto.");
				return FAttivo;
			}
		}
		public Window ActiveWindow { get { return FAttivo == null ? null : FAttivo.Finestra; } }

		/// <summary>The same dialog object for each type, as Office hands out.</summary>
		public FileDialog get_FileDialog(MsoFileDialogType fileDialogType)
		{
			if (!FDialoghi.ContainsKey(fileDialogType))
			{
				Action<string> vEsegui = delegate (string aFile) { Documents.Open(aFile); };
				if (fileDialogType == MsoFileDialogType.msoFileDialogSaveAs)
					vEsegui = delegate (string aFile) { FAttivo.SaveAs(aFile); };
				FDialoghi[fileDialogType] = new FileDialog(fileDialogType, FILTRO, vEsegui);
			}
			return FDialoghi[fileDialogType];
		}

		/// <summary>Makes aDoc the active document: WindowActivate, DocumentChange, then the command bars update.</summary>
		internal void Attiva(Document aDoc)
		{
			if (FAttivo == aDoc)
				return;
			FAttivo = aDoc;
			if (aDoc != null && WindowActivate != null)
				WindowActivate(aDoc, aDoc.Finestra);
			if (DocumentChange != null)
				DocumentChange();
			CommandBars.Aggiorna();
		}

		internal bool PrimaDiSalvare(Document aDoc)
		{
			bool vSaveAsUI = false, vCancel = false;
			if (DocumentBeforeSave != null)
				DocumentBeforeSave(aDoc, ref vSaveAsUI, ref vCancel);
			return !vCancel;
		}

		internal bool PrimaDiChiudere(Document aDoc)
		{
			bool vCancel = false;
			if (DocumentBeforeClose != null)
				DocumentBeforeClose(aDoc, ref vCancel);
			return !vCancel;
		}

		internal void Aperto(Document aDoc, bool aNuovo)
		{
			Attiva(aDoc);
			if (aNuovo && NewDocument != null)
				NewDocument(aDoc);
			if (!aNuovo && DocumentOpen != null)
				DocumentOpen(aDoc);
		}

		internal void Chiuso(Document aDoc)
		{
			if (FAttivo == aDoc)
				Attiva(Documents.Count > 0 ? Documents.Ultimo : null);
		}
	}

	public class ApplicationClass : Application { }

	public class WdSystem
	{
		public WdCursorType Cursor = WdCursorType.wdCursorNormal;
	}

	public class TaskPanes
	{
		private Dictionary<WdTaskPanes, TaskPane> FRiquadri = new Dictionary<WdTaskPanes, TaskPane>();
		public TaskPane this[WdTaskPanes Index]
		{
			get
			{
				if (!FRiquadri.ContainsKey(Index))
					FRiquadri[Index] = new TaskPane();
				return FRiquadri[Index];
			}
		}
	}

	public class TaskPane
	{
		public bool Visible;
	}

	public class Selection
	{
		public Range Range;
	}

	public class Window
	{
		public object Caption = "";
	}

	public class Documents : IEnumerable
	{
		private Application FApp;
		private List<Document> FLista = new List<Document>();
		private int FNuovi;

		internal Documents(Application aApp) { FApp = aApp; }

		public int Count { get { return FLista.Count; } }
		internal Document Ultimo { get { return FLista[FLista.Count - 1]; } }
		public IEnumerator GetEnumerator() { return FLista.ToList().GetEnumerator(); }

		/// <summary>A new document, copy of the template file when one is given, named as Word does (Documento1).</summary>
		public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
		{
			// NewTemplate, DocumentType and Visible are ignored in this stub. A template is read
			// as a Word 2003 XML file, not opened as a Word template.
			Document vDoc = Template is string ? Document.Leggi(FApp, (string)Template) : new Document(FApp);
			FNuovi++;
			vDoc.Name = "Documento" + FNuovi;
			return Aggiungi(vDoc, true);
		}

		/// <summary>
		/// Only Word 2003 XML files load here, because XDocument.Load throws on anything else. Word
		/// also opens binary .doc files.
		/// </summary>
		public Document Open(string FileName)
		{
			string vFile = Path.GetFullPath(FileName);
			foreach (Document vAperto in FLista)
				if (vAperto.FullName == vFile)
				{
					vAperto.Activate();
					return vAperto;
				}
			Document vDoc = Document.Leggi(FApp, vFile);
			vDoc.Name = Path.GetFileName(vFile);
			vDoc.Path = Path.GetDirectoryName(vFile);
			return Aggiungi(vDoc, false);
		}

		private Document Aggiungi(Document aDoc, bool aNuovo)
		{
			aDoc.Finestra.Caption = aDoc.Name;
			aDoc.Saved = true;
			FLista.Add(aDoc);
			FApp.Aperto(aDoc, aNuovo);
			return aDoc;
		}

		internal void Togli(Document aDoc)
		{
			FLista.Remove(aDoc);
			FApp.Chiuso(aDoc);
		}
	}

	/// <summary>
	/// A document: its text, the fields after it, its variables, and the root node of the attached
	/// schema, whose namespace is the expansion pack's SolutionID.
	/// </summary>
	public class Document
	{
		private static readonly XNamespace W = "http://schemas.microsoft.com/office/word/2003/wordml";
		private Application FApp;
		internal Window Finestra = new Window();
		internal string Testo = "";
		internal List<Field> Campi = new List<Field>();
		internal XName Radice;
		public string Name = "";
		public string Path = "";
		public bool Saved = true;
		public Variables Variables;
		public XMLNodes XMLNodes;
		public Tables Tables = new Tables();
		public SmartDocument SmartDocument = new SmartDocument();
		public WdProtectionType ProtectionType = WdProtectionType.wdNoProtection;

		internal Document(Application aApp)
		{
			FApp = aApp;
			Variables = new Variables(this);
			XMLNodes = new XMLNodes(this);
		}

		public Application Application { get { return FApp; } }
		public string FullName { get { return Path == "" ? Name : global::System.IO.Path.Combine(Path, Name); } }
		internal string TestoCompleto { get { return Testo + string.Concat(Campi.Select(f => f.Result)); } }
		public Range Content { get { return new Range(this, 0, TestoCompleto.Length); } }

		/// <summary>
		/// A missing Start or End fails in Convert.ToInt32 here. Word treats a missing Start or End
		/// as the start or end of the document.
		/// </summary>
		public Range Range(ref object Start, ref object End)
		{
			return new Range(this, Convert.ToInt32(Start), Convert.ToInt32(End));
		}

		public void Activate() { FApp.Attiva(this); }

		/// <summary>Raises DocumentBeforeSave, then writes the file; a document never saved goes to the current folder.</summary>
		public void Save()
		{
			// Word shows the Save As dialog for a document that has never been saved. This stub
			// names the file itself in the current folder, shows no dialog, and always passes
			// SaveAsUI as false.
			if (Path == "")
				SaveAs(global::System.IO.Path.Combine(Environment.CurrentDirectory, Name + ".doc"));
			else if (FApp.PrimaDiSalvare(this))
				Scrivi();
		}

		/// <summary>
		/// This stub always writes Word 2003 XML, whatever the extension. Word takes the format
		/// from FileFormat or from its default setting.
		/// </summary>
		public void SaveAs(object FileName)
		{
			if (!FApp.PrimaDiSalvare(this))
				return;
			string vFile = global::System.IO.Path.GetFullPath(Convert.ToString(FileName));
			Name = global::System.IO.Path.GetFileName(vFile);
			Path = global::System.IO.Path.GetDirectoryName(vFile);
			Finestra.Caption = Name;
			Scrivi();
		}

		/// <summary>Raises DocumentBeforeClose and closes unless it was cancelled.</summary>
		public void Close()
		{
			// This stub drops unsaved changes without asking. Word prompts to save a document
			// whose Saved flag is false.
			if (FApp.PrimaDiChiudere(this))
				FApp.Documents.Togli(this);
		}

		/// <summary>
		/// This stub ignores the password and the other arguments. Word stores the password and
		/// requires it on Unprotect.
		/// </summary>
		public void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock)
		{
			ProtectionType = Type;
		}

		/// <summary>
		/// Any password lifts the protection in this stub. Word fails when the password is wrong.
		/// </summary>
		public void Unprotect(ref object Password)
		{
			ProtectionType = WdProtectionType.wdNoProtection;
		}

		internal static Document Leggi(Application aApp, string aFile)
		{
			Document vDoc = new Document(aApp);
			XElement vRadice = XDocument.Load(aFile).Root;
			foreach (XElement vVar in vRadice.Elements(W + "docPr").Elements(W + "docVars").Elements(W + "docVar"))
				vDoc.Variables.Lista.Add(new Variable(vDoc, (string)vVar.Attribute(W + "name"), (string)vVar.Attribute(W + "val")));
			XElement vSchema = vRadice.Elements(W + "docPr").Elements(W + "attachedSchema").FirstOrDefault();
			if (vSchema != null)
				vDoc.SmartDocument.SolutionID = (string)vSchema.Attribute(W + "val");
			XElement vCorpo = vRadice.Element(W + "body");
			XElement vNodo = vCorpo.Elements().FirstOrDefault(e => e.Name.Namespace != W);
			if (vNodo != null)
			{
				vDoc.Radice = vNodo.Name;
				vCorpo = vNodo;
			}
			vDoc.Testo = string.Join("\r", vCorpo.Elements(W + "p").Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value))));
			foreach (XElement vCampo in vCorpo.Elements(W + "fldSimple"))
				vDoc.Campi.Add(new Field(vDoc, (string)vCampo.Attribute(W + "instr"), string.Concat(vCampo.Descendants(W + "t").Select(t => t.Value))));
			return vDoc;
		}

		private void Scrivi()
		{
			XElement vCorpo = new XElement(W + "body");
			XElement vContenuto = Radice == null ? vCorpo : new XElement(Radice);
			if (Radice != null)
				vCorpo.Add(vContenuto);
			foreach (string vParagrafo in Testo.Split('\r'))
				vContenuto.Add(new XElement(W + "p", new XElement(W + "r", new XElement(W + "t", vParagrafo))));
			foreach (Field vCampo in Campi)
				vContenuto.Add(new XElement(W + "fldSimple", new XAttribute(W + "instr", vCampo.Code), new XElement(W + "r", new XElement(W + "t", vCampo.Result))));
			XElement vProprieta = new XElement(W + "docPr",
				SmartDocument.SolutionID == "" ? null : new XElement(W + "attachedSchema", new XAttribute(W + "val", SmartDocument.SolutionID)),
				new XElement(W + "docVars", Variables.Lista.Select(v => new XElement(W + "docVar", new XAttribute(W + "name", v.Name), new XAttribute(W + "val", v.Value)))));
			new XDocument(new XProcessingInstruction("mso-application", "progid=\"Word.Document\""),
				new XElement(W + "wordDocument", new XAttribute(XNamespace.Xmlns + "w", W), vProprieta, vCorpo)).Save(FullName);
			Saved = true;
		}
	}

	public class Variables : IEnumerable
	{
		private Document FDoc;
		internal List<Variable> Lista = new List<Variable>();
		internal Variables(Document aDoc) { FDoc = aDoc; }
		public int Count { get { return Lista.Count; } }
		public IEnumerator GetEnumerator() { return Lista.ToList().GetEnumerator(); }

		/// <summary>Fails, as Word does, when a variable of that name exists already.</summary>
		public Variable Add(string Name, ref object Value)
		{
			if (Lista.Any(v => v.Name == Name))
				throw new InvalidOperationException("La variabile " + Name + " esiste già");
			Variable vVar = new Variable(FDoc, Name, Convert.ToString(Value));
			Lista.Add(vVar);
			FDoc.Saved = false;
			return vVar;
		}
	}

	public class Variable
	{
		private Document FDoc;
		private string FValore;
		public string Name;

		internal Variable(Document aDoc, string aName, string aValore)
		{
			FDoc = aDoc;
			Name = aName;
			FValore = aValore;
		}

		public string Value
		{
			get { return FValore; }
			set { FValore = value; FDoc.Saved = false; }
		}

		public void Delete()
		{
			FDoc.Variables.Lista.Remove(this);
			FDoc.Saved = false;
		}
	}

	public class XMLNode
	{
		internal Document Doc;
		public Range Range { get { return Doc.Content; } }
	}

	/// <summary>The attached schema's nodes: the root node alone.</summary>
	public class XMLNodes
	{
		private Document FDoc;
		internal XMLNodes(Document aDoc) { FDoc = aDoc; }
		public int Count { get { return FDoc.Radice == null ? 0 : 1; } }
		public XMLNode this[object Index]
		{
			get
			{
				if (Convert.ToInt32(Index) != 1 || FDoc.Radice == null)
					throw new ArgumentOutOfRangeException("Index");
				return new XMLNode { Doc = FDoc };
			}
		}
	}

	public class Range
	{
		internal Document Doc;
		public int Start, End;

		internal Range(Document aDoc, int aStart, int aEnd)
		{
			Doc = aDoc;
			Start = aStart;
			End = aEnd;
		}

		public string Text
		{
			get { return Doc.TestoCompleto.Substring(Start, End - Start); }
			set { Doc.Testo = Doc.Testo.Remove(Start, Math.Min(End, Doc.Testo.Length) - Start).Insert(Start, value); }
		}
		public Fields Fields { get { return new Fields(this); } }
		public void Select() { Doc.Application.Selection.Range = this; }
	}

	public class Fields : IEnumerable
	{
		private Range FRange;
		internal Fields(Range aRange) { FRange = aRange; }
		public IEnumerator GetEnumerator() { return FRange.Doc.Campi.ToList().GetEnumerator(); }

		/// <summary>The field takes the place of the range's text; an include field reads the file it names.</summary>
		public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
		{
			// This stub adds the field after all the text, not where the range was. It reads the
			// included file as plain text and ignores PreserveFormatting. Word inserts the field
			// at the range.
			Document vDoc = Range.Doc;
			int vFine = Math.Min(Range.End, vDoc.Testo.Length);
			if (Range.Start < vFine)
				vDoc.Testo = vDoc.Testo.Remove(Range.Start, vFine - Range.Start);
			string vTesto = Convert.ToString(Text);
			string vRisultato = "";
			if ((WdFieldType)Type == WdFieldType.wdFieldInclude)
				vRisultato = File.ReadAllText(vTesto.Replace("\\\\", "\\"));
			Field vCampo = new Field(vDoc, "INCLUDETEXT \"" + vTesto + "\"", vRisultato);
			vDoc.Campi.Add(vCampo);
			vDoc.Saved = false;
			return vCampo;
		}
	}

	public class Field
	{
		private Document FDoc;
		public string Code;
		public string Result;
		public bool ShowCodes;

		internal Field(Document aDoc, string aCode, string aResult)
		{
			FDoc = aDoc;
			Code = aCode;
			Result = aResult;
		}

		public void Delete()
		{
			FDoc.Campi.Remove(this);
			FDoc.Saved = false;
		}
	}

	/// <summary>No document that the add-ins make holds a table: reaching one fails.</summary>
	public class Tables
	{
		public Table this[object Index] { get { throw new NotSupportedException(); } }
	}

	public class Table
	{
		public Cell Cell(int Row, int Column) { throw new NotSupportedException(); }
	}

	public class Cell
	{
		public Range Range { get { throw new NotSupportedException(); } }
	}
}
