/*
 * An ArrayList that also carries a structure name, set once by the string constructor and read
 * through Structure; the parameterless constructor leaves that name null.
 */
using System.Collections;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for ChildList.
	/// </summary>
	internal class ChildList : ArrayList
	{
		private string structureName;

		public ChildList()
		{
			
		}

		public ChildList(string structure)
		{
			structureName = structure;
		}
		public string Structure
		{
			get{return structureName;}
		}
        public ChildList GetChild(string structureType)
        {
            return null;
        }
	}
}
