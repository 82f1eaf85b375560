// Example host: plays Office's part for the add-ins on the stand-ins of stubs/. It opens a document (or a new
// one from the add-in's template), loads the add-in for each document that carries its schema, builds and
// prints the task pane, and runs the commands it reads: click N, select N K, save, close, quit.
// It does the host's part and no more: the editor's licence check refuses here, and it shows that refusal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.SmartTag;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

namespace OfficeHost
{
	/// <summary>One Office application with its add-in, created once.</summary>
	abstract class Ospite
	{
		public string Nome;
		public ISmartDocument Aggiunta;
		private int FStampato = -1;

		public abstract object Attivo { get; }
		public abstract SmartDocument SmartDocAttivo { get; }
		public abstract void Apri(string aFile);
		public abstract void Salva();
		public abstract void Chiudi();

		/// <summary>The add-in's document template, as the add-in writes it out.</summary>
		protected string Modello(string aRisorsa)
		{
			string vFile = Path.Combine(Path.GetTempPath(), "OfficeHost" + Path.GetExtension(aRisorsa));
			using (Stream vRisorsa = Aggiunta.GetType().Assembly.GetManifestResourceStream(aRisorsa))
			using (FileStream vCopia = File.Create(vFile))
				vRisorsa.CopyTo(vCopia);
			return vFile;
		}

		/// <summary>Loads the add-in for a document that carries its schema and builds its task pane.</summary>
		protected void Carica(object aDoc, SmartDocument aSmartDoc, string aSchema)
		{
			if (aSmartDoc.Carica(aSchema, Aggiunta, Nome, aDoc))
				aSmartDoc.RefreshPane();
		}

		/// <summary>Prints the active document's task pane when it was built again since the last time.</summary>
		public void StampaPannello()
		{
			SmartDocument vSd = SmartDocAttivo;
			if (vSd == null || vSd.Aggiornamenti == FStampato)
				return;
			FStampato = vSd.Aggiornamenti;
			Console.WriteLine("--- riquadro di " + Nome + " (" + vSd.Pannello.Count + " controlli)");
			foreach (ControlloPannello vCtrl in vSd.Pannello)
			{
				string vRiga = string.Format("{0,3} {1,-14} {2}", vCtrl.Id, vCtrl.Tipo.ToString().Substring(7), vCtrl.Titolo);
				if (vCtrl.Immagine != null)
					vRiga += "  [" + vCtrl.Immagine + "]";
				if (vCtrl.Tipo == C_TYPE.C_TYPE_COMBO)
					vRiga += "  {" + string.Join(" | ", vCtrl.Voci) + "} scelta " + vCtrl.Selezionata;
				if (vCtrl.Contenuto != null)
					vRiga += "  " + vCtrl.Contenuto;
				if (vCtrl.Errore != null)
					vRiga += "  (errore: " + vCtrl.Errore + ")";
				Console.WriteLine(vRiga);
			}
		}

		public void Esegui(string[] aComando)
		{
			switch (aComando[0])
			{
				case "click":
					Aggiunta.InvokeControl(int.Parse(aComando[1]), Nome, Attivo, "", "", 1040);
					break;
				case "select":
					int vId = int.Parse(aComando[1]), vScelta = int.Parse(aComando[2]);
					ControlloPannello vCombo = SmartDocAttivo == null ? null : SmartDocAttivo.Pannello.FirstOrDefault(c => c.Id == vId);
					string vValore = vCombo != null && vScelta <= vCombo.Voci.Count ? vCombo.Voci[vScelta - 1] : "";
					Aggiunta.OnListOrComboSelectChange(vId, Attivo, vScelta, vValore);
					break;
				case "save":
					Salva();
					break;
				case "close":
					Chiudi();
					break;
				default:
					Console.WriteLine("comandi: click N | select N K | save | close | quit");
					break;
			}
		}
	}

	class OspiteExcel : Ospite
	{
		private Excel.Application FApp = new Excel.ApplicationClass();

		public OspiteExcel()
		{
			Nome = "Excel";
			Aggiunta = new PriMusExcel.SmartDoc();
			FApp.NewWorkbook += delegate (Excel.Workbook aWb) { Carica(aWb, aWb.SmartDocument, "PriMus-DCFExcel"); };
			FApp.WorkbookOpen += delegate (Excel.Workbook aWb) { Carica(aWb, aWb.SmartDocument, "PriMus-DCFExcel"); };
		}

		public override object Attivo { get { return FApp.ActiveWorkbook; } }
		public override SmartDocument SmartDocAttivo { get { return FApp.ActiveWorkbook == null ? null : FApp.ActiveWorkbook.SmartDocument; } }

