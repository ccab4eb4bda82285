#region Using Directives

using System;                       // Exception
using System.Text;
using System.Collections;           // ArrayList
using System.IO;                    // FileInfo

using DRAVEVIO.PCM.Common;               // RecordingData 

#endregion

namespace DRAVEVIO.PCM.Common.CR.DataProvider
{
	/// <summary>
	/// Represents a Comtrade data provider.
	/// </summary>
	public class ComtradeDataProvider
	{
		#region Constants, Types, Fields

		public enum DatFileEncoding
		{
			Ascii,
			Binary
		};
		private string fCfgFileName = "";
		private string fDatFileName = "";
		private ArrayList fCfgData = null;
		private ArrayList fDatData = null;
		private HeaderData fHeaderData =  null;

		#endregion

		#region Constructor
		
		/// <summary>
		/// comtradeFilePath is joined to the name with no separator added, so it must already end
		/// with one. The config file must exist; for data, the .dat file is preferred and .d00 is
		/// the fallback.
		/// </summary>
		public ComtradeDataProvider(string comtradeFilePath, string comtradeFileName, HeaderData headerData)
		{
			string comtradeCfgFileName = comtradeFilePath + comtradeFileName + ".cfg";
            if (!File.Exists(comtradeCfgFileName))
                throw new ApplicationException("Comtrade config file (<filename>.cfg) does not exist: " + comtradeCfgFileName + ".");

            string comtradeDatFileName = comtradeFilePath + comtradeFileName + ".dat";
            if (!File.Exists(comtradeDatFileName))
            {
                comtradeDatFileName = comtradeFilePath + comtradeFileName + ".d00";
                if (!File.Exists(comtradeDatFileName))
                {
                    // The message shows the .d00 path because that was the last name tried.
                    throw new ApplicationException("Comtrade data file (<filename>.dat) does not exist: " + comtradeDatFileName + ".");
                }
            }

            fCfgFileName = comtradeCfgFileName;
            fDatFileName = comtradeDatFileName;

			// The config rows must be loaded first. The data encoding and the channel counts used
			// to decode binary data are both read from them.
			fCfgData = ReadConfigFile();
            if (ComtradeReader.fIncludeDAT)
            {
                DatFileEncoding dfe = GetDataFileEncoding();
                fDatData = ReadDataFile(dfe, comtradeFilePath + comtradeFileName);
            }
            else
            {
                // With data reading switched off fDatData stays null, and
                // GetChannelDataSampleBased cannot be used.
                fDatData = null;
            }
			fHeaderData = headerData;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the header data associated with this comtrade recording.
		/// </summary>
		public HeaderData HeaderData
		{
			get
			{
				return fHeaderData;
			}
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Determines wether the dat file encoding is equal to the specified parameter value (DatFileEncoding.Ascii) or not.
		/// </summary>
		/// <returns>true if the dat file encoding is equal to the specified parameter value (DatFileEncoding.Ascii); otherwise, false.</returns>
        public bool IsDatFileAsciiEncoded()
		{
			if (GetDataFileEncoding() == DatFileEncoding.Ascii) 
                return true;
			else
                return false;
		}
		
		/// <summary>
		/// Gets the number of channels described in the config file.
		/// </summary>
		/// <returns>Number of channels described in the config file.</returns>
        public int	GetNumberOfChannels()
		{
			// This is the total channel count column, parsed as it stands. The typed counts beside
			// it carry a one-letter suffix.
			string s = (string)fCfgData[ComtradeConstants.CFG_OFFSET_ROW_NumberAndTypeOfChannels];
			string[] sa = s.Split(new char[] {','});			
			int numberOfChannels = Convert.ToInt32(sa[ComtradeConstants.CFG_OFFSET_COL_NumberOfChannels]);
			return numberOfChannels;
		}

        public int	GetNumberOfAnalogueChannels()
		{
			string s = (string)fCfgData[ComtradeConstants.CFG_OFFSET_ROW_NumberAndTypeOfChannels];
			string[] sa = s.Split(new char[] {','});			
			string numberOfAnalogueChannels = sa[ComtradeConstants.CFG_OFFSET_COL_NumberOfAnalogueChannels];
            // Drops the one-character type suffix, e.g. "12A" becomes 12. An empty field makes
            // Remove throw.
            numberOfAnalogueChannels = numberOfAnalogueChannels.Remove(numberOfAnalogueChannels.Length-1,1);
			int i = Convert.ToInt32(numberOfAnalogueChannels);
			return i;
		}
        public int	GetNumberOfBinaryChannels()
		{
            string s = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_NumberAndTypeOfChannels, ComtradeConstants.CFG_OFFSET_COL_NumberOfBinaryChannels);
            // Same suffix removal, e.g. "8D" becomes 8. A missing column gives null here, so
            // Remove throws.
            s = s.Remove(s.Length - 1,1);
			int numberOfChannels = Convert.ToInt32(s);
			return numberOfChannels;
		}
		
		/// <summary>
		/// Gets the number of sample rates described in the config file.
		/// </summary>
		/// <returns>Number of sample rates described in the config file.</returns>
        public int	GetNumberOfSampeRates()
		{
            // The sample rate row comes after one row per channel, so its index moves with the
            // total channel count.
            string s = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_NumberOfSampleRates + GetNumberOfChannels(), ComtradeConstants.CFG_OFFSET_COL_NumberOfSampleRates);            
			int numberOfSampeRates = Convert.ToInt32(s);
			return numberOfSampeRates;
		}

