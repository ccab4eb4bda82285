/*
 * Collects the string constants used for project import and export: a table prefix and a text
 * extension, the INI section headers, the key names under the general section, the key prefix for
 * supported structures, and the two export type values. Every value is an internal static string
 * inside nested classes that only group them. The classes have empty constructors and no behavior.
 */
namespace DRAVEVIO.PCM.Data.Helpers
{
    using System;

    /// <summary>
    /// The outer class only groups the nested constant holders, and its public constructor creates
    /// an empty object.
    /// </summary>
    internal class ImportExportConstants
    {
		#region Constructors (1) 

		public ImportExportConstants()
        {
        }

		#endregion Constructors 

		#region Nested Classes (5) 


        /// <summary>
        /// This class is used to hold the all the constant strings that are used in the importing and exporting
        /// the project.
        /// </summary>
        internal class TableNameConstants
        {
			#region Constructors (1) 

			public TableNameConstants()
            {
            }

			#endregion Constructors 

			#region Fields (2) 

			/// <summary>
			/// These are static fields, not const or readonly, so an assignment anywhere in the
			/// assembly changes the value for every later reader.
			/// </summary>
			internal static string TABLEPREFIX = "DataTable$";
            internal static string TXTEXTENSION = ".txt";

			#endregion Fields 
        }

        internal class IniFileConstants
        {
			#region Constructors (1) 

			public IniFileConstants()
            {
            }

			#endregion Constructors 

			#region Nested Classes (4) 


            internal class Sections
            {
				#region Constructors (1) 

				public Sections()
                {
                }

				#endregion Constructors 

				#region Fields (2) 

				/// <summary>
				/// Section values include the square brackets of an INI header, unlike the bare key
				/// names in GeneralItems.
				/// </summary>
				internal static string GENERAL = "[GENERAL]";
                internal static string SUPPORTEDSTRUCTURES = "[SUPPORTEDSTRUCTURES]";

				#endregion Fields 
            }

            internal class GeneralItems
            {
				#region Constructors (1) 

				public GeneralItems()
                {
                }

				#endregion Constructors 

				#region Fields (9) 

				internal static string EXPORT_TYPE = "Export_type";
                internal static string PRODUCT_VERSION = "Product_version";
                internal static string DB_VERSION = "Db_version";
                internal static string VERSION = "Version";
                internal static string DATABASENAME = "DataBaseName";
                internal static string PRODUCT_ID = "Product_ID";
                internal static string PRODUCT_TITLE = "Product_title";
                internal static string CHARACTER_FORMAT = "Character_format";
                internal static string EXPORTFILE_VERSION = "Export_file_version";

				#endregion Fields 
            }

            internal class SupportedStructuresItems
            {
				#region Constructors (1) 

				public SupportedStructuresItems()
                {
                }

				#endregion Constructors 

				#region Fields (1) 

				/// <summary>
				/// The value already carries the equals sign of a key=value pair.
				/// </summary>
				internal static string STRUCTUREKEY = "Structure=";

				#endregion Fields 
            }

            internal class StringConstants
            {
				#region Constructors (1) 

				public StringConstants()
                {
                }

				#endregion Constructors 

				#region Fields (2) 

				internal static string PROJECT_EXPORT = "PROJECT";
                internal static string OBJECT_EXPORT = "OBJECT";

				#endregion Fields 
            }
			#endregion Nested Classes 
        }
		#endregion Nested Classes 
    }
}