		public override void Apri(string aFile)
		{
			if (aFile == null)
				FApp.Workbooks.Add(Modello("PriMusExcel.PriMus-DCF for Excel (Computo).xls"));
			else
				FApp.Workbooks.Open(aFile);
		}

		public override void Salva() { FApp.ActiveWorkbook.Save(); }
		public override void Chiudi() { FApp.ActiveWorkbook.Close(); }
	}

	class OspiteWord : Ospite
	{
		private Word.Application FApp = new Word.ApplicationClass();

		public OspiteWord()
		{
			Nome = "Word";
			Aggiunta = new PriMusWord.SmartDoc();
			FApp.NewDocument += delegate (Word.Document aDoc) { Carica(aDoc, aDoc.SmartDocument, "PriMus-DCFWord"); };
			FApp.DocumentOpen += delegate (Word.Document aDoc) { Carica(aDoc, aDoc.SmartDocument, "PriMus-DCFWord"); };
		}

		private Word.Document Doc { get { return FApp.Documents.Count == 0 ? null : FApp.ActiveDocument; } }
		public override object Attivo { get { return Doc; } }
		public override SmartDocument SmartDocAttivo { get { return Doc == null ? null : Doc.SmartDocument; } }

		public override void Apri(string aFile)
		{
			object vModello = Modello("PriMusWord.PriMus-DCF for Word (Computo).doc");
			object vMancante = Missing.Value;
			if (aFile == null)
				FApp.Documents.Add(ref vModello, ref vMancante, ref vMancante, ref vMancante);
			else
				FApp.Documents.Open(aFile);
		}

		public override void Salva() { Doc.Save(); }
		public override void Chiudi() { Doc.Close(); }
	}

	static class Program
	{
		/// <summary>
		/// Nobody sits at the display here: each message box is printed and answered as closing it would
		/// (OK, else No, Ignore or Cancel), each other modal dialog (file, address) printed and cancelled.
		/// </summary>
		private static HashSet<Form> FRisposte = new HashSet<Form>();

		private static void Rispondi(object aSender, EventArgs e)
		{
			foreach (Form vForm in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
			{
				if (!FRisposte.Add(vForm))
					continue;
				if (vForm.GetType().Name == "MessageBoxForm")
				{
					BindingFlags vCampo = BindingFlags.NonPublic | BindingFlags.Instance;
					Console.WriteLine("[messaggio] " + vForm.Text + ": " + vForm.GetType().GetField("msgbox_text", vCampo).GetValue(vForm));
					MessageBoxButtons vTasti = (MessageBoxButtons)vForm.GetType().GetField("msgbox_buttons", vCampo).GetValue(vForm);
					vForm.DialogResult = vTasti == MessageBoxButtons.OK ? DialogResult.OK : vTasti == MessageBoxButtons.YesNo ? DialogResult.No
						: vTasti == MessageBoxButtons.AbortRetryIgnore ? DialogResult.Ignore : DialogResult.Cancel;
				}
				else
				{
					Console.WriteLine("[finestra annullata] " + vForm.Text);
					vForm.DialogResult = DialogResult.Cancel;
				}
			}
		}

		private static void Pompa(int aMillisecondi)
		{
			DateTime vFine = DateTime.Now.AddMilliseconds(aMillisecondi);
			do
			{
				Application.DoEvents();
				Thread.Sleep(20);
			} while (DateTime.Now < vFine);
		}

		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 1 || (args[0] != "excel" && args[0] != "word"))
			{
				Console.Error.WriteLine("uso: OfficeHost.exe excel|word [file]");
				return 2;
			}
			System.Windows.Forms.Timer vRisposte = new System.Windows.Forms.Timer { Interval = 100 };
			vRisposte.Tick += Rispondi;
			vRisposte.Start();
			Ospite vOspite = args[0] == "excel" ? (Ospite)new OspiteExcel() : new OspiteWord();
			vOspite.Apri(args.Length > 1 ? args[1] : null);
			vOspite.StampaPannello();
			string vRiga;
			while ((vRiga = Console.ReadLine()) != null)
			{
				string[] vComando = vRiga.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (vComando.Length == 0)
					continue;
				if (vComando[0] == "quit")
					break;
				Console.WriteLine("> " + vRiga);
				try
				{
					vOspite.Esegui(vComando);
				}
				catch (Exception ex)
				{
					Console.WriteLine("[errore] " + ex.Message);
				}
				Pompa(1200);
				vOspite.StampaPannello();
			}
			return 0;
		}
	}
}
