/*
 * Shared constants for the add-in: a fixed base folder on drive C from which the schema, manifest
 * and image paths are built, codes for the host application, document type and view, template
 * names prefixed with the program name, XML namespaces, an empty measurement XML skeleton and the
 * message texts shown to the user. All members are const, so their values are compiled into each
 * caller.
 */
using System.Windows.Forms;

namespace PriMusWord
{
    public class Constant
    {
        //Costanti di uso generale
        public const string DIR_FILES = "C:\\CYVELIA\\PriMus-DCF\\";
        public const string PRG_NAME = "PriMusWord";
        public const int APP_EXCEL = 0;
        /// <summary>
        /// PriMusWordDoc passes APP_WORD to OfficeIniectInizialize and OfficeDataCmpInit to
        /// identify the host application.
        /// </summary>
        public const int APP_WORD = 1;

        //Costanti di uso documento corrente
        public const byte TP_DOC_LISTINO = 0;
        /// <summary>
        /// PriMusWordDoc.InitVariabili uses TP_DOC_MISURAZ as the document type when it creates the
        /// editor.
        /// </summary>
        public const byte TP_DOC_MISURAZ = 1;
        /// <summary>
        /// View codes run from 0 to 3, and their order matters: SalvaDocumento stores
        /// Math.Min(TP_VISTA_LISTINO, view), so a view of 3 (TP_VISTA_STAMPA) is saved as 2.
        /// </summary>
        public const byte TP_VISTA_DATI_GEN = 0;
        public const byte TP_VISTA_MISURAZ = 1;
        public const byte TP_VISTA_LISTINO = 2;
        public const byte TP_VISTA_STAMPA = 3;

        //Costanti per i messaggi da visualizzare
        public const string CL_INFO = "#228B22";
        public const string INFO_STR = "Nella versione PriMus-DCF for Word, distribuita in forma gratuita, le " +
            "funzioni di editor (menù, toolbar, ect.) di Word sono disabilitate";

        /// <summary>
        /// Each template name is PRG_NAME followed by a dot and the file name, for example
        /// "PriMusWord.PriMusWord.tmp" for FILE_TMP.
        /// </summary>
        public const string FILE_TEMPLATE_VC = PRG_NAME + ".PriMus-DCF for Word (Computo).doc";
        public const string FILE_TEMPLATE_EP = PRG_NAME + ".PriMus-DCF for Word (Listino).doc";
        public const string FILE_TMP = PRG_NAME + ".tmp";
        public const string XSD_FILE = DIR_FILES + "PriMus-DCFWord.xsd";
        public const string MANIFEST_FILE = DIR_FILES + "PriMus-DCFWord_Manifest.xml";
        public const string DIR_IMMAGINI = DIR_FILES + "Immagini\\";

        //Costanti per la stampa excel
        public const string FILE_TEMPLATE_STAMPA_DG = PRG_NAME + ".DatiGenerali.xls";
        public const string FILE_TEMPLATE_STAMPA_EP = PRG_NAME + ".Prezzi.xls";
        public const string FILE_TEMPLATE_STAMPA_VC = PRG_NAME + ".Misurazioni.xls";
        /// <summary>
        /// A single ItemVC row with every attribute empty. The namespace is written out literally
        /// rather than taken from NAMESPACE_VC, so a change to one must be repeated in the other.
        /// </summary>
        public const string XML_VC_EMPTY =
            "<Misurazioni xmlns='CYVELIA.Misurazioni'> " +
                "<ItemVC Nr='' Tar='' Des='' ParUg='' Lung='' Larg='' HPeso='' QT='' Prz='' Tot='' ClDes='' ClQT='' Line='' /> " +
            "</Misurazioni>";

        //Costanti per il NAMESPACE del file XML
        public const string NAMESPACE_DG = "CYVELIA.DatiGenerali";
        public const string NAMESPACE_VC = "CYVELIA.Misurazioni";
        public const string NAMESPACE_EP = "CYVELIA.Prezzi";

        //Costanti Generali
        public const string CYVELIA_SOFT = "Cyvelia Software";
        public const string VALORE_NOT_MODIF = "Valore non modificabile";
        public const string NUMBER_NOT_VALID = "Il valore impostato non è un formato valido";                
        /// <summary>
        /// Shown when table structure has been altered; the text tells the user that the current
        /// document will be restored.
        /// </summary>
        public const string ERROR_INS_DEL =
            "Elementi fondamentali della tabella modificati!" + "\n" +
            "Per inserire o eliminare i righi utilizzare l'editor di PriMus-DCF." + "\n\n" +
            "Verrà ripristinato il documento corrente.";

        public const string HELP_FILE = "PriMus-DCF.CHM";
        public const string INFO_HELP_STR = "ATTENZIONE:" + "\n" + " Non riesco ad aprire l'Help.";
        public const string FORMAT_NO_DCF = "ATTENZIONE:" + "\n" + " Le funzionalità di PriMus-DCF" +
            " for Word, non saranno disponibili per il formato selezionato.";
        public const string NO_SOLUTION = "ATTENZIONE:" + "\n" + " Il pacchetto di espansione XML è stato scollegato. " + "\n" +
            " Salvando il documento non sarà più possibile utilizzare le funzionalità di PriMus-DCF" + 
            " for Word";
    }
}
