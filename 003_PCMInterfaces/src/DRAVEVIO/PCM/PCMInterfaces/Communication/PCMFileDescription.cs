using System;
using System.IO;
using System.Collections;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
	/// <summary>
	/// Base class for exchanging files between a client and a service on a computer.
	/// A file can be transported either as a byte array or as an array of strings. 
	/// If a file is transported as a byte array then this is used to restore the file 
	/// when it is saved on the local disk. A text file can also be transported as a 
	/// byte array but in this case one should make sure that the EOL-signal is correct. 
	/// </summary>
	public class PCMFileDescription
	{
		protected byte[] data;
		protected int dataCount;
		protected ArrayList strings;
		protected FileType fileType;
		protected string fileName;
		protected int offset;

		public PCMFileDescription() : this(FileType.NotDefined, "", 0)
		{
		}

		public PCMFileDescription(FileType ftype) : this(ftype, "", 0)
		{
		}

		public PCMFileDescription(FileType ftype, string name) : this(ftype, name, 0)
		{
		}

		public PCMFileDescription(FileType ftype, int size) : this(ftype, "", size)
		{
		}

		public PCMFileDescription(FileType ftype, string name, int size)
		{
			data = null;
			strings = null;

			fileType = ftype;
			fileName = name;
			dataCount = 0;
			offset = 1;
			// Only a binary file gets a byte buffer; every other type, NotDefined included, gets a
			// string list. A size of zero or less falls back to room for 1000 items.
			if (fileType == FileType.BinaryFile)
			{
				if (size > 0)
					data = new byte [size];
				else
					data = new byte [1000];
			}
			else
			{
				if (size > 0)
					strings = new ArrayList(size);
				else
					strings = new ArrayList(1000);
			}
		}

		/// <summary>
		/// Get, or sets, the content of the file as a byte array.
		/// </summary>
		public byte[]  Bytes
		{
			get {return data;}
			// The count becomes the whole length of the given array, so later Append calls add
			// after its last byte.
			set {data = value; dataCount = value.Length;}
		}

		/// <summary>
		/// Gets, sets, the content of the file aas an array of strings (each string is one line in the file).
		/// </summary>
		public string[]  Strings
		{
			// This returns a new array, so editing it does not change the stored lines.
			get { return (string[])(strings.ToArray(typeof(string)));}
			set
			{
				strings.Clear();
				for (int i=0; i < value.Length; i++)
					strings.Add(value[i]);
			}
		}

		public FileType  Type
		{
			get {return fileType;}
			set{
				// The type can only be set while it is still NotDefined; after that, setting it
				// does nothing. The string list from the constructor stays allocated.
				if (fileType == FileType.NotDefined)
				{
					fileType = value;
					if (fileType == FileType.BinaryFile && data == null)
						data = new byte [1000];
				}
			}
		}

		public string Name
		{
			get {return fileName;}
			set {fileName = value;}
		}

		public int Offset
		{
			get {return offset;}
			set {
				// Negative values are stored as 0.
				if (value >= 0)
					offset = value;
				else
					offset = 0;
			}
		}
		
		public void  Append(byte[] bytes, int count)
		{
			int i, countMax;
            // If count is larger than the array, only the array's length is copied.
            if (count <= bytes.Length)
                countMax = count;
            else
                countMax = bytes.Length;
			for (i = 0; i < countMax; i++)
			{
				Append(bytes[i]);
			}
		}

		public void  Append(byte b)
		{
			if (dataCount >= data.Length)
			{
				// When full, the buffer doubles: 1000 bytes become 2000 after 1000 appends. The
				// old bytes are copied across, and dataCount keeps counting on from where it was.
				byte[] copy = data;
				data = new byte[2 * dataCount];
				copy.CopyTo(data, 0);
				copy = null;
			}

			data[dataCount] = b;
			dataCount++;
		}

		public void Append(string str)
		{
			strings.Add(str);
		}	
		
		public void Save(string path)
		{
			switch(fileType)
			{
				case FileType.BinaryFile:
				{
					if (data.Length > 0)
					{
						// FileMode.Create overwrites any file already at path. Only the first
						// dataCount bytes are written, not the spare buffer capacity.
						using (BinaryWriter writer = new BinaryWriter(System.IO.File.Open(path, FileMode.Create)))
						{
							writer.Write(data, 0, dataCount);
							writer.Close();
						}
					}
					break;
				}
				case FileType.ASCIIFile:
				{
					// With no lines, no file is written and an existing file at path is left as it
					// was.
					if (strings.Count > 0)
					{

						StreamWriter writer;
						using (writer = new StreamWriter(System.IO.File.Open(path, FileMode.Create)))
						{
							for (int i = 0; i < strings.Count; i++)
								writer.WriteLine((string)(strings[i]));
							writer.Close();
						}
					}
					break;
				}
				// NotDefined and any other type are never saved.
				default :
					break;
			}
		}
	}
}