		/// <summary>
		/// Gets data from the Comtrade config file for specified row and column. If available.
		/// </summary>
		/// <param name="rowNo">Specifies row number from which to get data.</param>
		/// <param name="colNo">Specifies column number from which to get data.</param>
		/// <returns>Requested data value or null value if no such value.</returns>
		private string GetConfigData(int rowNo, int colNo)
		{
			// A row past the end throws from the ArrayList. A column past the end of the row
			// returns null instead.
			try
			{
				string s = (string)fCfgData[rowNo];	
				string[] sa = s.Split(new char[] {','});	
				if (sa.Length-1 < colNo)
					return null;
				string datav = sa[colNo];
				return datav;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Gets Station Name from comtrade config file.
		/// </summary>
		/// <returns>Station Name from comtrade config file.</returns>
        public string GetStationName()
		{
			string s = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_StationNameIdAndRevYear, ComtradeConstants.CFG_OFFSET_COL_StationName);
			return s;
		}
		
		/// <summary>
		/// Gets Recording Device ID from comtrade config file.
		/// </summary>
		/// <returns>Recording Device ID from comtrade config file.</returns>
        public string GetRecordingDeviceID()
		{
			string s = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_StationNameIdAndRevYear, ComtradeConstants.CFG_OFFSET_COL_RecordingDeviceID);
			return s;
		}

		/// <summary>
		/// Gets Revision year from comtrade config file.
		/// </summary>
		/// <returns>Revision year from comtrade config file.</returns>
        public int GetComtradeRevisionYear()
		{
			string s = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_StationNameIdAndRevYear, ComtradeConstants.CFG_OFFSET_COL_ComtradeRevisionYear);			
			// A missing or empty revision field counts as 1991. That choice sets the date field
			// order and the time stamp multiplier.
			if (s == null || s.Length == 0) 
				s = "1991";
			int i = Convert.ToInt32(s);
			return i;
		}

		/// <summary>
		/// Gets date time of first data value from comtrade config file.
		/// </summary>
		/// <returns>date time of first data value from comtrade config file.</returns>
        public DateTime GetDateTimeOfFirstDataValue()
		{
            // This row sits below one row per channel and one per sample rate. For example, 5
            // channels and 1 rate move it 6 rows past the constant.
            int ri = ComtradeConstants.CFG_OFFSET_ROW_DateTimeOfFirstDataValue + GetNumberOfChannels() + GetNumberOfSampeRates();
			string s = GetConfigData(ri, ComtradeConstants.CFG_OFFSET_COL_DateOfFirstDataValue);	
            // Date and time are joined with a comma because ConvertComtradeDateTime splits on it.
            s = s + "," + GetConfigData(ri, ComtradeConstants.CFG_OFFSET_COL_TimeOfFirstDataValue);
			DateTime dt = ConvertComtradeDateTime(s);
			return dt;
		}

