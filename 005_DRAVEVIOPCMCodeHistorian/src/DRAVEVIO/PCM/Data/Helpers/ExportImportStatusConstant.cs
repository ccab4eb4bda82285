/*
 * Holds public const keys for import status texts, each equal to its own name. Being const, the
 * values are compiled into code that references them.
 */
namespace DRAVEVIO.PCM.Data.Helpers
{
    public class ExportImportStatusConstants
    {
		#region Fields (3) 

		public const string IMPORT_General_Cancel = "IMPORT_General_Cancel";
        public const string IMPORT_Form_Title = "IMPORT_Form_Title";
		public const string IMPORT_General_Ready = "IMPORT_General_Ready";

		#endregion Fields 
    }
}
