/*
 * Names of the elements and attributes looked up in the XML header file. Elements come in parent
 * and child pairs, one pair per section: generals, fault locations, analogue channels, binary
 * channels and events. Attributes are grouped by the kind of item that carries them. All values
 * are lowercase, and XML names are case-sensitive, so a header written with other casing will not
 * match these exact strings.
 */
using System;

namespace DRAVEVIO.PCM.Common
{
	internal class HdrConstants
	{		
		//XML Element names in HDr file
		public const string ELEMENT_GeneralParent				= "generals";
		public const string ELEMENT_GeneralChild				= "general";
		public const string ELEMENT_FaultLocationParent			= "faultlocations";
		public const string ELEMENT_FaultLocationChild			= "faultlocation";
		public const string ELEMENT_AnalogueParent				= "analoguechannels";
		public const string ELEMENT_AnalogueChild				= "analoguechannel";
		public const string ELEMENT_BinaryParent				= "binarychannels";
		public const string ELEMENT_BinaryChild					= "binarychannel";
		public const string ELEMENT_EventParent					= "events";
		public const string ELEMENT_EventChild					= "event";

		//XML Attribute names in HDR file
		public const string ATTRIBUTE_GeneralName				= "name";
		public const string ATTRIBUTE_GeneralValue				= "value";
		public const string ATTRIBUTE_GeneralType				= "type";

		/// <summary>
		/// Analogue channels carry the channel number that AnalogueChannel looks up by its config
		/// index. Binary channels use the same "channelno" and "id" names.
		/// </summary>
		public const string ATTRIBUTE_AnalogueChannelNo			= "channelno";
		public const string ATTRIBUTE_AnalogueID				= "id";
		public const string ATTRIBUTE_AnalogueInUse				= "inuse";
		public const string ATTRIBUTE_AnaloguePrim				= "prim";
		public const string ATTRIBUTE_AnalogueSec				= "sec";
		public const string ATTRIBUTE_AnalogueType				= "type";
		public const string ATTRIBUTE_AnalogueTrigL				= "trigl";
		public const string ATTRIBUTE_AnalogueLow				= "low";
		public const string ATTRIBUTE_AnalogueTrigH				= "trigh";
		public const string ATTRIBUTE_AnalogueEnabL				= "enabl";
		public const string ATTRIBUTE_AnalogueHigh				= "high";
		public const string ATTRIBUTE_AnalogueEnabH				= "enabh";
		public const string ATTRIBUTE_AnalogueVal				= "val";
		public const string ATTRIBUTE_AnalogueRes				= "res";
		public const string ATTRIBUTE_AnaloguePrRMS				= "prrms";
		public const string ATTRIBUTE_AnaloguePoRMS				= "porms";
		public const string ATTRIBUTE_AnaloguePrAng				= "prang";
		public const string ATTRIBUTE_AnaloguePoAng				= "poang";

		public const string ATTRIBUTE_BinaryChannelNo			= "channelno";
		public const string ATTRIBUTE_BinaryID					= "id";
		public const string ATTRIBUTE_BinarySetting				= "setting";
		public const string ATTRIBUTE_BinaryEnabled				= "enabled";
		public const string ATTRIBUTE_BinaryValue				= "value";
		public const string ATTRIBUTE_BinaryTrig				= "trig";
	}
}
