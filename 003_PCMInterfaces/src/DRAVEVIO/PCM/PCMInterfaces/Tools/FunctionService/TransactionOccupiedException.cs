/*
 * An exception type that only passes the caller's message on to ApplicationException.
 */
using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
	public class TransactionOccupiedException : System.ApplicationException
	{
		public TransactionOccupiedException(string message) : 
			base (message)
		{
		}
	}
}
