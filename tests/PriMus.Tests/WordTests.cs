/*
 * End-to-end tests of the Word add-in, built like the Excel ones. Each WordProva starts its own
 * Word, hands the add-in a MainPriMusX and loads it into every new or opened document, and the
 * tests press pane controls by number. The editor's data is kept in document variables: PD_NUM_VAR
 * holds the count, PD_VAR_0 onwards hold 65000-character hex slices, and PD_VISTA_DOC holds the
 * view. Further cases check that plain Word documents save and close as Word does.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using PriMusWord;
using PriMusXForOffice;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PriMus.Tests
{
	/// <summary>Word with the add-in, as Office drives it, behind the editor's licence check.</summary>
	class WordProva
	{
		public ApplicationClass App = new ApplicationClass();
		public SmartDoc Sd = new SmartDoc();
		public MainPriMusX Main = new MainPriMusX();

		public WordProva()
		{
			// This is set before any document exists, so the add-in's editors appear in
			// Main.Editori.
			Aiuti.Imposta(Sd, "IPriMusXMain", Main);
			App.NewDocument += Inizializza;
			App.DocumentOpen += Inizializza;
		}

		/// <summary>Office's part: the add-in for each document that carries its schema.</summary>
		private void Inizializza(Document aDoc)
		{
			aDoc.SmartDocument.Carica("PriMus-DCFWord", Sd, "Word", aDoc);
		}

		public Document Nuovo(string aTipo)
		{
			// The template resource is written to a file and passed as the template; Missing.Value
			// leaves the other optional arguments at their defaults.
			object vModello = Aiuti.Risorsa(typeof(SmartDoc).Assembly, "PriMusWord.PriMus-DCF for Word (" + aTipo + ").doc");
			object vMancante = Missing.Value;
			return App.Documents.Add(ref vModello, ref vMancante, ref vMancante, ref vMancante);
		}

		public PriMusWordDoc Doc(Document aDoc)
		{
			// Returns the add-in's per-document object from its private FTableObj, or null for a
			// document it never loaded.
			return (PriMusWordDoc)((Hashtable)Aiuti.Campo(Sd, "FTableObj"))[aDoc];
		}

		public EditorPriMusX Editor(Document aDoc)
		{
			return (EditorPriMusX)Doc(aDoc).IEditorX;
		}

		public static string Var(Document aDoc, string aNome)
		{
			// Returns the value of the first variable with that name, or null when there is none.
			return aDoc.Variables.Cast<Variable>().Where(v => v.Name == aNome).Select(v => v.Value).FirstOrDefault();
		}

		public void Click(int aControllo)
		{
			Sd.InvokeControl(aControllo, "Word", null, "", "", 1040);
		}
	}

	public class WordTests
	{
		[Fact]
		public void ApreIlDocumentoEPassaIDatiAllEditor()
		{
			WordProva vPrima = new WordProva();
			Document vDoc = vPrima.Nuovo("Computo");
			EditorPriMusX vEditor = vPrima.Editor(vDoc);
			Aiuti.Carica(vEditor, Aiuti.Dcf(1, 900));
			vEditor.OfficeDataCmpInit(0);
			vPrima.Doc(vDoc).VistaAttiva = 2;
			string vFile = Aiuti.Temp("Computo.doc");
			vDoc.SaveAs(vFile);

			WordProva vProva = new WordProva();
			// A fresh Word and add-in, so the data can come only from the file.
			Document vRiaperto = vProva.App.Documents.Open(vFile);
			Assert.Equal(vEditor.HexData, vProva.Editor(vRiaperto).HexData);
			Assert.Equal(2, vProva.Doc(vRiaperto).VistaAttiva);

			vRiaperto.SmartDocument.RefreshPane();
			// The pane is the same as in Excel: 24 controls, the 1-based view combo at index 14,
			// and view 2 shown as item 3.
			Assert.Equal(24, vRiaperto.SmartDocument.Pannello.Count);
			ControlloPannello vCombo = vRiaperto.SmartDocument.Pannello[14];
			Assert.Equal(new[] { "Dati generali", "Misurazioni", "Prezzi" }, vCombo.Voci);
			Assert.Equal(3, vCombo.Selezionata);
			Assert.Contains("PriMus-DCF for Word", vRiaperto.SmartDocument.Pannello[23].Contenuto);
			Assert.True(vProva.Editor(vRiaperto).Iniettato);
			Assert.Equal(2, vProva.Editor(vRiaperto).Vista);
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}

		[Fact]
		public void NuovoListinoENuovoComputoDaiModelli()
		{
			WordProva vProva = new WordProva();
			vProva.Nuovo("Computo");

			vProva.Click(3);
			Document vListino = vProva.App.ActiveDocument;
			Assert.Equal(2, vProva.App.Documents.Count);
			Assert.Equal("PriMus-DCFWord", vListino.SmartDocument.SolutionID);
			// The new listino holds one XML node.
			Assert.Equal(1, vListino.XMLNodes.Count);
			Assert.Equal(0, vProva.Editor(vListino).TipoDoc);

			vProva.Click(4);
			Assert.Equal(3, vProva.App.Documents.Count);
			Assert.Equal(1, vProva.Editor(vProva.App.ActiveDocument).TipoDoc);
			// No temporary template file is left behind.
			Assert.False(File.Exists(Path.GetTempPath() + "PriMusWord.tmp"));
		}

		[Fact]
		public void ApreIlFileScelto()
		{
			WordProva vPrima = new WordProva();
			Document vSalvato = vPrima.Nuovo("Listino");
			string vFile = Aiuti.Temp("Listino.doc");
			vSalvato.SaveAs(vFile);
			WordProva vProva = new WordProva();
			vProva.Nuovo("Computo");
			// The open dialog will answer with the listino saved by the first Word.
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogOpen).Preimposta(vFile, 3);

			vProva.Click(5);

			Assert.Equal(vFile, vProva.App.ActiveDocument.FullName);
			Assert.Equal(0, vProva.Editor(vProva.App.ActiveDocument).TipoDoc);
		}

		[Fact]
		public void SalvaIDatiNelleVariabiliERiaprendoLiRitrova()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			EditorPriMusX vEditor = vProva.Editor(vDoc);
			Aiuti.Carica(vEditor, Aiuti.Dcf(1, 400));
			string vHex = vEditor.HexData;
			string vFile = Aiuti.Temp("Salvato.doc");
			// A cancelled save-as dialog saves nothing and warns of no format.
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(null, 3);
			using (Messaggi vMsg = new Messaggi())
			{
				vProva.Click(6);
				Assert.Empty(vMsg.Testi);
			}
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(vFile, 1);

			vProva.Click(6);

			// Slices are 65000 characters, rounded up: a hex of 130001 characters gives (130001 +
			// 64999) / 65000 = 3 variables, named PD_VAR_0 to PD_VAR_2.
			int vVar = (vHex.Length + 64999) / 65000;
			Assert.True(File.Exists(vFile));
			Assert.Equal(Convert.ToString(vVar), WordProva.Var(vDoc, "PD_NUM_VAR"));
			Assert.Equal(65000, WordProva.Var(vDoc, "PD_VAR_0").Length);
			Assert.Equal(vHex, string.Concat(Enumerable.Range(0, vVar).Select(i => WordProva.Var(vDoc, "PD_VAR_" + i))));
			// Saving through the add-in leaves no pending changes.
			Assert.True(vDoc.Saved);

			// Word's own save stores the editor's data too: the variables left over are deleted.
			Aiuti.Carica(vEditor, Aiuti.Dcf(0, 1));
			vDoc.Save();
			// A one-row listino fits one variable, so PD_NUM_VAR drops to 1 and PD_VAR_1 is
			// deleted.
			Assert.Equal("1", WordProva.Var(vDoc, "PD_NUM_VAR"));
			Assert.Null(WordProva.Var(vDoc, "PD_VAR_1"));

			WordProva vRiaperto = new WordProva();
			Document vDoc2 = vRiaperto.App.Documents.Open(vFile);
			Assert.Equal(vEditor.HexData, vRiaperto.Editor(vDoc2).HexData);

			// A plain document, active with no estimate in front of it, is saved as Word saves it.
			object vMancante = Missing.Value;
			// A document from Word's default template, without the add-in.
			Document vSemplice = vProva.App.Documents.Add(ref vMancante, ref vMancante, ref vMancante, ref vMancante);
			vSemplice.SaveAs(Aiuti.Temp("Semplice.doc"));
			Assert.True(vSemplice.Saved);
		}

		[Fact]
		public void SalvaConNomeEAvvisaPerIFormatiSenzaAggiunta()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Listino");
			string vFile = Aiuti.Temp("Nuovo nome.xml");
			// The dialog is cancelled: nothing is saved and no message appears.
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(null, 3);
			using (Messaggi vMsg = new Messaggi())
			{
				vProva.Click(7);
				Assert.Empty(vMsg.Testi);
			}
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(vFile, 3);

			using (Messaggi vMsg = new Messaggi())
			{
				vProva.Click(7);
				// An .xml name gets the format warning once, but the file and its data are still
				// saved.
				Assert.Equal(new[] { Constant.FORMAT_NO_DCF }, vMsg.Testi);
			}
			Assert.Equal(vFile, vDoc.FullName);
			Assert.True(File.Exists(vFile));
			Assert.Equal("1", WordProva.Var(vDoc, "PD_NUM_VAR"));
		}

		[Fact]
		public void ChiusuraVetoSiNoAnnulla()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			EditorPriMusX vEditor = vProva.Editor(vDoc);
			// The editor vetoes the close without asking anything.
			vEditor.PuoChiudere = false;
			using (Messaggi vMsg = new Messaggi())
			{
				vDoc.Close();
				Assert.Empty(vMsg.Testi);
			}
			Assert.Equal(1, vProva.App.Documents.Count);

			vEditor.PuoChiudere = true;
			using (Messaggi vMsg = new Messaggi(DialogResult.Cancel))
			{
				vDoc.Close();
				Assert.Single(vMsg.Testi);
			}
			Assert.Equal(1, vProva.App.Documents.Count);

			// Yes saves a document that has its file, then closes it and releases its editor.
			string vFile = Aiuti.Temp("Chiuso.doc");
			vDoc.SaveAs(vFile);
			Aiuti.Carica(vEditor, Aiuti.Dcf(1, 2));
			vEditor.OfficeDataCmpInit(0);
			// Marks the editor as changed, so the close asks whether to save.
			vEditor.Cambiato = true;
			string vHex = vEditor.HexData;
			// The listino keeps vDoc from being the last document; Nuovo made the listino active,
			// so vDoc is activated again.
			Document vAltro = vProva.Nuovo("Listino");
			vDoc.Activate();
			// Yes with a save that fails (the file is open elsewhere) asks again and keeps it open.
			using (new FileStream(vFile, FileMode.Open, FileAccess.Read, FileShare.None))
			using (Messaggi vMsg = new Messaggi(DialogResult.Yes, DialogResult.OK, DialogResult.Cancel))
			{
				vDoc.Close();
				// The three boxes are the question (answered Yes), the failed-save error (OK) and
				// the question again (Cancel).
				Assert.Equal(3, vMsg.Testi.Count);
			}
			Assert.Equal(2, vProva.App.Documents.Count);
			using (Messaggi vMsg = new Messaggi(DialogResult.Yes))
				vDoc.Close();
			Assert.Equal(1, vProva.App.Documents.Count);
			// Only the listino's editor remains.
			Assert.Single(vProva.Main.Editori);
			WordProva vRiaperto = new WordProva();
			Assert.Equal(vHex, vRiaperto.Editor(vRiaperto.App.Documents.Open(vFile)).HexData);

			// No discards; with the last document the editor objects are released.
			using (Messaggi vMsg = new Messaggi(DialogResult.No))
				vAltro.Close();
			Assert.Equal(0, vProva.App.Documents.Count);
			Assert.Empty(vProva.Main.Editori);
			// The add-in drops its main object.
			Assert.Null(Aiuti.Campo(vProva.Sd, "IPriMusXMain"));

			// A plain document closing with no estimate in front of it gets Word's question.
			object vMancante = Missing.Value;
			Document vSemplice = vProva.App.Documents.Add(ref vMancante, ref vMancante, ref vMancante, ref vMancante);
			// The document is marked unsaved, so Word itself asks; No closes it without saving.
			vSemplice.Saved = false;
			using (Messaggi vMsg = new Messaggi(DialogResult.No))
			{
				vSemplice.Close();
				Assert.StartsWith("Salvare le modifiche", vMsg.Testi.Single());
			}
			Assert.Equal(0, vProva.App.Documents.Count);
		}

		[Fact]
		public void FileDCFApreImportaEsportaEImportaDaIndirizzo()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			vDoc.SmartDocument.RefreshPane();
			EditorPriMusX vEditor = vProva.Editor(vDoc);
			vProva.Doc(vDoc).VistaAttiva = 1;

			vEditor.RispostaDialogo = Aiuti.Dcf(1, 2);
			// Control 9 opens the DCF in a second editor of its own.
			vProva.Click(9);
			Assert.Equal(2, vProva.Main.Editori.Count);
			Assert.Equal(2, vProva.Main.Editori[1].RigheVC.Count);

			int vPannelli = vDoc.SmartDocument.Aggiornamenti;
			vEditor.RispostaDialogo = Aiuti.Dcf(0, 3);
			// Importing a listino into the computo changes the type from 1 to 0, rebuilds the pane
			// once, turns view 1 into 2 and brings the rows back in id order.
			vProva.Click(10);
			Assert.Equal(0, vEditor.TipoDoc);
			Assert.Equal(new[] { 10, 11, 12 }, vEditor.RigheVC.Select(r => r.Id));
			Assert.Equal(vPannelli + 1, vDoc.SmartDocument.Aggiornamenti);
			Assert.Equal(2, vProva.Doc(vDoc).VistaAttiva);

			string vEsportato = Aiuti.Temp("esportato.dcf");
			vEditor.RispostaDialogo = vEsportato;
			vProva.Click(11);
			// The exported file matches the editor's XML.
			Assert.Equal(vEditor.Xml().ToString(), System.Xml.Linq.XElement.Load(vEsportato).ToString());

			vEditor.RispostaDialogo = new Uri(Aiuti.Dcf(1, 1)).AbsoluteUri;
			// The import from a file URI turns the document back into a computo.
			vProva.Click(13);
			Assert.Equal(1, vEditor.TipoDoc);
			Assert.Single(vEditor.RigheVC);
		}

		[Fact]
		public void LaVistaDellEditorSegueLaComboELaComboLEditor()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			vDoc.SmartDocument.RefreshPane();
			EditorPriMusX vEditor = vProva.Editor(vDoc);

			// Combo item 3 sets the editor to view 2.
			vProva.Sd.OnListOrComboSelectChange(15, vDoc, 3, "Prezzi");
			Assert.Equal(2, vEditor.Vista);

			vEditor.Vista = 1;
			// The editor's change reaches the document and the combo only on a timer tick, hence
			// the pumping.
			Aiuti.Pompa(1500);
			Assert.Equal(1, vProva.Doc(vDoc).VistaAttiva);
			Assert.Equal(2, vDoc.SmartDocument.Pannello[14].Selezionata);
		}

		[Fact]
		public void LaVistaAttivaInUnNuovoDocumentoWord()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			Aiuti.Carica(vProva.Editor(vDoc), Aiuti.Dcf(1, 2));
			vProva.Doc(vDoc).VistaAttiva = 1;

			// Control 17 opens the view as a new document in the same Word, so two documents are
			// open.
			vProva.Click(17);

			Document vNuovo = vProva.App.ActiveDocument;
			Assert.Equal(2, vProva.App.Documents.Count);
			Assert.StartsWith("{\\rtf1", vNuovo.Content.Text);
			Assert.Contains("Scavo 2", vNuovo.Content.Text);
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}

		[Fact]
		public void LaVistaAttivaInUnaNuovaCartellaExcel()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			Aiuti.Carica(vProva.Editor(vDoc), Aiuti.Dcf(1, 3, Aiuti.Immagine()));
			vProva.Doc(vDoc).VistaAttiva = 1;
			// A print template that can't be written (its temporary file open elsewhere) reports why.
			string vTemp = Path.GetTempPath() + "Documento.tmp";
			using (new FileStream(vTemp, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
			using (Messaggi vMsg = new Messaggi())
			{
				// With Documento.tmp locked, the export fails with a message that names the file.
				vProva.Click(18);
				Assert.Contains("Documento.tmp", vMsg.Testi.First());
			}
			File.Delete(vTemp);
			// The normal cursor is restored even after the failure.
			Assert.Equal(WdCursorType.wdCursorNormal, vProva.App.System.Cursor);

			vProva.Click(18);

			// The workbook is made in the add-in's own Excel, which it keeps in its private
			// ExcelApplication field.
			Excel.Application vExcel = (Excel.Application)Aiuti.Campo(vProva.Sd, "ExcelApplication");
			Excel.Worksheet vFoglio = (Excel.Worksheet)vExcel.ActiveWorkbook.ActiveSheet;
			Excel.ListObject vTabella = vFoglio.ListObjects[1];
			Assert.Equal(3, vTabella.ListRows.Count);
			// Table rows follow id order, so the first is document row 3; row 2, the partial sum,
			// is right-aligned, and row 3 holds the picture, with the row 20 taller than it.
			Assert.Equal("Scavo 3", ((Excel.Range)vTabella.ListRows[1].Range.Cells[1, 3]).Value2);
			Assert.Equal(Excel.Constants.xlRight, ((Excel.Range)vTabella.ListRows[2].Range.Cells[1, 3]).HorizontalAlignment);
			Assert.Equal(1, vFoglio.Shapes.Count);
			Excel.Range vCella = (Excel.Range)vTabella.ListRows[3].Range.Cells[1, 3];
			Assert.Equal(((Excel.Picture)vFoglio.Pictures(1)).Height + 20, vCella.RowHeight);
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}

		[Fact]
		public void InformazioniTolgonoLEditorETornaLoRimostra()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			// Control 22 shows the editor; control 20 takes it out.
			vProva.Click(22);
			Assert.True(vProva.Editor(vDoc).Iniettato);

			vProva.Click(20);
			Assert.False(vProva.Editor(vDoc).Iniettato);
			Assert.False(vProva.Doc(vDoc).IsEdPriMus);

			vProva.Click(22);
			Assert.True(vProva.Editor(vDoc).Iniettato);
		}

		[Fact]
		public void HelpMancanteDaIlMessaggio()
		{
			WordProva vProva = new WordProva();
			vProva.Nuovo("Computo");
			using (Messaggi vMsg = new Messaggi())
			{
				// With no help to open, the message says so.
				vProva.Click(21);
				Assert.Equal(new[] { Constant.INFO_HELP_STR }, vMsg.Testi);
			}
		}

		[Fact]
		public void CambioDocumentoESchemaScollegato()
		{
			WordProva vProva = new WordProva();
			Document vPrimo = vProva.Nuovo("Computo");
			vProva.Click(22);
			Document vSecondo = vProva.Nuovo("Listino");
			vProva.Click(22);
			// After the switch, the first document's toolbox is hidden and the second document's
			// editor is enabled.
			Aiuti.Pompa(300);
			Assert.False(vProva.Editor(vPrimo).ToolBoxVisibile);
			Assert.True(vProva.Editor(vSecondo).Abilitato);

			// Even after being disabled, the first document's editor is enabled again when its
			// document is activated, and the Document Actions pane is shown.
			vProva.Editor(vPrimo).OfficeEnableAppl(false);
			vPrimo.Activate();
			Aiuti.Pompa(300);
			Assert.True(vProva.Editor(vPrimo).Abilitato);
			Assert.False(vProva.Editor(vSecondo).ToolBoxVisibile);
			Assert.True(vProva.App.TaskPanes[WdTaskPanes.wdTaskPaneDocumentActions].Visible);

			vPrimo.SmartDocument.SolutionID = "";
			using (Messaggi vMsg = new Messaggi())
			{
				// A detached schema brings the NO_SOLUTION warning once on a command-bar update.
				vProva.App.CommandBars.Aggiorna();
				Aiuti.Pompa(200);
				Assert.Equal(new[] { Constant.NO_SOLUTION }, vMsg.Testi);
			}
		}

		[Fact]
		public void LaVistaSalvataNonSuperaIPrezzi()
		{
			WordProva vProva = new WordProva();
			Document vDoc = vProva.Nuovo("Computo");
			vProva.Doc(vDoc).VistaAttiva = 3;
			vDoc.SaveAs(Aiuti.Temp("Vista.doc"));
			// View 3 is saved as 2.
			Assert.Equal("2", WordProva.Var(vDoc, "PD_VISTA_DOC"));
		}
	}
}
