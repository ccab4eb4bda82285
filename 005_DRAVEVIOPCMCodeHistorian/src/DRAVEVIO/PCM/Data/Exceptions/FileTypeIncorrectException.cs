/*
 * Raised for a file whose type is wrong, keeping only the file name, which FileName returns
 * unchanged, while Message keeps the base Exception text.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;

    /// <summary>
    /// Exception: File type is incorrect
    /// </summary>
    public class FileTypeIncorrectException : Exception
	{
		#region Fields (1) 

		private string fileName;

		#endregion Fields 

		#region Constructors (1) 

		public FileTypeIncorrectException(string fileName)
        {
            this.fileName = fileName;
        }

		#endregion Constructors 

		#region Properties (1) 

		public string FileName
		{
			get { return fileName; }
		}

		#endregion Properties
	}
}