		public DateTime GetDateTimeOfTriggerPoint()
		{
			int ri = ComtradeConstants.CFG_OFFSET_ROW_DateTimeOfTriggerPoint + GetNumberOfChannels() + GetNumberOfSampeRates();
			string s = GetConfigData(ri, ComtradeConstants.CFG_OFFSET_COL_DateOfTriggerPoint);	
			s = s + "," + GetConfigData(ri, ComtradeConstants.CFG_OFFSET_COL_TimeOfTriggerPoint);
			DateTime dt = ConvertComtradeDateTime(s);
			return dt;
		}

		/// <summary>
		/// Gets the system frequency from comtrade config file.
		/// </summary>
		/// <returns>system frequency value from comtrade config file.</returns>
        public double GetSystemFrequency()
		{
			string s = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_SystemFrequency + GetNumberOfChannels(), ComtradeConstants.CFG_OFFSET_COL_SystemFrequency);		
			return Convert.ToDouble(CheckDecimal(s));
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Converts date time value from comtrade config file to internal DateTime format.
		/// </summary>
		/// <param name="comtradeDateTime">Date time value from comtrade config file.
		/// Comtrade parameters: ss/mm/yyyy,hh:mm:ss:mils e.g 17/01/2002,00:00:28.0102</param>
		/// <returns>value in internal DateTime format.</returns>
		private DateTime ConvertComtradeDateTime(string comtradeDateTime)
		{
			try
			{
				string[] dtAr = comtradeDateTime.Split(new char[] {','});
			
				string[] dAr = dtAr[0].Split(new char[] {'/'});
				string[] hhmmssmSr = dtAr[1].Split(new char[] {':'});

				int day = 0;
				int month = 0;
				int year = 0;
				int hour = 0;
				int mins = 0;
				int secs = 0;
				int msec = 0;

				if (dAr.Length == 3)
				{
					int revisionYear = GetComtradeRevisionYear();
					// 1991 files give month/day/year; other revisions give day/month/year.
					if (revisionYear == 1991)
					{
						month = Convert.ToInt32(dAr[0]);
						day = Convert.ToInt32(dAr[1]);
					}
					else
					{
						day = Convert.ToInt32(dAr[0]);
						month = Convert.ToInt32(dAr[1]);
					}
					// Years of 100 or more are kept as they are. Two-digit years 71-99 map to 19xx
					// and the rest to 20xx, e.g. "98" gives 1998 and "05" gives 2005.
					if (Convert.ToInt32(dAr[2]) >= 100)
						year = Convert.ToInt32(dAr[2]);
					else if (Convert.ToInt32(dAr[2]) < 100 && Convert.ToInt32(dAr[2]) > 70)
						year = Convert.ToInt32("19" + dAr[2]);
					else
						year = Convert.ToInt32("20" + dAr[2]);				
				}
				else
				{
					throw new ApplicationException("Comtrade date info incorrect syntax: " + comtradeDateTime + ".");
				}

				if (dtAr.Length == 2)
				{
					if (hhmmssmSr.Length == 3)
					{
						hour = Convert.ToInt32(hhmmssmSr[0]);
						mins = Convert.ToInt32(hhmmssmSr[1]);
						// The seconds field must contain a '.'; without one, ssmS[1] throws and
						// the error is wrapped below.
						string[] ssmS = hhmmssmSr[2].Split(new char[] {'.'});
						secs = Convert.ToInt32(ssmS[0]);
						string mils = ssmS[1];
						
						// The fraction is cut or padded to exactly three digits and not rounded.
						// For example, "28.0102" gives 28 s 10 ms and "28.5" gives 28 s 500 ms.
						if (mils.Length < 3)
							mils = mils.PadRight(3, '0');
						else if (mils.Length > 3)
							mils = mils.Substring(0, 3);
						
						msec = Convert.ToInt32(mils);
					}
					else
					{
						throw new ApplicationException("Comtrade date and time info incorrect syntax: " + comtradeDateTime + ".");
					}
				}
				else
				{
					hour = 0;
					mins = 0;
					secs = 0;
					msec = 0;
				}
	
				// The DateTime constructor rejects out-of-range fields, such as a month of 13 from
				// a swapped day/month order.
				DateTime dateTime = new DateTime(year, month, day, hour, mins, secs, msec);
				return dateTime;
			}
			catch(Exception ex)
			{
				// Every failure, including the syntax exceptions above, reaches the caller as this
				// one exception with the cause attached as inner.
				throw new ApplicationException("Failed to convert comtrade date time format to internal DateTime format: " + comtradeDateTime + ".", ex);
			}
		}

