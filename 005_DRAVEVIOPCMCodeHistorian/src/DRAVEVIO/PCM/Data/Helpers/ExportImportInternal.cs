/*
 * Names the two internal database tables, Objects and PropertyTables, and hands them out as a list
 * through GETTABLENAMES.
 */
namespace DRAVEVIO.PCM.Data.Helpers
{
    using System.Collections;

    internal class DBNameConstants
    {
		#region Constructors (1) 

		public DBNameConstants()
        {
        }

		#endregion Constructors 

		#region Nested Classes (2) 


        internal class TableNameArray
        {
			#region Fields (1) 

			private static ArrayList TABLENAMES = new ArrayList();

			#endregion Fields 

			#region Constructors (1) 

			public TableNameArray()
            {
            }

			#endregion Constructors 

			#region Methods (1) 

			/// <summary>
			/// Each call clears and refills the one shared static list and returns that same
			/// object, so a list kept from an earlier call is rebuilt by the next call. It then
			/// holds the current values of OBJECTS and PROPERTYTABLES, in that order.
			/// </summary>
			internal static ArrayList GETTABLENAMES()
            {
                TABLENAMES.Clear();
                TABLENAMES.Add(DBNameConstants.Tables.OBJECTS);
                TABLENAMES.Add(DBNameConstants.Tables.PROPERTYTABLES);
                return TABLENAMES;
            }
			#endregion Methods 
        }

        internal class Tables
        {
			#region Constructors (1) 

			public Tables()
            {
            }

			#endregion Constructors 

			#region Fields (2) 

			internal static string OBJECTS = "Objects";
            internal static string PROPERTYTABLES = "PropertyTables";

			#endregion Fields 
        }
		#endregion Nested Classes 
    }
}
