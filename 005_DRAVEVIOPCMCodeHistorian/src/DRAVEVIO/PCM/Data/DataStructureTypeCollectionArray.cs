/*
 * A list of DataStructureType values that accepts only types found in a supported set. That set
 * comes from the project's DataBaseBroker or from the caller. Every constructor assigns the set
 * before adding, because Add checks each type against it. Add expands ALL into every supported
 * type, ignores duplicates and throws for anything else.
 */
using System;
using System.Collections;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Data.Exceptions;


namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for DataStructureTypeCollectionArray.
	/// </summary>
	public class DataStructureTypeCollectionArray : ArrayList
	{
		public DataStructureTypeCollectionArray(DataStructureObject temp) 
		{  
			
			// This throws if the object's ProjectDataServer is not a ProjectDataServer.
			DataBaseBroker dataBaseBroker= ((ProjectDataServer)temp.ProjectDataServer).dataBaseBroker;
			SupportedStructures=dataBaseBroker.SupportedStructures;
			
		}
         public DataStructureTypeCollectionArray(DataStructureObject temp,DataStructureType dst)
		{
			
				 
			DataBaseBroker dataBaseBroker= ((ProjectDataServer)temp.ProjectDataServer).dataBaseBroker;
			SupportedStructures=dataBaseBroker.SupportedStructures;
			this.Add(dst);
		}
		public DataStructureTypeCollectionArray(DataStructureObject temp,ArrayList structures) 
		{
			
			DataBaseBroker dataBaseBroker= ((ProjectDataServer)temp.ProjectDataServer).dataBaseBroker;
			SupportedStructures=dataBaseBroker.SupportedStructures;
			this.Clear();
			// Each element is cast to DataStructureType, so an element of another type throws
			// before the rest are added.
			foreach(DataStructureType dst in structures)
			{
				Add(dst);
			}
		}
		public DataStructureTypeCollectionArray(DataStructureObject temp,ArrayList structures,ArrayList supportedStructures) 
		{
			
			SupportedStructures=supportedStructures;
			this.Clear();
			foreach(DataStructureType dst in structures)
			{
				Add(dst);
			}
		}
			
		internal ArrayList SupportedStructures
		{
			get
			{
				return supportedStructures;
			}
			set
			{
				supportedStructures=value;
			}
		}
		/// <summary>
		/// This empty list is in place until a constructor replaces it.
		/// </summary>
		private ArrayList supportedStructures=new ArrayList();




		public void Add(DataStructureType dataStructureType)
		{
			// ALL is accepted even when the supported set does not list it.
			if(supportedStructures.Contains(dataStructureType) || dataStructureType == DataStructureType.ALL)
			{	
				if(dataStructureType == DataStructureType.ALL)
				{
					// Each supported type goes back through Add, which drops any type that is
					// already present.
					lock(base.SyncRoot)
					{
						/* Changes to support all the project Structures
						*/
						foreach(DataStructureType dst in this.SupportedStructures)
						{
							Add(dst);
						}
					}
				}
				else if(!Contains(dataStructureType))
				{
					base.Add(dataStructureType);
				}

			}
			else
			{
				// The message holds only the enum name, for example the name of a type the broker
				// does not list.
				throw new UnSupportedDataStructureTypeException(dataStructureType.ToString());
			}
		}
		
		
        

		
	  
	}
}