		/// <summary>
		/// Reads the entire config file into a structure 
		/// for easier retrieval of comtrade parameters.
		/// </summary>
		/// <returns>ArrayList containing configdata as string structure
		/// with every line represented as a row.</returns>
		private ArrayList ReadConfigFile()
		{
			// Each line is one entry, so a list index equals the zero-based row number used by the
			// ComtradeConstants offsets.
			ArrayList ar = new ArrayList();
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(File.OpenRead(this.fCfgFileName), System.Text.Encoding.ASCII);
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
				while (sr.Peek() > -1)
				{
					ar.Add(sr.ReadLine());
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Failed to load comtrade config file: " + fCfgFileName + ".", ex);
			}
			finally
			{
				if (sr != null)
					sr.Close();
			}		
			return ar;
		}

		/// <summary>
		/// Gets data file encoding from dat header data.
		/// </summary>
		/// <returns>File encoding.</returns>
		private DatFileEncoding GetDataFileEncoding()
		{
            // The whole line is compared to "BINARY" without regard to case. Any other text,
            // including extra characters on the line, is treated as ASCII.
            int ri = ComtradeConstants.CFG_OFFSET_ROW_DatDataEncoding + GetNumberOfChannels()+ GetNumberOfSampeRates();
			string de = (string)fCfgData[ri];
			if (de.ToUpper() == DatFileEncoding.Binary.ToString().ToUpper())
				return DatFileEncoding.Binary;
			else
				return DatFileEncoding.Ascii;
		}

		/// <summary>
		/// Reads the entire data file (or its numbered parts) into a structure 
		/// for easier retrieval of comtrade data.
		/// </summary>
		/// <returns>Arraylist containing comtrade data as string structure
		/// with every line represented as a row.</returns>
		private ArrayList ReadDataFile(DatFileEncoding dfme, string datBaseName)
		{
			ArrayList datContent = new ArrayList();
            string tmpFileName;
            int fileNo;
            // A name ending in "dat" is read as one file. Otherwise the numbered parts .d00, .d01
            // … .d99 are appended in order, stopping at the first missing number.
            if (fDatFileName.EndsWith("dat"))
            {
                DecodeDatFile(fDatFileName, datContent, dfme);
            }
            else 
            {
                tmpFileName = datBaseName + ".d00";
                fileNo = 0;
                while (File.Exists(tmpFileName) && fileNo < 100)
                {
                    DecodeDatFile(tmpFileName, datContent, dfme);
                    fileNo++;
                    // PadLeft gives two-digit suffixes, e.g. part 1 is ".d01".
                    tmpFileName = datBaseName + ".d" + fileNo.ToString().PadLeft(2, '0');
                }
            }
			return datContent;
		}

        private void DecodeDatFile(string fileName, ArrayList datData, DatFileEncoding fileEncoding)
        {
            if (fileEncoding == DatFileEncoding.Ascii)
            {
                DecodeAsciiDatFile(fileName, datData);
            }
            else
            {
                DecodeBinaryDatFile(fileName, datData);
            }

        }

