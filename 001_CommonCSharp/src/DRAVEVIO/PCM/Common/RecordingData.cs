#region Using Directives

using System;                       // Exception
using System.Collections;           // ArrayList
using System.IO;

using DRAVEVIO.PCM.Common.CR.DataProvider;		// HeaderData
using DRAVEVIO.PCM.Common.Comtrade;      // ComtradeData

#endregion

namespace DRAVEVIO.PCM.Common
{
    /// <summary>
    /// Contain all information about recorded comtrade data. A Comtrade recording consist of:
    /// <list type="bullet">
    /// <item> Comtrade header data</item>
    /// <item> Comtrade configuration data</item>
    /// <item> Comtrade raw data</item>
    /// </list>
    /// </summary>
	public class RecordingData
	{
		#region Constants, Types, Fields

        /// <summary>
        /// Control if Comtrade header data is included and used to describe the data recording.
        /// </summary>
		private bool			fIsHeaderDataIncluded = false;
        /// <summary>
        /// Control if Comtrade header map file is included and used to describe the data recording
        /// in user application GUI and visual format, making it possible for the user to know what 
        /// results to expect. Used to customize user presentation for communication event, not valid
        /// information in the data recording from a database perspective.
        /// </summary>
        private bool			fIsHeaderMapFileIncluded = false;
        /// <summary>
        /// Contains comtrade data folder path of comtrade datafile.
        /// </summary>
		private string			fComtradeFilePath = "";
        /// <summary>
        /// Contains comtrade datafile name.
        /// </summary>
		private string			fComtradeFileName = "";
        /// <summary>
        /// Contains the complete path and name identification down to comtrade header.map file.
        /// Comtrade mapfile describes the data for user presentation, making it possible for the user to know what 
        /// results to expect. Used to customize user presentation for communication event, not valid
        /// information in the data recording from a database perspective.
        /// </summary>
    	private string			fHeaderMapFileName = "";
        /// <summary>
        /// Contains data from comtrade header data file. Used to customize user 
        /// presentation for communication event, not valid information in the data
        /// recording from a database perspective.
        /// </summary>
		private HeaderData		fHeaderData = null;
        /// <summary>
        /// Contains the complete recording of raw comtrade data.
        /// </summary>
		private ComtradeData	fComtradeData = null;
	
        #endregion

		#region Constructor
		/// <summary>
        /// Initialize the <see cref="RecordingData"/> data.
		/// </summary>
		public RecordingData(string comtradeFilePath, string comtradeFileName, string headerMapFileName)
		{
			// test on optional header files
			string fullComtradeHeaderFilePath = comtradeFilePath + comtradeFileName + ".hdr";
			// The parts are joined with no separator, so comtradeFilePath must end with one.
			// "dir/" + "rec" gives "dir/rec.hdr", while "dir" gives "dirrec.hdr". File.Exists
			// returns false for a missing, invalid or unreadable path rather than throwing.
			if (File.Exists(fullComtradeHeaderFilePath))
			{
				fIsHeaderDataIncluded = true;
				// The map file is checked only when the .hdr file exists. Without a .hdr,
				// IsHeaderMapFileIncluded stays false even if the map exists.
				if (File.Exists(headerMapFileName))
				{
					fIsHeaderMapFileIncluded = true;
					// Header data is parsed only when both files exist. A .hdr without a map
					// leaves IsHeaderDataIncluded true but fHeaderData null.
					fHeaderData = new HeaderData(fullComtradeHeaderFilePath, headerMapFileName);
				}
				else
				{
					fIsHeaderMapFileIncluded = false;
				}
			}
			else
			{
				fIsHeaderDataIncluded = false;
			}
			fComtradeFilePath = comtradeFilePath;
			fComtradeFileName = comtradeFileName;
			// Reads the properties backed by the two fields just above, so those assignments must
			// come first. fHeaderData may be null here.
			fComtradeData	= new ComtradeData(ComtradeFilePath, ComtradeFileName, fHeaderData);
		}


		#endregion

		#region Public properties

		/// <summary>
		/// Informs if the (optional)header data file (.hdr) is included or not
		/// </summary>
		/// <value><see cref="IsHeaderDataIncluded"/> is true if  comtrade header exist, false otherwise.</value>
		public bool IsHeaderDataIncluded
		{
			get 
			{
				// True means only that the .hdr file exists. It does not mean HeaderInfo is
				// non-null.
				return fIsHeaderDataIncluded;
			}
		}

		/// <summary>
		/// Informs if the (optional) header map file (.map) is included or not
		/// The information in the header map file is used to customize presentation of header data which is 
		/// comment texts for the communication event. Not valuable information in the perspective of comtrade datafile
		/// recording.
		/// </summary>
		/// <value><see cref="IsHeaderMapFileIncluded"/> is true if  comtrade header map file exist, false otherwise.</value>
		public bool IsHeaderMapFileIncluded
		{
			get 
			{
				return fIsHeaderMapFileIncluded;
			}
		}
		/// <summary>
		/// Gets the filename.
		/// </summary>
		/// <value><see cref="ComtradeFileName"/> is the name of comtrade datafile.</value>
		public string ComtradeFileName
		{
			get 
			{
				return fComtradeFileName;
			}
		}

		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <value><see cref="ComtradeFilePath"/> is the comtrade datafile folder path.</value>
		public string ComtradeFilePath
		{
			get 
			{
				return fComtradeFilePath;
			}
		}

		/// <summary>
		/// Gets the header data.
		/// </summary>
		/// <value><see cref="HeaderInfo"/> is a record container,
		/// containing a set of description table for the comm. events.</value>
		public HeaderData HeaderInfo
		{
			get 
			{
				// Null unless both the .hdr file and the map file existed when the object was
				// built.
				return fHeaderData;
			}
		}

		/// <summary>
		/// Gets the records.
		/// </summary>
		/// <value><see cref="ComtradeData"/> is a record container of the raw data recording.</value>
		public ComtradeData ComtradeData
		{
			get 
			{
				return fComtradeData;
			}
		}	
		#endregion


	}
}
