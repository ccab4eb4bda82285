/*
 * Holds one named string value read for a header, along with its unit and type. The two-argument
 * constructor sets unit and type to empty strings. The parameterless one leaves all four fields
 * null.
 */
using System;

namespace DRAVEVIO.PCM.Common.CR.DataProvider
{
    internal class DataItem
    {
        public String Name
        {
            get { return fName; }
            set { fName = value; }
        }
        public String Value
        {
            get { return fValue; }
            set { fValue = value; }
        }
        public String Unit
        {
            get { return fUnit; }
            set { fUnit = value; }
        }
        public String Type
        {
            get { return fType; }
            set { fType = value; }
        }

        String fName;
        String fValue;
        String fUnit;
        String fType;

        public DataItem()
        {
        }

        /// <summary>
        /// Unit and Type start as "" rather than null, so callers can read their Length or compare
        /// them without a null check.
        /// </summary>
        public DataItem(string name, string val)
        {
            this.fName = name;
            this.fValue = val;
            this.fUnit = "";
            this.fType = "";
        }
    }
}
