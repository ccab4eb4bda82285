/*
 * An untyped list that keeps SqlCommand arrays and milestone strings together in insertion order.
 */
using System.Collections;
using System.Data.SqlClient;

namespace DRAVEVIO.PCM.Data
{
	internal class CommandPool : ArrayList
	{
		internal CommandPool()
		{}

		public void Add( SqlCommand[] commands )
		{
			base.Add(commands);
		}

		public void Add( string mileStone )
		{
			base.Add(mileStone);
		}
	}
}
