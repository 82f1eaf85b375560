/*
 * Connects Excel workbooks to an embedded editor control through the Office smart-document
 * interface. Excel calls SmartDocInitialize once per workbook. It pairs the workbook with a
 * PriMusExcelDoc in FTableObj and makes that the active document; Excel then calls the get_ and
 * Populate members to build a task pane of 24 controls. InvokeControl and
 * OnListOrComboSelectChange run when the user clicks a link or picks a view, and they drive the
 * editor and copy its data into the workbook's XML maps or into new Word and Excel documents.
 * Workbook events handle saving and closing with Yes/No/Cancel prompts, and a one-second timer
 * keeps the pane's view in step with the editor.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PriMusXForOffice;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PriMus = PriMusOcx;
using SmartTag = Microsoft.Office.Interop.SmartTag;

namespace PriMusExcel {
	/// <summary>
	/// Per-workbook state lives in FTableObj, while the editor objects, the timer, the progress
	/// dialog and the Word instance are fields shared by every workbook this object serves. Nearly
	/// every handler acts on FActivePriMusDoc, so it must point at the workbook the user works in
	/// before a handler runs; window activation, initialisation and the close prompt set it.
	/// </summary>
	public class SmartDoc: SmartTag.ISmartDocument {
		//constanti
		private const string cNAMESPACE="PriMus-DCFExcel";
		/// <summary>
		/// The only XML type name the pane is built for. get_SmartDocXmlTypeName returns it for
		/// type 1, and get_ControlCount and get_ControlID answer only for this name, giving 0 for
		/// any other.
		/// </summary>
		private const string cPDOCUMENTO="PriMus-DCFExcel#actionPertainsToEntireSchema"; 
		/// <summary>
		/// Number of XML types exposed to Excel. Type IDs run from 1 to this count, and only ID 1
		/// has a name and a caption.
		/// </summary>
		private const int cTYPES=1;
		public  int SmartDocXmlTypeCount{ get{ return cTYPES; } } //Nr.Types
		//sulle parti
		private       Hashtable     FTableObj = null;
		/// <summary>
		/// The document every handler acts on; it is set in SmartDocInitialize, in
		/// objApp_WindowActivate and in ThisWorkbook_BeforClose just before the save prompt.
		/// </summary>
		private       PriMusExcelDoc           FActivePriMusDoc = null;
		//OFFICE___________________________________
		private const string FILE_EMPTY="EMPTY.PD";
		private const string FILE_RTF= "Tabella.RTF";
		/// <summary>
		/// The single and doubled backslash. FindItemOpen cuts a file name after the last single
		/// one. NuovoDocumentoOfficeWord doubles every backslash of the RTF path, because Word
		/// field codes read a single backslash as an escape.
		/// </summary>
		private const string CHR_BARRA="\\";
		private const string CHR_D_BARRA="\\\\";
		private const long   MAX_VAR_CHAR = 30000;
		private const string VAR_NUM_VAR="PD_NUM_VAR";
		private const string VAR_STR_BASE="PD_VAR_";
		private const int    ROW_ZERO=0;
		/// <summary>
		/// Starting value of row indexes before a lookup. Array.IndexOf also returns -1 for a
		/// missing row ID, and the +1 applied after it turns that into 0.
		/// </summary>
		private const int    ROW_EMPTY=-1;
		private const string XML_VC_EMPTY="<PD_VociComputo xmlns='CYVELIA.ITEM_VC'> <ItemVC Tariffa='' Descrizione='' ParUg='' Lung='' Larg='' HPeso='' Quantita='' Prz='' ImportoTot='' /> </PD_VociComputo>";
		/// <summary>
		/// Created here and again in SmartDocInitialize whenever IPriMusXMain is null; RemoveObject
		/// drops it when the last workbook goes.
		/// </summary>
		private PriMusXForOffice.PriMusXOfficeClass  PriMusXOffice = new PriMusXForOffice.PriMusXOfficeClass(); //v503
		/// <summary>
		/// Obtained from PriMusXOffice after the licence call in SmartDocInitialize; IPriMusXMain
		/// is handed to every new PriMusExcelDoc through InitVariabili.
		/// </summary>
		private PriMusOcx.IPriMusX        IPriMusOCX = null;
		private PriMusOcx.IPriMusXMain    IPriMusXMain = null;
		/// <summary>
		/// Drives TimerVista_Tick once a second. It is started whenever the editor is shown for the
		/// active document, and stopped around file dialogs, exports and removal of a document.
		/// </summary>
		private System.Windows.Forms.Timer       TimerVista = null;
		private object      NoReset= true;
		private object      Password ="";
		private object      UseIRM =  System.Type.Missing;
		private object      StyleLock =System.Type.Missing;
		/// <summary>
		/// Set by every SmartDocInitialize call. objWork is the last workbook initialised, and
		/// objApp is its Excel application, which all other members use.
		/// </summary>
		private Excel.Application objApp = null;
		private Excel.Workbook	  objWork = null;
		/// <summary>
		/// Last workbook whose close prompt got an answer other than Cancel.
		/// ThisWorkbook_BeforClose does not prompt again when Excel raises BeforeClose once more
		/// for the same workbook.
		/// </summary>
		private Excel.Workbook    appoggioWorkBPriMus = null;
		private Excel.Workbook    appoggioWorkBExcel  = null;
		/// <summary>
		/// Set to false while code rewrites table cells or an XML import runs. The Replace and
		/// Update methods set it back to true at their end, the Replace methods in finally so that
		/// a failure also resets it.
		/// </summary>
		private bool              doChange = true;
		/// <summary>
		/// Makes the application-level events attach only once, however many workbooks are
		/// initialised; the workbook-level XML events are attached for each workbook.
		/// </summary>
		private bool              isEventiRegistrati = false;
		//di controllo
		private const string FILE_TEMPLATE="PriMusExcel.PriMusExcel_TEMPLATE.xls";
		private const string FILE_TMP="Documento.tmp";
		/// <summary>
		/// Workbooks already handled by a close prompt. ContainDocExcel no longer treats them as
		/// plain Excel workbooks, so a second BeforeClose for them does not ask again.
		/// </summary>
		private ArrayList     listaWorkPriMusCanc= new ArrayList();
		//ChildDCF__________________________________
		private const string FILE_TMP_STAMPA="Documento.tmp";
		/// <summary>
		/// Progress dialog shared by all flows. InitProgressBar creates it only when it is null,
		/// and every path that closes it also sets it to null so the next flow can open a fresh
		/// one.
		/// </summary>
		private DlgMessaggi   DlgMessaggi = null;
		//INIZIO ProgressBar________________________
		private Hashtable     TableWorkBookOpen = new Hashtable();
		/// <summary>
		/// Word instance reused across exports. IdProcessWord is the id of a WINWORD process
		/// recorded just after starting it, and IsExistProcessId checks it before the instance is
		/// reused.
		/// </summary>
		private Microsoft.Office.Interop.Word.ApplicationClass WordApplication = null;
		private int           IdProcessWord = 0;

		#region Property&Costr
		/// <summary>
		/// Only builds the timer; every Excel and editor object arrives later through
		/// SmartDocInitialize.
		/// </summary>
		public SmartDoc() {
			FTableObj = null;
			this.TimerVista = new System.Windows.Forms.Timer();
			this.TimerVista.Interval = 1000; //1 secondo x verifica cambio vista attiva
			this.TimerVista.Tick += new EventHandler(this.TimerVista_Tick);
		}

		/// <summary>
		/// Creates a new workbook from the embedded template for aTpDoc after disabling the editor
		/// in the current document. The template is extracted to a temp file, and Workbooks.Add
		/// builds a new workbook from it. The temp file is then deleted. An empty path from
		/// GetFileTemplate means the extraction failed; the error has already been shown and
		/// nothing is created.
		/// </summary>
		private void NuovoDocumento(byte aTpDoc) {
			string WrkFile="";
			if(FActivePriMusDoc!=null) {
				FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
			}

			//crea file
			WrkFile = this.GetFileTemplate(aTpDoc);
			if(WrkFile != "") {
				objApp.Workbooks.Add(WrkFile);
				try {
					// Any failure in setting the window state is ignored so that the temp file
					// below is still deleted.
					objApp.ActiveWindow.WindowState=Excel.XlWindowState.xlNormal;
				}catch{}
				System.IO.File.Delete(WrkFile);
			}
		}

		#endregion Property&Costr

			#region Utilita
		private void AggiornaEditorExcel() {
		}
		private void AggiornaEditorVista() {
		}

		/// <summary>
		/// Inserts the editor window into the active document, but only while IsEdPriMus is false;
		/// a second call returns at once. The editor's current view is saved in OldVista before the
		/// document's own view is applied, and the timer is started to keep the two in step. The
		/// finally block resets the wait cursor on the early return as well.
		/// </summary>
		private void ShowEditorPriMusDCF() {
			try {
				objApp.Cursor = Excel.XlMousePointer.xlWait;
				if(FActivePriMusDoc.IsEdPriMus) {
					return;
				}
				FActivePriMusDoc.OldVista = FActivePriMusDoc.IEditorX.VistaAttiva;
				FActivePriMusDoc.IEditorX.OfficeIniectInsertWin();
				FActivePriMusDoc.IEditorX.VistaAttiva = FActivePriMusDoc.VistaAttiva;
				FActivePriMusDoc.IsEdPriMus = true;
				TimerVista.Start();
			} catch(Exception ex) {
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
			} finally {
				objApp.Cursor = Excel.XlMousePointer.xlDefault;
			}
		}
		/// <summary>
		/// Reloads the general-data map of the active workbook from the editor. The editor hands
		/// back a file path here, which XmlMap.Import reads with Overwrite true to replace the
		/// mapped data; the file is deleted in finally even when the import fails.
		/// </summary>
		private void ReplaceDG_FromFile() {
			if(FActivePriMusDoc == null) {
				return;
			}
			objApp.Cursor = Excel.XlMousePointer.xlWait;
			string XmlWrite = FActivePriMusDoc.IEditorX.OfficeGetDGXml();
			try {
				Excel.XmlMap myMap = GetMappingFromNamespace(FActivePriMusDoc.WrBk,"CYVELIA.DatiGenerali");
				myMap.Import(XmlWrite,true);
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			} finally {
				System.IO.File.Delete(XmlWrite); //no DISPOSE
				objApp.Cursor = Excel.XlMousePointer.xlDefault;
			}
		}
		/// <summary>
		/// Rebuilds the measurements table from the editor's XML string. It imports one blank
		/// ItemVC, deletes every picture, then imports the real data. Next it copies the format of
		/// the first body cell of columns 3 to 8 over the whole column, right-aligns partial-sum
		/// rows, and places each row image under its column-3 cell. Errors show a message box, and
		/// finally resets doChange and the cursor.
		/// </summary>
		private void ReplaceVC_FromString() {
			if(FActivePriMusDoc == null) {
				return;
			}
			objApp.Cursor = Excel.XlMousePointer.xlWait;
			string XmlWrite=FActivePriMusDoc.IEditorX.OfficeGetVCXml(true, true);
			// Passed as the Overwrite argument of XmlMap.ImportXml; false makes Excel append the
			// imported rows instead of replacing the mapped data.
			Object wrUpd = false;
			try {
				Excel.XmlMap myMap = GetMappingFromNamespace(FActivePriMusDoc.WrBk,"CYVELIA.Misurazioni");
				Excel.ListObject ListRef1 = FActivePriMusDoc.SheetComputo.ListObjects[1];
				doChange=false;
				ListRef1.DataBodyRange.Rows.AutoFit();
				myMap.ImportXml("<Misurazioni xmlns='CYVELIA.Misurazioni'>" +
									"<ItemVC Nr='' Tar='' Des='' ParUg='' Lung='' Larg='' HPeso='' QT='' Prz='' Tot='' ClDes='' ClQT='' Line='' />" +
												"</Misurazioni>",wrUpd);
				// The loop runs once per shape counted before the first delete. Once the pictures
				// run out while Shapes still counts other shapes, the failing call ends the loop
				// through the empty catch.
				if(FActivePriMusDoc.SheetComputo.Shapes!=null) {
					try {
						// Pictures(1) is always deleted because the collection shifts down after
						// each delete, once for each shape counted before the first delete.
						for(int i=FActivePriMusDoc.SheetComputo.Shapes.Count;i>0;i--) {
							((Excel.Picture)FActivePriMusDoc.SheetComputo.Pictures(1)).Delete();
						}
					}catch{}
				}
				myMap.ImportXml(XmlWrite,wrUpd);
				doChange = false;

				// Row 2 of the column's Range is its first body row, since row 1 is the header.
				// Its format is pasted over rows 1 to ListRows.Count of the body. Addresses such
				// as C1:C40 are relative to DataBodyRange, so for a 40-row table C1:C40 covers the
				// body of the table's third column.
				object iCol = 3;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Copy();
				ListRef1.DataBodyRange.Range["C1:C" + Convert.ToString(ListRef1.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
				iCol = 4;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Copy();
				ListRef1.DataBodyRange.Range["D1:D" + Convert.ToString(ListRef1.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
				iCol = 5;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Copy();
				ListRef1.DataBodyRange.Range["E1:E" + Convert.ToString(ListRef1.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
				iCol = 6;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Copy();
				ListRef1.DataBodyRange.Range["F1:F" + Convert.ToString(ListRef1.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
				iCol = 7;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Copy();
				ListRef1.DataBodyRange.Range["G1:G" + Convert.ToString(ListRef1.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
				iCol = 8;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Copy();
				ListRef1.DataBodyRange.Range["H1:H" + Convert.ToString(ListRef1.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
				iCol = 3;
				((Excel.Range)ListRef1.ListColumns[iCol].Range.Cells[2,1]).Select();
				// Row IDs from the editor are turned into 1-based ListRows positions through
				// ListRowVC. An ID stored at index 4 of ListRowVC becomes ListRows[5].
				int wrkRow=ROW_EMPTY;
				int wrkIDROW=ROW_EMPTY;
				string wrkImage="";
				for(int i=0;i<this.FActivePriMusDoc.IEditorX.OfficeGetLsSomParzCount();i++) {
					wrkRow = FActivePriMusDoc.IEditorX.OfficeGetLsSomParzIDRow(i);
					// An ID missing from ListRowVC gives 0, which ListRows rejects; the exception
					// then ends the whole reload in the catch below.
					wrkIDROW = Array.IndexOf(FActivePriMusDoc.ListRowVC,wrkRow)+1;
					((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).HorizontalAlignment = Excel.Constants.xlRight;
				}
				// Each image is placed 20 points right of the left edge of column 3 and one point
				// above the bottom of the cell. Its width is the column width minus 40 and its
				// height the column width minus 100. For a 300-point column this gives a 260 by
				// 200 picture, and the row is then made 210 points high.
				for(int i=0;i<this.FActivePriMusDoc.IEditorX.OfficeGetLsImageVCCount();i++) {
					wrkRow = FActivePriMusDoc.IEditorX.OfficeGetLsImageVCIDRow(i);
					wrkIDROW = Array.IndexOf(FActivePriMusDoc.ListRowVC,wrkRow)+1;
					wrkImage = FActivePriMusDoc.IEditorX.OfficeGetLsImageVCValue(i);
					if(wrkImage != "") {
						Excel.Shape shapeBmp = null;
						// LinkToFile and SaveWithDocument are both msoTrue, so the workbook stores
						// its own copy of the picture and the temporary image file can be deleted
						// just after.
						shapeBmp = FActivePriMusDoc.SheetComputo.Shapes.AddPicture(
							wrkImage,
							Microsoft.Office.Core.MsoTriState.msoTrue,
							Microsoft.Office.Core.MsoTriState.msoTrue,
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Left)+20, //LEFT
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Top)+
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Height)-1,	//TOP
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Width) - 40, //WIDTH
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Width)-100); //HEIGHT
						try {
							System.IO.File.Delete(wrkImage);
						}catch{}
						// xlMoveAndSize makes the picture move and resize with its cells when rows
						// change height later.
						shapeBmp.Placement=Excel.XlPlacement.xlMoveAndSize;
						((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).RowHeight = shapeBmp.Height + 10;
						shapeBmp = null;
					}
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			} finally {
				XmlWrite = "";
				doChange = true;
				objApp.Cursor = Excel.XlMousePointer.xlDefault;
			}
		}
		/// <summary>
		/// Price-list version of ReplaceVC_FromString. It deletes the pictures on the price sheet,
		/// imports the editor's XML, and sets the body's number format. Then it places each row
		/// image 5 points right of column 3, 10 points narrower than that column and as tall as the
		/// column is wide, and makes the row 20 points taller than the picture. Unlike the
		/// measurements reload, there is no blank import and no per-column format copy.
		/// </summary>
		private void ReplaceEP_FromString() {
			if(FActivePriMusDoc == null) {
				return;
			}
			objApp.Cursor = Excel.XlMousePointer.xlWait;
			string XmlWrite=FActivePriMusDoc.IEditorX.OfficeGetEPXml(true,true);
			// Passed as Overwrite to ImportXml; false appends rather than replaces.
			Object wrUpd = false;
			try {
				Excel.XmlMap myMap = GetMappingFromNamespace(FActivePriMusDoc.WrBk,"CYVELIA.Prezzi");
				Excel.ListObject ListRef1 = FActivePriMusDoc.SheetElencoP.ListObjects[1];
				doChange=false;
				ListRef1.DataBodyRange.Rows.AutoFit();
				if(FActivePriMusDoc.SheetComputo.Shapes!=null) {
					try {
						for(int i=FActivePriMusDoc.SheetElencoP.Shapes.Count;i>0;i--) {
							((Excel.Picture)FActivePriMusDoc.SheetElencoP.Pictures(1)).Delete();
						}
					}catch{}
				}
				myMap.ImportXml(XmlWrite,wrUpd);
				ListRef1.DataBodyRange.NumberFormat = "Standard";
				//adattamento delle immagin v602//
				int wrkRow=ROW_EMPTY;
				int wrkIDROW=ROW_EMPTY;
				string wrkImage="";
				// Same row mapping as for measurements, but through ListRowEP. A 200-point column
				// yields a 190 by 200 picture and a 220-point row.
				for(int i=0;i<this.FActivePriMusDoc.IEditorX.OfficeGetLsImageEPCount();i++) {
					wrkRow = FActivePriMusDoc.IEditorX.OfficeGetLsImageEPIDRow(i);
					wrkIDROW = Array.IndexOf(FActivePriMusDoc.ListRowEP,wrkRow)+1;
					wrkImage = FActivePriMusDoc.IEditorX.OfficeGetLsImageEPValue(i);
					if(wrkImage != "") {
						Excel.Shape shapeBmp = null;
						shapeBmp = FActivePriMusDoc.SheetElencoP.Shapes.AddPicture(
							wrkImage,
							Microsoft.Office.Core.MsoTriState.msoTrue,
							Microsoft.Office.Core.MsoTriState.msoTrue,
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Left)+5, //LEFT
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Top)+
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Height)-1,	//TOP
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Width) - 10, //WIDTH
							Convert.ToInt32(((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).Width)); //HEIGHT
						try {
							System.IO.File.Delete(wrkImage);
						}catch{}
						shapeBmp.Placement=Excel.XlPlacement.xlMoveAndSize;
						((Excel.Range)ListRef1.ListRows[wrkIDROW].Range.Cells[1,3]).RowHeight = shapeBmp.Height + 20;
						shapeBmp = null;
					}
				}

			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			} finally {
				XmlWrite = "";
				doChange = true;
				objApp.Cursor = Excel.XlMousePointer.xlDefault;
			}
		}
		/// <summary>
		/// LsCount is the number of changed rows the editor reports. Each one is written into
		/// columns 3 to 10 of the measurements table. An error skips its row silently, and the row
		/// map is always rebuilt afterwards.
		/// </summary>
		private void UpdateTableVC(int LsCount) {
			// Each iteration refills all eight strings through the ref call, so a row always gets
			// the values of its own ID.
			int ID_RowTable=ROW_EMPTY;
			int ID_RowArray=ROW_EMPTY;
			string wrVC_Tar="";
			string wrVC_Des="";
			string wrVC_ParUg="";
			string wrVC_Lung="";
			string wrVC_larg="";
			string wrVC_HPeso="";
			string wrVC_Qta="";
			string wrVC_Prz="";
			Excel.ListObject ListRef1 = null;
			this.doChange=false;
			try {
				ListRef1 = FActivePriMusDoc.SheetComputo.ListObjects[1];
				for(int i=0;i<LsCount;i++) {
					try {
						ID_RowTable=this.FActivePriMusDoc.IEditorX.OfficeGetVCIDRowChangeValue(i);
						this.FActivePriMusDoc.IEditorX.OfficeGetVCRowValuesFromID(ID_RowTable,ref wrVC_Tar,ref wrVC_Des,ref wrVC_ParUg,ref wrVC_Lung,ref wrVC_larg,ref wrVC_HPeso,ref wrVC_Qta,ref wrVC_Prz,true);
						// ListRowVC holds editor row IDs in table order, so IndexOf plus one is
						// the 1-based ListRows position; a row ID not in the list gives 0, whose
						// write fails and is skipped by the inner catch.
						ID_RowArray = Array.IndexOf(FActivePriMusDoc.ListRowVC,ID_RowTable)+1;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,3]).Value2 = wrVC_Tar;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,4]).Value2 = wrVC_Des;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,5]).Value2 = wrVC_ParUg;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,6]).Value2 = wrVC_Lung;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,7]).Value2 = wrVC_larg;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,8]).Value2 = wrVC_HPeso;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,9]).Value2 = wrVC_Qta;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,10]).Value2 = wrVC_Prz;
					}catch{
					}
				}
			}catch{
			}
			// The map is rebuilt after the writes, and also when the table itself could not be
			// reached, so later lookups match the editor's current row order.
			this.FActivePriMusDoc.InitListRowVC();
			this.doChange=true;
		}
		/// <summary>
		/// Price-list counterpart of UpdateTableVC. For each of the LsCount changed rows it asks
		/// the editor for the values of that row ID, finds the table row through ListRowEP, and
		/// writes the first four returned values into columns 1 to 4. A failing row is skipped, and
		/// ListRowEP is rebuilt and doChange reset at the end.
		/// </summary>
		private void UpdateTableEP(int LsCount) {
			int ID_RowTable=ROW_EMPTY;
			int ID_RowArray=ROW_EMPTY;
			string wrEP_Cod="";
			string wrEP_UM="";
			string wrEP_DesBreve="";
			string wrEP_TarBat="";
			string wrEP_EP_DataTar="";
			string wrEP_AC_DataTar="";
			Excel.ListObject ListRef1 = null;
			this.doChange=false;
			try {
				ListRef1 = FActivePriMusDoc.SheetElencoP.ListObjects[1];
				for(int i=0;i<LsCount;i++) {
					try {
						ID_RowTable=this.FActivePriMusDoc.IEditorX.OfficeGetEPIDRowChangeValue(i);
						this.FActivePriMusDoc.IEditorX.OfficeGetEPRowValuesFromID(ID_RowTable,ref wrEP_Cod,ref wrEP_UM,ref wrEP_DesBreve,ref wrEP_TarBat,ref wrEP_EP_DataTar,ref wrEP_AC_DataTar,true);
						ID_RowArray = Array.IndexOf(FActivePriMusDoc.ListRowEP,ID_RowTable)+1;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,1]).Value2 = wrEP_Cod;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,2]).Value2 = wrEP_UM;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,3]).Value2 = wrEP_DesBreve;
						((Excel.Range)ListRef1.ListRows[ID_RowArray].Range.Cells[1,4]).Value2 = wrEP_TarBat;
					}catch{
					}
				}
			}catch{
			}
			FActivePriMusDoc.InitListRowEP();
			doChange=true;
		}

		#endregion Utilita

		#region Eventi  objApp
		//la vista PriMus è un CustomTask, sulla BarraDeiTask Excel
		private void ThisWorkbook_BeforSave(Excel.Workbook WorkB, bool aSaveAsUI, ref bool aCancel) {
			if(FActivePriMusDoc.WrBk == WorkB) {
				FActivePriMusDoc.SalvaDocumento();
			}
		}
		/// <summary>
		/// Setting aCancel to true keeps the workbook open. The editor can veto the close before any
		/// save prompt.
		/// </summary>
		private void   ThisWorkbook_BeforClose(Excel.Workbook WorkB, ref bool aCancel) {
			// With alerts off, Excel shows no save prompt of its own while closing; the prompts of
			// SalvaDocPriMus and SalvaDocExcel replace it.
			objApp.DisplayAlerts=false;
			try {
			    if( (FActivePriMusDoc.IEditorX != null) && (! FActivePriMusDoc.IEditorX.CanClose())) {
					aCancel=true;
					return;
				}
				if(!aCancel) {
					// A workbook equal to appoggioWorkBPriMus has already been answered without
					// Cancel, so a repeated BeforeClose for it skips the prompt. A Cancel answer
					// clears the marker so the next close asks again.
					if(FTableObj!=null && FTableObj.ContainsKey(WorkB) && appoggioWorkBPriMus != WorkB) {
						// The workbook being closed becomes the active document, because
						// SalvaDocPriMus and SalvaDocumento act on FActivePriMusDoc.
						FActivePriMusDoc = ((PriMusExcelDoc)FTableObj[WorkB]);
						if(SalvaDocPriMus(WorkB,ref aCancel) != DialogResult.Cancel) {
							appoggioWorkBPriMus = WorkB;
						}else{
							appoggioWorkBPriMus = null;
						}
					} else if(ContainDocExcel(WorkB) && appoggioWorkBExcel != WorkB) {
						if(SalvaDocExcel(WorkB,ref aCancel) != DialogResult.Cancel) {
							appoggioWorkBExcel = WorkB;
						}else{
							appoggioWorkBExcel = null;
						}
					}
				} 
			} catch (Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
		}

		private void SheetComputo_SelectionChange(Excel.Range aRange) {
		}

		/// <summary>
		/// Together with ThisWorkbook_AfterXmlImport this brackets every XML import into the
		/// workbook, including those started by the Replace methods, with doChange false.
		/// </summary>
		private void   ThisWorkbook_BeforeXmlImport(Excel.XmlMap aMap, string aUrl, bool aIsRefresh,ref bool aCancel) {
			doChange=false;
		}
		private void   ThisWorkbook_AfterXmlImport(Excel.XmlMap aMap, bool aIsRefresh, Excel.XlXmlImportResult aResult) {
			doChange=true;
		}
		/// <summary>
		/// When a workbook is left, the active editor is disabled, the timer is stopped and the
		/// editor toolbox hidden. Any error is ignored.
		/// </summary>
		private void objApp_WorkbookDeactivate(Excel.Workbook aWbk) {
			try	{
				if(FActivePriMusDoc!=null) {
					FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
					TimerVista.Stop();
					this.DeactiveHideToolBox();
				}
			}catch{}
		}
		/// <summary>
		/// Switches FActivePriMusDoc to the activated workbook only when it has an editor document;
		/// for any other workbook the previous document stays active. The timer restarts only if
		/// the editor is shown in that document.
		/// </summary>
		private void   objApp_WindowActivate(Excel.Workbook aWbk, Excel.Window aWin) {
			if(FTableObj!=null && FTableObj.ContainsKey(aWbk)) {
				FActivePriMusDoc = (PriMusExcelDoc)FTableObj[aWbk];
				if(FActivePriMusDoc.IsEdPriMus) {
					TimerVista.Start();
				}
			}
		}
		//NON USO
		private void   objApp_WindowDeactivate(Excel.Workbook aWbk, Excel.Window aWin) {
		}
		private void objApp_WorkbookOpen(Excel.Workbook aWbk) {
		}
		private void ActiveWorkbook_SheetSelectionChange(Object aObj, Excel.Range aRng) {
		}
		private void objApp_SheetChange(object Obj, Excel.Range aRange) {
		}
		#endregion Eventi  objApp

		#region Utilita2
		/// <summary>
		/// Runs on every command-bar update in Excel. When the active editor workbook has lost both
		/// its solution ID and URL, the editor is disabled and the warning is shown once per
		/// document, as IsMessageOK records. Otherwise a shown editor is disabled and re-enabled.
		/// In both cases the document task pane is reopened if it was hidden while the editor is
		/// shown. All errors are swallowed.
		/// </summary>
		private void ThisWorkbook_CommandBars_OnUpdate() {
			try {
				if(objApp.ActiveWorkbook.SmartDocument.SolutionID == "" &&
				   objApp.ActiveWorkbook.SmartDocument.SolutionURL == "" &&
				   FActivePriMusDoc!=null && FTableObj.ContainsKey(objApp.ActiveWorkbook)) {
					FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
					if(!FActivePriMusDoc.IsMessageOK) {
						MessageBox.Show("ATTENZIONE:\n Il pacchetto di espansione XML è stato scollegato. \n Salvando il documento non sarà più possibile utilizzare le funzionalità di PriMus-DCF for Excel",
							"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
						FActivePriMusDoc.IsMessageOK = true;
					}
				} else if(FActivePriMusDoc.IEditorX!=null && FActivePriMusDoc.IsEdPriMus && 
					FTableObj.ContainsKey(objApp.ActiveWorkbook)) {
					FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
					// The same disable-then-enable pair follows every dialog, import and save in
					// this class.
					FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
				}
				if(!objApp.DisplayDocumentActionTaskPane && FActivePriMusDoc.IsEdPriMus
					&&  FTableObj.ContainsKey(objApp.ActiveWorkbook)) {
					objApp.DisplayDocumentActionTaskPane=true;
				}
			} catch{}
		}
		#endregion Utilita2

		#region NuovoDocARpt
		/// <summary>
		/// Writes the active view into a new document of the Word application kept in
		/// WordApplication, which is started again when its process is gone. The view's RTF file is
		/// included as a field and deleted afterwards; the progress dialog opened by the caller is
		/// closed.
		/// </summary>
		private void NuovoDocumentoOfficeWord() {
			string wrkRtf="";
			object wrkMissing=System.Reflection.Missing.Value;
			object wrkVisible=true;
			if(FActivePriMusDoc == null) {
				return;
			}
			try {
				// The editor must save first; if Salva returns false the export stops before
				// anything is created, and finally still closes the dialog.
				if(! FActivePriMusDoc.IEditorX.Salva()) {
					return;
				}
				FActivePriMusDoc.IEditorX.OfficeDataCmpInit(0); //ordina per ID_ROW le lista
				IncProgressBar();
				// A view other than these three leaves wrkRtf empty, so no Word document is made
				// and no file is deleted.
				switch(FActivePriMusDoc.VistaAttiva) {
					case (int)PriMusExcelDoc.tpViste.vGeneral: //GeneralSheetBis
						wrkRtf = FActivePriMusDoc.IEditorX.OfficeGetDGRTF();
						break;
					case (int)PriMusExcelDoc.tpViste.vListino: //ElencoPrezzi
						wrkRtf = FActivePriMusDoc.IEditorX.OfficeGetEPRTF(true);
						break;
					case (int)PriMusExcelDoc.tpViste.vComputo: //VociComputo + SommParz
						wrkRtf = FActivePriMusDoc.IEditorX.OfficeGetVCRTF(true);
						break;
				}
				IncProgressBar();
				if(wrkRtf != "") {
					// A new Word instance is started when none is kept or its recorded process is
					// gone; the id stored is that of the last WINWORD process in the list
					// returned.
					if(WordApplication == null || !IsExistProcessId(IdProcessWord)) {
						WordApplication = new Word.ApplicationClass();
						Process[] processi = Process.GetProcessesByName("WINWORD");
						if(processi.Length > 0) {
							IdProcessWord = processi[processi.Length-1].Id;
						}
					}
					WordApplication.Visible = true;
					// The fourth argument of Documents.Add is Visible, so the new document opens
					// visible.
					Word.Document wrkDoc = WordApplication.Documents.Add(ref wrkMissing,ref wrkMissing,ref wrkMissing,ref wrkVisible);
					IncProgressBar();
					// Selects the whole content of the new, empty document so the field below is
					// added at its selection range.
					object wrkStart = 0;
					object wrkEnd = wrkDoc.Content.End;
					wrkDoc.Range(ref wrkStart,ref wrkEnd).Select();
					object wrkTipo = Word.WdFieldType.wdFieldInclude;
					object wrkFile = wrkRtf.Replace(CHR_BARRA,CHR_D_BARRA);
					object wrkFormato = true;
					// Adds an INCLUDE field pointing at the RTF file; the last argument is
					// PreserveFormatting, and hiding the field codes displays the included text
					// instead of the field code.
					Word.Field wrkField = WordApplication.Selection.Range.Fields.Add(WordApplication.Selection.Range,ref wrkTipo,ref wrkFile,ref wrkFormato);
					wrkField.ShowCodes = false;
					IncProgressBar();
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			} finally {
				if(wrkRtf != "") {
					System.IO.File.Delete(wrkRtf);
				}
				if(this.DlgMessaggi != null) {
					this.DlgMessaggi.Close();
					this.DlgMessaggi = null;
				}
			}
		}

		/// <summary>
		/// Exports the active view to a new workbook built from an embedded print template. The
		/// editor is saved, its lists are sorted and read as XML, and the template is extracted and
		/// opened with Workbooks.Add. The XML is then imported through the template's map with the
		/// same picture and format steps as the Replace methods. For vGeneral wrkXml is a file path
		/// that is deleted in finally; for the other views it is the XML text itself.
		/// </summary>
		private void NuovoDocumentoOfficeExcel() {
			//prepara strutture necessarie
			string wrkXml="";
			string wrkTA="";
			object wrkDoc=System.Reflection.Missing.Value;
			if(FActivePriMusDoc == null) {
				return;
			}
			if(! FActivePriMusDoc.IEditorX.Salva()) {
				return;
			}
			InitProgressBar("Composizione Documento Excel in corso...");
			this.DlgMessaggi.PbStep = 10;
			IncProgressBar();
			FActivePriMusDoc.WrBk.Saved = false;
			FActivePriMusDoc.IEditorX.OfficeDataCmpInit(0); //ordina per ID_ROW le lista
			IncProgressBar();
			switch(FActivePriMusDoc.VistaAttiva) {
				case (int)PriMusExcelDoc.tpViste.vGeneral: //GeneralSheetBis
					wrkXml = FActivePriMusDoc.IEditorX.OfficeGetDGXml();
					IncProgressBar();
					break;
				case (int)PriMusExcelDoc.tpViste.vListino: //ElencoPrezzi
					wrkXml=FActivePriMusDoc.IEditorX.OfficeGetEPXml(true,false);
					IncProgressBar();
					break;
				case (int)PriMusExcelDoc.tpViste.vComputo: //VociComputo + SommParz
					wrkXml=FActivePriMusDoc.IEditorX.OfficeGetVCXml(true,false);
					IncProgressBar();
					break;
			}
			IncProgressBar();
			// An empty XML, for example from views above vListino, skips the export entirely and
			// only closes the progress dialog opened above.
			if(wrkXml != "") {
				//disattiva la parte PriMus-DCF
				if(FActivePriMusDoc != null) {
					FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
				}
				PriMusExcelDoc wrkDOC=FActivePriMusDoc;
				//aggiorna le liste e  la bufferizza liste con HTML tabelle
				wrkDOC.IEditorX.OfficeDataCmpUpdateLs();
				IncProgressBar();
				try {
					//crea il file v602.
					wrkTA =  GetFileTemplateStampa(wrkDOC.VistaAttiva);
					Excel.Workbook wrbkT = null;
					IncProgressBar();
					// An empty wrkTA leaves wrbkT null; the next call then throws, and the catch
					// below shows the error.
					if(wrkTA != "") {
						wrbkT = objApp.Workbooks.Add(wrkTA);
					}
					// GetMappingFromNamespace returns the map with this namespace, or else the
					// template's last map; the same map object serves every view below.
					Excel.XmlMap wrTMPMap = this.GetMappingFromNamespace(wrbkT,"CYVELIA.DatiGenerali");
					Excel.ListObject wrTMPTable = null;
					Excel.Worksheet wrTMPSheetW= (Excel.Worksheet)wrbkT.ActiveSheet;
					int wrkRow=ROW_EMPTY;
					int wrkIDROW=ROW_EMPTY;
					string wrkImage="";
					IncProgressBar();
					//aggiorna TabXML
					switch(wrkDOC.VistaAttiva) {
						case (int)PriMusExcelDoc.tpViste.vGeneral: //GeneralSheetBis
							// Step sizes differ per view because each case calls IncProgressBar a
							// different number of times, against a maximum of 100.
							this.DlgMessaggi.PbStep=30;
							wrTMPMap.Import(wrkXml,true);
							IncProgressBar();
							break;
						case (int)PriMusExcelDoc.tpViste.vListino: //ElencoPrezzi
							this.DlgMessaggi.PbStep=20;
							// ListRowEP must match the editor's row order before the image loop
							// maps row IDs to table rows.
							wrkDOC.InitListRowEP(); //per le immagini
							IncProgressBar();
							wrTMPTable = wrTMPSheetW.ListObjects[1];
							wrTMPTable.DataBodyRange.Rows.AutoFit();
							if(wrTMPSheetW.Shapes!=null) {
								try {
									for(int i=wrTMPSheetW.Shapes.Count;i>0;i--) {
										((Excel.Picture)wrTMPSheetW.Pictures(1)).Delete();
									}
								}catch{}
							}
							wrTMPMap.ImportXml(wrkXml,true);
							IncProgressBar();
							wrTMPTable.DataBodyRange.NumberFormat = "Standard";
							IncProgressBar();
							//adattamento delle immagin v602//
							for(int i=0;i<wrkDOC.IEditorX.OfficeGetLsImageEPCount();i++) {
								wrkRow = wrkDOC.IEditorX.OfficeGetLsImageEPIDRow(i);
								wrkIDROW = Array.IndexOf(wrkDOC.ListRowEP,wrkRow)+1;
								wrkImage = wrkDOC.IEditorX.OfficeGetLsImageEPValue(i);
								if(wrkImage != "") {
									Excel.Shape shapeBmp = null;
									shapeBmp = wrTMPSheetW.Shapes.AddPicture(
										wrkImage,
										Microsoft.Office.Core.MsoTriState.msoTrue,
										Microsoft.Office.Core.MsoTriState.msoTrue,
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Left)+5, //LEFT
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Top)+
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Height)-1,	//TOP
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Width) - 10, //WIDTH
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Width)); //HEIGHT
									try {
										System.IO.File.Delete(wrkImage);
									}catch{}
									shapeBmp.Placement=Excel.XlPlacement.xlMoveAndSize;
									((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).RowHeight = shapeBmp.Height + 20;
									shapeBmp = null;
								}
							}
							IncProgressBar();
							break;
						case (int)PriMusExcelDoc.tpViste.vComputo: //VociComputo + SommParz
							this.DlgMessaggi.PbStep=10;
							// ListRowVC is rebuilt for the same reason before partial-sum and
							// image rows are mapped.
							wrkDOC.InitListRowVC(); //per le immagini
							wrTMPTable = wrTMPSheetW.ListObjects[1];
							IncProgressBar();
							double wrOldW=0;
							double wrOldH=0;
							double wrOldT=0;
							double wrOldL=0;
							IncProgressBar();
							// The window state is stored as an int and cast back to XlWindowState
							// when it is restored.
							int wrOldS = (int)objApp.ActiveWindow.WindowState ;
							wrOldT = objApp.ActiveWindow.Top;
							wrOldL = objApp.ActiveWindow.Left;
							wrOldW = objApp.ActiveWindow.Width;
							wrOldH = objApp.ActiveWindow.Height;
							IncProgressBar();
							// The window is moved off-screen by its own size while rows are
							// rebuilt, which hides the redraws. It is put back afterwards with its
							// old position, size and state.
							objApp.ActiveWindow.WindowState = Excel.XlWindowState.xlNormal ;
							// A 600 by 400 window goes to Left -600 and Top -400, which places it
							// just beyond the top-left corner of the screen.
							objApp.ActiveWindow.Top = -objApp.ActiveWindow.Height;
							objApp.ActiveWindow.Left = -objApp.ActiveWindow.Width;
							IncProgressBar();
							//riga dalla quale identificare il numero di colonne
							wrTMPTable.DataBodyRange.Rows.AutoFit();
							wrTMPMap.ImportXml("<Misurazioni xmlns='CYVELIA.Misurazioni'>" +
													"<ItemVC Nr='' Tar='' Des='' ParUg='' Lung='' Larg='' HPeso='' QT='' Prz='' Tot='' ClDes='' ClQT='' Line='' />" +
												 "</Misurazioni>",true);
							IncProgressBar();
							if(wrTMPSheetW.Shapes!=null) {
								try {
									for(int i=wrTMPSheetW.Shapes.Count;i>0;i--) {
										((Excel.Picture)wrTMPSheetW.Pictures(1)).Delete();
									}
								}catch{}
							}
							IncProgressBar();
							wrTMPMap.ImportXml(wrkXml,true);
							IncProgressBar();
							wrTMPTable.DataBodyRange.NumberFormat = "Standard";
							doChange = false;
							IncProgressBar();
							object iCol = 3;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Copy();
							wrTMPTable.DataBodyRange.Range["C1:C" + Convert.ToString(wrTMPTable.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
							iCol = 4;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Copy();
							wrTMPTable.DataBodyRange.Range["D1:D" + Convert.ToString(wrTMPTable.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
							iCol = 5;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Copy();
							wrTMPTable.DataBodyRange.Range["E1:E" + Convert.ToString(wrTMPTable.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
							iCol = 6;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Copy();
							wrTMPTable.DataBodyRange.Range["F1:F" + Convert.ToString(wrTMPTable.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
							iCol = 7;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Copy();
							wrTMPTable.DataBodyRange.Range["G1:G" + Convert.ToString(wrTMPTable.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
							iCol = 8;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Copy();
							wrTMPTable.DataBodyRange.Range["H1:H" + Convert.ToString(wrTMPTable.ListRows.Count)].PasteSpecial(Excel.XlPasteType.xlPasteFormats,Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply,false,false);
							iCol = 3;
							((Excel.Range)wrTMPTable.ListColumns[iCol].Range.Cells[2,1]).Select();
							IncProgressBar();
							for(int i=0;i<wrkDOC.IEditorX.OfficeGetLsSomParzCount();i++) {
								wrkRow = wrkDOC.IEditorX.OfficeGetLsSomParzIDRow(i);
								wrkIDROW = Array.IndexOf(wrkDOC.ListRowVC,wrkRow)+1;
								((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).HorizontalAlignment = Excel.Constants.xlRight;
							}
							IncProgressBar();
							//adattamento delle immagin v602//
							for(int i=0;i<wrkDOC.IEditorX.OfficeGetLsImageVCCount();i++) {
								wrkRow = wrkDOC.IEditorX.OfficeGetLsImageVCIDRow(i);
								wrkIDROW = Array.IndexOf(wrkDOC.ListRowVC,wrkRow)+1;
								wrkImage = wrkDOC.IEditorX.OfficeGetLsImageVCValue(i);
								if(wrkImage != "") {
									Excel.Shape shapeBmp = null;
									shapeBmp = wrTMPSheetW.Shapes.AddPicture(
										wrkImage,
										Microsoft.Office.Core.MsoTriState.msoTrue,
										Microsoft.Office.Core.MsoTriState.msoTrue,
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Left)+5, //LEFT
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Top)+
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Height)-1,	//TOP
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Width) - 10, //WIDTH
										Convert.ToInt32(((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).Width)); //HEIGHT
									try {
										System.IO.File.Delete(wrkImage);
									}catch{}
									shapeBmp.Placement=Excel.XlPlacement.xlMoveAndSize;
									((Excel.Range)wrTMPTable.ListRows[wrkIDROW].Range.Cells[1,3]).RowHeight = shapeBmp.Height + 20;
									shapeBmp = null;
								}
							}
							IncProgressBar();
							// The state is set to normal first, because a maximised or minimised
							// window cannot take a position or size; the saved state is applied
							// last.
							objApp.ActiveWindow.WindowState = Excel.XlWindowState.xlNormal ;
							objApp.ActiveWindow.Top = wrOldT;
							objApp.ActiveWindow.Left = wrOldL;
							objApp.ActiveWindow.Width = wrOldW;
							objApp.ActiveWindow.Height = wrOldH;
							objApp.ActiveWindow.WindowState = (Excel.XlWindowState)wrOldS;
							IncProgressBar();
							break;
					} //switch
				} catch (Exception ex) {
					MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
				} finally {
					// The template temp file is deleted on success and failure alike, as soon as
					// the new workbook has been built from it.
					if(wrkTA != "") {
						System.IO.File.Delete(wrkTA);
					}
					IncProgressBar();
					// Only the general-data view's XML is a file on disk; the other views hold a
					// string, which is just cleared.
					if(wrkDOC.VistaAttiva == (int)PriMusExcelDoc.tpViste.vGeneral) {
						System.IO.File.Delete(wrkXml);
					} else {
						wrkXml="";
					}
					wrkDOC = null;
					if(this.DlgMessaggi != null) {
						this.DlgMessaggi.Close();
						this.DlgMessaggi = null;
					}
					objApp.Cursor = Excel.XlMousePointer.xlDefault;
				}
			} else if(this.DlgMessaggi != null) {
				this.DlgMessaggi.Close();
				this.DlgMessaggi = null;
			}
		}

		/// <summary>
		/// XmlMaps is 1-based, hence i+1. The namespace URI is compared exactly and
		/// case-sensitively. When nothing matches, the last map checked is returned, or null when
		/// the workbook has no maps at all, so callers get some map whenever one exists.
		/// </summary>
		private Excel.XmlMap GetMappingFromNamespace(Excel.Workbook aWbk, string aNamespace) {
			Excel.XmlMap aXmlMap= null;

			for(int i=0;i< aWbk.XmlMaps.Count;i++) {
				aXmlMap = aWbk.XmlMaps[i+1];
				if(aXmlMap.RootElementNamespace.Uri.Equals(aNamespace)) {
					return aXmlMap;
				}
			}

			return aXmlMap;
		}
		#endregion

		#region Funzioni
		
		/// <summary>
		/// Copies an embedded template workbook to a file in the temp folder and returns its path,
		/// or "" after showing the error. Only TP_DOC_LISTINO and TP_DOC_MISURAZ select a resource.
		/// Any other type leaves the stream null, so reading its Length throws and the result is
		/// "".
		/// </summary>
		private string GetFileTemplate(int aTpDoc) {
			//recupera dalle risorse una stringa, cioe' un file record PD
			Assembly WrkAss = Assembly.GetAssembly(this.GetType());
			Stream WrkTabStrF = null;
			System.IO.FileStream WrkTabF = null;
			byte[] bu = null;
			string WrkFile=null;

			try {
				objApp.Cursor = Excel.XlMousePointer.xlWait;
				if(aTpDoc==Constant.TP_DOC_LISTINO) {
					WrkTabStrF = WrkAss.GetManifestResourceStream("PriMusExcel.PriMus-DCF for Excel (Listino).xls");
				}else{
					if(aTpDoc==Constant.TP_DOC_MISURAZ) {
						WrkTabStrF = WrkAss.GetManifestResourceStream("PriMusExcel.PriMus-DCF for Excel (Computo).xls");
					}
				}
				WrkFile = System.IO.Path.GetTempPath() + FILE_TMP;
				// Create truncates a leftover file, so no old tail stays after the template.
				// Both template methods write to the same temp path, Documento.tmp.
				WrkTabF = System.IO.File.Open(WrkFile,System.IO.FileMode.Create);
				long tabLen = WrkTabStrF.Length;
				bu = new byte[tabLen];
				// The buffer is sized from the stream's Length and filled with one Read call
				// before being written in one piece.
				WrkTabStrF.Read(bu,0,(int)tabLen);
				WrkTabF.Write(bu,0,bu.Length);
				return WrkFile;
			}catch(Exception ex) {
				WrkFile = "";
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
				return WrkFile;
			}finally{
				bu=null;
				WrkAss = null;
				WrkTabStrF=null;
				if(WrkTabF != null) {
					WrkTabF.Close();
				}
				WrkTabF=null;
				objApp.Cursor = Excel.XlMousePointer.xlDefault;
			}
		}

		/// <summary>
		/// Same extraction for the print templates, chosen by view: vGeneral, vListino and vComputo
		/// each select a resource. Any other view leaves the stream null, and the method shows the
		/// error and returns "".
		/// </summary>
		private string GetFileTemplateStampa(int aVista) {
			//recupera dalle risorse una stringa, cioe' un file record PD
			Assembly WrkAss = Assembly.GetAssembly(this.GetType());
			Stream WrkTabStrF = null;
			System.IO.FileStream WrkTabF = null;
			byte[] bu = null;
			string WrkFile=null;

			try {
				objApp.Cursor = Excel.XlMousePointer.xlWait;
				if(aVista == (int)PriMusExcelDoc.tpViste.vGeneral) {
					WrkTabStrF = WrkAss.GetManifestResourceStream("PriMusExcel.DatiGenerali.xls");
				} else if(aVista == (int)PriMusExcelDoc.tpViste.vListino) {
					WrkTabStrF = WrkAss.GetManifestResourceStream("PriMusExcel.Prezzi.xls");
				} else if(aVista == (int)PriMusExcelDoc.tpViste.vComputo) {
					WrkTabStrF = WrkAss.GetManifestResourceStream("PriMusExcel.Misurazioni.xls");
				}
				WrkFile = System.IO.Path.GetTempPath() + FILE_TMP_STAMPA;
				WrkTabF = System.IO.File.Open(WrkFile,System.IO.FileMode.Create);
				long tabLen = WrkTabStrF.Length;
				bu = new byte[tabLen];
				WrkTabStrF.Read(bu,0,(int)tabLen);
				WrkTabF.Write(bu,0,bu.Length);
				return WrkFile;
			}catch (Exception ex){
				WrkFile = "";
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
				return WrkFile;
			}finally{
				bu=null;
				WrkAss = null;
				WrkTabStrF=null;
				if(WrkTabF != null) {
					WrkTabF.Close();
				}
				WrkTabF=null;
				objApp.Cursor = Excel.XlMousePointer.xlDefault;
			}
		}

		/// <summary>
		/// True only when WorkB is open in objApp, has not already been handled by a close prompt,
		/// and has no editor document in FTableObj. It is false when objApp is null. For an editor
		/// workbook, continue just moves past the match and leaves ok false.
		/// </summary>
		private bool ContainDocExcel(Excel.Workbook WorkB) {
			bool ok=false;
			if(objApp == null) {
				return ok;
			}
			foreach(Excel.Workbook wrkWB in objApp.Workbooks) {
				if(wrkWB.Equals(WorkB) && !listaWorkPriMusCanc.Contains(WorkB)) {
					if(FTableObj!=null) {
						if(FTableObj.ContainsKey(WorkB)) {
							continue;
						} else {
							ok=true; break;
						}
					} else {
						ok=true; break;
					}
				}
			}
			return ok;
		}

		/// <summary>
		/// Asks whether to save an editor workbook being closed, and loops while a Yes cannot be
		/// carried out. Yes saves the workbook and then the editor document. No removes the
		/// document unsaved, and Cancel keeps the workbook open. A workbook with nothing to save is
		/// removed without a prompt. The return is the last answer, or Cancel when no prompt was
		/// shown, which BeforClose treats as grounds to ask again.
		/// </summary>
		private DialogResult SalvaDocPriMus(Excel.Workbook WorkB, ref bool aCancel) {
			DialogResult ret;
			DialogResult retClose=DialogResult.Cancel;
			bool isMsg = true;
			try {
				if(FActivePriMusDoc!=null && FTableObj.ContainsKey(WorkB)) {
					// && binds tighter than ||, so an unsaved workbook always prompts. A saved one
					// prompts only when the editor reports changes or a new document and WrBk is
					// WorkB.
					if(!FActivePriMusDoc.WrBk.Saved || (FActivePriMusDoc.IEditorX.GetDocChanged() || FActivePriMusDoc.IEditorX.OfficeIsNewDoc())
										&& FActivePriMusDoc.WrBk == WorkB) {
						while(isMsg) {
							// The toolbox is hidden before each modal message box so it is not
							// left above the prompt.
							this.DeactiveHideToolBox();
							ret=MessageBox.Show("Salvare le modifiche apportate a '" + WorkB.Name + "' ?","Microsoft Excel",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Exclamation);
							switch(ret) {
								case DialogResult.Yes: 	aCancel=false;
													// SalvaDocumento returns true only when the Save-As
													// dialog was cancelled, or the save failed, during a
													// close. Then the loop asks again and the close stays
													// cancelled.
													isMsg = this.SalvaDocumento(true,WorkB);
													if(isMsg) {
														aCancel=true;
													} else {
														isMsg=false;
														// The editor document is saved after the workbook.
														// If that save fails, the close is cancelled and the
														// document stays in FTableObj.
														if(FActivePriMusDoc.SalvaDocumento()) {
															RemoveObject(WorkB);
															listaWorkPriMusCanc.Add(WorkB); //cancella e aggiunge a lista di workBook notificati
														} else {
															aCancel=true;
														}
													}
													retClose = DialogResult.Yes;
													break;
								case DialogResult.No: 	aCancel=false;
													// No drops the document and records the workbook, so
													// ContainDocExcel will not treat it as a plain
													// workbook during the rest of the close.
													RemoveObject(WorkB);
													listaWorkPriMusCanc.Add(WorkB);
													isMsg=false;
													retClose = DialogResult.No;
													break;
								case DialogResult.Cancel: aCancel=true;
													isMsg=false;
													retClose = DialogResult.Cancel;
													break;
							} //switch
						} //while
					} else {
						// A document with nothing to save is removed at once; the Contains check
						// keeps the list free of duplicates.
						RemoveObject(WorkB); //se non ha mai cambiato la tab non visualizza il msg
						if(!listaWorkPriMusCanc.Contains(WorkB)) {
							listaWorkPriMusCanc.Add(WorkB); //cancella e aggiunge a lista di workBook notificati
						}
					}
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
			return retClose;
		}
		/// <summary>
		/// Same prompt loop for workbooks without an editor document, run only when the workbook is
		/// unsaved. Yes goes through SalvaDocumento and asks again if the Save As dialog was
		/// cancelled; nothing else is removed or recorded here.
		/// </summary>
		private DialogResult SalvaDocExcel(Excel.Workbook WorkB, ref bool aCancel) {
			DialogResult ret;
			DialogResult retClose=DialogResult.Cancel;
			bool isMsg = true;
			try {
				if(!WorkB.Saved && ContainDocExcel(WorkB)) {
					while(isMsg) {
						this.DeactiveHideToolBox(); //nasconde toolbox
						ret=MessageBox.Show("Salvare le modifiche apportate a '" + WorkB.Name + "' ?","Microsoft Excel",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Exclamation);
						switch(ret) {
							case DialogResult.Yes: 	aCancel=false;
													isMsg = this.SalvaDocumento(true,WorkB);
													if(isMsg) {
														aCancel=true;
													} else {
														isMsg=false;
													}
													retClose = DialogResult.Yes;
													break;
							case DialogResult.No: 	aCancel=false;
													isMsg=false;
													retClose = DialogResult.No;
													break;
							case DialogResult.Cancel: aCancel=true;
													isMsg=false;
													retClose = DialogResult.Cancel;
													break;
						} //switch
					} //while
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
			return retClose;
		}
		/// <summary>
		/// Saves WorkB in place when its file exists, otherwise through Excel's Save As dialog. A
		/// workbook never saved has an empty Path, so the built path is a backslash followed by the
		/// name. File.Exists then fails and the Save As branch runs. For an editor workbook both
		/// the path and the save use the active document's WrBk.
		/// </summary>
		private bool SalvaDocumento(bool isOnClose,Excel.Workbook WorkB) {
			int wrkRet;
			bool ret=false;
			string Path="";
			try {
				if(FTableObj!=null && FTableObj.ContainsKey(WorkB)) {
					Path = FActivePriMusDoc.WrBk.Path + "\\" + FActivePriMusDoc.WrBk.Name;
				}
				if(ContainDocExcel(WorkB)) {
					Path = WorkB.Path + "\\" + WorkB.Name;
				}
				if(System.IO.File.Exists(Path)) { //se è già stato salvato: esiste
					if(FTableObj!=null && FTableObj.ContainsKey(WorkB)) {
						FActivePriMusDoc.WrBk.Save();
					}
					if(ContainDocExcel(WorkB)) {
						WorkB.Save();
					}
				} else { //SaveAs
					this.TimerVista.Stop();
					// Show returns -1 when the user confirms and 0 when the dialog is cancelled;
					// Execute then saves with the chosen name and filter.
					Microsoft.Office.Core.FileDialog fd = objApp.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
					if(FTableObj!=null && FTableObj.ContainsKey(WorkB)) {
						fd.InitialFileName = FActivePriMusDoc.WrBk.Name;
					}
					if(ContainDocExcel(WorkB)) {
						fd.InitialFileName = WorkB.Name;
					}
					fd.Title = "Salva col nome";
					fd.FilterIndex = 1;
					wrkRet = fd.Show();
					objApp.DisplayAlerts = false;
					// Choosing filter 3 or higher, other than 6, gives a format that cannot keep
					// the XML parts, so the user is warned. A cancelled dialog saves nothing.
					if(wrkRet==-1) {
						if(FTableObj!=null && FTableObj.ContainsKey(WorkB) && fd.FilterIndex > 2 && fd.FilterIndex != 6) {
							MessageBox.Show("ATTENZIONE:\n Le funzionalità di PriMus-DCF for Excel, non saranno disponibili per il formato selezionato.",
								"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Information);
						}
						fd.Execute();
					}
					objApp.DisplayAlerts = true;
					if(wrkRet==0) {
						if(isOnClose) {
							ret=true;
						}
					}
					// After the dialog the editor is re-enabled and the timer restarted, since the
					// timer was stopped before the dialog opened.
					if(FTableObj!=null && FTableObj.ContainsKey(WorkB)) {
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
						TimerVista.Start();
					}
				}
			} catch(Exception ex) {
				// Any error during a close makes the method return true, so the caller keeps the
				// workbook open and asks again.
				ret = isOnClose;
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
			return ret; //si suppine di aver salvato corettamente il documento PriMus
		}
		/// <summary>
		/// Takes an editor workbook out of service: it stops the timer, removes the editor window,
		/// closes the document and deletes the entry. When the table becomes empty, the table and
		/// every shared editor and Word reference are dropped and a collection is forced. The next
		/// SmartDocInitialize then finds IPriMusXMain null and requests a new main object.
		/// </summary>
		private void RemoveObject(Excel.Workbook WorkB) {
			if(FTableObj!=null && FTableObj.ContainsKey(WorkB)) {
				TimerVista.Stop();
				((PriMusExcelDoc)FTableObj[WorkB]).IEditorX.OfficeIniectRemoveWin();
				((PriMusExcelDoc)FTableObj[WorkB]).IsEdPriMus=false;
				((PriMusExcelDoc)FTableObj[WorkB]).ChiudiDocumento();
				FTableObj.Remove(WorkB);
				if(FTableObj.Count==0) {
					FTableObj  = null;
					if (IPriMusXMain != null) { IPriMusXMain = null; } //v551
					if (IPriMusOCX != null) { IPriMusOCX = null; } //v551
					if (PriMusXOffice != null) { PriMusXOffice = null; } //v551
					if (WordApplication != null) { WordApplication = null; } //v551
					GC.Collect();
				}
			}
		}
		/// <summary>
		/// Matches by file name only, so two open workbooks with the same name in different folders
		/// both match. A name found twice keeps its last workbook.
		/// </summary>
		private void FindWorkBookInFTable(string aNomeWorkBook) {
			IEnumerator wrE = FTableObj.Keys.GetEnumerator();
			wrE.Reset(); //autoposizionante sul nr.item di lista -1
			while(wrE.MoveNext()) { //su documento aperto
				// Only the file name is compared; a workbook's Name carries no folder.
				string wrkNomeWB = ((Excel.Workbook)wrE.Current).Name;
				if(aNomeWorkBook.Equals(wrkNomeWB)) {
					TableWorkBookOpen[wrkNomeWB] = wrE.Current;
				}
			}
		}
		/// <summary>
		/// Clears TableWorkBookOpen, then for each path picked in a file dialog takes the part
		/// after the last backslash and records any editor workbook with that name. SelectedItems
		/// is 1-based, so the loop runs from 1 to Count inclusive. A path ending in \A.xls gives
		/// A.xls.
		/// </summary>
		private void FindItemOpen(FileDialogSelectedItems aItem) {
			string wrkItem=null;
			string wrkNomeWorkBook = null;

			TableWorkBookOpen.Clear();
			for(int i=1;i<=aItem.Count;i++) {
				wrkItem = aItem.Item(i); //canonicalizzato
				//Path
				wrkNomeWorkBook = wrkItem.Substring(wrkItem.LastIndexOf(CHR_BARRA)+1);
				this.FindWorkBookInFTable(wrkNomeWorkBook);
			} //for
		}
		/// <summary>
		/// True only when a running WINWORD process has this id. Id 0, the starting value of
		/// IdProcessWord, never matches, and an error while listing the processes also gives false.
		/// </summary>
		private bool IsExistProcessId(int aIdProcess) {
			try {
				Process[] processi = Process.GetProcessesByName("WINWORD");
				//se non ci sono processi ritorno falso
				for(int i = 0; i < processi.Length; i++) {
					if(aIdProcess.Equals(processi[i].Id)) {
						return true;
					}
				}
			}catch{
				return false;
			}
			return false;
		}
		/// <summary>
		/// Runs every second while the editor is shown. It copies the editor's active view into the
		/// document, and RefreshPane rebuilds the task pane so the view combo matches it. A
		/// minimised Excel window hides the editor toolbox.
		/// </summary>
		private void TimerVista_Tick(System.Object sender, System.EventArgs e) {
			try {
				//synch Editor/Excel (beforAct)
				if(this.FActivePriMusDoc.IEditorX.VistaAttiva != this.FActivePriMusDoc.VistaAttiva) {
					FActivePriMusDoc.VistaAttiva = FActivePriMusDoc.IEditorX.VistaAttiva;
					FActivePriMusDoc.WrBk.SmartDocument.RefreshPane();
				}
				//synch stato Excel
				//maximized=-4137,  minimized=-4140,   normal=-4143
				if(objApp.Application.WindowState == Excel.XlWindowState.xlMinimized) {
					this.DeactiveHideToolBox();
				}
			} catch {
			}

		}
		/// <summary>
		/// Called before modal dialogs, when a workbook is left and when Excel is minimised. Errors
		/// are ignored, so the call does nothing harmful when no editor document is active.
		/// </summary>
		private void DeactiveHideToolBox() {
			try {
				FActivePriMusDoc.IEditorX.DeactiveControl();
				FActivePriMusDoc.IEditorX.HideActiveToolBox();
			}catch{}
		}
		#region ProgressBar
		/// <summary>
		/// Does nothing when a dialog is already open, so a flow started inside another reuses it
		/// and keeps its first text. A new dialog starts with a maximum of 100 and step 3, and
		/// callers change the step through PbStep.
		/// </summary>
		private void InitProgressBar(string Testo) {
			if(this.DlgMessaggi == null) {
				this.DlgMessaggi = new DlgMessaggi();
				this.DlgMessaggi.Text = "PriMus-DCF for Excel";
				this.DlgMessaggi.SetLabelMessaggio(Testo);
				this.DlgMessaggi.PbMax=100;
				this.DlgMessaggi.PbStep=3;
				this.DlgMessaggi.Show();
			}
		}
		/// <summary>
		/// Does nothing without an open dialog, so Populate methods and other callers can step the
		/// bar unconditionally.
		/// </summary>
		private void IncProgressBar() {
			if(this.DlgMessaggi != null) {
				this.DlgMessaggi.IncProgressBar();
			}
		}
		#endregion ProgressBar
		#endregion Funzioni

		#region SmartDoc EventHandler
		/// <summary>
		/// Excel calls it for every workbook that carries the add-in. The editor's main object is
		/// asked for once, behind the control's licence check, and again after the last workbook
		/// released it. Each workbook gets its editor document; the application's events are
		/// registered once, with the first workbook that gets one.
		/// </summary>
		public void SmartDocInitialize(string ApplicationName, object Document, string SolutionPath, string SolutionRegKeyRoot) {
			try {
				// objWork and objApp are overwritten on each call, so objWork always names the
				// workbook initialised last.
				objWork = (Excel.Workbook)Document;
				objApp = objWork.Application;
				if(IPriMusXMain == null) {
					PriMusXOffice = new PriMusXForOffice.PriMusXOfficeClass();
					IPriMusOCX = PriMusXOffice.GetPriMusX();
					// If anything in this block throws, IPriMusXMain stays null and the next
					// workbook repeats the whole sequence.
					IPriMusOCX.SonoAutorizzatoAllUso(GetApplicazione(),GetPassword());
					IPriMusXMain = IPriMusOCX.GetPriMusXMain();
				}
				// The dialog opened here is closed by PopulateHelpContent when the editor is first
				// shown for this document.
				InitProgressBar("Apertura documento in corso...");
				PriMusExcelDoc wrkDoc = new PriMusExcelDoc();
				wrkDoc.InitVariabili(objWork,IPriMusXMain);
				if(FTableObj == null) {
					FTableObj = new Hashtable();
				}
				// Hashtable.Add throws for a workbook already present, which ends the call in the
				// catch before any event is attached.
				FTableObj.Add(objWork,wrkDoc);
				FActivePriMusDoc = wrkDoc;
				// These two events are attached to each workbook, so every import in it is
				// bracketed by doChange.
				objWork.BeforeXmlImport += new Excel.WorkbookEvents_BeforeXmlImportEventHandler(this.ThisWorkbook_BeforeXmlImport);
				objWork.AfterXmlImport += new Excel.WorkbookEvents_AfterXmlImportEventHandler(this.ThisWorkbook_AfterXmlImport);
				if(!isEventiRegistrati) {
					objApp.WorkbookBeforeSave += new Excel.AppEvents_WorkbookBeforeSaveEventHandler(this.ThisWorkbook_BeforSave);
					objApp.WorkbookBeforeClose += new Excel.AppEvents_WorkbookBeforeCloseEventHandler(this.ThisWorkbook_BeforClose);
					objApp.WorkbookDeactivate += new Excel.AppEvents_WorkbookDeactivateEventHandler(this.objApp_WorkbookDeactivate);
					objApp.WindowActivate += new Excel.AppEvents_WindowActivateEventHandler(this.objApp_WindowActivate);
					objApp.CommandBars.OnUpdate += new _CommandBarsEvents_OnUpdateEventHandler(this.ThisWorkbook_CommandBars_OnUpdate);
					isEventiRegistrati = true;
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Type 1 returns the schema type name; any other ID gets an empty string.
		/// </summary>
		public string get_SmartDocXmlTypeName(int XMLTypeID) {
			string wrStr="";
			switch(XMLTypeID) {
				case 1:
					wrStr = cPDOCUMENTO;
					break;
			}
			return wrStr;
		}
		/// <summary>
		/// Type 1 gets a fixed caption; any other ID gets an empty string.
		/// </summary>
		public string get_SmartDocXmlTypeCaption(int XMLTypeID,int LocaleID) {
			string wrStr="";
			switch(XMLTypeID) {
				case 1:
					wrStr = "www.cyvelia.it";
					break;
			}
			return wrStr;
		}

		/// <summary>
		/// 24 controls for the single type. get_ControlID maps each index to the same number, so
		/// the IDs line up with the 1 to 24 cases of the caption, type and Populate switches.
		/// </summary>
		public int  get_ControlCount(string XMLTypeName) {
			int wrN=0;
			switch(XMLTypeName) {
				case cPDOCUMENTO:
					wrN=24;//Nr.ControlTag NOTE: la sequenza dei tag determina l'ordinamento nel TaskPanel
					break;
			}
			return wrN;
		}
		public int get_ControlID(string XMLTypeName, int ControlIndex) {
			int wrN=0;
			switch(XMLTypeName) {
				case cPDOCUMENTO:
					wrN=ControlIndex;
					break;
			}
			return wrN;
		}
		/// <summary>
		/// Every ID takes the default branch, so control 7 is named cNAMESPACE followed by 7.
		/// </summary>
		public string get_ControlNameFromID(int ControlID) {
			string wrName="";
			switch(ControlID) {
				default:
					wrName = cNAMESPACE + ControlID;
					break;
			}
			return wrName;
		}
		/// <summary>
		/// IDs outside 1 to 24 get an empty caption. ID 15, the view combo, gets a single space so
		/// that no caption text shows next to it.
		/// </summary>
		public string get_ControlCaptionFromID(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target) {
			string wrStr="";
			switch(ControlID) {
				case 1:
					wrStr = "Logo";
					break;
				case 2:
					wrStr = "File";
					break;
				case 3:
					wrStr = "nuovo Listino";
					break;
				case 4:
					wrStr = "nuovo Computo con EP";
					break;
				case 5:
					wrStr = "apri...";
					break;
				case 6:
					wrStr = "salva...";
					break;
				case 7:
					wrStr = "salva col nome...";
					break;
				case 8:
					wrStr = "Standard DCF";
					break;
				case 9:
					wrStr = "apri documento DCF";
					break;
				case 10:
					wrStr = "importa documento DCF";
					break;
				case 11:
					wrStr = "esporta documento DCF";
					break;
				case 12:
					wrStr = "Internet";
					break;
				case 13:
					wrStr = "importa documento DCF da Internet";
					break;
				case 14:
					wrStr = "Vista documento attiva";
					break;
				case 15:
					wrStr = " "; 
					break;
				case 16:
					wrStr = "Documento in Word  e Excel";
					break;
				case 17:
					wrStr = "salva in Word la vista attiva";
					break;
				case 18:
					wrStr = "salva in Excel la vista attiva";
					break;
				case 19:
					wrStr = "Informazioni / Editor";
					break;
				case 20:
					wrStr = "informazioni";
					break;
				case 21:
					wrStr = "help";
					break;
				case 22:
					wrStr = "TORNA all'editor di PriMus-DCF";
					break;
				case 23:
					wrStr = "NOTE";
					break;
				case 24:
					wrStr = "note...";
					break;
			}
			return wrStr;
		}
		/// <summary>
		/// Image controls serve as section headings with pictures, and link controls call
		/// InvokeControl when clicked. ID 15 is the view combo filled by
		/// PopulateListOrComboContent, and ID 24 the help control filled by PopulateHelpContent. An
		/// unknown ID keeps the default C_TYPE value.
		/// </summary>
		public SmartTag.C_TYPE get_ControlTypeFromID(int ControlID, string ApplicationName, int LocaleID) {
			SmartTag.C_TYPE wrT = new SmartTag.C_TYPE();
			switch(ControlID) {
				case 1:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE;
					break;
				case 2:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE;
					break;
				case 3:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 4:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 5:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 6:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 7:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 8:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE;
					break;
				case 9:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 10:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 11:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 12:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE;
					break;            
				case 13:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 14:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE; 
					break;
				case 15:
					wrT = SmartTag.C_TYPE.C_TYPE_COMBO;
					break;            
				case 16:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE; 
					break;
				case 17:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 18:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK; 
					break;
				case 19:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE; 
					break; 
				case 20:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 21:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK;
					break;
				case 22:
					wrT = SmartTag.C_TYPE.C_TYPE_LINK; 
					break;
				case 23:
					wrT = SmartTag.C_TYPE.C_TYPE_IMAGE; 
					break;
				case 24:
					wrT = SmartTag.C_TYPE.C_TYPE_HELP ;
					break;
			}
			return wrT;

		}
		public void PopulateActiveXProps(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target,SmartTag.ISmartDocProperties Props, SmartTag.ISmartDocProperties ActiveXPropBag) {
		}
		public void PopulateCheckbox(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props, ref bool Checked) {
		}
		public void PopulateDocumentFragment(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, Object Target, SmartTag.ISmartDocProperties Props, ref string DocumentFragment) {
		}
		/// <summary>
		/// Besides the help text for control 24, this is where the editor first appears in a
		/// document. On the first pane build it waits three seconds, saves the editor's view, and
		/// inserts the editor window. It then applies the document's view, starts the timer and
		/// closes the opening progress dialog. IsFirstShow limits this to one run per document.
		/// </summary>
		public void PopulateHelpContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props, ref string Content) {
			try {
			switch(ControlID) {
				case 24:
					IncProgressBar();
					// ExpandHelp set to False keeps the help text collapsed when the pane is
					// built.
					Props.Write("ExpandHelp", "False");
					Content = "<html>" + 
								"<head>" + 
								"<meta http-equiv='Content-Type' content='text/html; charset=utf-8'> " + 
								"</head>" + 
								"<body>" + 
								"<font Color=#228B22> Nella versione PriMus-DCF for Excel, distribuita in forma gratuita, le funzioni di editor (menù, toolbar, ect.) di Excel sono disabilitate </font>" +
								"</body>" + 
								"</html>";
					//mostra Editor PriMus
					if(FActivePriMusDoc.IsFirstShow) {
						Thread.Sleep(3000);
						FActivePriMusDoc.OldVista = FActivePriMusDoc.IEditorX.VistaAttiva;
						IncProgressBar();
						FActivePriMusDoc.IEditorX.OfficeIniectInsertWin();
						FActivePriMusDoc.IEditorX.VistaAttiva = FActivePriMusDoc.VistaAttiva;
						FActivePriMusDoc.IsEdPriMus = true;
						TimerVista.Start();
						FActivePriMusDoc.IsFirstShow =false;
						this.DlgMessaggi.Close();
						this.DlgMessaggi=null;
					}
					break;
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Gives each image control a bitmap from a fixed installation folder and moves it down by
		/// the Y property, 5 or 20 here. The wait cursor set at the start stays on until
		/// OnPaneUpdateComplete resets it once the pane is finished.
		/// </summary>
		public void PopulateImage(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props, ref string ImageSrc) {
			objApp.Cursor = Excel.XlMousePointer.xlWait;

			switch(ControlID) {
				case 1:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\LogoDCF.bmp";
					IncProgressBar();
					break;
				case 2:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\File.bmp";
					Props.Write("Y","5"); //se non specificato Y=55
					IncProgressBar();
					break;
				case 8:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\StandardDCF.bmp";
					Props.Write("Y","5"); //se non specificato Y=55
					IncProgressBar();
					break;
				case 12:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\Internet.bmp";
					Props.Write("Y","5"); //se non specificato Y=55
					IncProgressBar();
					break;
				case 14:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\VistaAttiva.bmp";
					Props.Write("Y","5"); //se non specificato Y=55
					IncProgressBar();
					break;
				case 16:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\DocWordExcel.bmp";
					Props.Write("Y","5"); //se non specificato Y=55
					IncProgressBar();
					break;
				case 19:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\InfoEditor.bmp";
					Props.Write("Y","20"); //se non specificato Y=55
					IncProgressBar();
					break;
				case 23:
					ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\Note.bmp";
					Props.Write("Y","5"); //se non specificato Y=55
					IncProgressBar();
					break;
			}
		}
		/// <summary>
		/// Fills view combo 15. Positions are 1-based: each view's entry sits at its tpViste value
		/// plus one, and InitialSelected is the active view plus one. A price-list document has
		/// only two entries, so vListino is shown as entry 2, and vNote as entry 3 where the extra
		/// entry is appended. The extra entry exists only while vNote is active. Errors are
		/// swallowed.
		/// </summary>
		public void PopulateListOrComboContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props, ref Array List, ref int Count, ref int InitialSelected) {
			int wrkVista=0;
			try {
			    switch(ControlID) {
					case 15:
						wrkVista = FActivePriMusDoc.VistaAttiva;
						if(FActivePriMusDoc.IEditorX.TipoDoc==Constant.TP_DOC_LISTINO) {
							Count = 2;
							List.SetValue("Dati generali",(int)PriMusExcelDoc.tpViste.vGeneral+1);
							List.SetValue("Prezzi",2);
							if(wrkVista == (int)PriMusExcelDoc.tpViste.vListino) {
								wrkVista=1;
							}
						} else {
							Count = 3;
							List.SetValue("Dati generali",(int)PriMusExcelDoc.tpViste.vGeneral+1);
							List.SetValue("Misurazioni",(int)PriMusExcelDoc.tpViste.vComputo+1);
							List.SetValue("Prezzi",(int)PriMusExcelDoc.tpViste.vListino+1);
						}
						if(wrkVista == (int)PriMusExcelDoc.tpViste.vNote) {
							Count=Count+1;
							List.SetValue("Stampa",Count);
							if(FActivePriMusDoc.IEditorX.TipoDoc==Constant.TP_DOC_LISTINO && wrkVista==(int)PriMusExcelDoc.tpViste.vNote) {
								wrkVista=2;
							}
						}
						InitialSelected = wrkVista+1;
						// ControlOnSameLine places the combo on the line of the previous control,
						// and W sets its width to 200.
						Props.Write("ControlOnSameLine","True"); 
						Props.Write("W","200"); //larghezza
						IncProgressBar();
						break;
				}
			}catch(Exception) {
			}
		}
		public void PopulateOther(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props) {
			switch(ControlID) {
				case 13:
					break;
			}
		}
		public void PopulateRadioGroup(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props, ref Array List, ref int Count, ref int InitialSelected) {
		}
		public void PopulateTextboxContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, SmartTag.ISmartDocProperties Props, ref string Value) {
		}
		public void ImageClick(int ControlID, string ApplicationName, Object Target, string Text, string Xml, int LocaleID, int XCoordinate, int YCoordinate) {
		}
		/// <summary>
		/// Runs the action of a clicked link, chosen by control ID; heading, image and combo IDs do
		/// nothing here. Most actions first hide the toolbox and show the editor. The timer is
		/// stopped around any dialog, and afterwards the editor is disabled and re-enabled and the
		/// timer restarted. An exception not handled inside a case is shown in a message box.
		/// </summary>
		public void InvokeControl(int ControlID, string ApplicationName, Object Target, string Text, string Xml, int LocaleID) {
			int WrkIdx=0;
			try {
				switch(ControlID) {
					case 1:
						break;
					case 2:
						break;
					case 3: //nuovo listino
						// A new price list or measurement document: the progress dialog is opened
						// before the new workbook is built from its template.
						InitProgressBar("Apertura documento in corso...");
						this.DeactiveHideToolBox();
						ShowEditorPriMusDCF();
						NuovoDocumento(Constant.TP_DOC_LISTINO);
						break;
					case 4: //nuovo computo
						InitProgressBar("Apertura documento in corso...");
						this.DeactiveHideToolBox();
						ShowEditorPriMusDCF();
						NuovoDocumento(Constant.TP_DOC_MISURAZ);
						break;
					case 5: //apri
						this.DeactiveHideToolBox();
						ShowEditorPriMusDCF();
						TimerVista.Stop();
						// FilterIndex 2 preselects the second filter of Excel's Open dialog; Show
						// returns -1 only when the user confirms.
						Microsoft.Office.Core.FileDialog fd = objApp.get_FileDialog(MsoFileDialogType.msoFileDialogOpen);
						fd.InitialFileName="";
						fd.FilterIndex = 2;
						WrkIdx = fd.Show();
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						try {
							// Names picked in the dialog that match open editor workbooks are
							// recorded before Execute opens the selection.
							this.FindItemOpen(fd.SelectedItems);
							if(WrkIdx==-1) {
								//apre la collezione di workbook, scatena AfterOpen e ripuliti i Task.
								fd.Execute();
							}
						}catch{}
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
						TimerVista.Start();
						break;
					case 6: //salva
						this.DeactiveHideToolBox();
						ShowEditorPriMusDCF();
						this.SalvaDocumento(false,FActivePriMusDoc.WrBk);
						break;
					case 7: //salva con nome
						this.DeactiveHideToolBox();
						ShowEditorPriMusDCF();
						TimerVista.Stop();
						// Same filter warning as in SalvaDocumento: filters 3 and above, except 6,
						// get the message before Execute saves.
						Microsoft.Office.Core.FileDialog fd1 = objApp.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
						fd1.InitialFileName = FActivePriMusDoc.WrBk.Name;
						fd1.Title = "Salva col nome";
						fd1.FilterIndex = 1;
						WrkIdx = fd1.Show();
						try {
							if(WrkIdx==-1) {
								objApp.DisplayAlerts = false;
								if(fd1.FilterIndex > 2 && fd1.FilterIndex != 6) {
									MessageBox.Show("ATTENZIONE:\n Le funzionalità di PriMus-DCF for Excel, non saranno disponibili per il formato selezionato.",
										"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Information);
								}
								fd1.Execute();
								objApp.DisplayAlerts = true;
							}
						}catch(Exception ex) {
							MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
						}
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
						TimerVista.Start();
						break;
					case 8:
						break;
					case 9:
						FActivePriMusDoc.IEditorX.Apri("",true,false);
						break;
					case 10:
						this.ShowEditorPriMusDCF();
						this.TimerVista.Stop();
						// WrkIdx holds the document type before the import. If the import changes
						// it, the pane is rebuilt, because the combo's entries depend on the type.
						WrkIdx = FActivePriMusDoc.IEditorX.TipoDoc;
						if(!FActivePriMusDoc.IEditorX.Apri("",false,true)) {
							FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
							FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
							TimerVista.Start();
							return;
						}
						FActivePriMusDoc.IEditorX.OfficeDataCmpInit(1); //ordina per ID_ROW le lista
						if(WrkIdx != FActivePriMusDoc.IEditorX.TipoDoc) {
							FActivePriMusDoc.WrBk.SmartDocument.RefreshPane();
						}
						// A price-list document has no measurement view, so a vComputo view is
						// replaced by vListino after the import.
						if(FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO && FActivePriMusDoc.VistaAttiva == (int)PriMusExcelDoc.tpViste.vComputo) {
							FActivePriMusDoc.VistaAttiva = (int)PriMusExcelDoc.tpViste.vListino;
						}
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
						TimerVista.Start();
						break;
					case 11:
						this.ShowEditorPriMusDCF();
						this.TimerVista.Stop();
						// The editor's own save dialog is used here; the workbook itself is not
						// saved.
						FActivePriMusDoc.IEditorX.SalvaConNome("");
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
						TimerVista.Start();
						break;
					case 12:
						break;
					case 13:
						this.ShowEditorPriMusDCF();
						this.TimerVista.Stop();
						// Same sequence as case 10, with the document fetched through ApriWeb
						// instead of Apri.
						WrkIdx = FActivePriMusDoc.IEditorX.TipoDoc;
						if(!FActivePriMusDoc.IEditorX.ApriWeb()) {
							FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
							FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
							TimerVista.Start();
							return;
						}
						FActivePriMusDoc.IEditorX.OfficeDataCmpInit(1); //ordina per ID_ROW le lista
						if(WrkIdx != FActivePriMusDoc.IEditorX.TipoDoc) {
							FActivePriMusDoc.WrBk.SmartDocument.RefreshPane();
						}
						if(FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO && FActivePriMusDoc.VistaAttiva == (int)PriMusExcelDoc.tpViste.vComputo) {
							FActivePriMusDoc.VistaAttiva = (int)PriMusExcelDoc.tpViste.vListino;
						}
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
						FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
						TimerVista.Start();
						break;
					case 14: break;
					case 15: break;
					case 16: break; //mostra/nasconde
					case 17: //word
						this.ShowEditorPriMusDCF();
						// A view above vListino is not exported; the early return leaves the timer
						// running, because it is stopped only after this check.
						if(FActivePriMusDoc.IEditorX.VistaAttiva > (int)PriMusExcelDoc.tpViste.vListino) { //non gestisce vSglNote
							return;
						}
						TimerVista.Stop();
						// The dialog opened here is closed by NuovoDocumentoOfficeWord on every
						// path.
						InitProgressBar("Composizione Documento Word in corso...");
						this.DlgMessaggi.PbStep=15;
						IncProgressBar();
						NuovoDocumentoOfficeWord();
						TimerVista.Start();
						break;
					case 18: //excel
						ShowEditorPriMusDCF();
						if(FActivePriMusDoc.IEditorX.VistaAttiva > (int)PriMusExcelDoc.tpViste.vListino) { //non gestisce vSglNote
							return;
						}
						TimerVista.Stop();
						// NuovoDocumentoOfficeExcel opens and closes its own progress dialog.
						NuovoDocumentoOfficeExcel();
						TimerVista.Start();
						break;
					case 19: break; //mostra/nasconde
					case 20: //informazioni prodotto
						this.DeactiveHideToolBox();
						TimerVista.Stop();
						// Removes the editor window and clears IsEdPriMus, so a later
						// ShowEditorPriMusDCF inserts it again.
						FActivePriMusDoc.IEditorX.OfficeIniectRemoveWin();
						FActivePriMusDoc.IsEdPriMus=false;
						break;
					case 21: //mostra help
						this.DeactiveHideToolBox();
						// wrkForm is disposed only when the help file is missing.
						Form wrkForm = new Form();
						if(System.IO.File.Exists("C:\\CYVELIA\\PriMus-DCF\\PriMus-DCF.CHM")) {
							// wrkForm owns the help window, so it is kept while the help is open.
							System.Windows.Forms.Help.ShowHelp(wrkForm,"C:\\CYVELIA\\PriMus-DCF\\PriMus-DCF.CHM");
						} else {
							MessageBox.Show("ATTENZIONE:\n Non riesco ad aprire l'Help.","ERRORE",MessageBoxButtons.OK ,MessageBoxIcon.Error);
							wrkForm.Dispose();
						}
						break;
					case 22: //mostra Editor PriMus
						this.ShowEditorPriMusDCF();
						break;
				}
			} catch (Exception ex){
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
		}
		public void OnCheckboxChange(int ControlID, Object Target, bool Checked) {
		}
		/// <summary>
		/// Applies a view picked in combo 15. Selected is 1-based, so the view becomes Selected
		/// minus 1. For a price-list document entry 2 sets the value 2 instead, matching the remap
		/// in PopulateListOrComboContent. The editor gets the view only when it differs.
		/// </summary>
		public void OnListOrComboSelectChange(int ControlID, Object Target, int Selected, string Value) {
			bool wrkVistaSgl;
			try {
				switch(ControlID) {
					case 15:
						wrkVistaSgl=false;
						this.ShowEditorPriMusDCF();
						//Per evitare loop v.AggiornaEditorVista() nello stesso momento
						wrkVistaSgl = FActivePriMusDoc.VistaAttiva == (int)PriMusExcelDoc.tpViste.vNote;
						//aggiorna
						FActivePriMusDoc.VistaAttiva = Selected - 1;
						if(FActivePriMusDoc.IEditorX.TipoDoc==Constant.TP_DOC_LISTINO && Selected == 2) {
							FActivePriMusDoc.VistaAttiva = Selected;
						}
						if(FActivePriMusDoc.IEditorX.VistaAttiva != FActivePriMusDoc.VistaAttiva) {
							FActivePriMusDoc.IEditorX.VistaAttiva = FActivePriMusDoc.VistaAttiva;
						}
						//Per evitare loop v.AggiornaEditorVista() nello stesso momento
						if(wrkVistaSgl) {
							FActivePriMusDoc.WrBk.SmartDocument.RefreshPane();
						}
						break;
				}
			}catch(Exception ex) {
				MessageBox.Show(ex.Message,"PriMus-DCF Excel",MessageBoxButtons.OK ,MessageBoxIcon.Error);
			}
		}
		public void OnRadioGroupSelectChange(int ControlID, Object Target, int Selected, string Value) {
		}
		public void OnTextboxContentChange(int ControlID, Object Target, string Value) {
		}
		#endregion SmartDoc EventHandler

		#region Utility eventi generali PriMus
		/// <summary>
		/// Excel calls it after the pane is built. It resets the wait cursor that PopulateImage
		/// leaves on and steps the progress bar.
		/// </summary>
		public void OnPaneUpdateComplete(object Document) {
			objApp.Cursor = Excel.XlMousePointer.xlDefault;
			IncProgressBar();
		}
		/// <summary>
		/// Returns the application value passed to the editor's licence call in SmartDocInitialize.
		/// </summary>
		private string GetApplicazione() {
			string wrkS = "<APPLICATION_ID>";
			return wrkS;
		}
		/// <summary>
		/// Returns the password value passed to the same licence call.
		/// </summary>
		private string GetPassword() {
			string wrkS = "<PASSWORD>";
			return wrkS;
		}
		#endregion
	}
}
