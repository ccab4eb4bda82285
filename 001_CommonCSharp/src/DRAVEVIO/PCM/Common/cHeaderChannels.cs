/*
 * Keeps header channel entries, wrapping each added DataItems in a HeaderChannelItem, and maps a
 * cfg-file channel index to a channel number listed in the header.
 */
using System;
using System.Collections;
using DRAVEVIO.PCM.Common.CR.DataProvider;

namespace DRAVEVIO.PCM.Common
{
  /// <summary>
  /// This class is a collection of HeaderChannelItem object
  /// </summary>
  public class HeaderChannels: ArrayList
  {
    public HeaderChannels(): base()
		{
		}
    
    /// <summary>
    /// Overrides ArrayList Add method
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public override int Add(object value)
    {
      // Only the exact DataItems type is wrapped; any other object is stored as given.
      if(value.GetType()==typeof(DataItems))
      {
        DataItems temp = (DataItems)value;
			  HeaderChannelItem newChannelItem = new  HeaderChannelItem(temp);
			  return base.Add(newChannelItem);
      }
      else
      {
        return base.Add (value);
      }
    }
    public int FindChannelNo(int channelIndex)
    {
			int indefChannelIndex = channelIndex;
			int defChannelNo = channelIndex;
			// Column names are compared case-insensitively. A ChannelNo column must come before
			// its item's matching ChannelIndexNoInCfgFile column: with ChannelNo=12 then
			// ChannelIndexNoInCfgFile=3, FindChannelNo(3) returns 12. A non-numeric value, or no
			// match at all, returns channelIndex.
			foreach (HeaderChannelItem item in this)
			{
          foreach(HeaderChannelColumn col in item.Columns)
          {
						try
						{
							if(col.Name.ToLower() == "channelno")
								defChannelNo = Convert.ToInt32(col.Value);
							if((col.Name.ToLower() == "channelindexnoincfgfile") && (Convert.ToInt32(col.Value) == indefChannelIndex))
								return defChannelNo;
						}
						catch
						{
							return channelIndex;
						}
					}
		    }
				return channelIndex;
			
	    }


  }
}
