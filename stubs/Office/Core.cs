// Stand-in for Office's shared types (Microsoft.Office.Core): the file dialogs, the command bars and the
// smart document with the task pane that Office builds from the add-in's ISmartDocument. Not Office's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.SmartTag;

namespace Microsoft.Office.Core
{
	public enum MsoTriState { msoFalse = 0, msoTrue = -1 }

	public enum MsoFileDialogType { msoFileDialogOpen = 1, msoFileDialogSaveAs = 2 }

	public delegate void _CommandBarsEvents_OnUpdateEventHandler();

	/// <summary>
	/// Open or save-as dialog of an application. Show opens a real Windows Forms dialog, unless a
	/// test's own call preset the answer with Preimposta; Execute opens or saves the chosen files.
	/// </summary>
	public class FileDialog
	{
		private MsoFileDialogType FTipo;
		private string FFiltro;
		private Action<string> FEsegui;
		private string FRisposta;
		private int FFiltroRisposta;

		public string InitialFileName = "";
		public string Title = "";
		public int FilterIndex = 1;
		public FileDialogSelectedItems SelectedItems = new FileDialogSelectedItems();

		public FileDialog(MsoFileDialogType aTipo, string aFiltro, Action<string> aEsegui)
		{
			FTipo = aTipo;
			FFiltro = aFiltro;
			FEsegui = aEsegui;
		}

		/// <summary>The next Show answers with this file (null: cancelled) and this filter.</summary>
		public void Preimposta(string aFile, int aFiltro)
		{
			FRisposta = aFile ?? "";
			FFiltroRisposta = aFiltro;
		}

		/// <summary>-1 when a file was chosen, 0 when the dialog was cancelled.</summary>
		public int Show()
		{
			SelectedItems.Lista.Clear();
			string vFile = FRisposta;
			if (vFile != null)
			{
				FRisposta = null;
				FilterIndex = FFiltroRisposta;
			}
			else
			{
				System.Windows.Forms.FileDialog vDlg = FTipo == MsoFileDialogType.msoFileDialogOpen ? (System.Windows.Forms.FileDialog)new OpenFileDialog() : new SaveFileDialog();
				using (vDlg)
				{
					vDlg.Title = Title;
					vDlg.Filter = FFiltro;
					vDlg.FilterIndex = FilterIndex;
					vDlg.FileName = InitialFileName;
					vFile = vDlg.ShowDialog() == DialogResult.OK ? vDlg.FileName : "";
					FilterIndex = vDlg.FilterIndex;
				}
			}
			if (vFile == "")
				return 0;
			SelectedItems.Lista.Add(vFile);
			return -1;
		}

		public void Execute()
		{
			foreach (string vFile in SelectedItems.Lista)
				FEsegui(vFile);
		}
	}

	public class FileDialogSelectedItems
	{
		internal List<string> Lista = new List<string>();
		public int Count { get { return Lista.Count; } }
		/// <summary>One-based, as Office numbers its collections.</summary>
		public string Item(int Index) { return Lista[Index - 1]; }
	}

	public class CommandBarControl
	{
		public bool Enabled = true;
		public int Id;
	}

	public class CommandBar
	{
		public bool Visible = true;
		public List<CommandBarControl> Controls = new List<CommandBarControl>();
	}

	/// <summary>The application's command bars; Office raises OnUpdate when it refreshes them.</summary>
	public class CommandBars
	{
		private List<CommandBar> FBarre = new List<CommandBar>();
		public event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;
		public int Count { get { return FBarre.Count; } }
		public CommandBar this[object Index] { get { return FBarre[Convert.ToInt32(Index) - 1]; } }
		public void Aggiorna()
		{
			if (OnUpdate != null)
				OnUpdate();
		}
	}

	/// <summary>A control of the document actions task pane, as Office built it.</summary>
	public class ControlloPannello
	{
		public int Id;
		public string Nome;
		public string Titolo;
		public C_TYPE Tipo;
		public string Immagine;
		public string Contenuto;
		public List<string> Voci = new List<string>();
		public int Selezionata;
		public SmartDocProperties Proprieta = new SmartDocProperties();
		public string Errore;
	}

