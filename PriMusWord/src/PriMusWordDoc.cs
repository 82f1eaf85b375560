/*
 * Links a Word document to an external editor object and keeps the editor's hex-encoded data
 * inside the document's variables. The hex string is split into chunks of at most 65000 characters
 * named PD_VAR_0, PD_VAR_1 and so on, while PD_NUM_VAR holds the chunk count and PD_VISTA_DOC the
 * active view. InitVariabili must be called first: it creates the editor, reads the count,
 * rebuilds the hex string from the chunks, gives it to the editor and then restores the view.
 * SalvaDocumento deletes the old chunks, reads fresh data from the editor, rewrites the count and
 * chunks and then asks the editor to save. ChiudiDocumento drops the references and closes the
 * editor.
 */
using System;
using System.Linq;

using Microsoft.Office.Interop.Word;

using PriMusWord;

using System.Windows.Forms;
using PriMusOcx;

namespace PriMusWord
{
    public class PriMusWordDoc
    {
        private const string CHR_BARRA = @"\";
        private const string CHR_D_BARRA = @"\\";
        /// <summary>
        /// Chunk size for the split. For example, 130001 characters become 3 chunks of 65000, 65000
        /// and 1.
        /// </summary>
        private const Int64 MAX_VAR_CHAR = 65000;

        private const string VAR_NUM_VAR = "PD_NUM_VAR";
        /// <summary>
        /// Chunk i is stored under this prefix followed by i, for example "PD_VAR_0".
        /// </summary>
        private const string VAR_STR_BASE = "PD_VAR_";
        private const string VAR_VISTA_DOC = "PD_VISTA_DOC";


        private Microsoft.Office.Interop.Word.Document FDoc = null;
        private Microsoft.Office.Interop.Word.Variable FVarNumVar = null;
        private Microsoft.Office.Interop.Word.Variable FVarVista = null;
        /// <summary>
        /// Declared as Object because Variables.Add takes its value by ref object. It also serves
        /// as a scratch buffer, and its initial "0" becomes the value of a newly created
        /// PD_NUM_VAR.
        /// </summary>
        private Object FVarValue = "0";
        /// <summary>
        /// LoadHexData appends to this field, and on a new instance it starts as null, which string
        /// concatenation treats as empty.
        /// </summary>
        private string FHexData;
        private bool FEdPriMus = false;
        private PriMusOcx.IPriMusXMain FIMainX = null;
        private IPriMusXEditor FIEditorX = null;

        private int[] FListRowVC = null;
        private int[] FListRowEP = null;

        private Int32 FVista = Constant.TP_VISTA_MISURAZ;
        private Int32 FOldVista = Constant.TP_VISTA_MISURAZ;

        public bool IsFirstShow = true;
        public bool IsInizializeAllocate = false;

        public PriMusWordDoc() { }

        public IPriMusXEditor IEditorX
        {
            get { return FIEditorX; }
        }
        public Microsoft.Office.Interop.Word.Document Doc
        {
            get { return FDoc; }
            set { FDoc = value; }
        }

        public String HexData
        {
            get { return FHexData; }
        }

        public Microsoft.Office.Interop.Word.Variable VarNumVar
        {
            get { return FVarNumVar; }
            set { FVarNumVar = value; }
        }

        public Boolean IsEdPriMus
        {
            get { return FEdPriMus; }
            set { FEdPriMus = value; }
        }

        public Int32[] ListRowVC
        {
            get { return FListRowVC; }
        }

        public Int32[] ListRowEP
        {
            get { return FListRowEP; }
        }

        public Int32 VistaAttiva
        {
            get { return FVista; }
            set { FVista = value; }
        }

        public Int32 OldVista
        {
            set { FOldVista = value; }
            get { return FOldVista; }
        }

        /// <summary>
        /// Finds PD_NUM_VAR with a linear scan by name. If it is missing, the variable is added
        /// with FVarValue, which in the InitVariabili sequence still holds "0", so a new document
        /// starts with zero chunks.
        /// </summary>
        private void InitVarNumData()
        {            
            bool isVarNum = false;
            foreach (Variable v in FDoc.Variables)
            {
                if (v.Name == VAR_NUM_VAR) 
                {
                    FVarNumVar = v;
                    isVarNum = true;
                    break;
                }
            }
            
            if (!isVarNum)
            {
                FVarNumVar = FDoc.Variables.Add(VAR_NUM_VAR, ref FVarValue);
            }
        }

