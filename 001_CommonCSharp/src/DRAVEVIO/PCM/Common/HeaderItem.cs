/*
 * Loads a header file, together with its map file, through HeaderDataProvider and exposes the
 * result as five collections. Generals and fault locations become HeaderGenerals lists of
 * HeaderGeneralItem. Analogue, binary and event entries are added as sets of DataItems to
 * HeaderChannels. All five collections exist as soon as the constructor returns, even when a
 * section is empty.
 */
using System;
using System.Collections;

using DRAVEVIO.PCM.Common.CR.DataProvider;

namespace DRAVEVIO.PCM.Common
{
	public class HeaderGenerals : ArrayList
	{
        public HeaderGenerals()
		{
		}

        /// <summary>
        /// Linear, exact, case-sensitive search on Name that returns the first match, or null when
        /// nothing matches.
        /// </summary>
        public HeaderGeneralItem GetItem(string name)
		{
			foreach(HeaderGeneralItem headerGeneralChannel in this)
			{
				if (headerGeneralChannel.Name == name)
					return headerGeneralChannel;
			}
			return null;
		}

        /// <summary>
        /// Converts a DataItem into a HeaderGeneralItem, carrying over name, value, type and unit.
        /// Anything else is stored unchanged. The check compares exact types, so a subclass of
        /// DataItem is not converted. A null value throws NullReferenceException from GetType.
        /// </summary>
        public override int Add(object value)
        {
            if(value.GetType() == typeof(DataItem))
            {
                DataItem dataItem = (DataItem)value;

                HeaderGeneralItem hci = new HeaderGeneralItem(dataItem.Name, dataItem.Value,dataItem.Type,dataItem.Unit);
                return base.Add(hci);
            }
            else
            {
                return base.Add(value);
                    
            }
        }
	}

	public class HeaderData
	{	
        public HeaderGenerals GeneralData
		{
			get{return fGeneralData;}			
		}

		public HeaderGenerals FaultLocationData
		{
			get{return fFaultLocationData;}			
		}

		public HeaderChannels AnalogueData
		{
			get{return fAnalogueData;}			
		}

		public HeaderChannels BinaryData
		{
			get{return fBinaryData;}			
		}

		public HeaderChannels EventData
		{
			get{return fEventData;}			
		}

		private HeaderGenerals fGeneralData = null;
		private HeaderGenerals fFaultLocationData = null;
		private HeaderChannels fAnalogueData = null;
		private HeaderChannels fBinaryData = null;
        private HeaderChannels fEventData = null;

        /// <summary>
        /// Reading happens entirely in this constructor, so any failure from the provider surfaces
        /// here and no partly built object is returned.
        /// </summary>
        public HeaderData(String headerFileName, String headerMapFileName)
        {
            DRAVEVIO.PCM.Common.CR.DataProvider.HeaderDataProvider headerDataProvider = new DRAVEVIO.PCM.Common.CR.DataProvider.HeaderDataProvider(headerFileName, headerMapFileName);

            fGeneralData = new HeaderGenerals();
            fFaultLocationData = new HeaderGenerals();
            fAnalogueData = new HeaderChannels();
            fBinaryData = new HeaderChannels();
            fEventData = new HeaderChannels();


            // GENERALS
            ArrayList tempGenerals = headerDataProvider.GetGeneralData();
            foreach (DataItem di in tempGenerals)
            {
                // This goes through the Add override, so each DataItem is stored as a
                // HeaderGeneralItem, and GetItem can then find it by name.
                fGeneralData.Add(di);
            }
            tempGenerals.Clear();

            // FAULTLOC
            tempGenerals = headerDataProvider.GetFaultLocationData();
            foreach (DataItem di in tempGenerals)
            {
                fFaultLocationData.Add(di);
            }
            tempGenerals.Clear();

            // ANALOGUES
            ArrayList tempAnalogues = headerDataProvider.GetAnalogueData();
            // Each analogue entry is a whole set of DataItems, which gives one channel's
            // attributes. AnalogueChannel relies on this collection for FindChannelNo.
            foreach (DataItems dis in tempAnalogues)
            {
                fAnalogueData.Add(dis);
            }
            tempAnalogues.Clear();

            // BINARIES
            ArrayList tempBinaries = headerDataProvider.GetBinaryData();
            foreach (DataItems dis in tempBinaries)
            {
                fBinaryData.Add(dis);
            }
            tempBinaries.Clear();

            // EVENTS
            ArrayList tempEvents = headerDataProvider.GetEventData();
            foreach (DataItems dis in tempEvents)
            {
                fEventData.Add(dis);
            }
        }
    }
}
