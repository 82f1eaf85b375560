/*
 * Shows a small progress dialog with a status label above a progress bar. Callers set PbMax and
 * PbStep, change the text with SetLabelMessaggio, and call IncProgressBar once per unit of work.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PriMusExcel
{
	/// <summary>
	/// Descrizione di riepilogo per DlgMessaggi.
	/// </summary>
	public class DlgMessaggi : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LblMessaggio;
		private System.Windows.Forms.ProgressBar PbMessaggi;

		public int PbMax
		{
			set{PbMessaggi.Maximum = value;}
			get{return PbMessaggi.Maximum;}
		}
		/// <summary>
		/// With PbMax 10 and PbStep 1, ten IncProgressBar calls fill the bar, and further steps
		/// stay at Maximum.
		/// </summary>
		public int PbStep
		{
			set{PbMessaggi.Step = value;}
			get{return PbMessaggi.Step;}
		}
		/// <summary>
		/// Advances the bar by Step, then forces the label to repaint so new text appears during
		/// long work; any exception is ignored.
		/// </summary>
		public void IncProgressBar()
		{
			try
			{
				PbMessaggi.PerformStep();
				LblMessaggio.Refresh();
			}
			catch {}
		}
		/// <summary>
		/// Variabile di progettazione necessaria.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DlgMessaggi()
		{
			//
			// Necessario per il supporto di Progettazione Windows Form
			//
			InitializeComponent();
		}
		public void SetLabelMessaggio(string text)
		{
			LblMessaggio.Text = text;
		}
		/// <summary>
		/// Pulire le risorse in uso.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on explicit Dispose, not from the finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Codice generato da Progettazione Windows Form
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
            LblMessaggio = new System.Windows.Forms.Label();
            PbMessaggi = new System.Windows.Forms.ProgressBar();
            SuspendLayout();
            // 
            // LblMessaggio
            // 
            LblMessaggio.BackColor = System.Drawing.SystemColors.Control;
            LblMessaggio.FlatStyle = System.Windows.Forms.FlatStyle.System;
            LblMessaggio.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            LblMessaggio.Location = new System.Drawing.Point(8, 11);
            LblMessaggio.Name = "LblMessaggio";
            LblMessaggio.Size = new System.Drawing.Size(296, 16);
            LblMessaggio.TabIndex = 0;
            LblMessaggio.Text = "Apertura Documento in Corso...";
            // 
            // PbMessaggi
            // 
            PbMessaggi.Location = new System.Drawing.Point(8, 32);
            PbMessaggi.Name = "PbMessaggi";
            PbMessaggi.Size = new System.Drawing.Size(304, 16);
            PbMessaggi.TabIndex = 0;
            // 
            // DlgMessaggi
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            BackColor = System.Drawing.SystemColors.Control;
            ClientSize = new System.Drawing.Size(322, 56);
            ControlBox = false;
            Controls.Add(PbMessaggi);
            Controls.Add(LblMessaggio);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgMessaggi";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "text";
            TopMost = true;
            Load += new System.EventHandler(this.DlgMessaggi_Load);
            ResumeLayout(false);

		}
		#endregion

		private void DlgMessaggi_Load(object sender, System.EventArgs e)
		{
		
		}

	}
}
