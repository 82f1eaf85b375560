/*
 * Holds the fixed values shared by the add-in: the install folder and file paths, the codes passed
 * to the editor component for host application, document type and view, the worksheet names, the
 * template resource names, the XML namespaces and empty-document skeletons, and the user message
 * texts. Every member is a compile-time constant, so its value is built into each assembly that
 * reads it, and a change needs those assemblies recompiled.
 */
using System;

using Microsoft.Win32;

namespace PriMusExcel
{
	public class Constant
	{
        public const string DIR_FILES = "C:\\CYVELIA\\PriMus-DCF\\";
        public const string PRG_NAME = "PriMus-DCF Excel"; 
		/// <summary>
		/// PriMusExcelDoc passes APP_EXCEL to both OfficeIniectInizialize and OfficeDataCmpInit.
		/// </summary>
		public const Int32 APP_EXCEL = 0;
		public const Int32 APP_WORD = 1;
		
		public const Byte TP_DOC_LISTINO = 0;
		/// <summary>
		/// PriMusExcelDoc passes TP_DOC_MISURAZ to OfficeNuovoEditor when it binds a workbook.
		/// </summary>
		public const Byte TP_DOC_MISURAZ = 1;

		/// <summary>
		/// These view codes match the tpViste enum in PriMusExcelDoc. That class saves at most
		/// TP_VISTA_LISTINO in the workbook, so a print view (3) is stored as 2.
		/// </summary>
		public const Byte TP_VISTA_DATI_GEN = 0;
		public const Byte TP_VISTA_MISURAZ = 1;
		public const Byte TP_VISTA_LISTINO = 2;
		public const Byte TP_VISTA_STAMPA = 3;

		public const string SHEET_DATI_GEN = "Dati Generali";
		public const string SHEET_MISURAZIONI = "Misurazioni";
		public const string SHEET_PREZZI = "Prezzi";
		public const string SHEET_DATI = "Dati";

		public const string CL_INFO = "#228B22";
		
        public const string FILE_TEMPLATE_VC = "PriMusExcel.PriMus-DCF for Excel (Computo).xls";
        public const string FILE_TEMPLATE_EP = "PriMusExcel.PriMus-DCF for Excel (Listino).xls";

        public const string FILE_TEMPLATE_STAMPA_DG = "PriMusExcel.DatiGenerali.xls";
        public const string FILE_TEMPLATE_STAMPA_EP = "PriMusExcel.Prezzi.xls";
        public const string FILE_TEMPLATE_STAMPA_VC = "PriMusExcel.Misurazioni.xls";
		
		public const string FILE_TMP = "PriMusExcel.tmp";

        /// <summary>
        /// These paths spell out the DIR_FILES folder again, as does DIR_IMMAGINI, so moving the
        /// install folder means editing all four constants.
        /// </summary>
        public const string XSD_FILE = "C:\\CYVELIA\\PriMus-DCF\\PriMus-DCFExcel.xsd";
        public const string MANIFEST_FILE = "C:\\CYVELIA\\PriMus-DCF\\PriMus-DCFExcel_Manifest.xml";
			
		public const string DIR_IMMAGINI = "C:\\CYVELIA\\PriMus-DCF\\Immagini\\";

        public const string INFO_STR = "Nella versione PriMus-DCF for Excel, distribuita in forma gratuita, le funzioni di editor (menù, toolbar, ect.) di Excel sono disabilitate ";
		public const string VALORE_NOT_MODIF = "Valore non modificabile";
		public const string NUMBER_NOT_VALID = "Il valore impostato non è un formato valido";
		
		public const string NAMESPACE_DG = "CYVELIA.DatiGenerali";
		public const string NAMESPACE_VC = "CYVELIA.Misurazioni";
		public const string NAMESPACE_EP = "CYVELIA.Prezzi";
							
		/// <summary>
		/// Each skeleton holds a single item whose attributes are all blank. Its xmlns matches
		/// NAMESPACE_VC or NAMESPACE_EP.
		/// </summary>
		public const string XML_VC_EMPTY = "<Misurazioni xmlns='CYVELIA.Misurazioni'> <ItemVC Nr='' Tar='' Des='' ParUg='' Lung='' Larg='' HPeso='' QT='' Prz='' Tot='' ClDes='' ClQT='' Line='' /> </Misurazioni>";
		public const string XML_EP_EMPTY = "<Prezzi xmlns='CYVELIA.Prezzi'> <ItemEP Tariffa='' Voce='' UMisura='' Lung='' Prezzo='' /> </Prezzi>";

		/// <summary>
		/// PriMusExcelDoc.InitVariabili passes this to Worksheet.Protect for the first sheet.
		/// </summary>
		public const string PASSWORD = "<SHEET_PROTECTION_PASSWORD>";
		
		public const string HELP_FILE = "PriMus-DCF.CHM";
		public const string INFO_HELP_STR = "ATTENZIONE:\n Non riesco ad aprire l'Help.";
		
		public const string FORMAT_NO_DCF = "ATTENZIONE:\n Le funzionalità di PriMus-DCF for Excel, non saranno disponibili per il formato selezionato.";
        public const string NO_SOLUTION = "ATTENZIONE:\n Il pacchetto di espansione XML è stato scollegato. \n Salvando il documento non sarà più possibile utilizzare le funzionalità di PriMus-DCF for Excel";
        
    }
}
