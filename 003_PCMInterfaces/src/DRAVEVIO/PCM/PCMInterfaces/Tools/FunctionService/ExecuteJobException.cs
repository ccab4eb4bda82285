/*
 * Wraps an inner exception and its message together with the FunctionServiceJob it relates to,
 * which is exposed through Job.
 */
using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
	public class ExecuteJobException : System.ApplicationException
	{
		private FunctionServiceJob job;

		public ExecuteJobException(string message, System.Exception innerException, FunctionServiceJob job) : 
			base (message, innerException)
		{
			this.job = job;
		}

		public FunctionServiceJob Job
		{
			get { return job; }
		}
	}
}
