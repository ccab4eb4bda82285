/*
 * Adds three settable path strings (local file name, local directory and remote directory) to
 * PCMFileDescription. Each constructor forwards its file type, name or size to the matching base
 * constructor. The new fields start null and stay null until they are set.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
	/// <summary>
	/// This class extends PCMFileDescription by adding functions for handling 
	/// directory paths.
	/// </summary>
	public class PCMNativeFileDescription: PCMFileDescription
	{
		protected string localFileName;
		protected string localDirectory;
		protected string remoteDirectory;

		public PCMNativeFileDescription(): base()
		{
		}

		public PCMNativeFileDescription(FileType ftype): base(ftype)
		{
		}

		public PCMNativeFileDescription(FileType ftype, string name): base(ftype, name)
		{
		}

		public PCMNativeFileDescription(FileType ftype, int size): base(ftype, size)
		{
		}

		public string LocalName
		{
			get {return localFileName;}
			set {localFileName=value;}
		}

		public string LocalDirectory
		{
			get {return localDirectory;}
			set {localDirectory=value;}
		}

		public string RemoteDirectory
		{
			get {return remoteDirectory;}
			set {remoteDirectory=value;}
		}
	}
}
