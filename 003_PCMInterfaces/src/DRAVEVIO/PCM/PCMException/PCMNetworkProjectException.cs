/*
 * An exception type that only passes the caller's message on to ApplicationException.
 */
using System;

namespace DRAVEVIO.PCM.PCMException
{
	public class PCMNetworkProjectException : ApplicationException
	{
		public PCMNetworkProjectException(string message) : 
			base (message)
		{
		}
	}
}
