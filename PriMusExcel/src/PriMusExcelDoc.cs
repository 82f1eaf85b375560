/*
 * Binds an Excel workbook to an editor object from the PriMusOcx component and keeps the editor's
 * serialized hex string inside the workbook. InitVariabili must run before the other members. It
 * takes sheets 1 to 3 and the last sheet, hides all but the first, creates the editor, reloads the
 * string from column A of the last sheet, and caches the editor's row IDs. Cell B1 of that sheet
 * holds the chunk count and C1 holds the saved view. SalvaDocumento writes the string back in
 * chunks, and ChiudiDocumento drops the references and returns the editor to the main object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using PriMusOcx;

namespace PriMusExcel
{
	public class PriMusExcelDoc
	{
		private Microsoft.Office.Interop.Excel.Workbook FWrBk;
		private Microsoft.Office.Interop.Excel.Worksheet FSheetDG;
		private Microsoft.Office.Interop.Excel.Worksheet FSheetComputo;
		private Microsoft.Office.Interop.Excel.Worksheet FSheetElencoP;
		private Microsoft.Office.Interop.Excel.Worksheet FSheetDati;
		private Microsoft.Office.Interop.Excel.Range FCellNumData;
		private Microsoft.Office.Interop.Excel.Range FCellVista;

        private string FHexData;
        private bool FEdPriMus;

        private PriMusOcx.IPriMusXMain FIMainX;
        private PriMusOcx.IPriMusXEditor FIEditorX;

		/// <summary>
		/// Largest chunk of hex data put in one cell; this keeps below Excel's 32,767-character
		/// limit per cell.
		/// </summary>
		private const long MAX_VAR_CHAR = 30000;

        /// <summary>
        /// ID values copied from the editor by InitListRowVC and InitListRowEP, one per row index.
        /// </summary>
        private int[] FListRowVC;
        private int[] FListRowEP;

		private int FVista;
		private int FOldVista;

		public bool IsFirstShow = true;
        public bool IsMessageOK = false;

		/// <summary>
		/// The views, as the Constant.TP_VISTA_* values; vNote has no fixed entry in the view combo.
		/// </summary>
		public enum tpViste
		{
			vGeneral = 0,
			vComputo = 1,
			vListino = 2,
			vNote = 3
		}

		#region " Properties "

        public PriMusOcx.IPriMusXEditor IEditorX 
		{
			get { return FIEditorX; }
		}

		public Microsoft.Office.Interop.Excel.Workbook WrBk
		{
			get { return FWrBk; }
			set { FWrBk = value; }
		}

		public Microsoft.Office.Interop.Excel.Worksheet SheetDG
		{
			get { return FSheetDG; }
			set { FSheetDG = value; }
		}

		public Microsoft.Office.Interop.Excel.Worksheet SheetComputo
		{
			get { return FSheetComputo; }
			set { FSheetComputo = value; }
		}

		public Microsoft.Office.Interop.Excel.Worksheet SheetElencoP
		{
			get { return FSheetElencoP; }
			set { FSheetElencoP = value; }
		}

		public Microsoft.Office.Interop.Excel.Worksheet SheetDati
		{
			get { return FSheetDati; }
			set { FSheetDati = value; }
		}

		public string HexData
		{
			get { return FHexData; }
			set { FHexData = value; }
		}

		public int VistaAttiva
		{
			get { return FVista; }
			set { FVista = value; }
		}

		public int OldVista
		{
			get { return FOldVista; }
			set { FOldVista = value; }
		}

        public Int32[] ListRowVC 
        {
            get { return FListRowVC; }
        }

        public Int32[] ListRowEP
        {
            get { return FListRowEP; }
        }

        public bool IsEdPriMus
        { 
            get { return FEdPriMus; } 
            set { FEdPriMus = value; } 
        }

		#endregion
		
		#region " Load HexData From Excel Sheet "
		
		private void InitCellNumData()
		{
			// A blank B1 is set to "0", so LoadHexData reads no chunks.
			FCellNumData = (Range)FSheetDati.Cells[1,2];
			if (FCellNumData == null) 
				return;
			if (FCellNumData.Value2 == null)
				FCellNumData.Value2 = "0";
		}

		/// <summary>
		/// Every chunk except the last is MAX_VAR_CHAR long, and the last takes the remainder. For
		/// example, 65,000 characters with aNumCell 3 give 30,000, 30,000 and 5,000, written to A1
		/// to A3. A chunk that fails shows a message box, and the loop goes on to the next row.
		/// </summary>
		private void SaveHexData(long aNumCell)
		{
			Int32 vStrt = 0;
			Int32 vLen = 0;
			Int32 vLenTot = FHexData.Length;
			string vStr = null;
			
			for (int Row = 0;Row < aNumCell ; Row++)
			{
				try
				{
					vStrt = Convert .ToInt32 (Row * MAX_VAR_CHAR);
					
					if (Row == aNumCell - 1)
						vLen = Convert .ToInt32 (vLenTot - Row * MAX_VAR_CHAR);
					else
						vLen = Convert .ToInt32 (MAX_VAR_CHAR);
					
					vStr = FHexData.Substring(vStrt,vLen);
					((Range)FSheetDati.Cells[Row + 1, 1]).Value2 = vStr;
					vStr = "";
				}
				catch (System.Exception ex)
				{
                    MessageBox .Show (ex.Message ,Constant .PRG_NAME ,MessageBoxButtons .OK ,MessageBoxIcon .Error );
				}
			}
		}

		/// <summary>
		/// The count comes from B1 as it was before saving, so this must run before SalvaDocumento
		/// overwrites B1. That way chunks from a longer earlier save are also cleared.
		/// </summary>
		private void ClearAllHexData()
		{
			long vNumCell = 0;
			if (FCellNumData.Value2 != null)
				vNumCell = Convert.ToInt64 (FCellNumData.Value2);
			for (int Row = 0; Row < vNumCell; Row++)
				((Range)FSheetDati.Cells[Row + 1, 1]).Clear();
		}

		private long GetNumHexData()
		{
			long vLenTot = FHexData.Length;
			long vResto = 0;
			// Rounds the division up: 65,000 characters give 2 remainder 5,000, so 3 cells, while
			// an empty string gives 0.
			long vDiv = Math.DivRem(vLenTot, MAX_VAR_CHAR, out vResto);
			if (vResto > 0)
				vDiv ++;
			return vDiv;
		}

		private void InitUOfficeInj()
		{
			string vCaption = Convert .ToString (FWrBk.Application.ActiveWindow.Caption);
            if (FIEditorX != null)
                FIEditorX.OfficeIniectInizialize(Constant.APP_EXCEL, vCaption);
		}

		private void InitCellVista()
		{
			// C1 holds the saved view code, and a blank cell defaults to TP_VISTA_DATI_GEN.
			FCellVista = (Range)FSheetDati .Cells[1,3];
			if (FCellVista == null) 
				return;
			if (FCellVista .Value2 == null)
                FCellVista.Value2 = Constant.TP_VISTA_DATI_GEN;
		}

		public void SetVista()
		{
            if (FIEditorX == null)
                return;
            // The stored view replaces the value InitVariabili has just read from the editor's
            // VistaAttiva.
            FVista = Convert.ToInt32(FCellVista.Value2);
		}

		#endregion
		
		#region " Init PriMusExcelDoc "

        public PriMusExcelDoc()
		{
			FWrBk = null;
			FSheetDG = null;
			FSheetComputo = null;
			FSheetElencoP = null;
			FSheetDati = null;
			FEdPriMus = false;
            FIEditorX = null;
            FIMainX = null;
            FVista = Constant .TP_VISTA_MISURAZ ;
            FOldVista = Constant.TP_VISTA_MISURAZ;
		}
		
		public void InitVariabili(Microsoft.Office.Interop.Excel.Workbook aWork, IPriMusXMain MainX)
		{
			FWrBk = aWork;			
			
			// Sheet roles are fixed by position: 1 is general data, 2 measurements, 3 prices, and
			// the last sheet is the hidden data store.
			FSheetDG = (Worksheet)FWrBk.Sheets[1];
			FSheetComputo = (Worksheet)FWrBk.Sheets[2];
			FSheetElencoP = (Worksheet)FWrBk.Sheets[3];
			FSheetDati = (Worksheet)FWrBk.Sheets[FWrBk.Sheets.Count];

            FIMainX = MainX;

            FIEditorX = FIMainX.OfficeNuovoEditor(Constant.TP_DOC_MISURAZ, false);
			InitUOfficeInj();

			// VeryHidden sheets cannot be unhidden from Excel's own sheet menu.
			if (FSheetComputo != null)
				FSheetComputo.Visible = XlSheetVisibility.xlSheetVeryHidden;
			if (FSheetElencoP != null)
				FSheetElencoP.Visible = XlSheetVisibility.xlSheetVeryHidden;
			if (FSheetDati != null)
				FSheetDati.Visible = XlSheetVisibility.xlSheetVeryHidden;
			// A failure to protect the sheet is ignored.
			try
			{
				if (FSheetDG != null)
                    FSheetDG.Protect(Constant.PASSWORD);
			}
			catch
			{
			}
			
			// The order matters: LoadHexData reads FCellNumData, which InitCellNumData sets, and
			// SetVista reads FCellVista, which InitCellVista sets.
			InitCellNumData();
			LoadHexData();
			
			FVista = FIEditorX .VistaAttiva;
			InitCellVista();
			SetVista();

            FIEditorX.OfficeDataCmpInit(Constant.APP_EXCEL);

            InitListRowVC();
            InitListRowEP();
		}

		public void LoadHexData()
		{
            if (FIEditorX == null)
                return;
				
			long vNumCell = 0;
			if (FCellNumData.Value2 != null)
                	vNumCell = Convert .ToInt64 (FCellNumData .Value2 );

			for (int Row = 0;Row < vNumCell ; Row++)
				FHexData += ((Range)FSheetDati.Cells[Row + 1, 1]).Value2;
			
			// A missing or empty string leaves the editor's own data as it is.
			if (!String.IsNullOrEmpty(FHexData))
                FIEditorX.HexData = FHexData;
		}
		
		/// <summary>
		/// Returns false without touching the sheets if the editor's first Salva fails. Otherwise
		/// it copies the editor's data into the data sheet, calls Salva again, and returns true
		/// only if that succeeds and CanClose allows it. The finally block restores the cursor on
		/// every exit path.
		/// </summary>
		public bool SalvaDocumento()
		{
			bool vRetry = false;
			FWrBk .Application.Cursor  = XlMousePointer.xlWait;
			try 
			{
                if (!FIEditorX.Salva())
                    return vRetry;
				
				FHexData = FIEditorX.HexData;													
				ClearAllHexData();

				long vNumCell = GetNumHexData();
				FCellNumData.Value2 = Convert .ToString (vNumCell);
				// The view code is capped at TP_VISTA_LISTINO, so a print view of 3 is stored as
				// 2.
				FCellVista.Value2 = Convert.ToString(Math.Min(Constant.TP_VISTA_LISTINO, FVista));
				
				SaveHexData(vNumCell);
                if (FIEditorX.Salva() && FIEditorX.CanClose())
					vRetry = true;
			}
			finally
			{
				FWrBk.Application.Cursor  = XlMousePointer.xlDefault;
			}
			return vRetry;
		}

		public void ChiudiDocumento()
		{
			FWrBk = null;
			FSheetDG = null;
			FSheetComputo = null;
			FSheetElencoP = null;
			FSheetDati = null;
			FCellNumData = null;
			FCellVista = null;
			FHexData = null;
			// The editor field is passed by reference, so the main object can change it while
			// closing the editor.
			FIMainX.OfficeChiudiEditor(ref FIEditorX);
		}
		
		#endregion

        #region " Init List Row Id "

        public void InitListRowVC()
        { 
            FListRowVC = null;
            // The array is sized by the editor's row count and filled index by index. It is a
            // snapshot that matches the editor's rows only as of this call.
            FListRowVC = new Int32[FIEditorX .OfficeGetVCIDRowCount()];
            for (int Row = 0; Row < FListRowVC.Length; Row++)
                FListRowVC[Row] = FIEditorX.OfficeGetVCIDRowValue(Row);
        }
        public void InitListRowEP()
        { 
            FListRowEP = null;
            FListRowEP = new Int32[FIEditorX.OfficeGetEPIDRowCount()];
            for (int Row = 0; Row < FListRowEP.Length; Row++)
                FListRowEP[Row] = FIEditorX.OfficeGetEPIDRowValue(Row);
        }

        #endregion

    }
}
