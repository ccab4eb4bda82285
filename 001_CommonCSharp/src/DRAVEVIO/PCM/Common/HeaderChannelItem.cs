/*
 * Read-only holders for parsed header content. HeaderGeneralItem keeps a name, value, unit and
 * type. HeaderChannelColumn is a single name/value pair. HeaderChannelItem turns one set of
 * DataItems into an ordered list of such columns.
 */
using DRAVEVIO.PCM.Common.CR.DataProvider;

namespace DRAVEVIO.PCM.Common
{
	public class HeaderGeneralItem
	{
		public string Name
		{
			get{return fName;}
		}
		public string Value
		{
			get{return fValue;}			
		}

        public string Unit
        {
            get { return fUnit; }		
        }

        /// <summary>
        /// The constructor only ever stores a string here, but the property exposes it as object.
        /// </summary>
        public object type
        {
            get { return fType; }		
        }

		private string fName		= "";
		private string fValue	= "";
        private object fType = null;
        private string fUnit = "";

        public HeaderGeneralItem(string name, string val, string type, string unit)
        {

            fName		= name;
            fValue	= val;
            fType = type;
            fUnit = unit;
		}
	}

	public class HeaderChannelColumn
	{
		public string Name
		{
			get{return fName;}
		}
		public string Value
		{
			get{return fValue;}			
		}
		private string fName	= "";
		private string fValue	= "";
		
        public HeaderChannelColumn(string name, string val)
		{
			fName		= name;
			fValue	= val;
		}
	}

	public class HeaderChannelItem
	{
		private HeaderChannelColumns fColumns;
		public HeaderChannelColumns Columns
		{
			get{return fColumns;}			
		}

		/// <summary>
		/// Only the Name and Value of each DataItem are kept, and Unit and Type are dropped.
		/// Columns keep the order of the input set, and an empty set produces an empty column list.
		/// </summary>
		public HeaderChannelItem(DataItems dis)
		{
            fColumns = new HeaderChannelColumns();
            HeaderChannelColumn channelColumn = null;
            foreach (DataItem di in dis)
            {
                channelColumn = new HeaderChannelColumn(di.Name, di.Value);
                fColumns.Add(channelColumn);
            }
        }
    }
}
