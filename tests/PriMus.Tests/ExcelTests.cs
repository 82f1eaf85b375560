/*
 * End-to-end tests of the Excel add-in. Each ExcelProva starts its own Excel, hands the add-in a
 * MainPriMusX through a private field, and loads the add-in into every new or opened workbook, as
 * Office would. The tests then press pane controls by number and inspect the workbook, the editor
 * and the add-in's private state. Saved editor data lives on the fourth sheet: hex slices down
 * column A, their count in B1 and the view in C1. Messaggi answers and records the message boxes,
 * so a modal box never blocks a test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PriMusExcel;
using PriMusXForOffice;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace PriMus.Tests
{
	/// <summary>Excel with the add-in, as Office drives it, behind the editor's licence check.</summary>
	class ExcelProva
	{
		public ApplicationClass App = new ApplicationClass();
		public SmartDoc Sd = new SmartDoc();
		public MainPriMusX Main = new MainPriMusX();

		public ExcelProva()
		{
			// This is set before any workbook exists, so the editors the add-in makes come from
			// Main and show up in Main.Editori, which the close tests count.
			Aiuti.Imposta(Sd, "IPriMusXMain", Main);
			// New workbooks and opened workbooks both get the add-in.
			App.NewWorkbook += Inizializza;
			App.WorkbookOpen += Inizializza;
		}

		/// <summary>Office's part: the add-in for each workbook that carries its schema.</summary>
		private void Inizializza(Workbook aWb)
		{
			aWb.SmartDocument.Carica("PriMus-DCFExcel", Sd, "Excel", aWb);
		}

		public Workbook Nuovo(string aTipo)
		{
			// The template resource is written to a file and the workbook is made from it;
			// NewWorkbook then attaches the add-in. "Computo" gives "PriMusExcel.PriMus-DCF for
			// Excel (Computo).xls".
			return App.Workbooks.Add(Aiuti.Risorsa(typeof(SmartDoc).Assembly, "PriMusExcel.PriMus-DCF for Excel (" + aTipo + ").xls"));
		}

		public PriMusExcelDoc Doc(Workbook aWb)
		{
			// The add-in keeps one document object per workbook in its private Hashtable
			// FTableObj, keyed by the workbook; a workbook it never loaded gives null.
			return (PriMusExcelDoc)((Hashtable)Aiuti.Campo(Sd, "FTableObj"))[aWb];
		}

		public EditorPriMusX Editor(Workbook aWb)
		{
			return (EditorPriMusX)Doc(aWb).IEditorX;
		}

		public static Worksheet Dati(Workbook aWb)
		{
			// The fourth sheet holds the saved data; in a new listino it is named Dati, as a test
			// checks.
			return (Worksheet)aWb.Sheets[4];
		}

		public static object Cella(Workbook aWb, int aRiga, int aCol)
		{
			// Value2 is null for an empty cell.
			return ((Range)Dati(aWb).Cells[aRiga, aCol]).Value2;
		}

		public void Click(int aControllo)
		{
			// Presses pane control aControllo the way Office reports a click, with no target.
			Sd.InvokeControl(aControllo, "Excel", null, "", "", 1040);
		}
	}

	public class ExcelTests
	{
		/// <summary>A saved workbook whose data sheet holds the editor's document in two slices and view 2.</summary>
		private static string FileConDati(string aDcf, out string aHex)
		{
			ExcelProva vPrima = new ExcelProva();
			Workbook vWb = vPrima.Nuovo("Computo");
			EditorPriMusX vEditor = vPrima.Editor(vWb);
			Aiuti.Carica(vEditor, aDcf);
			// aHex is taken after OfficeDataCmpInit(0), so it is exactly the state that is saved
			// below.
			vEditor.OfficeDataCmpInit(0);
			aHex = vEditor.HexData;
			string vFile = Aiuti.Temp("Computo.xls");
			// The view is stored in the file along with the data and read back on open.
			vPrima.Doc(vWb).VistaAttiva = 2;
			vWb.SaveAs(vFile);
			return vFile;
		}

		[Fact]
		public void ApreIlDocumentoEPassaIDatiAllEditor()
		{
			string vHex;
			// 900 rows make the hex longer than one 30000-character slice.
			string vFile = FileConDati(Aiuti.Dcf(1, 900), out vHex);
			// A second ExcelProva has its own Excel and add-in, so the data can come only from the
			// file.
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.App.Workbooks.Open(vFile);

			EditorPriMusX vEditor = vProva.Editor(vWb);
			Assert.Equal(vHex, vEditor.HexData);
			Assert.Equal(2, vProva.Doc(vWb).VistaAttiva);
			// The editor is not placed in the pane until the pane is refreshed.
			Assert.False(vEditor.Iniettato);

			vWb.SmartDocument.RefreshPane();
			// The pane has 24 controls. The view combo, which the add-in calls control 15, sits at
			// index 14; its items are 1-based while views count from 0, so view 2 shows as item 3.
			Assert.Equal(24, vWb.SmartDocument.Pannello.Count);
			ControlloPannello vCombo = vWb.SmartDocument.Pannello[14];
			Assert.Equal(new[] { "Dati generali", "Misurazioni", "Prezzi" }, vCombo.Voci);
			Assert.Equal(3, vCombo.Selezionata);
			Assert.Contains("PriMus-DCF for Excel", vWb.SmartDocument.Pannello[23].Contenuto);
			Assert.True(vEditor.Iniettato);
			Assert.Equal(2, vEditor.Vista);
			// No message dialog was created along the way.
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}

		[Fact]
		public void NuovoListinoENuovoComputoDaiModelli()
		{
			ExcelProva vProva = new ExcelProva();
			vProva.Nuovo("Computo");

			// Control 3 makes a new listino from its template, with TipoDoc 0; control 4 below
			// makes a new computo, with TipoDoc 1.
			vProva.Click(3);
			Workbook vListino = vProva.App.ActiveWorkbook;
			Assert.Equal(2, vProva.App.Workbooks.Count);
			Assert.Equal("PriMus-DCFExcel", vListino.SmartDocument.SolutionID);
			Assert.Equal("Dati", ((Worksheet)vListino.Sheets[4]).Name);
			Assert.Equal(0, vProva.Editor(vListino).TipoDoc);

			vProva.Click(4);
			Assert.Equal(3, vProva.App.Workbooks.Count);
			Assert.Equal(1, vProva.Editor(vProva.App.ActiveWorkbook).TipoDoc);
			// No temporary template file is left behind.
			Assert.False(File.Exists(Path.GetTempPath() + "Documento.tmp"));
		}

		[Fact]
		public void ApreIlFileScelto()
		{
			string vHex;
			string vFile = FileConDati(Aiuti.Dcf(1, 3), out vHex);
			ExcelProva vProva = new ExcelProva();
			vProva.Nuovo("Computo");
			// The open dialog will answer with this file, as if the user had chosen it.
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogOpen).Preimposta(vFile, 1);

			vProva.Click(5);

			Assert.Equal(vFile, vProva.App.ActiveWorkbook.FullName);
			Assert.Equal(vHex, vProva.Editor(vProva.App.ActiveWorkbook).HexData);
		}

		[Fact]
		public void SalvaIDatiDellEditorNelleCelleERiaprendoLiRitrova()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			EditorPriMusX vEditor = vProva.Editor(vWb);
			Aiuti.Carica(vEditor, Aiuti.Dcf(1, 400));
			string vHex = vEditor.HexData;
			string vFile = Aiuti.Temp("Salvato.xls");
			// A cancelled save-as dialog saves nothing and warns of no format.
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(null, 3);
			using (Messaggi vMsg = new Messaggi())
			{
				vProva.Click(6);
				Assert.Empty(vMsg.Testi);
			}
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(vFile, 1);

			vProva.Click(6);

			// Slices are 30000 characters, rounded up: a hex of 60001 characters needs (60001 +
			// 29999) / 30000 = 3 cells. B1 holds the count as text, and the slices joined in order
			// rebuild the hex.
			int vCelle = (vHex.Length + 29999) / 30000;
			Assert.True(File.Exists(vFile));
			Assert.Equal(Convert.ToString(vCelle), ExcelProva.Cella(vWb, 1, 2));
			Assert.Equal(30000, ((string)ExcelProva.Cella(vWb, 1, 1)).Length);
			Assert.Equal(vHex, string.Concat(Enumerable.Range(1, vCelle).Select(r => ExcelProva.Cella(vWb, r, 1))));
			// Saving through the add-in leaves the workbook with no pending changes.
			Assert.True(vWb.Saved);

			// Excel's own save stores the editor's data too: the slices left over are cleared.
			Aiuti.Carica(vEditor, Aiuti.Dcf(0, 1));
			vWb.Save();
			// A one-row listino fits one slice, so B1 drops to 1 and A2 is emptied.
			Assert.Equal("1", ExcelProva.Cella(vWb, 1, 2));
			Assert.Null(ExcelProva.Cella(vWb, 2, 1));

			ExcelProva vRiaperto = new ExcelProva();
			Workbook vWb2 = vRiaperto.App.Workbooks.Open(vFile);
			Assert.Equal(vEditor.HexData, vRiaperto.Editor(vWb2).HexData);
			// The document type comes back along with the data.
			Assert.Equal(0, vRiaperto.Editor(vWb2).TipoDoc);
		}

		[Fact]
		public void SalvaConNomeEAvvisaPerIFormatiSenzaAggiunta()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Listino");
			string vFile = Aiuti.Temp("Nuovo nome.xml");
			// With an .xml name the add-in warns once about a format without the add-in, yet it
			// still saves the file and its data.
			vProva.App.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs).Preimposta(vFile, 3);

			using (Messaggi vMsg = new Messaggi())
			{
				vProva.Click(7);
				Assert.Equal(new[] { Constant.FORMAT_NO_DCF }, vMsg.Testi);
			}
			Assert.Equal(vFile, vWb.FullName);
			Assert.True(File.Exists(vFile));
			Assert.Equal("1", ExcelProva.Cella(vWb, 1, 2));
		}

		[Fact]
		public void ChiusuraVetoSiNoAnnulla()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			EditorPriMusX vEditor = vProva.Editor(vWb);
			// The editor vetoes the close: the workbook stays open and no question is asked.
			vEditor.PuoChiudere = false;
			using (Messaggi vMsg = new Messaggi())
			{
				vWb.Close();
				Assert.Empty(vMsg.Testi);
			}
			Assert.Equal(1, vProva.App.Workbooks.Count);

			vEditor.PuoChiudere = true;
			// With the veto lifted the save question appears, and Cancel keeps the workbook open.
			using (Messaggi vMsg = new Messaggi(DialogResult.Cancel))
			{
				vWb.Close();
				Assert.Single(vMsg.Testi);
			}
			Assert.Equal(1, vProva.App.Workbooks.Count);

			// Yes saves a workbook that has its file, then closes it and releases its editor.
			string vFile = Aiuti.Temp("Chiuso.xls");
			vWb.SaveAs(vFile);
			Aiuti.Carica(vEditor, Aiuti.Dcf(1, 2));
			vEditor.OfficeDataCmpInit(0);
			// Cambiato marks the editor as changed, so closing asks whether to save.
			vEditor.Cambiato = true;
			string vHex = vEditor.HexData;
			// A second workbook keeps vWb from being the last one, whose close releases the editor
			// objects, as the end of this test shows.
			Workbook vAltro = vProva.Nuovo("Listino");
			// Yes with a save that fails (the file is open elsewhere) asks again and keeps it open.
			using (new FileStream(vFile, FileMode.Open, FileAccess.Read, FileShare.None))
			using (Messaggi vMsg = new Messaggi(DialogResult.Yes, DialogResult.OK, DialogResult.Cancel))
			{
				vWb.Close();
				// The three boxes are the question (answered Yes), the failed-save error (OK) and
				// the question again (Cancel), in that order.
				Assert.Equal(3, vMsg.Testi.Count);
			}
			Assert.Equal(2, vProva.App.Workbooks.Count);
			using (Messaggi vMsg = new Messaggi(DialogResult.Yes))
				vWb.Close();
			// With the file free, Yes saves and closes the workbook; only vAltro's editor remains.
			Assert.Equal(1, vProva.App.Workbooks.Count);
			Assert.Single(vProva.Main.Editori);
			ExcelProva vRiaperto = new ExcelProva();
			// A fresh Excel reads back the state that was saved on close.
			Assert.Equal(vHex, vRiaperto.Editor(vRiaperto.App.Workbooks.Open(vFile)).HexData);

			// No discards; with the last workbook the editor objects are released.
			using (Messaggi vMsg = new Messaggi(DialogResult.No))
				vAltro.Close();
			Assert.Equal(0, vProva.App.Workbooks.Count);
			Assert.Empty(vProva.Main.Editori);
			// The add-in drops both its main object and its workbook table.
			Assert.Null(Aiuti.Campo(vProva.Sd, "IPriMusXMain"));
			Assert.Null(Aiuti.Campo(vProva.Sd, "FTableObj"));
		}

		[Fact]
		public void FileDCFApreImportaEsportaEImportaDaIndirizzo()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			vWb.SmartDocument.RefreshPane();
			EditorPriMusX vEditor = vProva.Editor(vWb);
			vProva.Doc(vWb).VistaAttiva = 1;

			// RispostaDialogo answers the editor's next file dialog. Control 9 opens the DCF in an
			// editor of its own and leaves this one empty.
			vEditor.RispostaDialogo = Aiuti.Dcf(1, 2);
			vProva.Click(9);
			Assert.Equal(2, vProva.Main.Editori.Count);
			Assert.Equal(2, vProva.Main.Editori[1].RigheVC.Count);
			Assert.Empty(vEditor.RigheVC);

			// Aggiornamenti counts the rebuilds of the pane.
			int vPannelli = vWb.SmartDocument.Aggiornamenti;
			vEditor.RispostaDialogo = Aiuti.Dcf(0, 3);
			// Control 10 imports a listino into the computo. The type changes from 1 to 0, so the
			// pane is rebuilt once, and view 1 (Misurazioni), which a listino lacks, becomes 2.
			// The rows come back in id order, the reverse of the file's 12, 11, 10.
			vProva.Click(10);
			Assert.Equal(0, vEditor.TipoDoc);
			Assert.Equal(new[] { 10, 11, 12 }, vEditor.RigheVC.Select(r => r.Id));
			Assert.Equal(vPannelli + 1, vWb.SmartDocument.Aggiornamenti);
			Assert.Equal(2, vProva.Doc(vWb).VistaAttiva);

			string vEsportato = Aiuti.Temp("esportato.dcf");
			vEditor.RispostaDialogo = vEsportato;
			// Control 11 exports to the answered path, and the file matches the editor's XML.
			vProva.Click(11);
			Assert.Equal(vEditor.Xml().ToString(), System.Xml.Linq.XElement.Load(vEsportato).ToString());

			vEditor.RispostaDialogo = new Uri(Aiuti.Dcf(1, 1)).AbsoluteUri;
			// Control 13 imports from an address, here a file URI. The type goes back to 1, which
			// brings another rebuild.
			vProva.Click(13);
			Assert.Equal(1, vEditor.TipoDoc);
			Assert.Single(vEditor.RigheVC);
			Assert.Equal(vPannelli + 2, vWb.SmartDocument.Aggiornamenti);
		}

		[Fact]
		public void LaVistaDellEditorSegueLaComboELaComboLEditor()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			vWb.SmartDocument.RefreshPane();
			EditorPriMusX vEditor = vProva.Editor(vWb);

			// Item 3 (Prezzi) of the 1-based combo sets the editor to view 2.
			vProva.Sd.OnListOrComboSelectChange(15, vWb, 3, "Prezzi");
			Assert.Equal(2, vEditor.Vista);

			vEditor.Vista = 1;
			// The editor's own view change reaches the document and the combo only on a timer
			// tick, hence the pumping.
			Aiuti.Pompa(1500);
			Assert.Equal(1, vProva.Doc(vWb).VistaAttiva);
			Assert.Equal(2, vWb.SmartDocument.Pannello[14].Selezionata);
		}

		[Fact]
		public void LaVistaAttivaInUnNuovoDocumentoWord()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			Aiuti.Carica(vProva.Editor(vWb), Aiuti.Dcf(1, 2));
			vProva.Doc(vWb).VistaAttiva = 1;

			// Control 17 copies the active view into a new document in the add-in's own Word,
			// which it keeps in its private WordApplication field.
			vProva.Click(17);

			Word.Application vWord = (Word.Application)Aiuti.Campo(vProva.Sd, "WordApplication");
			Word.Document vDoc = vWord.ActiveDocument;
			Assert.Equal(1, vWord.Documents.Count);
			// The text begins with an RTF header and holds row 2.
			Assert.StartsWith("{\\rtf1", vDoc.Content.Text);
			Assert.Contains("Scavo 2", vDoc.Content.Text);
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}

		[Fact]
		public void LaVistaAttivaInUnaNuovaCartellaDalModelloDiStampa()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			Aiuti.Carica(vProva.Editor(vWb), Aiuti.Dcf(1, 3, Aiuti.Immagine()));
			vProva.Doc(vWb).VistaAttiva = 1;

			// Control 18 builds a new workbook from the print template, with one table row per
			// measurement row.
			vProva.Click(18);

			Workbook vStampa = vProva.App.ActiveWorkbook;
			Worksheet vFoglio = (Worksheet)vStampa.ActiveSheet;
			ListObject vTabella = vFoglio.ListObjects[1];
			Assert.Equal(3, vTabella.ListRows.Count);
			// Rows in id order: ids 10, 11, 12 are rows 3, 2, 1 of the document.
			Assert.Equal("Scavo 3", ((Range)vTabella.ListRows[1].Range.Cells[1, 3]).Value2);
			// ListRows 2 is id 11, document row 2, the partial sum, and it is right-aligned;
			// ListRows 1 is not aligned.
			Assert.Equal(Constants.xlRight, ((Range)vTabella.ListRows[2].Range.Cells[1, 3]).HorizontalAlignment);
			Assert.Null(((Range)vTabella.ListRows[1].Range.Cells[1, 3]).HorizontalAlignment);
			// The only picture belongs to document row 1, which is id 12 and table row 3. It sits
			// 5 points from the cell's left edge, and its row is 20 taller than the picture.
			Assert.Equal(1, vFoglio.Shapes.Count);
			Range vCella = (Range)vTabella.ListRows[3].Range.Cells[1, 3];
			Assert.Equal(vCella.Left + 5, ((Picture)vFoglio.Pictures(1)).Left);
			Assert.Equal(((Picture)vFoglio.Pictures(1)).Height + 20, vCella.RowHeight);
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}

		[Fact]
		public void InformazioniTolgonoLEditorETornaLoRimostra()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			// Control 22 shows the editor in the pane; control 20, the information, takes it out.
			vProva.Click(22);
			Assert.True(vProva.Editor(vWb).Iniettato);

			vProva.Click(20);
			Assert.False(vProva.Editor(vWb).Iniettato);
			Assert.False(vProva.Doc(vWb).IsEdPriMus);

			vProva.Click(22);
			Assert.True(vProva.Editor(vWb).Iniettato);
		}

		[Fact]
		public void HelpMancanteDaIlMessaggio()
		{
			ExcelProva vProva = new ExcelProva();
			vProva.Nuovo("Computo");
			using (Messaggi vMsg = new Messaggi())
			{
				// Control 21 opens help; when there is none to open, it says so.
				vProva.Click(21);
				Assert.Equal(new[] { Constant.INFO_HELP_STR }, vMsg.Testi);
			}
		}

		[Fact]
		public void CambioCartellaESchemaScollegato()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			EditorPriMusX vEditor = vProva.Editor(vWb);
			vProva.Click(22);
			// When another workbook, made from the Prezzi.xls resource, becomes active, the editor
			// is disabled and its toolbox hidden; activating vWb enables it again.
			Workbook vAltra = vProva.App.Workbooks.Add(Aiuti.Risorsa(typeof(SmartDoc).Assembly, "PriMusExcel.Prezzi.xls"));
			Assert.False(vEditor.Abilitato);
			Assert.False(vEditor.ToolBoxVisibile);

			vWb.Activate();
			Assert.True(vEditor.Abilitato);

			// Back to the first of two PriMus workbooks: Excel's save stores its own data, and once
			// the second is closed the pane acts on the first.
			Workbook vSeconda = vProva.Nuovo("Listino");
			vWb.Activate();
			Aiuti.Carica(vEditor, Aiuti.Dcf(1, 2));
			vWb.SaveAs(Aiuti.Temp("A.xls"));
			// The two-row document fits in A1, written by Excel's own SaveAs.
			Assert.Equal(vEditor.HexData, ExcelProva.Cella(vWb, 1, 1));
			vSeconda.Activate();
			using (Messaggi vMsg = new Messaggi(DialogResult.No))
			{
				vSeconda.Close();
				vProva.Click(22);
				Aiuti.Pompa(200);
				// One question appears, for the second workbook's close, and it is answered No;
				// after control 22 the first workbook's editor is enabled again.
				Assert.Single(vMsg.Testi);
			}
			Assert.True(vEditor.Abilitato);

			vWb.SmartDocument.SolutionID = "";
			vWb.SmartDocument.SolutionURL = "";
			using (Messaggi vMsg = new Messaggi())
			{
				// With the solution id and URL cleared, two command-bar updates bring the
				// NO_SOLUTION warning only once, and the editor is disabled.
				vProva.App.CommandBars.Aggiorna();
				vProva.App.CommandBars.Aggiorna();
				Aiuti.Pompa(200);
				Assert.Equal(new[] { Constant.NO_SOLUTION }, vMsg.Testi);
			}
			Assert.False(vEditor.Abilitato);
		}

		[Fact]
		public void LaVistaSalvataNonSuperaIPrezzi()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			vProva.Doc(vWb).VistaAttiva = 3;
			vWb.SaveAs(Aiuti.Temp("Vista.xls"));
			// View 3 (Stampa) is saved as 2 (Prezzi).
			Assert.Equal("2", ExcelProva.Cella(vWb, 1, 3));
		}

		[Fact]
		public void LaComboDiUnListinoEDiUnComputo()
		{
			ExcelProva vProva = new ExcelProva();
			PriMusExcelDoc vListino = vProva.Doc(vProva.Nuovo("Listino"));
			Func<string[]> vCombo = () =>
			{
				// A one-based string array of 20, the shape Office passes; the lambda returns the
				// items followed by the selected index.
				Array vLista = Array.CreateInstance(typeof(string), new[] { 20 }, new[] { 1 });
				int vCount = 0, vSel = 0;
				vProva.Sd.PopulateListOrComboContent(15, "Excel", 1040, "", "", null, new Microsoft.Office.Interop.SmartTag.SmartDocProperties(), ref vLista, ref vCount, ref vSel);
				return Enumerable.Range(1, vCount).Select(i => (string)vLista.GetValue(i)).Concat(new[] { vSel.ToString() }).ToArray();
			};
			// With no target, the combo follows the active workbook, which is the one made last. A
			// listino lists no Misurazioni, and Stampa appears when it is the view.
			vListino.VistaAttiva = 2;
			Assert.Equal(new[] { "Dati generali", "Prezzi", "2" }, vCombo());
			vListino.VistaAttiva = 3;
			Assert.Equal(new[] { "Dati generali", "Prezzi", "Stampa", "3" }, vCombo());
			// In a listino, item 2 is Prezzi, which is view 2; in a computo below, item 2 is
			// Misurazioni, which is view 1.
			vProva.Sd.OnListOrComboSelectChange(15, null, 2, "Prezzi");
			Assert.Equal(2, vListino.VistaAttiva);

			PriMusExcelDoc vComputo = vProva.Doc(vProva.Nuovo("Computo"));
			vComputo.VistaAttiva = 3;
			Assert.Equal(new[] { "Dati generali", "Misurazioni", "Prezzi", "Stampa", "4" }, vCombo());
			vProva.Sd.OnListOrComboSelectChange(15, null, 2, "Misurazioni");
			Assert.Equal(1, vComputo.VistaAttiva);
		}

		[Fact]
		public void LImportazioneDelloStessoTipoNonRifaIlPannello()
		{
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.Nuovo("Computo");
			EditorPriMusX vEditor = vProva.Editor(vWb);
			vProva.Doc(vWb).VistaAttiva = 1;
			vEditor.RispostaDialogo = Aiuti.Dcf(1, 2);
			vProva.Click(10);
			// Importing the same type, a computo into a computo, brings no rebuild: the view stays
			// 1 and the rows are replaced.
			Assert.Equal(0, vWb.SmartDocument.Aggiornamenti);
			Assert.Equal(1, vProva.Doc(vWb).VistaAttiva);
			Assert.Equal(2, vEditor.RigheVC.Count);
		}
	}
}