        /// <summary>
        /// Decodes dat file with ascii encoding.
        /// </summary>
        /// <param name="fileName">Name of dat file.</param>
        /// <param name="datData">Decoded data.</param>
        private void DecodeAsciiDatFile(string fileName, ArrayList datData)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(File.OpenRead(fileName), System.Text.Encoding.ASCII);
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                while (sr.Peek() > -1)
                {
                    datData.Add(sr.ReadLine());
                }
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Decodes dat file with binary encoding.
        /// </summary>
        /// <param name="fileName">Name of dat file.</param>
        /// <param name="datData">Decoded data.</param>
        private void DecodeBinaryDatFile(string fileName, ArrayList datData)
        {
            // Each record holds an int32 sample number, an int32 time stamp, one int16 per
            // analogue channel, then ceil(B/16) int16 status words. It is rewritten as the same
            // comma-separated line an ASCII file would give.
            int i, bc, ic;
            short sixteenshortNumber = 0;
            string line = "";
            int loops = 0;
            double nrofLoops = 0.0, div2 = 0.0;
            int[] bitData = { 0 };
            BitArray bitArray = null;

            int numberOfAChannels = GetNumberOfAnalogueChannels();
            int numberOfBChannels = GetNumberOfBinaryChannels();

            FileStream fs = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            div2 = Convert.ToDouble(numberOfBChannels);            ///Convert the int into double

            nrofLoops = 0;
            // The binary channels are packed 16 per word, rounded up: 20 channels need 2 words,
            // and only bits 0-3 of the second one are used.
            nrofLoops = div2 / 16.0;
            nrofLoops = Math.Ceiling(nrofLoops); 		/// Have to round upwards
            loops = Convert.ToInt16(nrofLoops);		/// Convert back to INT

            // A record cut short at the end of the file raises EndOfStreamException. No partial
            // line is added for it.
            while (br.BaseStream.Position < br.BaseStream.Length)
            {
                try                                     /// Read through the file data
                {
                    line = "";
                    line = Convert.ToString(br.ReadInt32()) + ",";		/// Sample no
                    line = line + Convert.ToString(br.ReadInt32()) + ","; /// Time stamps


                    /// Read analog input data, 2 byte signed integers
                    for (ic = 0; ic < numberOfAChannels; ic++)
                    {
                        line = line + Convert.ToString(br.ReadInt16()) + ",";
                    }

                    for (ic = 0; ic < loops; ic++)
                    {
                        sixteenshortNumber = br.ReadInt16();			/// read 16 short integers first
                        // The short is widened to int with its sign, but only bits 0-15 are read.
                        // BitArray puts the least significant bit first, so bit 0 is the
                        // lowest-numbered channel in that word.
                        bitData.SetValue(sixteenshortNumber, 0);    /// Pass the 16-int to 
                        bitArray = new BitArray(bitData);			/// Bit-method for easier reading
                        // The check stops at numberOfBChannels so the unused padding bits of the
                        // last word are not output.
                        for (bc = 0; bc <= 15 && ic * 16 + bc < numberOfBChannels; bc++)
                        {
                            if (bitArray[bc] == true)
                                if (ic * 16 + bc == numberOfBChannels - 1)
                                    line += "1";
                                else
                                    line += "1,";
                            else
                                if (ic * 16 + bc == numberOfBChannels - 1)
                                line += "0";
                            else
                                line += "0,";
                        }
                    }
                }
                catch (EndOfStreamException endOfStreamEx)
                {
                    fs.Close();
                    throw new ApplicationException("Nothing to read in binary dat file: " + fileName + ".", endOfStreamEx);
                }
                catch (Exception ex2)
                {
                    fs.Close();
                    throw new ApplicationException("Failed to read binary dat file: " + fileName + ".", ex2);
                }
                datData.Add(line);
            }
            fs.Close();
        }
        #endregion
		#region Getters for internall variables and arrays

		/// <summary>
		/// Returns one list of comma-separated string fields per analogue channel row, in config
		/// order.
		/// </summary>
		public ArrayList	GetAnalogueChannelData()
		{
			ArrayList analogueChannelData = new ArrayList();
			int numberOfAChannels = GetNumberOfAnalogueChannels();
			int firstReadIndex = ComtradeConstants.CFG_OFFSET_ROW_ChannelInfo;							// Analog channel info starts on the third row = 2			
			int lastReadIndex = firstReadIndex + numberOfAChannels;		
			ArrayList channelData;

			for (int i = firstReadIndex; i < lastReadIndex; i++)
			{
				channelData = new ArrayList();
				foreach (string str in ((string)fCfgData[i]).Split(new char[] {','}))
				{
					channelData.Add(str);
				}
				analogueChannelData.Add(channelData);
			}
			return analogueChannelData;
		}
		
