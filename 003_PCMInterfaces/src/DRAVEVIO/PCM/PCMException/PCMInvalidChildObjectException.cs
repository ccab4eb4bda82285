/*
 * An exception type that carries no message or data beyond its type.
 */
using System;

namespace DRAVEVIO.PCM.PCMException
{
    public class PCMInvalidChildObjectException : ApplicationException
	{
		public PCMInvalidChildObjectException()
		{
		}
	}
}
