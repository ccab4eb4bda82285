/*
 * Orders boxed long values for ArrayList sorting, with the order set by the direction passed in.
 * Nulls sort first when ascending and last otherwise.
 */
using System;
using System.Collections;

namespace DRAVEVIO.PCM.Data
{
	/// <summary>
	/// Summary description for DSOcreationTimeTaken
	/// </summary>
	internal class DSOcreationTimeTaken : IComparer
	{
		SortDirection m_direction;
		
		public DSOcreationTimeTaken()
		{
			
		}

		public DSOcreationTimeTaken(SortDirection	direction)
		{
			m_direction = direction;
			
		}
		
		int IComparer.Compare( Object x, Object y )
		{
			try
			{
				// Covers two nulls and the same boxed instance before any unboxing takes place.
				if(x == y) 
				{ 
					return(0) ; 
				}

				if(x == null && y == null) 
				{ 
					return(0) ; 
				}
				if(x==null && y!=null)
				{
					return(m_direction == SortDirection.Ascending ? -1 : 1);
				}
				if(x!=null && y == null)
				{
					return(m_direction == SortDirection.Ascending ? 1 : -1);
				}

				long firstValue = (long)x;
				long lastValue  = (long)y;

				return(m_direction == SortDirection.Ascending ? firstValue.CompareTo(lastValue) : lastValue.CompareTo(firstValue));
			}
			catch(Exception ex)
			{
				// Any failure is rethrown as a plain Exception whose message starts with this
				// prefix, so the original exception type is lost.
				throw new Exception("DSOCreationTimeTaken.Compare(x,y):"+ex.Message);
			}
		}

	}
}
