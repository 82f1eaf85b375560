/*
 * Implements Word's ISmartDocument interface. It supplies the captions, types, images and combo
 * content of the task pane's controls, and it answers clicks and selections by driving the PriMus
 * editor that belongs to the active document. Each Word document that carries the add-in is mapped
 * in FTableObj to a PriMusWordDoc, and FActivePriMusDoc follows the active document through the
 * DocumentChange handler. The application events registered in SmartDocInitialize step into save
 * and close, so the editor's data is saved and its window and document are released before Word
 * drops the document. Two timers work alongside: one polls the editor's active view to refresh the
 * pane, and the other hides the toolbox of the document just left. The exports copy the active
 * view into a new Word document through an include field, or into an Excel workbook through an XML
 * map.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.SmartTag;
using Microsoft.Office.Interop.Word;
using PriMusXForOffice;
using Application = Microsoft.Office.Interop.Word.Application;
using FileDialog = Microsoft.Office.Core.FileDialog;
using DlgMessaggi = PriMusExcel.DlgMessaggi;
using Excel = Microsoft.Office.Interop.Excel;

namespace PriMusWord
{
    public partial class SmartDoc: ISmartDocument
    {
        #region Dichiarazioni e proprietà
        /// <summary>
        /// Prefix of every control name. get_ControlNameFromID appends the control ID to it, so
        /// control 5 is named "PriMus-DCFWord5".
        /// </summary>
        private const string cNAMESPACE = "PriMus-DCFWord";
        /// <summary>
        /// The only XML type name this class answers to. get_SmartDocXmlTypeName returns it for
        /// type 1, and get_ControlCount and get_ControlID give results only for this name. The
        /// "#actionPertainsToEntireSchema" suffix is the Smart Document convention that makes the
        /// pane's controls apply to the whole document rather than to the element at the cursor.
        /// </summary>
        private const string cPDOCUMENTO = "PriMus-DCFWord#actionPertainsToEntireSchema";
        /// <summary>
        /// Must match the type IDs handled in get_SmartDocXmlTypeName, which knows only ID 1.
        /// </summary>
        private const int cTYPES = 1;
        /// <summary>
        /// Equals the highest control constant below. get_ControlID returns the pane index itself
        /// as the ID, so indices 1 to 24 become ControlLogo to ControlButtonNote.
        /// </summary>
        private const int cNUMMAX_CONTROLLI = 24;

        /// <summary>
        /// These IDs are both the pane order and the keys that the caption, type, image and
        /// InvokeControl switches test. Renumbering one moves the control in the pane and must stay
        /// within 1..cNUMMAX_CONTROLLI.
        /// </summary>
        private const int ControlLogo = 1;
        private const int ControlFile = 2;
        private const int ControlListino = 3;
        private const int ControlComputoEP = 4;
        private const int ControlApri = 5;
        private const int ControlSalva = 6;
        private const int ControlSalvaCol = 7;
        private const int ControlDCF = 8;
        private const int ControlApriDCF = 9;
        private const int ControlImportaDCF = 10;
        private const int ControlEsportaDCF = 11;
        private const int ControlInternet = 12;
        private const int ControlImportaDCFInternet = 13;
        private const int ControlVista = 14;
        private const int ControlStampa = 15;
        private const int ControlDocWordExcel = 16;
        private const int ControlDocWord = 17;
        private const int ControlDocExcel = 18;
        private const int ControlEditorPriMus = 19;
        private const int ControlInfoEditor = 20;
        private const int ControlHelpEditor = 21;
        private const int ControlHide = 22;
        private const int ControlNote = 23;
        private const int ControlButtonNote = 24;

        /// <summary>
        /// Read by Word to learn how many XML types get_SmartDocXmlTypeName can be asked for.
        /// </summary>
        public int SmartDocXmlTypeCount
        {
            get
            {
                return cTYPES;
            }
        }

        /// <summary>
        /// Keys are Word Document objects and values are their PriMusWordDoc. Entries are added in
        /// SmartDocInitialize and removed in RemoveObject, and once the table is empty the shared
        /// editor objects are released.
        /// </summary>
        private Hashtable FTableObj = null;
        /// <summary>
        /// The entry most handlers act on. It is set at initialization, on every DocumentChange and
        /// in the close handler, and it is null while the active document is not in FTableObj.
        /// </summary>
        private PriMusWordDoc FActivePriMusDoc = null;
        /// <summary>
        /// PriMusXOffice yields IPriMusOCX, which after the licence call yields IPriMusXMain. The
        /// three are created once and shared by every document's PriMusWordDoc.
        /// </summary>
        private PriMusXOfficeClass PriMusXOffice = null;
        private PriMusOcx.IPriMusX IPriMusOCX = null;
        private PriMusOcx.IPriMusXMain IPriMusXMain = null;
        /// <summary>
        /// Polls every second whether the view chosen inside the editor has changed. It runs only
        /// while an editor window is shown.
        /// </summary>
        private Timer TimerVista = null;
        /// <summary>
        /// Fires once, 100 ms after a document switch, to hide the previous document's toolbox,
        /// then stops itself.
        /// </summary>
        private Timer TimerHideToolBox = null;
        /// <summary>
        /// Excel instance reused by later exports while its process, tracked in IdProcessExcel, is
        /// still alive.
        /// </summary>
        private Microsoft.Office.Interop.Excel.ApplicationClass ExcelApplication = null;

        /// <summary>
        /// objApp and objDoc are taken from the document passed to SmartDocInitialize. objDoc is
        /// then moved to the active document by DocumentChange.
        /// </summary>
        public Application objApp = null;
        public Document objDoc = null;

        private const string FILE_EMPTY = "EMPTY.PD";
        private const string FILE_RTF = "Tabella.RTF";

        /// <summary>
        /// CHR_BARRA is replaced with CHR_D_BARRA in every path put into a field code, because in
        /// Word field codes a single backslash starts a switch; a temp path with single backslashes
        /// gets each one doubled.
        /// </summary>
        private const string CHR_BARRA = "\\";
        private const string CHR_D_BARRA = "\\\\";

        private const long MAX_VAR_CHAR = 65000;

        private const string VAR_NUM_VAR = "PD_NUM_VAR";
        private const string VAR_STR_BASE = "PD_VAR_";

        /// <summary>
        /// Offsets from the zero-based position of a row ID in ListRowEP or ListRowVC to the Word
        /// table row: ID at position 0 lands on row 4 for prices and on row 5 for measurements.
        /// </summary>
        private const int ROW_HEADER_VC = 5;
        private const int ROW_HEADER_EP = 4;
        private const int ROW_HEADER_DG = 3;

        private const int ROW_ZERO = 0;
        private const int ROW_EMPTY = -1;

        /// <summary>
        /// Word ends the text of a table cell's range with "\r\a". AdjustStrForPriMus strips that
        /// pair before the text goes back to the editor.
        /// </summary>
        private const string ROW_END = "\r\a";
        private const string CR_LF = "\r";

        /// <summary>
        /// NUMCOLONNEVC is the last cell written for a measurement row, and it is also used as the
        /// progress step in the exports.
        /// </summary>
        private const int NUMCOLONNEVC = 10;
        private const int NUMCOLONNEEP = 4;
        private const int NUMCOLONNEDG = 2;

        private int OldRow = -1;
        private int OldCol = -1;

        /// <summary>
        /// Passed by reference to Document.Protect and Unprotect in ProteggiDoc and SproteggiDoc;
        /// Type.Missing leaves Word's default for those arguments.
        /// </summary>
        private object VarValue = "0";
        private object NoReset = true;
        private object Password = "";
        private object UseIRM = Type.Missing;
        private object StyleLock = Type.Missing;

        private string dirProgramma = "";
        /// <summary>
        /// Cleared by UpdateTableEP and UpdateTableVC while they rewrite cells.
        /// </summary>
        private bool DoChange = true;

        /// <summary>
        /// Fixed temp name for the Excel print template copy, so each export overwrites the
        /// previous copy.
        /// </summary>
        private const string FILE_TMP = "Documento.tmp";
        private const string FILE_TMP_STAMPA = "Documento.tmp";

        /// <summary>
        /// The last document for which the close prompt ran without Cancel. If Word raises
        /// BeforeClose again for the same document, the prompt is skipped.
        /// </summary>
        private Document appoggioWorkBPriMus = null;
        /// <summary>
        /// Same role as appoggioWorkBPriMus, for documents without the add-in.
        /// </summary>
        private Document appoggioWorkBWord = null;
        private Window WindowWord = null;
        /// <summary>
        /// Documents already dealt with at close. ContainDocWord treats any document in this list
        /// as not to be prompted for again.
        /// </summary>
        private ArrayList listaWorkPriMusCanc = null;

        /// <summary>
        /// The document left on a window switch. It is captured by the first DocumentChange after
        /// WindowActivate and consumed by TimerHideToolBox_Tick.
        /// </summary>
        private PriMusWordDoc OldFActivePriMusDoc = null;
        private bool IsSetOldFactive = false;
        /// <summary>
        /// Makes sure the application event handlers are attached only once, however many documents
        /// are initialized.
        /// </summary>
        private bool IsEventiRegistrati = false;
        /// <summary>
        /// Progress dialog. It is non-null only while shown: InitProgressBar creates it, and the
        /// exports or PopulateHelpContent close it and set it back to null.
        /// </summary>
        private DlgMessaggi DlgMessaggi = null;
        /// <summary>
        /// Process id of the Excel started by NuovoDocumento_Excel, checked by IsExistProcessId
        /// before reuse.
        /// </summary>
        private int IdProcessExcel = 0;
        #endregion

        #region Routines di utilita'
        /// <summary>
        /// Creates the table and the two timers but starts neither. TimerVista is started when an
        /// editor window is inserted, and TimerHideToolBox is started on a document switch.
        /// </summary>
        public SmartDoc()
        {
            FTableObj = new Hashtable();
            TimerVista = new Timer();
            // One-second polling of the editor's view.
            TimerVista.Interval = 1000;
            TimerVista.Tick += new EventHandler(TimerVista_Tick);
            listaWorkPriMusCanc = new ArrayList();
            TimerHideToolBox = new Timer();
            // Short delay so the toolbox is hidden after Word has finished switching documents.
            TimerHideToolBox.Interval = 100;
            TimerHideToolBox.Tick += new EventHandler(TimerHideToolBox_Tick);
        }
        #endregion

        #region Routines di Formattazione

        /// <summary>
        /// Replaces the content of the first XML node with an include field that shows the general
        /// data RTF produced by the editor. The RTF file is deleted in finally, after success or
        /// error alike. The VC and EP variants below follow the same steps with another RTF source.
        /// </summary>
        private void ReplaceFieldRTFDG_FromFile()
        {
            if (FActivePriMusDoc == null)  { return;}
            string lFile = FActivePriMusDoc.IEditorX.OfficeGetDGRTF();
            try
            {
                // The range is taken before the old fields are deleted. Because the full node
                // range is passed to Fields.Add, the new field takes the place of that range
                // rather than being inserted into it.
                Range range = FActivePriMusDoc.Doc.XMLNodes[1].Range;
                DeleteAllDocFields();
                // wdFieldInclude with the doubled path builds the field code. formato=true is
                // PreserveFormatting, which adds the MERGEFORMAT switch.
                object tipoCampo = WdFieldType.wdFieldInclude;
                object val = lFile.Replace(CHR_BARRA, CHR_D_BARRA);
                object formato = true;
                FActivePriMusDoc.Doc.XMLNodes[1].Range.Fields.Add(range, ref tipoCampo, ref val, ref formato);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                // Runs only if the editor call above returned, since that call sits outside the
                // try.
                File.Delete(lFile);
            }
        }

        /// <summary>
        /// Same as ReplaceFieldRTFDG_FromFile, with the measurements RTF.
        /// </summary>
        private void ReplaceFieldRTFVC_FromFile()
        {
            if (FActivePriMusDoc == null) { return; }
            string lFile = FActivePriMusDoc.IEditorX.OfficeGetVCRTF(false);
            try
            {
                Range range = FActivePriMusDoc.Doc.XMLNodes[1].Range;
                DeleteAllDocFields();
                object tipoCampo = WdFieldType.wdFieldInclude;
                object val = lFile.Replace(CHR_BARRA, CHR_D_BARRA);
                object formato = true;
                FActivePriMusDoc.Doc.XMLNodes[1].Range.Fields.Add(range, ref tipoCampo, ref val, ref formato);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                File.Delete(lFile);
            }
        }

        /// <summary>
        /// Same as ReplaceFieldRTFDG_FromFile, with the prices RTF.
        /// </summary>
        private void ReplaceFieldRTFEP_FromFile()
        {
            if (FActivePriMusDoc == null)  {return;}
            string lFile = FActivePriMusDoc.IEditorX.OfficeGetEPRTF(false);
            try
            {
                Range range = FActivePriMusDoc.Doc.XMLNodes[1].Range;
                DeleteAllDocFields();

                object tipoCampo = WdFieldType.wdFieldInclude;
                object val = lFile.Replace(CHR_BARRA, CHR_D_BARRA);
                object formato = true;
                FActivePriMusDoc.Doc.XMLNodes[1].Range.Fields.Add(range, ref tipoCampo, ref val, ref formato);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                File.Delete(lFile);
            }
        }

        /// <summary>
        /// Writes back the price rows the editor reports as changed. For each of the LsCount
        /// changes it gets the row ID, reads six values for it, finds the Word row through
        /// ListRowEP plus ROW_HEADER_EP and rewrites cells 1 to 6 of the first table. A row whose
        /// write fails is skipped and the loop moves on.
        /// </summary>
        private void UpdateTableEP(int LsCount)
        {
            int idRow = -1, Row = -1;
            string tar = "", des = "", unMis = "", prz = "", qt = "", tot = "";

            // DoChange is cleared while cells are rewritten. It is set back after the loop even if
            // a cell write throws, because the catch in the loop swallows the error and the next
            // row is written.
            DoChange = false;

            for (int i = 0; i < LsCount; i++)
            {
                try
                {
                    // i runs from 0 to LsCount-1 over the editor's list of changed rows, not over
                    // table rows.
                    idRow = FActivePriMusDoc.IEditorX.OfficeGetEPIDRowChangeValue(i);
                    FActivePriMusDoc.IEditorX.OfficeGetEPRowValuesFromID(idRow, ref tar, ref des, ref unMis, ref prz, ref qt, ref tot, false);

                    // Example: an ID at position 2 of ListRowEP gives row 2 + 4 = 6.
                    Row = Array.IndexOf(FActivePriMusDoc.ListRowEP, idRow) + ROW_HEADER_EP;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 1).Range.Text = tar;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 2).Range.Text = des;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 3).Range.Text = unMis;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 4).Range.Text = prz;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 5).Range.Text = qt;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 6).Range.Text = tot;

                }
                catch (System.Exception) { }
            }
            // The row list is rebuilt only after every write, so all lookups in the loop use the
            // list as it was before the update.
            FActivePriMusDoc.InitListRowEP();
            DoChange = true;
        }

        /// <summary>
        /// Measurement counterpart of UpdateTableEP. It writes cells 3 to 10 of the row found
        /// through ListRowVC plus ROW_HEADER_VC; columns 1 and 2 are left as they are. Example: an
        /// ID at position 0 gives row 5.
        /// </summary>
        private void UpdateTableVC(int LsCount)
        {
            int idRow = -1, Row = -1;
            string des = "", parU = "", lung = "", larg = "", hPeso = "", qt = "", prz = "", tot = "";

            // Cleared and set again around the loop as in UpdateTableEP; a failing row is
            // swallowed by its own catch.
            DoChange = false;

            for (int i = 0; i < LsCount; i++)
            {
                try
                {
                    idRow = FActivePriMusDoc.IEditorX.OfficeGetVCIDRowChangeValue(i);
                    FActivePriMusDoc.IEditorX.OfficeGetVCRowValuesFromID(idRow, ref des, ref parU, ref lung, ref larg, ref hPeso, ref qt, ref prz, ref tot, false);

                    Row = Array.IndexOf(FActivePriMusDoc.ListRowVC, idRow) + ROW_HEADER_VC;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 3).Range.Text = des;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 4).Range.Text = parU;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 5).Range.Text = lung;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 6).Range.Text = larg;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 7).Range.Text = hPeso;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 8).Range.Text = qt;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, 9).Range.Text = prz;
                    FActivePriMusDoc.Doc.Tables[1].Cell(Row, NUMCOLONNEVC).Range.Text = tot;

                }
                catch (System.Exception) { }
            }
            FActivePriMusDoc.InitListRowVC();
            DoChange = true;
        }

        #endregion
        #region SmartDocument Event Handlers
        /// <summary>
        /// Runs for every Word save. Only a save of the active add-in document also saves the
        /// editor's data. aSaveAsUI and aCancel are left unchanged, so Word carries on with its own
        /// save.
        /// </summary>
        private void thisDocument_BeforSave(Document aDoc, ref bool aSaveAsUI, ref bool aCancel)
        {

            if (FActivePriMusDoc != null && FActivePriMusDoc.Doc == aDoc)
            {
                // Editor data is saved before Word writes the file.
                FActivePriMusDoc.SalvaDocumento();
            }

        }

        /// <summary>
        /// Handles Word's close event. Setting aCancel to true keeps the document open.
        /// </summary>
        private void thisDocument_BeforClose(Document aDoc, ref bool aCancel)
        {
            try
            {
                // The editor can refuse to close. The close is then cancelled with no prompt and
                // no removal.
                if (FActivePriMusDoc != null && FActivePriMusDoc.IEditorX != null)
                {
                    if (!FActivePriMusDoc.IEditorX.CanClose())
                    {
                        aCancel = true;
                        return;
                    }
                }

                // aCancel may already be true when Word calls this handler, and in that case
                // nothing is prompted.
                if (!aCancel)
                {
                    // Add-in documents are handled here unless their prompt already ran.
                    // FActivePriMusDoc is pointed at the closing document first, because
                    // SalvaDocPriMus and SalvaDocumento work on FActivePriMusDoc rather than on
                    // aDoc.
                    if (FTableObj != null && FTableObj.ContainsKey(aDoc) && appoggioWorkBPriMus != aDoc)
                    {
                        FActivePriMusDoc = (PriMusWordDoc)FTableObj[aDoc];
                        System.Windows.Forms.DialogResult ret = SalvaDocPriMus(aDoc, ref aCancel);

                        if (ret != System.Windows.Forms.DialogResult.Cancel)
                        {
                            // Remembers the document, so a repeated BeforeClose for it skips the
                            // prompt.
                            appoggioWorkBPriMus = aDoc;
                        }
                        else
                        {
                            appoggioWorkBPriMus = null;
                        }
                    }
                    else if (ContainDocWord(aDoc) && appoggioWorkBWord != aDoc)
                    {
                        System.Windows.Forms.DialogResult ret = SalvaDocWord(aDoc, ref aCancel);
                        if (ret != System.Windows.Forms.DialogResult.Cancel)
                        {
                            appoggioWorkBWord = aDoc;
                        }
                        else
                        {
                            appoggioWorkBWord = null;
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

        }

        /// <summary>
        /// Clearing the flag makes the next DocumentChange capture the document being left, for
        /// TimerHideToolBox.
        /// </summary>
        private void thisDocument_WindowActivate(Document aDoc, Window aWin)
        {
            IsSetOldFactive = false;

        }

        private void thisDocument_WindowDeactivate(Document Doc, Window aWin)
        {

        }

        private void thisDocument_WindowSelectionChange(Selection aSel)
        {
        }

        /// <summary>
        /// Ordering matters here: the document being left is read from objDoc before objDoc is
        /// moved to the new active document. Only after that are FActivePriMusDoc and objDoc
        /// switched. Errors are swallowed so Word's switch is never interrupted.
        /// </summary>
        private void thisDocument_DocumentChange()
        {
            try
            {
                // Polling is paused until the new document is known to show an editor.
                TimerVista.Stop();
                objApp.TaskPanes[WdTaskPanes.wdTaskPaneDocumentActions].Visible = true;

                if (!IsSetOldFactive)
                {
                    // objDoc still points at the document being left at this point. A Hashtable
                    // returns null for a missing key, so the value is null when that document has
                    // no editor.
                    OldFActivePriMusDoc = (PriMusWordDoc)FTableObj[objDoc];
                    // The toolbox is hidden 100 ms later by TimerHideToolBox_Tick.
                    TimerHideToolBox.Start();
                    IsSetOldFactive = true;
                }


                FActivePriMusDoc = null;
                // Null for a document without the add-in. Later handlers test for that.
                FActivePriMusDoc = (PriMusWordDoc)FTableObj[objApp.ActiveDocument];
                objDoc = objApp.ActiveDocument;


                // The editor is re-enabled and polling restarted only when this document's editor
                // window is inserted.
                if (FActivePriMusDoc != null && FActivePriMusDoc.IsEdPriMus)
                {
                    try
                    {
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    }
                    catch { }
                    TimerVista.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// Word raises OnUpdate often, on any command bar change. The handler returns at once for
        /// documents not in FTableObj. Otherwise it warns when the document's XML expansion pack
        /// has been detached, reopens the Document Actions pane if it was closed while the editor
        /// is shown, and switches the editor off and on again.
        /// </summary>
        private void thisDocument_CommandBars_OnUpdate()
        {
            try
            {

                if (!FTableObj.ContainsKey(objApp.ActiveDocument))
                { return; }
                // Empty SolutionID and SolutionURL are read as the expansion pack having been
                // removed from the document; the editor is then disabled before the warning.
                if (objApp.ActiveDocument.SmartDocument.SolutionID == "" && objApp.ActiveDocument.SmartDocument.SolutionURL == "")
                {
                    if (FActivePriMusDoc != null)
                    {
                        if (FTableObj.ContainsKey(objApp.ActiveDocument))
                        {
                            FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                            MessageBox.Show("ATTENZIONE:\n Il pacchetto di espansione XML è stato scollegato. \n Salvando il documento non sarà più possibile utilizzare le funzionalità di PriMus-DCF for Word", "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }
                }

                // The user closing the pane while the editor is shown is undone here.
                if (!objApp.TaskPanes[WdTaskPanes.wdTaskPaneDocumentActions].Visible && FActivePriMusDoc.IsEdPriMus)
                {
                    objApp.TaskPanes[WdTaskPanes.wdTaskPaneDocumentActions].Visible = true;
                }
                // The off-then-on pair of OfficeEnableAppl calls recurs after dialogs and saves
                // throughout this class; here it runs on every update of an add-in document whose
                // editor is shown.
                if (FActivePriMusDoc.IEditorX != null)
                {
                    if (FActivePriMusDoc.IsEdPriMus && FTableObj.ContainsKey(objApp.ActiveDocument))
                    {
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException) { }
        }
        #endregion
        #region Altri metodi
        /// <summary>
        /// Copies the embedded Word template for aTpDoc to PriMusWord.tmp in the temp folder and
        /// returns that path. It returns "" after showing the error on any failure; an aTpDoc that
        /// matches neither template leaves strm null, and the resulting exception takes that same
        /// route. The caller deletes the file.
        /// </summary>
        private string GetFileTemplate(byte aTpDoc)
        {
            string lFile = null;
            FileStream fs = null;

            Stream strm = null;
            Assembly assem = null;
            byte[] btar = null;

            try
            {
                // The wait cursor is set back to normal in finally on every path.
                objApp.System.Cursor = WdCursorType.wdCursorWait;
                assem = Assembly.GetAssembly(GetType());
                if (aTpDoc == Constant.TP_DOC_LISTINO) //DG
                {
                    strm = assem.GetManifestResourceStream("PriMusWord.PriMus-DCF for Word (Listino).doc");
                }
                else if (aTpDoc == Constant.TP_DOC_MISURAZ) //VC
                {
                    strm = assem.GetManifestResourceStream("PriMusWord.PriMus-DCF for Word (Computo).doc");
                }
                lFile = Path.GetTempPath() + "PriMusWord.tmp";

                // Create reuses PriMusWord.tmp in the temp folder, truncated, so every call writes
                // to the same file.
                fs = File.Open(lFile, FileMode.Create);
                long strmLength = strm.Length;
                btar = new byte[strmLength];
                strm.Read(btar, 0, (int)strmLength);

                fs.Write(btar, 0, btar.Length);

                // The finally block closes fs before the caller receives the path, so Word can
                // open the file.
                return lFile;
            }
            catch (System.Exception e)
            {
                lFile = "";
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return lFile;
            }
            finally
            {
                btar = null;
                assem = null;
                strm = null;
                if (fs != null)
                {
                    fs.Close();
                }
                fs = null;
                objApp.System.Cursor = WdCursorType.wdCursorNormal;
            }

        }



        /// <summary>
        /// Example: a cell text "12,50\r\a" becomes "12,50".
        /// </summary>
        private string AdjustStrForPriMus(string aStr)
        {
            return aStr.Replace(ROW_END, "");

        }

        /// <summary>
        /// Acts on FActivePriMusDoc, so that must be set to the document being edited; only the
        /// fields inside the first XML node are removed.
        /// </summary>
        private void DeleteAllDocFields()
        {
            // A copy of the list is walked, since deleting from Word's own list skips fields.
            foreach (Field DocField in FActivePriMusDoc.Doc.XMLNodes[1].Range.Fields.Cast<Field>().ToList())
            {
                if (DocField != null)
                {
                    DocField.Delete();
                }
            }
        }

        /// <summary>
        /// Creates a new Word document from the template copy and deletes the copy right after
        /// Documents.Add returns. When GetFileTemplate failed it returned "", and no document is
        /// created.
        /// </summary>
        private void NuovoDocumento(byte aTpDoc)
        {
            string lFile = GetFileTemplate(aTpDoc);

            object objMissing = Missing.Value;


            if (lFile != "")
            {
                object modello = lFile;
                objApp.Documents.Add(ref modello, ref objMissing, ref objMissing, ref objMissing);
                File.Delete(lFile);
            }

        }

        private void AggiornaEditorWord()
        {
        }

        /// <summary>
        /// Shows the editor window if needed, then pushes the stored VistaAttiva into the editor.
        /// Only the three data views are copied; any other value, such as the print view, leaves
        /// the editor's view unchanged. There is no catch, so errors reach
        /// OnListOrComboSelectChange.
        /// </summary>
        private void AggiornaEditorVista()
        {
            try
            {
                objApp.System.Cursor = WdCursorType.wdCursorWait;
                if (!FActivePriMusDoc.IsEdPriMus)
                {
                    ShowEditorPriMusDCF();
                }

                switch (FActivePriMusDoc.VistaAttiva)
                {
                    case Constant.TP_VISTA_DATI_GEN:
                        FActivePriMusDoc.IEditorX.VistaAttiva = Constant.TP_VISTA_DATI_GEN;
                        break;
                    case Constant.TP_VISTA_LISTINO:
                        FActivePriMusDoc.IEditorX.VistaAttiva = Constant.TP_VISTA_LISTINO;
                        break;
                    case Constant.TP_VISTA_MISURAZ:
                        FActivePriMusDoc.IEditorX.VistaAttiva = Constant.TP_VISTA_MISURAZ;
                        break;

                }
            }
            finally
            {
                objApp.System.Cursor = WdCursorType.wdCursorNormal;
            }


        }

        /// <summary>
        /// Does nothing when the window is already inserted. Otherwise it stores the editor's
        /// current view in OldVista, inserts the editor window, marks it shown and starts view
        /// polling. The cursor is reset in finally, the early return included.
        /// </summary>
        private void ShowEditorPriMusDCF()
        {

            try
            {
                if (FActivePriMusDoc.IsEdPriMus)  {return;}


                objApp.System.Cursor = WdCursorType.wdCursorWait;

                FActivePriMusDoc.OldVista = FActivePriMusDoc.IEditorX.VistaAttiva;

                FActivePriMusDoc.IEditorX.OfficeIniectInsertWin();

                FActivePriMusDoc.IsEdPriMus = true;

                TimerVista.Start();


            }
            finally
            {
                objApp.System.Cursor = WdCursorType.wdCursorNormal;
            }
        }

        #endregion
        #region Gestione Timer
        /// <summary>
        /// When the view was changed inside the editor, the stored view is updated and the pane
        /// refreshed so its combo shows the new view. Errors are swallowed, so a tick with no
        /// active editor document does nothing.
        /// </summary>
        private void TimerVista_Tick(object sender, EventArgs e)
        {
            try
            {
                if (FActivePriMusDoc.IEditorX.VistaAttiva != FActivePriMusDoc.VistaAttiva)
                {
                    FActivePriMusDoc.VistaAttiva = FActivePriMusDoc.IEditorX.VistaAttiva;
                    FActivePriMusDoc.Doc.SmartDocument.RefreshPane();

                }
            }
            catch (System.Exception)
            { }
        }
        #endregion
        #region Metodi che gestiscono i salvataggi
        /// <summary>
        /// Returns true only when aDoc is open in objApp, is not in listaWorkPriMusCanc and has no
        /// entry in FTableObj, that is an ordinary Word document still due a close prompt. An
        /// add-in document reaches continue and ends as false; with objApp null the result is
        /// false.
        /// </summary>
        private bool ContainDocWord(Document aDoc)
        {
            bool ok = false;
            if (objApp == null)
            { return ok; }

            foreach (Document d in objApp.Documents)
            {

                if (d.Equals(aDoc) && !listaWorkPriMusCanc.Contains(aDoc))
                {
                    if (FTableObj != null)
                    {
                        if (FTableObj.ContainsKey(aDoc))
                        {
                            continue;
                        }
                        else
                        {
                            ok = true;
                            break;
                        }
                    }
                    else
                    {
                        ok = true;
                        break;
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Close prompt for an add-in document. A prompt is shown when Word reports unsaved
        /// changes, or when the editor reports changes or a new document and aDoc is the active
        /// one. Yes saves through Word and then through the editor, No discards, and Cancel keeps
        /// the document open. Without a prompt the document is just removed. The return value is
        /// the answer given, and Cancel when no question was asked, since retClose keeps its
        /// starting value.
        /// </summary>
        private System.Windows.Forms.DialogResult SalvaDocPriMus(Document aDoc, ref bool aCancel)
        {
            DialogResult ret;
            DialogResult retClose = DialogResult.Cancel;
            bool isMsg = true;

            try
            {
                if (FActivePriMusDoc != null)
                {
                    if (FTableObj.ContainsKey(aDoc))
                    {
                        // Applies visual styles to the message box that follows.
                        System.Windows.Forms.Application.EnableVisualStyles();

                        if (!FActivePriMusDoc.Doc.Saved || ((FActivePriMusDoc.IEditorX.GetDocChanged() || FActivePriMusDoc.IEditorX.OfficeIsNewDoc()) && FActivePriMusDoc.Doc == aDoc))
                        {
                            // The loop repeats the question while SalvaDocumento returns true,
                            // which means the Save As dialog was dismissed, or the save failed,
                            // during close. The user is asked again rather than the document
                            // being closed unsaved.
                            while (isMsg)
                            {
                                try
                                {
                                    // Before asking, the editor's active control is deactivated
                                    // and its toolbox hidden; failures of either call are ignored.
                                    FActivePriMusDoc.IEditorX.DeactiveControl();
                                }
                                catch { }
                                try
                                {
                                    FActivePriMusDoc.IEditorX.HideActiveToolBox();
                                }
                                catch { }

                                ret = MessageBox.Show("Salvare le modifiche apportate a '" + aDoc.Name + "' ?", "Microsoft Word", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                                switch (ret)
                                {
                                    case System.Windows.Forms.DialogResult.Yes:
                                        aCancel = false;
                                        // SalvaDocumento returns true when the Save As was
                                        // dismissed or failed, so the question is asked again.
                                        isMsg = SalvaDocumento(true, aDoc);
                                        if (isMsg)
                                        {
                                            //Non ho salvato devo annullare
                                            aCancel = true;
                                        }
                                        else
                                        {
                                            isMsg = false;
                                            // Only after both Word's and the editor's save succeed
                                            // is the document forgotten and marked saved;
                                            // otherwise the close is cancelled.
                                            if (FActivePriMusDoc.SalvaDocumento())
                                            {
                                                //Tolgo l'object
                                                RemoveObject(aDoc);
                                                listaWorkPriMusCanc.Add(aDoc);
                                                // Marking the document saved stops Word from asking
                                                // its own save question after this prompt.
                                                aDoc.Saved = true;
                                            }
                                            else
                                            {
                                                aCancel = true;
                                            }

                                        }
                                        retClose = System.Windows.Forms.DialogResult.Yes;
                                        break;
                                    case System.Windows.Forms.DialogResult.No:
                                        aCancel = false;
                                        // No discards the editor's changes: the editor document is
                                        // closed without saving and Word is told there is nothing
                                        // to save.
                                        RemoveObject(aDoc);
                                        listaWorkPriMusCanc.Add(aDoc);
                                        isMsg = false;
                                        retClose = System.Windows.Forms.DialogResult.No;
                                        aDoc.Saved = true;
                                        break;
                                    case System.Windows.Forms.DialogResult.Cancel:
                                        aCancel = true;
                                        isMsg = false;
                                        retClose = System.Windows.Forms.DialogResult.Cancel;
                                        break;

                                }
                            }
                        }
                        else
                        {
                            //tolgo l'object
                            RemoveObject(aDoc);
                            if (!listaWorkPriMusCanc.Contains(aDoc))
                            {
                                listaWorkPriMusCanc.Add(aDoc);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return retClose;

        }

        /// <summary>
        /// Close prompt for ordinary Word documents, with the same Yes, No and Cancel handling as
        /// SalvaDocPriMus but with no editor save and no removal. It prompts only when Word reports
        /// unsaved changes and ContainDocWord still accepts the document, and it returns Cancel
        /// when no question was asked.
        /// </summary>
        private System.Windows.Forms.DialogResult SalvaDocWord(Document aDoc, ref bool aCancel)
        {
            DialogResult ret;
            DialogResult retClose = DialogResult.Cancel;
            bool isMsg = true;
            try
            {

                System.Windows.Forms.Application.EnableVisualStyles();
                if (!aDoc.Saved && ContainDocWord(aDoc))
                {

                    while (isMsg)
                    {
                        try
                        {
                            // FActivePriMusDoc may be null or belong to another document here, so
                            // both editor calls sit in their own try blocks.
                            FActivePriMusDoc.IEditorX.DeactiveControl();
                        }
                        catch { }
                        try
                        {
                            FActivePriMusDoc.IEditorX.HideActiveToolBox();
                        }
                        catch { }

                        ret = MessageBox.Show("Salvare le modifiche apportate a '" + aDoc.Name + "' ?", "Microsoft Word", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                        switch (ret)
                        {
                            case System.Windows.Forms.DialogResult.Yes:
                                aCancel = false;
                                isMsg = SalvaDocumento(true, aDoc);
                                if (isMsg)
                                {
                                    //Non ho salvato devo annullare
                                    aCancel = true;
                                }
                                else
                                {
                                    isMsg = false;
                                    aDoc.Saved = true;
                                }
                                retClose = System.Windows.Forms.DialogResult.Yes;
                                break;
                            case System.Windows.Forms.DialogResult.No:
                                aCancel = false;
                                isMsg = false;
                                retClose = System.Windows.Forms.DialogResult.No;
                                aDoc.Saved = true;
                                break;
                            case System.Windows.Forms.DialogResult.Cancel:
                                aCancel = true;
                                isMsg = false;
                                retClose = System.Windows.Forms.DialogResult.Cancel;
                                break;

                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return retClose;
        }

        /// <summary>
        /// Saves aDoc in place when its file exists, and otherwise through Save As. It returns true
        /// only when called during close and the Save As dialog was dismissed or the save failed,
        /// which the callers read as "not saved, cancel the close".
        /// </summary>
        private bool SalvaDocumento(bool isOnClose, Document aDoc)
        {
            // Outside close a dismissed dialog leaves nonSalvato false, which callers treat as
            // done.
            int scelta;
            bool nonSalvato = false;

            string percorso = "";

            try
            {

                if (FTableObj != null && FTableObj.ContainsKey(aDoc))
                {
                    // The add-in branch reads FActivePriMusDoc.Doc, not aDoc, so callers must
                    // point FActivePriMusDoc at aDoc first. A document never saved has an empty
                    // Path, so "Documento1" gives "\Documento1", which File.Exists rejects, and
                    // the Save As branch runs.
                    percorso = FActivePriMusDoc.Doc.Path + CHR_BARRA + FActivePriMusDoc.Doc.Name;
                }
                // The two tests exclude each other: ContainDocWord is false for any document in
                // FTableObj.
                if (ContainDocWord(aDoc))
                {
                    percorso = aDoc.Path + CHR_BARRA + aDoc.Name;
                }

                if (File.Exists(percorso))
                {
                    if (FTableObj != null && FTableObj.ContainsKey(aDoc))
                    {
                        FActivePriMusDoc.Doc.Save();
                    }
                    if (ContainDocWord(aDoc))
                    {
                        aDoc.Save();
                    }
                }
                else
                {
                    // Polling is paused while the dialog is open; it is restarted below only for
                    // add-in documents.
                    TimerVista.Stop();
                    FileDialog fd = objApp.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);

                    if (FTableObj != null && FTableObj.ContainsKey(aDoc))
                    {
                        fd.InitialFileName = FActivePriMusDoc.Doc.Name;
                    }
                    if (ContainDocWord(aDoc))
                    {
                        fd.InitialFileName = aDoc.Name;
                    }

                    fd.Title = "Salva col nome";
                    fd.FilterIndex = 1;
                    // FileDialog.Show returns -1 when the user confirms and 0 when the dialog is
                    // dismissed. Execute then performs the save with the chosen name and format.
                    scelta = fd.Show();


                    try
                    {
                        // Filter entries 1, 2 and 6 are the ones the warning is not shown for. Any
                        // other index makes the user hear that the add-in features will not be
                        // available in the chosen format. A cancelled dialog saves nothing.
                        if (scelta == -1)
                        {
                            if (FTableObj != null && FTableObj.ContainsKey(aDoc) && fd.FilterIndex > 2 && fd.FilterIndex != 6)
                            {
                                MessageBox.Show("ATTENZIONE:\n Le funzionalità di PriMus-DCF for Word, non saranno disponibili per il formato selezionato.", "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            fd.Execute();
                        }
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }

                    // Only a dismissed dialog during close reports "not saved".
                    if (scelta == 0)
                    {
                        if (isOnClose)
                        {
                            nonSalvato = true;
                        }
                    }

                    // After a Save As of an add-in document, the editor is switched off and on and
                    // polling resumes.
                    if (FTableObj != null && FTableObj.ContainsKey(aDoc))
                    {
                        //per non perdere formattazione la reinsert
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                        TimerVista.Start();
                    }
                }
            }
            catch (System.Exception e)
            {
                // An error during close is reported as "not saved", so the close is cancelled.
                nonSalvato = isOnClose;
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return nonSalvato;


        }



        /// <summary>
        /// Removes the editor window, closes the document's editor and forgets the document. With
        /// the last document the editor objects are released too.
        /// </summary>
        private void RemoveObject(Document aDoc)
        {
            if (FTableObj != null && FTableObj.ContainsKey(aDoc))
            {
                // Order: stop polling, take the editor window out, close the editor document, then
                // drop the entry. After FTableObj.Remove the PriMusWordDoc is no longer reachable
                // from here.
                TimerVista.Stop();
                ((PriMusWordDoc)FTableObj[aDoc]).IEditorX.OfficeIniectRemoveWin();
                ((PriMusWordDoc)FTableObj[aDoc]).IsEdPriMus = false;
                ((PriMusWordDoc)FTableObj[aDoc]).ChiudiDocumento();
                FTableObj.Remove(aDoc);
                // With the last document gone the shared editor objects are released. The next
                // SmartDocInitialize sees IPriMusXMain null and rebuilds them, licence call
                // included.
                if (FTableObj.Count == 0)
                {
                    IPriMusXMain = null;
                    IPriMusOCX = null;
                    PriMusXOffice = null;
                    ExcelApplication = null;
                    // Collection runs now so the dropped runtime-callable wrappers can be released
                    // without waiting.
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Copies the active view into a new Word document as an include field pointing at the
        /// editor's RTF. Nothing happens when there is no active editor document or the editor's
        /// Salva returns false. The RTF file is deleted and the progress dialog closed in finally;
        /// there is no catch, so errors reach InvokeControl.
        /// </summary>
        private void NuovoDocumento_Word()
        {
            string fileRtf = "";
            object objMissing = Missing.Value;
            Document docAppoggio = null;

            if (FActivePriMusDoc == null) { return; }
            if (!FActivePriMusDoc.IEditorX.Salva()) { return; }

            try
            {

                InitProgressBar("Composizione Documento Word in corso...");
                // Replaces the step of 3 set by InitProgressBar.
                DlgMessaggi.PbStep = NUMCOLONNEVC;
                IncProgressBar();
                // Marks the add-in document modified, so closing it later goes through the save
                // prompt.
                FActivePriMusDoc.Doc.Saved = false;
                FActivePriMusDoc.IEditorX.OfficeDataCmpInit(1);
                IncProgressBar();
                // View numbers used throughout are 0 for general data, 1 for measurements and 2
                // for prices. Any other value leaves fileRtf empty, and no document is created.
                switch (FActivePriMusDoc.VistaAttiva)
                {
                    case Constant.TP_VISTA_DATI_GEN:
                        fileRtf = FActivePriMusDoc.IEditorX.OfficeGetDGRTF();
                        IncProgressBar();
                        break;
                    case Constant.TP_VISTA_LISTINO:
                        fileRtf = FActivePriMusDoc.IEditorX.OfficeGetEPRTF(false);
                        IncProgressBar();
                        break;
                    case Constant.TP_VISTA_MISURAZ:
                        fileRtf = FActivePriMusDoc.IEditorX.OfficeGetVCRTF(false);
                        IncProgressBar();
                        break;
                }
                IncProgressBar();
                if (fileRtf != "")
                {

                    object visibile = true;
                    DlgMessaggi.Visible = false;
                    // The progress dialog is hidden while the new document opens and shown again
                    // afterwards.
                    docAppoggio = objApp.Documents.Add(ref objMissing, ref objMissing, ref objMissing, ref visibile);
                    IncProgressBar();
                    DlgMessaggi.Visible = true;

                    object start = 0;
                    object end = docAppoggio.Content.End;
                    // The whole content of the new, empty document is selected, so the field added
                    // at the selection fills the document.
                    docAppoggio.Range(ref start, ref end).Select();

                    IncProgressBar();

                    object tipoCampo = WdFieldType.wdFieldInclude;
                    object val = fileRtf.Replace(CHR_BARRA, CHR_D_BARRA);
                    IncProgressBar();
                    object formato = true;
                    IncProgressBar();
                    // The field is added at Word's selection, which is the new document just
                    // selected.
                    Field field = objApp.Selection.Range.Fields.Add(objApp.Selection.Range, ref tipoCampo, ref val, ref formato);
                    IncProgressBar();
                    IncProgressBar();
                    // Shows the field's result, the included RTF, instead of its code.
                    field.ShowCodes = false;
                }
            }
            finally
            {
                if (fileRtf != "")
                {
                    File.Delete(fileRtf);
                }
                IncProgressBar();
                if (DlgMessaggi != null)
                {
                    // Cleared so the next InitProgressBar creates a fresh dialog.
                    DlgMessaggi.Close();
                    DlgMessaggi = null;
                }
            }

        }

        /// <summary>
        /// Exports the active view into a new workbook of the Excel application kept in
        /// ExcelApplication, started again when its process is gone. The workbook is made from the
        /// view's print template and its table filled through the template's XML map; partial sums
        /// are right-aligned and the pictures placed on their rows. Like the Word export it does
        /// nothing when the editor's Salva returns false.
        /// </summary>
        private void NuovoDocumento_Excel()
        {
            string xml = "";
            string lFile = "";
            // Indexed by the view number, so the order must follow the view constants: general
            // data, measurements, prices.
            string[] nameSpace = { Constant.NAMESPACE_DG, Constant.NAMESPACE_VC, Constant.NAMESPACE_EP };

            if (FActivePriMusDoc == null) { return; }
            if (!FActivePriMusDoc.IEditorX.Salva()) { return; }
            // Captured once and used again in finally, even if the editor's view changes
            // meanwhile.
            int vista = FActivePriMusDoc.VistaAttiva;
            PriMusOcx.IPriMusXEditor ed = FActivePriMusDoc.IEditorX;

            try
            {
                InitProgressBar("Composizione Documento Excel in corso...");
                DlgMessaggi.PbStep = NUMCOLONNEVC;
                IncProgressBar();
                FActivePriMusDoc.Doc.Saved = false;
                ed.OfficeDataCmpInit(0);
                switch (vista)
                {
                    case Constant.TP_VISTA_DATI_GEN:
                        xml = ed.OfficeGetDGXml();
                        break;
                    case Constant.TP_VISTA_LISTINO:
                        xml = ed.OfficeGetEPXml(true, false);
                        break;
                    case Constant.TP_VISTA_MISURAZ:
                        xml = ed.OfficeGetVCXml(true, false);
                        break;
                }
                IncProgressBar();
                if (xml != "")
                {
                    ed.OfficeDataCmpUpdateLs();
                    // A new Excel is started when none exists or its process has ended. The id of
                    // the last EXCEL process listed is stored for the next check.
                    if (ExcelApplication == null || !IsExistProcessId(IdProcessExcel))
                    {
                        ExcelApplication = new Excel.ApplicationClass();
                        Process[] oProcess = Process.GetProcessesByName("EXCEL");
                        if (oProcess.Length > 0)
                        {
                            IdProcessExcel = oProcess[oProcess.Length - 1].Id;
                        }
                    }
                    ExcelApplication.Visible = true;
                    lFile = GetFileTemplateStampa(vista);
                    // The workbook is based on the template copy; the copy itself is deleted in
                    // finally.
                    Excel.Workbook wb = ExcelApplication.Workbooks.Add(lFile);
                    Excel.XmlMap map = GetMappingFromNamespace(wb, nameSpace[vista]);
                    IncProgressBar();
                    if (vista == Constant.TP_VISTA_DATI_GEN)
                    {
                        // Import reads XML from a file, while ImportXml takes the XML text. For
                        // general data, xml therefore holds a file name, which is why finally
                        // deletes it.
                        map.Import(xml, true);
                    }
                    else
                    {
                        Excel.Worksheet ws = (Excel.Worksheet)wb.ActiveSheet;
                        // The first list object on the active sheet is the table the map fills.
                        Excel.ListObject table = ws.ListObjects[1];
                        map.ImportXml(xml, true);
                        table.DataBodyRange.NumberFormat = "Standard";
                        IncProgressBar();
                        int[] rows = null;
                        int nImg = 0;
                        if (vista == Constant.TP_VISTA_MISURAZ)
                        {
                            FActivePriMusDoc.InitListRowVC();
                            rows = FActivePriMusDoc.ListRowVC;
                            // Rows that are partial sums get column 3 right-aligned.
                            for (int i = 0; i < ed.OfficeGetLsSomParzCount(); i++)
                            {
                                // ListRows is 1-based while IndexOf is 0-based: an ID at position
                                // 4 of ListRowVC maps to ListRows[5].
                                int Row = Array.IndexOf(rows, ed.OfficeGetLsSomParzIDRow(i)) + 1;
                                ((Excel.Range)table.ListRows[Row].Range.Cells[1, 3]).HorizontalAlignment = Excel.Constants.xlRight;
                            }
                            nImg = ed.OfficeGetLsImageVCCount();
                        }
                        else
                        {
                            FActivePriMusDoc.InitListRowEP();
                            rows = FActivePriMusDoc.ListRowEP;
                            nImg = ed.OfficeGetLsImageEPCount();
                        }
                        IncProgressBar();
                        for (int i = 0; i < nImg; i++)
                        {
                            // Each picture belongs to a row ID; the file returned is inserted and
                            // then deleted, and an empty name means no picture.
                            int idRow = vista == Constant.TP_VISTA_MISURAZ ? ed.OfficeGetLsImageVCIDRow(i) : ed.OfficeGetLsImageEPIDRow(i);
                            string img = vista == Constant.TP_VISTA_MISURAZ ? ed.OfficeGetLsImageVCValue(i) : ed.OfficeGetLsImageEPValue(i);
                            if (img != "")
                            {
                                Excel.Range cell = (Excel.Range)table.ListRows[Array.IndexOf(rows, idRow) + 1].Range.Cells[1, 3];
                                // The picture is placed 5 points right of the cell's left edge and
                                // 1 point above its bottom, 10 points narrower than the cell and
                                // as tall as the cell is wide. Example: a cell at Left 50, Top
                                // 200, Height 15 and Width 100 gives a picture at 55, 214 sized 90
                                // by 100.
                                Excel.Shape shape = ws.Shapes.AddPicture(img, MsoTriState.msoTrue, MsoTriState.msoTrue,
                                    Convert.ToInt32(cell.Left) + 5, Convert.ToInt32(cell.Top) + Convert.ToInt32(cell.Height) - 1,
                                    Convert.ToInt32(cell.Width) - 10, Convert.ToInt32(cell.Width));
                                File.Delete(img);
                                // xlMoveAndSize makes the picture follow moves and resizes of the
                                // cells under it.
                                shape.Placement = Excel.XlPlacement.xlMoveAndSize;
                                // RowHeight is in points: a picture 100 points tall makes the row
                                // 120 high.
                                cell.RowHeight = shape.Height + 20;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                // The template copy and the general data file are temporary; the other views'
                // XML stays in memory.
                if (lFile != "")
                {
                    File.Delete(lFile);
                }
                if (vista == Constant.TP_VISTA_DATI_GEN && xml != "")
                {
                    File.Delete(xml);
                }
                IncProgressBar();
                if (DlgMessaggi != null)
                {
                    DlgMessaggi.Close();
                    DlgMessaggi = null;
                }
            }
        }

        /// <summary>
        /// True only when a process named EXCEL has the given id; any error in listing processes
        /// yields false.
        /// </summary>
        private bool IsExistProcessId(int IdProcess)
        {
            try
            {
                Process[] oProcess = Process.GetProcessesByName("EXCEL");
                for (int i = 0; i < oProcess.Length; i++)
                {
                    if (IdProcess == oProcess[i].Id)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Excel counterpart of GetFileTemplate. It copies the template for aVista to Documento.tmp
        /// in the temp folder and returns the path, or "" after showing the error; a view other
        /// than the three data views leaves strm null and takes that route.
        /// </summary>
        private string GetFileTemplateStampa(int aVista)
        {
            string FilePath = null;
            FileStream fs = null;

            Stream strm = null;
            Assembly assem = null;
            byte[] btar = null;

            try
            {

                objApp.System.Cursor = WdCursorType.wdCursorWait;
                assem = Assembly.GetAssembly(GetType());
                if (aVista == Constant.TP_VISTA_DATI_GEN) //DG
                {
                    strm = assem.GetManifestResourceStream("PriMusWord.DatiGenerali.xls");
                }
                else if (aVista == Constant.TP_VISTA_LISTINO) //EP
                {
                    strm = assem.GetManifestResourceStream("PriMusWord.Prezzi.xls");
                }
                else if (aVista == Constant.TP_VISTA_MISURAZ) //VC
                {
                    strm = assem.GetManifestResourceStream("PriMusWord.Misurazioni.xls");
                }

                FilePath = Path.GetTempPath() + FILE_TMP_STAMPA;

                fs = File.Open(FilePath, FileMode.Create);
                long strmLength = strm.Length;
                btar = new byte[strmLength];
                strm.Read(btar, 0, (int)strmLength);

                fs.Write(btar, 0, btar.Length);

                // As in GetFileTemplate, fs is closed in finally before Excel opens the file.
                return FilePath;

            }
            catch (System.Exception e)
            {
                FilePath = "";
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return FilePath;
            }
            finally
            {
                btar = null;
                assem = null;
                strm = null;
                if (fs != null)
                {
                    fs.Close();
                }
                fs = null;
                objApp.System.Cursor = WdCursorType.wdCursorNormal;
            }

        }

        #endregion
        #region Metodi di HideToolbox
        /// <summary>
        /// One-shot: deactivates the control and hides the toolbox of the document left, then
        /// switches the now active editor off and on. Each call ignores its own failure. The timer
        /// is stopped only after a tick that finds OldFActivePriMusDoc set; while it is null, ticks
        /// do nothing.
        /// </summary>
        private void TimerHideToolBox_Tick(object sender, EventArgs e)
        {
            if (OldFActivePriMusDoc != null)
            {
                try
                {

                    try
                    {
                        OldFActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch (System.Runtime.InteropServices.COMException) { }
                    try
                    {
                        OldFActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch (System.Exception) { }

                    try
                    {
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    }
                    catch { }

                }
                finally
                {

                    // Cleared and stopped in finally, so a failure above cannot make the tick
                    // repeat.
                    OldFActivePriMusDoc = null;
                    TimerHideToolBox.Stop();
                }
            }

        }
        #endregion
        #region Metodi di progressbar
        /// <summary>
        /// Creates and shows the dialog only if none is open. While one is shown, a later call
        /// leaves its message unchanged. Defaults are a maximum of 100 and a step of 3.
        /// </summary>
        private void InitProgressBar(string Text)
        {
            if (DlgMessaggi == null)
            {
                DlgMessaggi = new DlgMessaggi();
                DlgMessaggi.Text = "PriMus-DCF for Word";
                DlgMessaggi.SetLabelMessaggio(Text);
                DlgMessaggi.PbMax = 100;
                DlgMessaggi.PbStep = 3;
                DlgMessaggi.Show();
            }
        }

        /// <summary>
        /// Null-safe, so the pane callbacks can advance the bar whether or not a dialog is open.
        /// </summary>
        private void IncProgressBar()
        {
            if (DlgMessaggi != null) { DlgMessaggi.IncProgressBar(); }
        }

        #endregion
        #region Metodi di SmartDocument Contro/Events
        /// <summary>
        /// Returns the first map whose root element namespace equals aNamespace. XmlMaps is
        /// 1-based, hence i + 1. With no match the last map checked is returned, and with no maps
        /// the result is null.
        /// </summary>
        private Microsoft.Office.Interop.Excel.XmlMap GetMappingFromNamespace(Microsoft.Office.Interop.Excel.Workbook aWbk, string aNamespace)
        {
            Microsoft.Office.Interop.Excel.XmlMap lMapping = null;
            for (int i = 0; i < aWbk.XmlMaps.Count; i++)
            {
                lMapping = aWbk.XmlMaps[i + 1];
                if (lMapping.RootElementNamespace.Uri == aNamespace)
                {
                    return lMapping;
                }
            }
            return lMapping;
        }

        /// <summary>
        /// Word calls it for every document that carries the add-in. The editor's main object is
        /// asked for once, behind the control's licence check, and again after the last document
        /// released it. Each document gets its editor document; the application's events are
        /// registered once, with the first document that gets one.
        /// </summary>
        public void SmartDocInitialize(string ApplicationName, object Document, string SolutionPath, string SolutionRegKeyRoot)
        {
            try
            {
                // The document Word initializes becomes objDoc, and objApp is taken from it.
                objDoc = (Microsoft.Office.Interop.Word.Document)Document;
                objApp = objDoc.Application;
                if (IPriMusXMain == null)
                {
                    PriMusXOffice = new PriMusXOfficeClass();
                    IPriMusOCX = PriMusXOffice.GetPriMusX();
                    // The licence call runs before the main object is requested, and only when the
                    // chain is being built.
                    IPriMusOCX.SonoAutorizzatoAllUso(GetApplicazione(), GetPassword());
                    IPriMusXMain = IPriMusOCX.GetPriMusXMain();
                }
                // This dialog stays open while the pane is populated, and PopulateHelpContent
                // closes it after inserting the editor window.
                InitProgressBar("Apertura documento in corso...");
                PriMusWordDoc doc = new PriMusWordDoc();
                doc.InitVariabili(objDoc, IPriMusXMain);
                // Hashtable.Add throws for a document already present; the error is caught and
                // shown below.
                FTableObj.Add(objDoc, doc);
                FActivePriMusDoc = doc;
                if (!IsEventiRegistrati)
                {
                    // All five handlers are attached to the Application, so they run for every
                    // document, with or without the add-in.
                    objApp.DocumentBeforeSave += new ApplicationEvents4_DocumentBeforeSaveEventHandler(thisDocument_BeforSave);
                    objApp.DocumentBeforeClose += new ApplicationEvents4_DocumentBeforeCloseEventHandler(thisDocument_BeforClose);
                    objApp.WindowActivate += new ApplicationEvents4_WindowActivateEventHandler(thisDocument_WindowActivate);
                    objApp.DocumentChange += new ApplicationEvents4_DocumentChangeEventHandler(thisDocument_DocumentChange);
                    objApp.CommandBars.OnUpdate += new _CommandBarsEvents_OnUpdateEventHandler(thisDocument_CommandBars_OnUpdate);
                    IsEventiRegistrati = true;
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Only type ID 1 is known; any other ID gets an empty name.
        /// </summary>
        public string get_SmartDocXmlTypeName(int XMLTypeID)
        {
            string functionReturnValue = "";

            switch (XMLTypeID)
            {
                case 1:
                    functionReturnValue = cPDOCUMENTO;
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Only type ID 1 has a caption; any other ID gets an empty string.
        /// </summary>
        public string get_SmartDocXmlTypeCaption(int XMLTypeID, int LocaleID)
        {
            string functionReturnValue = "";
            switch (XMLTypeID)
            {
                case 1:
                    functionReturnValue = "www.vendor.example";
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// 24 controls for the known type, none for any other name.
        /// </summary>
        public int get_ControlCount(string XMLTypeName)
        {
            int functionReturnValue = 0;
            switch (XMLTypeName)
            {
                case cPDOCUMENTO:
                    functionReturnValue = cNUMMAX_CONTROLLI;
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// The pane index is returned unchanged as the control ID, so the order of the constants is
        /// the order in the pane.
        /// </summary>
        public int get_ControlID(string XMLTypeName, int ControlIndex)
        {
            int functionReturnValue = 0;
            switch (XMLTypeName)
            {
                case cPDOCUMENTO:
                    functionReturnValue = ControlIndex;
                    break;
            }
            return functionReturnValue;
        }
        public string get_ControlNameFromID(int ControlID)
        {
            string functionReturnValue = "";
            // Example: ID 14 gives "PriMus-DCFWord14".
            functionReturnValue = cNAMESPACE + ControlID;
            return functionReturnValue;
        }
        /// <summary>
        /// IDs outside 1 to 24 get an empty caption.
        /// </summary>
        public string get_ControlCaptionFromID(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target)
        {
            string functionReturnValue = "";
            switch (ControlID)
            {
                case ControlLogo:
                    functionReturnValue = "Logo";
                    break;
                case ControlFile:
                    functionReturnValue = "File";
                    break;
                case ControlListino:
                    functionReturnValue = "nuovo Listino";
                    break;
                case ControlComputoEP:
                    functionReturnValue = "nuovo Computo con EP";
                    break;
                case ControlApri:
                    functionReturnValue = "apri...";
                    break;
                case ControlSalva:
                    functionReturnValue = "salva...";
                    break;
                case ControlSalvaCol:
                    functionReturnValue = "salva col nome...";
                    break;
                case ControlDCF:
                    functionReturnValue = "Standard DCF";
                    break;
                case ControlApriDCF:
                    functionReturnValue = "apri documento DCF";
                    break;
                case ControlImportaDCF:
                    functionReturnValue = "importa documento DCF";
                    break;
                case ControlEsportaDCF:
                    functionReturnValue = "esporta documento DCF";
                    break;
                case ControlInternet:
                    functionReturnValue = "Internet";
                    break;
                case ControlImportaDCFInternet:
                    functionReturnValue = "importa documento DCF da Internet";
                    break;
                case ControlVista:
                    functionReturnValue = "Vista documento attiva";
                    break;
                case ControlStampa:
                    // The combo's caption is a single space.
                    functionReturnValue = " ";
                    break;
                case ControlDocWordExcel:
                    functionReturnValue = "Documento in Word  e Excel";
                    break;
                case ControlDocWord:
                    functionReturnValue = "salva in Word la vista attiva";
                    break;
                case ControlDocExcel:
                    functionReturnValue = "salva in Excel la vista attiva";
                    break;
                case ControlEditorPriMus:
                    functionReturnValue = "Informazioni / Editor";
                    break;
                case ControlInfoEditor:
                    functionReturnValue = "informazioni";
                    break;
                case ControlHelpEditor:
                    functionReturnValue = "help";
                    break;
                case ControlHide:
                    functionReturnValue = "TORNA all'editor di PriMus-DCF";
                    break;
                case ControlNote:
                    functionReturnValue = "NOTE";
                    break;
                case ControlButtonNote:
                    functionReturnValue = "note...";
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// IDs outside 1 to 24 get default(C_TYPE).
        /// </summary>
        public C_TYPE get_ControlTypeFromID(int ControlID, string ApplicationName, int LocaleID)
        {
            C_TYPE functionReturnValue = default(C_TYPE);
            switch (ControlID)
            {
                case ControlLogo:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlFile:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlListino:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlComputoEP:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlApri:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlSalva:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlSalvaCol:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlDCF:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlApriDCF:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlImportaDCF:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlEsportaDCF:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlInternet:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlImportaDCFInternet:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlVista:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlStampa:
                    functionReturnValue = C_TYPE.C_TYPE_COMBO;
                    break;
                case ControlDocWordExcel:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlDocWord:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlDocExcel:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlEditorPriMus:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlInfoEditor:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlHelpEditor:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlHide:
                    functionReturnValue = C_TYPE.C_TYPE_LINK;
                    break;
                case ControlNote:
                    functionReturnValue = C_TYPE.C_TYPE_IMAGE;
                    break;
                case ControlButtonNote:
                    // The help type takes its content from PopulateHelpContent, which also inserts
                    // the editor on first display.
                    functionReturnValue = C_TYPE.C_TYPE_HELP;
                    break;
            }
            return functionReturnValue;
        }
        public void PopulateActiveXProps(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ISmartDocProperties ActiveXPropBag)
        {

        }
        public void PopulateCheckbox(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref bool Checked)
        {
        }
        public void PopulateDocumentFragment(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string DocumentFragment)
        {

        }
        /// <summary>
        /// Besides writing the note's HTML, the first display of the help control is where the
        /// editor is first inserted into the document. The window caption is passed as the link
        /// name, the editor is initialized if needed, and after a three-second pause the window is
        /// inserted, the stored view applied and the opening progress dialog closed.
        /// </summary>
        public void PopulateHelpContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string Content)
        {
            switch (ControlID)
            {
                case ControlButtonNote:
                    {
                        // ExpandHelp is written as False for this control.
                        Props.Write("ExpandHelp", "False");
                        Content = "<html><head><meta http-equiv='Content-Type' content='text/html; charset=utf-8'> </head><body><font Color=#228B22> Nella versione PriMus-DCF for Word, distribuita in forma gratuita, le funzioni di editor (menù, toolbar, ect.) di Word sono disabilitate</font></body></html>";

                        if (FActivePriMusDoc.IsFirstShow == true)
                        {

                            // The caption of Word's active window is used as the link name; with
                            // an empty caption nothing is inserted and IsFirstShow stays true.
                            string strLinkFile = Convert.ToString(FActivePriMusDoc.Doc.Application.ActiveWindow.Caption);
                            if (strLinkFile != "")
                            {
                                // Initialization runs once per document, guarded by
                                // IsInizializeAllocate.
                                if (!FActivePriMusDoc.IsInizializeAllocate)
                                {
                                    FActivePriMusDoc.IEditorX.OfficeIniectInizialize(Constant.APP_WORD, strLinkFile);
                                }
                                // Thread.Sleep holds the calling thread, Word's own, for three
                                // seconds before the editor is used.
                                System.Threading.Thread.Sleep(3000);
                                if (FActivePriMusDoc.IEditorX != null)
                                {
                                    FActivePriMusDoc.OldVista = FActivePriMusDoc.IEditorX.VistaAttiva;

                                    IncProgressBar();

                                    FActivePriMusDoc.IEditorX.OfficeIniectInsertWin();
                                    // Unlike ShowEditorPriMusDCF, the document's stored view is
                                    // pushed into the editor here.
                                    FActivePriMusDoc.IEditorX.VistaAttiva = FActivePriMusDoc.VistaAttiva;

                                    FActivePriMusDoc.IsEdPriMus = true;

                                    TimerVista.Start();
                                    // Cleared so later pane refreshes do not insert the window
                                    // again.
                                    FActivePriMusDoc.IsFirstShow = false;
                                    DlgMessaggi.Close();
                                    DlgMessaggi = null;
                                }
                            }
                        }

                        break;
                    }
            }
        }
        public void PopulateImage(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string ImageSrc)
        {
            // The wait cursor set by the Populate callbacks is set back to normal only in
            // OnPaneUpdateComplete.
            objApp.System.Cursor = WdCursorType.wdCursorWait;

            switch (ControlID)
            {
                case ControlLogo:
                    // Each image control gets a bitmap path and a Y property; controls without a
                    // case get no image.
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\LogoDCF.bmp";
                    break;
                case ControlFile:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\File.bmp";
                    Props.Write("Y", "5");
                    break;
                case ControlDCF:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\StandardDCF.bmp";
                    Props.Write("Y", "5");
                    break;
                case ControlInternet:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\Internet.bmp";
                    Props.Write("Y", "5");
                    break;
                case ControlVista:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\VistaAttiva.bmp";
                    Props.Write("Y", "5");
                    break;
                case ControlDocWordExcel:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\DocWordExcel.bmp";
                    Props.Write("Y", "5");
                    break;
                case ControlEditorPriMus:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\InfoEditor.bmp";
                    Props.Write("Y", "20");
                    break;
                case ControlNote:
                    ImageSrc = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\Note.bmp";
                    Props.Write("Y", "5");
                    // The note image also advances the opening progress bar.
                    IncProgressBar();
                    break;

            }
        }

        /// <summary>
        /// Fills the view combo. A price list gets two entries and other documents get three;
        /// "Stampa" is added last only while the print view is active. List positions are 1-based.
        /// Example: a price list showing prices has its view mapped to 1, so InitialSelected is 2,
        /// "Prezzi"; a price list showing general data selects entry 1.
        /// </summary>
        public void PopulateListOrComboContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref Array List, ref int Count, ref int InitialSelected)
        {
            objApp.System.Cursor = WdCursorType.wdCursorWait;
            int vista = 0;
            switch (ControlID)
            {
                case ControlStampa:
                    vista = FActivePriMusDoc.VistaAttiva;
                    if (FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO)
                    {
                        Count = 2;
                        List.SetValue("Dati generali", 1);
                        List.SetValue("Prezzi", 2);
                        // A price list has no measurement entry, so its prices view moves to
                        // position 2.
                        if (vista == Constant.TP_VISTA_LISTINO)
                            vista = 1;
                    }
                    else
                    {
                        Count = 3;
                        List.SetValue("Dati generali", 1);
                        List.SetValue("Misurazioni", 2);
                        List.SetValue("Prezzi", 3);
                    }
                    if (vista == Constant.TP_VISTA_STAMPA)
                    {
                        Count = Count + 1;
                        List.SetValue("Stampa", Count);
                        // For a price list the print entry is third, so its index is set to 2 and
                        // InitialSelected becomes 3.
                        if (FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO && vista == Constant.TP_VISTA_STAMPA)
                        { vista = 2; }
                    }
                    InitialSelected = vista + 1;
                    // The combo is written with ControlOnSameLine set to True and W set to 200.
                    Props.Write("ControlOnSameLine", "True");
                    Props.Write("W", "200");
                    IncProgressBar();
                    break;
            }


        }
        /// <summary>
        /// Each remaining control advances the progress bar while the pane is built.
        /// </summary>
        public void PopulateOther(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props)
        {
            objApp.System.Cursor = WdCursorType.wdCursorWait;
            IncProgressBar();
        }
        public void PopulateRadioGroup(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref Array List, ref int Count, ref int InitialSelected)
        {

        }
        public void PopulateTextboxContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string Value)
        {

        }
        public void ImageClick(int ControlID, string ApplicationName, object Target, string Text, string Xml, int LocaleID, int XCoordinate, int YCoordinate)
        {

        }
        /// <summary>
        /// Runs the action of a clicked link. Most actions first deactivate the editor's control
        /// and hide its toolbox, then make sure the editor window is shown. After dialogs the
        /// editor is switched off and on, and imports and exports pause view polling while they
        /// run. IDs without a case do nothing.
        /// </summary>
        public void InvokeControl(int ControlID, string ApplicationName, object Target, string Text, string Xml, int LocaleID)
        {
            int scelta = 0;

            switch (ControlID)
            {

                case ControlListino:
                    try
                    {
                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch (System.Exception e) { MessageBox.Show("\n" + e.Source + "\n" + e.StackTrace + "\n" + e.InnerException + "\n" + e.Message + "\n" + e.HelpLink); }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }

                    ShowEditorPriMusDCF();

                    // The new document is created from the embedded template for the chosen type.
                    NuovoDocumento(Constant.TP_DOC_LISTINO);
                    break;
                case ControlComputoEP:
                    try
                    {
                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch { }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }

                    ShowEditorPriMusDCF();
                    NuovoDocumento(Constant.TP_DOC_MISURAZ);
                    break;
                case ControlApri:
                    try
                    {
                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch { }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }

                    ShowEditorPriMusDCF();

                    FileDialog fdapri = objApp.get_FileDialog(MsoFileDialogType.msoFileDialogOpen);
                    fdapri.InitialFileName = "";
                    // The open dialog starts on its third filter; a confirmed choice is opened by
                    // Execute.
                    fdapri.FilterIndex = 3;
                    scelta = fdapri.Show();
                    if (scelta == -1)
                    {
                        fdapri.Execute();
                    }
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    break;
                case ControlSalva:
                    try
                    {
                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch { }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }

                    ShowEditorPriMusDCF();
                    // Outside close a dismissed Save As just returns; the editor is switched off
                    // and on whatever the outcome.
                    SalvaDocumento(false, FActivePriMusDoc.Doc);
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    break;
                case ControlSalvaCol:
                    try
                    {
                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch { }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }

                    ShowEditorPriMusDCF();
                    FileDialog fdsalva = objApp.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
                    fdsalva.InitialFileName = FActivePriMusDoc.Doc.Name;
                    fdsalva.Title = "Salva col nome";
                    fdsalva.FilterIndex = 1;
                    // Always asks for a name, even when the document already has a file; the
                    // filter warning follows the same rule as in SalvaDocumento.
                    scelta = fdsalva.Show();


                    try
                    {
                        if (scelta == -1)
                        {
                            if (fdsalva.FilterIndex > 2 && fdsalva.FilterIndex != 6)
                            {
                                MessageBox.Show("ATTENZIONE:\n Le funzionalità di PriMus-DCF for Word, non saranno disponibili per il formato selezionato.", "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            fdsalva.Execute();
                        }
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.Message, "PriMusWord", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);

                    break;
                case ControlApriDCF:
                    // Passes an empty name with true and false to the editor's Apri.
                    FActivePriMusDoc.IEditorX.Apri("", true, false);
                    break;
                case ControlImportaDCF:

                    ShowEditorPriMusDCF();
                    TimerVista.Stop();
                    int tpold = FActivePriMusDoc.IEditorX.TipoDoc;
                    // When the import is not done, the editor is re-enabled and polling resumed
                    // before returning.
                    if (!FActivePriMusDoc.IEditorX.Apri("", false, true))
                    {
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                        TimerVista.Start();
                        return;
                    }
                    FActivePriMusDoc.IEditorX.OfficeDataCmpInit(1);
                    // A change of document type changes the combo's entries, so the pane is
                    // rebuilt.
                    if (tpold != FActivePriMusDoc.IEditorX.TipoDoc)
                    {
                        FActivePriMusDoc.Doc.SmartDocument.RefreshPane();
                    }
                    // A price list has no measurement view, so a stored measurement view becomes
                    // the prices view.
                    if (FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO && FActivePriMusDoc.VistaAttiva == Constant.TP_VISTA_MISURAZ)
                    {
                        FActivePriMusDoc.VistaAttiva = Constant.TP_VISTA_LISTINO;
                    }
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    TimerVista.Start();
                    break;
                case ControlEsportaDCF:

                    ShowEditorPriMusDCF();
                    TimerVista.Stop();
                    // Exports through the editor's SalvaConNome with an empty name, polling paused
                    // meanwhile.
                    FActivePriMusDoc.IEditorX.SalvaConNome("");
                    TimerVista.Start();
                    break;
                case ControlImportaDCFInternet:

                    ShowEditorPriMusDCF();
                    TimerVista.Stop();
                    int tpold2 = FActivePriMusDoc.IEditorX.TipoDoc;
                    // Same steps as the DCF import, with the document read through ApriWeb.
                    if (!FActivePriMusDoc.IEditorX.ApriWeb())
                    {
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                        FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                        TimerVista.Start();
                        return;
                    }
                    FActivePriMusDoc.IEditorX.OfficeDataCmpInit(1);
                    if (tpold2 != FActivePriMusDoc.IEditorX.TipoDoc)
                    {
                        FActivePriMusDoc.Doc.SmartDocument.RefreshPane();
                    }
                    if (FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO && FActivePriMusDoc.VistaAttiva == Constant.TP_VISTA_MISURAZ)
                    {
                        FActivePriMusDoc.VistaAttiva = Constant.TP_VISTA_LISTINO;
                    }
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(false);
                    FActivePriMusDoc.IEditorX.OfficeEnableAppl(true);
                    TimerVista.Start();
                    break;
                case ControlDocWord:
                    ShowEditorPriMusDCF();
                    // Only views up to TP_VISTA_LISTINO are exported, judged by the editor's view
                    // rather than the stored one; the print view returns without exporting.
                    if (FActivePriMusDoc.IEditorX.VistaAttiva > Constant.TP_VISTA_LISTINO)
                    { return; }
                    // Polling is paused so no pane refresh runs in the middle of the export.
                    TimerVista.Stop();
                    NuovoDocumento_Word();
                    TimerVista.Start();
                    break;
                case ControlDocExcel:
                    ShowEditorPriMusDCF();
                    // Same view limit as the Word export.
                    if (FActivePriMusDoc.IEditorX.VistaAttiva > Constant.TP_VISTA_LISTINO)
                    { return; }
                    TimerVista.Stop();
                    NuovoDocumento_Excel();
                    TimerVista.Start();
                    break;
                case ControlHelpEditor:
                    try
                    {
                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch { }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }

                    // The form serves as the owner window that ShowHelp needs.
                    System.Windows.Forms.Form HelpForm = new Form();

                    if (File.Exists(@"C:\CYVELIA\PriMus-DCF\PriMus-DCF.CHM"))
                    {
                        // HelpForm owns the help window, so it is kept while the help is open.
                        System.Windows.Forms.Help.ShowHelp(HelpForm, @"C:\CYVELIA\PriMus-DCF\PriMus-DCF.CHM");
                    }
                    else
                    {
                        // Without the help file the form is disposed at once.
                        MessageBox.Show("ATTENZIONE:\n Non riesco ad aprire l'Help.", "ERRORE", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        HelpForm.Dispose();
                    }

                    break;
                case ControlInfoEditor:
                    try
                    {

                        FActivePriMusDoc.IEditorX.DeactiveControl();
                    }
                    catch { }
                    try
                    {
                        FActivePriMusDoc.IEditorX.HideActiveToolBox();
                    }
                    catch { }
                    // Polling stops and the editor window is taken out; ControlHide puts it back
                    // through ShowEditorPriMusDCF.
                    TimerVista.Stop();
                    FActivePriMusDoc.IEditorX.OfficeIniectRemoveWin();
                    FActivePriMusDoc.IsEdPriMus = false;
                    break;
                case ControlHide:
                    ShowEditorPriMusDCF();
                    break;
                default:
                    break;
            }

        }
        public void OnCheckboxChange(int ControlID, object Target, bool Checked)
        {
        }
        /// <summary>
        /// Maps the 1-based combo choice to a view: Selected - 1, except that a price list's second
        /// entry, "Prezzi", maps to view 2. Example: on a price list Selected 2 gives view 2, and
        /// on a bill of quantities it gives view 1.
        /// </summary>
        public void OnListOrComboSelectChange(int ControlID, object Target, int Selected, string Value)
        {
            bool isVistaStampa = false;
            switch (ControlID)
            {
                case ControlStampa:
                    isVistaStampa = false;
                    // Read before VistaAttiva changes, so leaving the print view is detected.
                    isVistaStampa = (FActivePriMusDoc.VistaAttiva == Constant.TP_VISTA_STAMPA);
                    FActivePriMusDoc.VistaAttiva = Selected - 1;
                    if (FActivePriMusDoc.IEditorX.TipoDoc == Constant.TP_DOC_LISTINO && Selected == 2)
                    {
                        FActivePriMusDoc.VistaAttiva = Selected;
                    }
                    AggiornaEditorVista();
                    if (isVistaStampa)
                    {
                        // Leaving the print view rebuilds the pane so the combo loses its "Stampa"
                        // entry.
                        FActivePriMusDoc.Doc.SmartDocument.RefreshPane();
                    }
                    break;
            }
        }
        public void OnRadioGroupSelectChange(int ControlID, object Target, int Selected, string Value)
        {

        }
        public void OnTextboxContentChange(int ControlID, object Target, string Value)
        {

        }
        /// <summary>
        /// Word calls this after building the pane; it resets the wait cursor set by the Populate
        /// callbacks.
        /// </summary>
        public void OnPaneUpdateComplete(object Document)
        {
            objApp.System.Cursor = WdCursorType.wdCursorNormal;
            IncProgressBar();
        }

        #endregion
        #region Metodi accessori
        /// <summary>
        /// Supplies the application argument of the licence call in SmartDocInitialize.
        /// </summary>
        private string GetApplicazione()
        {
            string a = "APPLICATION_ID_PLACEHOLDER";
            return a;
        }

        /// <summary>
        /// Supplies the second argument of the licence call in SmartDocInitialize.
        /// </summary>
        private string GetPassword()
        {
            string a = "PASSWORD_PLACEHOLDER";
            return a;
        }

        #endregion
        #region metodi non utilizzati
        private void ReplaceFieldRTFDG_FromStr()
        {
        }

        /// <summary>
        /// Writes the editor's measurements RTF, as UTF-8, into a new temp file, then removes the
        /// node's fields and adds an include field at Word's current selection before deleting the
        /// file.
        /// </summary>
        private void ReplaceFieldRTFVC_FromStr()
        {
            string lFile = Path.GetTempFileName();
            FileStream FStreamFile = File.Open(lFile, FileMode.Open);

            if (FActivePriMusDoc == null) { return; }
            byte[] buffer = null;
            buffer = System.Text.Encoding.UTF8.GetBytes(FActivePriMusDoc.IEditorX.OfficeGetVCRTF(false));
            int DataLen = buffer.Length;
            FStreamFile.Write(buffer, 0, DataLen);
            buffer = null;
            FStreamFile.Close();
            Microsoft.Office.Interop.Word.Field field = null;
            if (lFile != "")
            {
                Range range = FActivePriMusDoc.Doc.XMLNodes[1].Range;
                DeleteAllDocFields();
                object tipoCampo = WdFieldType.wdFieldInclude;
                object val = lFile.Replace(CHR_BARRA, CHR_D_BARRA);
                object formato = true;
                field = objApp.Selection.Range.Fields.Add(objApp.Selection.Range, ref tipoCampo, ref val, ref formato);
                field.ShowCodes = false;
                File.Delete(lFile);
            }


        }

        /// <summary>
        /// Like ReplaceFieldRTFVC_FromStr with the prices RTF, except that the first XML node's
        /// range is selected first, so the field goes into that node.
        /// </summary>
        private void ReplaceFieldRTFEP_FromStr()
        {
            string lFile = Path.GetTempFileName();
            FileStream FStreamFile = File.Open(lFile, FileMode.Open);

            if (FActivePriMusDoc == null) { return; }
            byte[] buffer = null;
            buffer = System.Text.Encoding.UTF8.GetBytes(FActivePriMusDoc.IEditorX.OfficeGetEPRTF(false));
            int DataLen = buffer.Length;
            FStreamFile.Write(buffer, 0, DataLen);
            buffer = null;
            FStreamFile.Close();
            Microsoft.Office.Interop.Word.Field field = null;
            if (lFile != "")
            {
                Range range = null;
                range = FActivePriMusDoc.Doc.XMLNodes[1].Range;

                range.Select();
                DeleteAllDocFields();
                object tipoCampo = WdFieldType.wdFieldInclude;
                object val = lFile.Replace(CHR_BARRA, CHR_D_BARRA);
                object formato = true;
                field = objApp.Selection.Range.Fields.Add(objApp.Selection.Range, ref tipoCampo, ref val, ref formato);
                field.ShowCodes = false;
                File.Delete(lFile);
            }


        }
        #endregion
        #region dll diverse
        /// <summary>
        /// Protects the active document only when it has no protection, so a second call keeps the
        /// first type.
        /// </summary>
        public void ProteggiDoc(WdProtectionType type)
        {
            if (objApp.ActiveDocument.ProtectionType == WdProtectionType.wdNoProtection)
            {
                objApp.ActiveDocument.Protect(type, ref NoReset, ref Password, ref UseIRM, ref StyleLock);
            }
        }
        /// <summary>
        /// Only form-field and read-only protection are removed; any other type is left in place.
        /// </summary>
        public void SproteggiDoc()
        {
            if (objApp.ActiveDocument.ProtectionType == WdProtectionType.wdAllowOnlyFormFields ||
               objApp.ActiveDocument.ProtectionType == WdProtectionType.wdAllowOnlyReading)
            {
                objApp.ActiveDocument.Unprotect(ref Password);
            }
        }

        /// <summary>
        /// Sets Enabled on the controls of every command bar, visiting bars 1 to Count through
        /// their enumerators. An error on one control is shown with its stack trace and the next
        /// control is tried.
        /// </summary>
        private void AbilitaCommandBar(bool aEnable)
        {
            object missValue = Type.Missing;
            try
            {

                if (objApp == null) { return; }
                int count = objApp.CommandBars.Count;
                IEnumerator enumerator = null;

                Microsoft.Office.Core.CommandBarControl thisCtrl = null;
                // Bars from 1 up to Count are visited. Only controls on visible bars whose
                // state differs from aEnable are changed.
                for (int j = 1; j <= count; j++)
                {
                    enumerator = objApp.CommandBars[j].Controls.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        try
                        {
                            thisCtrl = (Microsoft.Office.Core.CommandBarControl)enumerator.Current;
                            if (thisCtrl.Enabled != aEnable)
                            {
                                // Controls with these two Ids are never changed.
                                if (thisCtrl.Id != 5746 && thisCtrl.Id != 3746)
                                {
                                    if (objApp.CommandBars[j].Visible)
                                    {
                                        thisCtrl.Enabled = aEnable;
                                    }
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            MessageBox.Show(e.Message + "\n" + e.StackTrace);
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message + "\n" + e.StackTrace);
            }


        }

        #endregion

    }
}
