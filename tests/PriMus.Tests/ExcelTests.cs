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
			Aiuti.Imposta(Sd, "IPriMusXMain", Main);
			App.NewWorkbook += Inizializza;
			App.WorkbookOpen += Inizializza;
		}

		/// <summary>Office's part: the add-in for each workbook that carries its schema.</summary>
		private void Inizializza(Workbook aWb)
		{
			if (aWb.SmartDocument.SolutionID != "PriMus-DCFExcel")
				return;
			Sd.SmartDocInitialize("Excel", aWb, "", "");
			aWb.SmartDocument.Soluzione = Sd;
			aWb.SmartDocument.NomeApplicazione = "Excel";
			aWb.SmartDocument.Documento = aWb;
		}

		public Workbook Nuovo(string aTipo)
		{
			return App.Workbooks.Add(Aiuti.Risorsa(typeof(SmartDoc).Assembly, "PriMusExcel.PriMus-DCF for Excel (" + aTipo + ").xls"));
		}

		public PriMusExcelDoc Doc(Workbook aWb)
		{
			return (PriMusExcelDoc)((Hashtable)Aiuti.Campo(Sd, "FTableObj"))[aWb];
		}

		public EditorPriMusX Editor(Workbook aWb)
		{
			return (EditorPriMusX)Doc(aWb).IEditorX;
		}

		public static Worksheet Dati(Workbook aWb)
		{
			return (Worksheet)aWb.Sheets[4];
		}

		public static object Cella(Workbook aWb, int aRiga, int aCol)
		{
			return ((Range)Dati(aWb).Cells[aRiga, aCol]).Value2;
		}

		public void Click(int aControllo)
		{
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
			vEditor.OfficeDataCmpInit(0);
			aHex = vEditor.HexData;
			string vFile = Aiuti.Temp("Computo.xls");
			vPrima.Doc(vWb).VistaAttiva = 2;
			vWb.SaveAs(vFile);
			return vFile;
		}

		[Fact]
		public void J01_ApreIlDocumentoEPassaIDatiAllEditor()
		{
			string vHex;
			string vFile = FileConDati(Aiuti.Dcf(1, 900), out vHex);
			ExcelProva vProva = new ExcelProva();
			Workbook vWb = vProva.App.Workbooks.Open(vFile);

			EditorPriMusX vEditor = vProva.Editor(vWb);
			Assert.Equal(vHex, vEditor.HexData);
			Assert.Equal(2, vProva.Doc(vWb).VistaAttiva);
			Assert.False(vEditor.Iniettato);

			vWb.SmartDocument.RefreshPane();
			Assert.Equal(24, vWb.SmartDocument.Pannello.Count);
			ControlloPannello vCombo = vWb.SmartDocument.Pannello[14];
			Assert.Equal(new[] { "Dati generali", "Misurazioni", "Prezzi" }, vCombo.Voci);
			Assert.Equal(3, vCombo.Selezionata);
			Assert.Contains("PriMus-DCF for Excel", vWb.SmartDocument.Pannello[23].Contenuto);
			Assert.True(vEditor.Iniettato);
			Assert.Equal(2, vEditor.Vista);
			Assert.Null(Aiuti.Campo(vProva.Sd, "DlgMessaggi"));
		}
	}
}
