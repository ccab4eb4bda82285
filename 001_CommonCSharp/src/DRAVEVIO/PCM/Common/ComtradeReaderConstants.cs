/*
 * Fixed file extensions for the record's config, header and data files, plus zero-based row and
 * column positions for the fields read from the config file. Only constants are declared, and the
 * reading code decides what each row offset counts from.
 */
namespace DRAVEVIO.PCM.Common
{
	internal class ComtradeConstants
	{
		// File extenstions
		public const string EXTENSIONS_ComtradeConfigFile = "cfg";
		public const string EXTENSIONS_ComtradeHeaderFile = "hdr";
		public const string EXTENSIONS_ComtradeDataFile = "dat";
        public const string EXTENSIONS_ComtradeDataFileMulti = "d00";
        //Cfg file row numbers
		public const int CFG_OFFSET_ROW_DatDataEncoding = 6;
		public const int CFG_OFFSET_ROW_ChannelInfo = 2;
		public const int CFG_OFFSET_ROW_StationNameIdAndRevYear = 0;
		public const int CFG_OFFSET_ROW_NumberAndTypeOfChannels = 1;
		public const int CFG_OFFSET_ROW_SystemFrequency = 2;
		public const int CFG_OFFSET_ROW_NumberOfSampleRates = 3;
		public const int CFG_OFFSET_ROW_SampleRateInfo = 4;
		public const int CFG_OFFSET_ROW_DateTimeOfFirstDataValue = 4;
		public const int CFG_OFFSET_ROW_DateTimeOfTriggerPoint = 5;
		public const int CFG_OFFSET_ROW_Multiplier = 7;

		/// <summary>
		/// Each block of column offsets indexes the fields within the one config row named by its
		/// prefix.
		/// </summary>
		public const int CFG_OFFSET_COL_StationName = 0;
		public const int CFG_OFFSET_COL_RecordingDeviceID = 1;
		public const int CFG_OFFSET_COL_ComtradeRevisionYear = 2;

		public const int CFG_OFFSET_COL_NumberOfChannels = 0;
		public const int CFG_OFFSET_COL_NumberOfAnalogueChannels = 1;
		public const int CFG_OFFSET_COL_NumberOfBinaryChannels = 2;

		public const int CFG_OFFSET_COL_SystemFrequency = 0;

		public const int CFG_OFFSET_COL_NumberOfSampleRates = 0;

		public const int CFG_OFFSET_COL_SampleRate = 0;
		public const int CFG_OFFSET_COL_LastSampleNumber = 1;

		public const int CFG_OFFSET_COL_DateOfFirstDataValue = 0;
		public const int CFG_OFFSET_COL_TimeOfFirstDataValue = 1;
		public const int CFG_OFFSET_COL_DateOfTriggerPoint = 0;
		public const int CFG_OFFSET_COL_TimeOfTriggerPoint = 1;

		public const int CFG_OFFSET_COL_Multiplier = 0;
	}
}
