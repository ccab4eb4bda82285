/*
 * Names used to read the XML map file, which pairs header tags with the names the program uses. It
 * defines section element names, attribute names, value translation names, and the fixed tag names
 * expected under the general and fault location sections.
 */
namespace DRAVEVIO.PCM.Common
{
	internal class MapConstants
	{
		//XML Element names in Map file
		public const string ELEMENT_GeneralParent				= "General";
		public const string ELEMENT_GeneralChild				= "GeneralTag";
		/// <summary>
		/// The fault location names are identical to those in the header file. The other sections
		/// use different casing and wording, for example "General" here against "generals" there.
		/// </summary>
		public const string ELEMENT_FaultLocationParent			= "faultlocations";
		public const string ELEMENT_FaultLocationChild			= "faultlocation";


        public const string ELEMENT_ValueTranslations = "Translation";
        public const string ELEMENT_ValueTranslation = "Value";

		/// <summary>
		/// These values contain "/", which is not allowed in an XML name, so they can only be used
		/// as paths below the map's root rather than as single element names.
		/// </summary>
		public const string ELEMENT_AnalogueParent				= "Channels/AnalogueChannels";
		public const string ELEMENT_AnalogueChild				= "AnalogueChannel";

		public const string ELEMENT_BinaryParent				= "Channels/BinaryChannels";
		public const string ELEMENT_BinaryChild					= "BinaryChannel";

		public const string ELEMENT_EventParent					= "Events";
		public const string ELEMENT_EventChild					= "Event";

        public const string ATTRIBUTE_HdrElementName = "Value";
        public const string ATTRIBUTE_MapElementName    = "Name";
        public const string ATTRIBUTE_ValueTranslationsUnit = "Unit";
        /// <summary>
        /// Each translation value entry maps a raw header value, found under "key", to the text
        /// found under "value".
        /// </summary>
        public const string ATTRIBUTE_ValueTranslationName = "key";
        public const string ATTRIBUTE_ValueTranslationValue = "value";


		/// <summary>
		/// Fixed program-side names for general tags. Lookups such as HeaderGenerals.GetItem match
		/// names exactly, so these strings must match character for character.
		/// </summary>
		public const string GENERALTAG_LineLength				= "LineLength";
		public const string GENERALTAG_TrigChannel				= "TrigChannel";
		public const string GENERALTAG_TotalRecordingTime		= "TotalRecordingTime";
		public const string GENERALTAG_PreTrigRecordingTime		= "PreTrigRecordingTime";
		public const string GENERALTAG_PostFaultRecordingTime	= "PostFaultRecordingTime";
		public const string GENERALTAG_RecordingTimeLimitSetting= "RecordingTimeLimitSetting";
		public const string GENERALTAG_RecordingNumber			= "RecordingNumber";
		public const string GENERALTAG_SequenceNumber			= "SequenceNumber";


		public const string FAULTLOCATIONTAG_FaultLocDistanceToFault	= "FaultLocDistanceToFault";
		public const string FAULTLOCATIONTAG_FaultLocFaultedLoop		= "FaultLocFaultedLoop";
		public const string FAULTLOCATIONTAG_FaultLocDirectionToFault	= "FaultLocDirectionToFault";
	}
}
