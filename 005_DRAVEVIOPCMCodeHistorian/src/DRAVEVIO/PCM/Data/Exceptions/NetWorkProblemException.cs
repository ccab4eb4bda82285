/*
 * Wraps a SqlException so it can be raised as a network problem.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;
    using System.Data.SqlClient;

    /// <summary>
    /// Exception: It defines Network problem
    /// </summary>
    public class NetWorkProblemException : Exception
    {
		#region Fields (1) 

		private SqlException innerException;

		#endregion Fields 

		#region Constructors (1) 

		public NetWorkProblemException(SqlException ex)
        {
            innerException = ex; 
        }

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// This shares its name with Exception.InnerException and hides it rather than overriding
		/// it, so the wrapped SqlException is reached only through a NetWorkProblemException-typed
		/// reference.
		/// </summary>
		public SqlException InnerException
		{
			get { return innerException; }
		}

		#endregion Properties
    }
}