	/// <summary>
	/// The expansion pack attached to a document. SolutionID and SolutionURL are empty once it is
	/// removed. Soluzione is the add-in that the host loaded for it; RefreshPane rebuilds the task pane
	/// by asking it, control by control, as Office does.
	/// </summary>
	public class SmartDocument
	{
		public string SolutionID = "";
		public string SolutionURL = "";
		public ISmartDocument Soluzione;
		public string NomeApplicazione;
		public object Documento;
		public List<ControlloPannello> Pannello = new List<ControlloPannello>();
		public int Aggiornamenti;
		private const int LOCALE_ID = 1040;

		/// <summary>
		/// Office's start of a solution: a document that carries aSolutionID gets the add-in, which
		/// SmartDocInitialize ties to it. False for a document that does not carry it.
		/// </summary>
		public bool Carica(string aSolutionID, ISmartDocument aSoluzione, string aNomeApplicazione, object aDocumento)
		{
			if (SolutionID != aSolutionID)
				return false;
			aSoluzione.SmartDocInitialize(aNomeApplicazione, aDocumento, "", "");
			Soluzione = aSoluzione;
			NomeApplicazione = aNomeApplicazione;
			Documento = aDocumento;
			return true;
		}

		public void RefreshPane()
		{
			if (Soluzione == null)
				return;
			Pannello = new List<ControlloPannello>();
			for (int vTipo = 1; vTipo <= Soluzione.SmartDocXmlTypeCount; vTipo++)
			{
				string vNomeTipo = Soluzione.get_SmartDocXmlTypeName(vTipo);
				for (int i = 1; i <= Soluzione.get_ControlCount(vNomeTipo); i++)
				{
					ControlloPannello vCtrl = new ControlloPannello();
					vCtrl.Id = Soluzione.get_ControlID(vNomeTipo, i);
					try
					{
						vCtrl.Nome = Soluzione.get_ControlNameFromID(vCtrl.Id);
						vCtrl.Titolo = Soluzione.get_ControlCaptionFromID(vCtrl.Id, NomeApplicazione, LOCALE_ID, "", "", Documento);
						vCtrl.Tipo = Soluzione.get_ControlTypeFromID(vCtrl.Id, NomeApplicazione, LOCALE_ID);
						Popola(vCtrl);
					}
					catch (Exception ex)
					{
						vCtrl.Errore = ex.Message;
					}
					Pannello.Add(vCtrl);
				}
			}
			Soluzione.OnPaneUpdateComplete(Documento);
			Aggiornamenti++;
		}

		private void Popola(ControlloPannello aCtrl)
		{
			switch (aCtrl.Tipo)
			{
				case C_TYPE.C_TYPE_IMAGE:
					Soluzione.PopulateImage(aCtrl.Id, NomeApplicazione, LOCALE_ID, "", "", Documento, aCtrl.Proprieta, ref aCtrl.Immagine);
					break;
				case C_TYPE.C_TYPE_COMBO:
					Array vLista = Array.CreateInstance(typeof(string), new int[] { 20 }, new int[] { 1 });
					int vCount = 0;
					Soluzione.PopulateListOrComboContent(aCtrl.Id, NomeApplicazione, LOCALE_ID, "", "", Documento, aCtrl.Proprieta, ref vLista, ref vCount, ref aCtrl.Selezionata);
					for (int i = 1; i <= vCount; i++)
						aCtrl.Voci.Add((string)vLista.GetValue(i));
					break;
				case C_TYPE.C_TYPE_HELP:
					Soluzione.PopulateHelpContent(aCtrl.Id, NomeApplicazione, LOCALE_ID, "", "", Documento, aCtrl.Proprieta, ref aCtrl.Contenuto);
					break;
				default:
					Soluzione.PopulateOther(aCtrl.Id, NomeApplicazione, LOCALE_ID, "", "", Documento, aCtrl.Proprieta);
					break;
			}
		}
	}
}
