/*
 * Shared helpers for the Excel and Word tests. Messaggi answers message boxes from a Windows Forms
 * timer, which ticks only while the thread pumps messages, that is inside a modal box or during
 * Pompa. Aiuti reaches private fields by reflection and writes temporary files, each in a folder
 * of its own. The assembly attribute runs every test collection one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PriMusXForOffice;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PriMus.Tests
{
	/// <summary>Answers the message boxes that a job shows, in order (then OK), and keeps their texts.</summary>
	class Messaggi : IDisposable
	{
		public List<string> Testi = new List<string>();
		private Queue<DialogResult> FRisposte;
		/// <summary>
		/// A box stays visible for a while after it is answered; the set stops it from being
		/// counted or answered twice.
		/// </summary>
		private HashSet<Form> FViste = new HashSet<Form>();
		private System.Windows.Forms.Timer FTimer = new System.Windows.Forms.Timer { Interval = 50 };

		public Messaggi(params DialogResult[] aRisposte)
		{
			FRisposte = new Queue<DialogResult>(aRisposte);
			FTimer.Tick += Rispondi;
			FTimer.Start();
		}

		private void Rispondi(object aSender, EventArgs e)
		{
			// ToList copies the list first, because answering a box closes it and changes
			// OpenForms during the loop.
			foreach (Form vForm in Application.OpenForms.Cast<Form>().ToList())
				if (vForm.GetType().Name == "MessageBoxForm" && vForm.Visible && FViste.Add(vForm))
				{
					Testi.Add((string)vForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vForm));
					// Setting DialogResult closes the modal box and makes its ShowDialog return
					// that value; once the queued answers run out, every further box gets OK.
					vForm.DialogResult = FRisposte.Count > 0 ? FRisposte.Dequeue() : DialogResult.OK;
				}
		}

		public void Dispose()
		{
			FTimer.Dispose();
		}
	}

	static class Aiuti
	{
		/// <summary>
		/// A wrong name gives a null FieldInfo and so a NullReferenceException.
		/// </summary>
		public static object Campo(object aOggetto, string aNome)
		{
			return aOggetto.GetType().GetField(aNome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aOggetto);
		}

		public static void Imposta(object aOggetto, string aNome, object aValore)
		{
			aOggetto.GetType().GetField(aNome, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aOggetto, aValore);
		}

		/// <summary>Lets the Windows Forms timers tick for a while.</summary>
		public static void Pompa(int aMillisecondi)
		{
			DateTime vFine = DateTime.Now.AddMilliseconds(aMillisecondi);
			// DoEvents runs the pending messages, timer ticks among them; the sleep keeps the wait
			// from spinning.
			while (DateTime.Now < vFine)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public static string Temp(string aNome)
		{
			// A fresh folder per call keeps same-named files of different tests apart; only the
			// folder is created, not the file.
			string vCartella = Path.Combine(Path.GetTempPath(), "PriMusTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(vCartella);
			return Path.Combine(vCartella, aNome);
		}

		/// <summary>A resource of an add-in written to a file, as the add-in writes its templates.</summary>
		public static string Risorsa(Assembly aAssembly, string aNome)
		{
			// The file takes the resource name after its first dot, so "PriMusExcel.Prezzi.xls"
			// gives "Prezzi.xls".
			string vFile = Temp(aNome.Substring(aNome.IndexOf('.') + 1));
			using (Stream vRisorsa = aAssembly.GetManifestResourceStream(aNome))
			using (FileStream vFile2 = File.Create(vFile))
				vRisorsa.CopyTo(vFile2);
			return vFile;
		}

		/// <summary>An editor document: general data, measurement rows (one a partial sum with a picture), price rows.</summary>
		public static string Dcf(int aTipoDoc, int aRigheVC, string aImmagine = "")
		{
			// Ids count down while Nr counts up, so three rows get ids 12, 11 and 10. Only row 2
			// is a partial sum, and only row 1 carries aImmagine.
			string vXml = "<DCF TipoDoc='" + aTipoDoc + "'><ItemDG Des='Committente' Val='Comune'/>";
			for (int i = 1; i <= aRigheVC; i++)
				vXml += "<ItemVC Id='" + (aRigheVC + 10 - i) + "' Nr='" + i + "' Tar='A." + i + "' Des='Scavo " + i + "' QT='" + i + ".00' SomParz='" + (i == 2 ? 1 : 0) + "' Img='" + (i == 1 ? aImmagine : "") + "'/>";
			vXml += "<ItemEP Id='1' Tariffa='A.1' Voce='Scavo' UMisura='mc' Prezzo='10.50'/></DCF>";
			string vFile = Temp("doc.dcf");
			File.WriteAllText(vFile, vXml);
			return vFile;
		}

		public static string Immagine()
		{
			string vFile = Temp("foto.bmp");
			using (System.Drawing.Bitmap vBmp = new System.Drawing.Bitmap(4, 4))
				vBmp.Save(vFile);
			return vFile;
		}

		public static void Carica(EditorPriMusX aEditor, string aDcf)
		{
			// Loads the document straight into the editor, with no dialog and no Office call.
			aEditor.Carica(System.Xml.Linq.XElement.Load(aDcf));
		}
	}
}
