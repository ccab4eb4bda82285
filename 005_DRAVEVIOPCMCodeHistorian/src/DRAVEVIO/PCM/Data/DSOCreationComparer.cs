using System;
using System.Collections;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for DSOCreationComparer.
	/// </summary>
	internal class DSOCreationComparer : IComparer
	{
		/// <summary>
		/// The parameterless constructor leaves this at the enum's default value.
		/// </summary>
		SortDirection m_direction;
		/// <summary>
		/// Indicates the structureType in which the sorting has to be done
		/// </summary>
		DataStructureType dstType = DataStructureType.PCMSTRUCTURE;
		
		public DSOCreationComparer()
		{
			
		}

		public DSOCreationComparer(SortDirection	direction)
		{
			m_direction = direction;
			
		}
		
		public DSOCreationComparer(SortDirection	direction,DataStructureType	dataStructureType)
		{
			m_direction = direction;
			dstType = dataStructureType;
		}
		/// <summary>
		/// Sets the structureType in which the sorting has to be done
		/// </summary>
		public DataStructureType StructureType
		{
			get{return dstType;}
			set{dstType = value;}
		}
		/// <summary>
		/// Sorts the Data Structure Objects. if both Data Structure Objects have a base, then
		/// it sorts by offset relative to the base. If no base, then by assumed insertion sequence.
		/// If the objects have a base the non base objects will be sorted to the beginning or the end of array.
		/// </summary>
		int IComparer.Compare( Object x, Object y )
		{
			// Order of tests: nulls first, then objects without a base, then equal bases by
			// offset, then differing bases. Creation time breaks the remaining ties.
			try
			{
				if(x == null && y == null) 
				{ 
					return(0) ; 
				}

				/*If both values are same */
				if(x==y)
				{
					return(0);
				}
				// A null sorts before any object in ascending order and after it in descending
				// order.
				if(x==null && y!=null)
				{
					return(m_direction == SortDirection.Ascending ? -1 : 1);
				}
				if(x!=null && y == null)
				{
					return(m_direction == SortDirection.Ascending ? 1 : -1);
				}

				Position	posX = ((DataStructureObject)x).GetPosition(dstType) ;
				Position	posY = ((DataStructureObject)y).GetPosition(dstType) ;

				// A base position of -1 means no base. Such objects go after based ones in
				// ascending order, and two of them are ordered by creation time.
				if( posX.BasePosition == -1 || posY.BasePosition == -1 )
				{
					if(posX.BasePosition == -1 && posY.BasePosition == -1)
					{
						DateTime createdX = ((DataStructureObject)x).Created;
						DateTime createdY = ((DataStructureObject)y).Created;
						return m_direction == SortDirection.Ascending ? createdX.CompareTo(createdY) : createdY.CompareTo(createdX);
					}
					else if( posX.BasePosition == -1 )
					{
						return(m_direction == SortDirection.Ascending ? 1 : -1);
						
					}
					else
					{
						return(m_direction == SortDirection.Ascending ? -1 : 1);
					}
				}

				// Same base: order by offset, then by creation time when the offsets also match.
				if(posX.BasePosition == posY.BasePosition)
				{
					if(posX.Offset == posY.Offset)//if offset and base are same
					{
						DateTime createdX = ((DataStructureObject)x).Created;
						DateTime createdY = ((DataStructureObject)y).Created;
						return m_direction == SortDirection.Ascending ? createdX.CompareTo(createdY) : createdY.CompareTo(createdX);
					}
					//if offset is different, then sort by offset
					return m_direction == SortDirection.Ascending  ? posX.Offset.CompareTo(posY.Offset) : posY.Offset.CompareTo(posX.Offset);
				}
				
				// Only x is tested here. When its base is below -1, the bases compare in reverse.
				// In ascending order, x base -3 against y base 2 returns 1.
				if(posX.BasePosition < -1) // if X is a non base object whereas y has a base AND NOT "-1"
				{
					return m_direction == SortDirection.Ascending ? posY.BasePosition.CompareTo(posX.BasePosition): posX.BasePosition.CompareTo(posY.BasePosition);
				}
                else // y is a non base object
                {
					return m_direction == SortDirection.Ascending ? posX.BasePosition.CompareTo(posY.BasePosition): posY.BasePosition.CompareTo(posX.BasePosition);
				}


			}
			catch(Exception) //not our field to compare, so return
			{
				// Any exception, such as a failed cast to DataStructureObject, reports x as the
				// smaller item.
				return(-1);
			}
		}

	}
}
