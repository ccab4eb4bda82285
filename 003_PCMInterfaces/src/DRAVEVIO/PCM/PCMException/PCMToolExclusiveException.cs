/*
 * An exception type that only passes the caller's message on to ApplicationException.
 */
using System;

namespace DRAVEVIO.PCM.PCMException
{
    public class PCMToolExclusiveException : ApplicationException
	{
		public PCMToolExclusiveException(string message) : 
			base (message)
		{
		}
	}
}