        /// <summary>
        /// For each index i below aNumVar, takes the slice that starts at i*65000, with length
        /// 65000, or the remaining length for the last index, and either overwrites the existing
        /// PD_VAR_i or adds it. For 130001 characters, i=2 starts at 130000 with length 1. An
        /// exception from Substring or Word is shown in a message box and the loop moves on.
        /// </summary>
        private void SaveHexData(Int64 aNumVar)
        {
            Boolean isVar = false;
            int inizio = 0;
            int lunghezza = 0;
            int lunghezzaTot = FHexData.Length;
            

            for (int i = 0; i < aNumVar; i++)
            {
                isVar = false;
                foreach (Variable v in FDoc.Variables)
                {
                    if (v.Name == VAR_STR_BASE + System.Convert.ToString(i))
                    {
                        isVar = true;

                        try
                        {
                            inizio = (int)(i * MAX_VAR_CHAR);
                            if (i == aNumVar - 1) //é l'ultimo
                            {
                                lunghezza = (int)(lunghezzaTot - i * MAX_VAR_CHAR);
                            }
                            else
                            {
                                lunghezza = (int)MAX_VAR_CHAR;
                            }

                            FVarValue = FHexData.Substring(inizio, lunghezza);
                            v.Value = System.Convert.ToString(FVarValue);
                            FVarValue = "";
                            break;
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message, Constant.PRG_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                // Comparing the string form of isVar with "False" is equivalent to testing !isVar.
                if (System.Boolean.FalseString == System.Convert.ToString(isVar))
                {
                    try
                    {
                        inizio = (int)(i * MAX_VAR_CHAR);
                        if (i == aNumVar - 1) //é l'ultimo
                        {
                            lunghezza = (int)(lunghezzaTot - i * MAX_VAR_CHAR);
                        }
                        else
                        {
                            lunghezza = (int)MAX_VAR_CHAR;
                        }

                        FVarValue = FHexData.Substring(inizio, lunghezza);
                        FDoc.Variables.Add(VAR_STR_BASE + System.Convert.ToString(i), ref FVarValue);
                        FVarValue = "";
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.Message, Constant.PRG_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes PD_VAR_0 up to PD_VAR_(n-1), where n is the count currently stored in
        /// PD_NUM_VAR. SalvaDocumento calls this before the count is rewritten, so the old count is
        /// used. The break right after Delete stops the enumeration over the changed collection.
        /// </summary>
        private void ClearAllHexData()
        {
            Int64 lnNum = 0;
            if (FVarNumVar != null)
            {
                lnNum = System.Convert.ToInt64(FVarNumVar.Value);
            }

            for (int i = 0; i < lnNum; i++)
            {
                foreach (Variable v in FDoc.Variables)
                {
                    if (v.Name == VAR_STR_BASE + System.Convert.ToString(i))
                    {
                        v.Delete();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes FHexData from the editor and returns the number of chunks as the length
        /// divided by 65000, rounded up: 0 gives 0, 65000 gives 1 and 65001 gives 2. Without an
        /// editor it returns 0 and leaves FHexData unchanged.
        /// </summary>
        private Int64 GetNumHexData()
        {
            Int64 lnOut = 0;
            Int64 resto = 0;
            if (FIEditorX == null)
            {
                return 0;
            }

            FHexData = FIEditorX.HexData;
            Int64 lunghezza = FHexData.Length;
            lnOut = Math.DivRem(lunghezza, MAX_VAR_CHAR, out resto);
            if (resto > 0)
            {
                lnOut = lnOut + 1;
            }

            return lnOut;
        }

        /// <summary>
        /// Passes the active window's caption to the editor. IsInizializeAllocate is set only when
        /// an editor exists and the caption is not empty.
        /// </summary>
        private void InitUOfficeInj()
        {
            String strCaption = System.Convert.ToString(FDoc.Application.ActiveWindow.Caption);
            if ((FIEditorX != null) && (strCaption != ""))
            {
                FIEditorX.OfficeIniectInizialize(Constant.APP_WORD, strCaption);
                IsInizializeAllocate = true;
            }
        }

        /// <summary>
        /// Finds or creates PD_VISTA_DOC. A new variable is seeded with the editor's current view
        /// as a string, so the SetVistaFromVar call that follows reads back that same value.
        /// </summary>
        private void InitVarVista()
        {
            Boolean isVarVista = false;
            foreach (Variable v in FDoc.Variables)
            {
                if (v.Name == VAR_VISTA_DOC)
                {
                    FVarVista = v;
                    isVarVista = true;
                    break;
                }
            }

            if (System.Boolean.FalseString == System.Convert.ToString(isVarVista))
            {
                //Definizione dinamica di una variabile di tipo stringa
                Object vistaValue = System.Convert.ToString(this.FIEditorX.VistaAttiva);
                FVarVista = FDoc.Variables.Add(VAR_VISTA_DOC, ref vistaValue);
            }
        }

        /// <summary>
        /// Parses the stored string into FVista. InitVarVista must have run first, otherwise
        /// FVarVista is null.
        /// </summary>
        public void SetVistaFromVar()
        {
            if (FIEditorX == null)
            {
                return;
            }
            FVista = System.Convert.ToInt32(FVarVista.Value);
        }
        
        /// <summary>
        /// The order of these calls matters. The editor must exist before InitUOfficeInj and
        /// LoadHexData, and InitVarNumData must run before LoadHexData, which reads FVarNumVar.
        /// FVista is first taken from the editor and then replaced by the view stored in the
        /// document.
        /// </summary>
        public void InitVariabili(Document aDoc, PriMusOcx.IPriMusXMain MainX)
        {
            FDoc = aDoc;
            FIMainX = MainX;
            FIEditorX = FIMainX.OfficeNuovoEditor(Constant.TP_DOC_MISURAZ, false);
            InitUOfficeInj();
            InitVarNumData();
            LoadHexData();
            FVista = FIEditorX.VistaAttiva;
            InitVarVista();
            SetVistaFromVar();
            FIEditorX.OfficeDataCmpInit(Constant.APP_WORD);            
        }

        /// <summary>
        /// Concatenates the chunks in index order onto whatever FHexData already holds; an index
        /// with no matching variable adds nothing. The result is then assigned to the editor.
        /// </summary>
        public void LoadHexData()
        {
            if (FIEditorX == null)
            {
                return;
            }

            Int64 lnNum = 0;
            // Parsed with ToInt32 even though lnNum is Int64, so the stored count must fit in an
            // Int32.
            lnNum = System.Convert.ToInt32(FVarNumVar.Value);
            for (int i = 0; i < lnNum; i++)
            {
                foreach (Variable v in FDoc.Variables)
                {
                    if (v.Name == VAR_STR_BASE + System.Convert.ToString(i))
                    {
                        FHexData = FHexData + v.Value;
                        break;
                    }
                }
            }

            FIEditorX.HexData = FHexData;
        }

        /// <summary>
        /// Copies the editor's VC row identifiers into a new array sized by a single count query.
        /// The editor must already have been created.
        /// </summary>
        public void InitListRowVC()
        {
            FListRowVC = null;
            FListRowVC = new Int32[FIEditorX.OfficeGetVCIDRowCount()];
            for (int i = 0; i < FListRowVC.Length; i++)
            {
                FListRowVC[i] = FIEditorX.OfficeGetVCIDRowValue(i);
            }
        }

        /// <summary>
        /// Same as InitListRowVC, but for the EP row identifiers.
        /// </summary>
        public void InitListRowEP()
        {
            FListRowEP = null;
            FListRowEP = new Int32[FIEditorX.OfficeGetEPIDRowCount()];
            for (int i = 0; i < FListRowEP.Length; i++)
            {
                FListRowEP[i] = FIEditorX.OfficeGetEPIDRowValue(i);
            }
        }

        /// <summary>
        /// Old chunks are cleared with the old count before the new count is written; in the
        /// opposite order, chunks beyond a smaller new count would be left in the document. Returns
        /// true only if both Salva and CanClose succeed. An exception propagates after the cursor
        /// is restored.
        /// </summary>
        public Boolean SalvaDocumento()
        {
            Boolean isOk = false;
            Int64 lnNum = 0;
  
            //Imposto la clessidra
            FDoc.Application.System.Cursor = WdCursorType.wdCursorWait;

            try
            {
                ClearAllHexData();
                lnNum = GetNumHexData();
                FVarNumVar.Value = System.Convert.ToString(lnNum);
                SaveHexData(lnNum);
                if (FIEditorX.Salva())
                {
                    if (FIEditorX.CanClose())
                    {
                        isOk = true;
                    }
                }
                // The view is stored even if saving failed, capped at TP_VISTA_LISTINO, so a view
                // of 3 is saved as "2".
                FVarVista.Value = System.Convert.ToString(Math.Min(Constant.TP_VISTA_LISTINO,FVista)); 
            }
            finally
            {
                //Ripristino il cursore
                FDoc.Application.System.Cursor = WdCursorType.wdCursorNormal;    
            }

            return isOk;
        }

        /// <summary>
        /// Clears the document, variable and data references and passes the editor by ref to be
        /// closed. InitVariabili must be called again before this instance is used.
        /// </summary>
        public void ChiudiDocumento()
        {
            FDoc = null;
            FVarNumVar = null;
            FVarVista = null;
            FVarValue = null;
            FHexData = null;
            FIMainX.OfficeChiudiEditor(ref FIEditorX);
        }
    }
}