		public ArrayList	GetBinaryChannelData()
		{ 
			ArrayList binaryChannelData = new ArrayList();
			int numberOfAChannels = GetNumberOfAnalogueChannels();
			int numberOfBChannels = GetNumberOfBinaryChannels();
			int firstReadIndex = ComtradeConstants.CFG_OFFSET_ROW_ChannelInfo + numberOfAChannels;						// binary channel info starts just after the analogue channels
			int lastReadIndex = firstReadIndex + numberOfBChannels;		
			ArrayList channelData;

			for (int i = firstReadIndex; i < lastReadIndex; i++)
			{
				channelData = new ArrayList();
				foreach (string str in ((string)fCfgData[i]).Split(new char[] {','}))
				{
					channelData.Add(str);
				}
				binaryChannelData.Add(channelData);
			}
			return binaryChannelData;
		}

		/// <summary>
		/// This needs fDatData, which is only filled when data reading is on. Lines with fewer than
		/// two commas are skipped, so both output lists stay the same length and in step.
		/// </summary>
		public void GetChannelDataSampleBased(ArrayList recordTimeStamps, ArrayList recordSamples)
		{
			foreach(string fromDatStr in fDatData)
			{
				int signalDataStartIndex = fromDatStr.IndexOf(",");
				if (signalDataStartIndex >= 0)
				{
					int timeStampStartIndex = fromDatStr.IndexOf(",", signalDataStartIndex + 1);
					if (timeStampStartIndex >= 0)
					{
						// The first field (the sample number) is dropped. For example,
						// "1,0,12,-3,0,1" gives time stamp "0" and samples "12,-3,0,1".
						string ts = fromDatStr.Substring(signalDataStartIndex + 1, timeStampStartIndex - signalDataStartIndex - 1);
						string sampleStr = fromDatStr.Substring(timeStampStartIndex + 1);
						recordTimeStamps.Add(ts);
						recordSamples.Add(sampleStr);
					}
				}
			}
		}


		public void GetSampleRateInfo(int rateNumber, ref double sampleRate, ref long lastSampleNumber)
		{
			// rateNumber is 1-based: rate n is on the row after the channel rows plus n-1.
			string srStr = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_SampleRateInfo + GetNumberOfChannels() + (rateNumber - 1), ComtradeConstants.CFG_OFFSET_COL_SampleRate);
			string lssStr = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_SampleRateInfo + GetNumberOfChannels() + (rateNumber - 1), ComtradeConstants.CFG_OFFSET_COL_LastSampleNumber);
			sampleRate = Convert.ToDouble(CheckDecimal(srStr));
			// The value is parsed as Int32 even though the output is a long, so values beyond int
			// range throw.
			lastSampleNumber = Convert.ToInt32(lssStr);
		}


        private string CheckDecimal(string strValue)
        {
            string strTempValue = "";
            System.Globalization.NumberFormatInfo objNumberFormatInfo = null;
            System.Globalization.CultureInfo objCultureInfo = System.Globalization.CultureInfo.CurrentCulture;

            objNumberFormatInfo = (System.Globalization.NumberFormatInfo)objCultureInfo.NumberFormat.Clone();
            if (objNumberFormatInfo.NumberDecimalSeparator == ".")
            {
                strTempValue = strValue.Replace(',', '.');
            }
            else
            {
                strTempValue = strValue.Replace('.', ',');
            }
            return strTempValue;
        }


		public double	GetTimeStampMultiplier()
		{
			// 1991 files have no multiplier row, so a fixed 1.0 is returned. Other revisions read
			// it from below the sample rate rows.
			if (GetComtradeRevisionYear() == 1991)
				return 1.0;
			else
			{
				string tmStr = GetConfigData(ComtradeConstants.CFG_OFFSET_ROW_Multiplier + GetNumberOfChannels() + GetNumberOfSampeRates(), ComtradeConstants.CFG_OFFSET_COL_Multiplier);
				return Convert.ToDouble(CheckDecimal(tmStr));
			}
		}

		#endregion

	}
}
