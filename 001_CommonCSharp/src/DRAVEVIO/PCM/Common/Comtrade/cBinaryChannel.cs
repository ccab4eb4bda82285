using System;
using System.Collections;
using DRAVEVIO.PCM.Common;
using DRAVEVIO.PCM.Common.CR.DataProvider;

namespace DRAVEVIO.PCM.Common.Comtrade
{
  /// <summary>
  /// A schallow class containing comtrade info about a binary channel. Inherits and extends the Channel class.
  /// </summary>
  public class BinaryChannel : Channel 
  {
    private byte   fNormalState;      // 0 = '0' or 1 = '1'

    /// <summary>
    /// Initiates the object with values assigned in channel data.
    /// </summary>
    /// <param name="channelData">Collection containing general info about a binary channel.</param>
    /// <param name="revisionYear">The year of the comtrade file revision.</param>
    /// <param name="dataProvider">Object for handling dat file, making it accessible.</param>
    public BinaryChannel(ArrayList channelData, int revisionYear, ComtradeDataProvider dataProvider)
    {
      
      GetBinaryChannelInfo(channelData, revisionYear, dataProvider);
    }

    //---------------------------------------------------------------//
    public void GetBinaryChannelInfo(ArrayList channelData, int revistionYear, ComtradeDataProvider dataProvider)
    {
        
      // The channel number defaults to the cfg index and is replaced only when header data is
      // present and maps that index to another number.
      fIndex=Convert.ToInt32(channelData[0]);
      fChannelNo = fIndex;

      if(dataProvider.HeaderData != null)
      {
        fChannelNo = dataProvider.HeaderData.BinaryData.FindChannelNo(fIndex);
      }
      
      // The 1991 layout has no phase or circuit fields, so they are left empty. Three or more
      // fields are accepted and any extra fields are ignored. Every other revision year needs
      // exactly five fields.
      if(revistionYear==1991)
      {
        if(channelData.Count>=3)
        {
          fChannelID=channelData[1].ToString();
          fPhaseID="";
          fCircuitComponentBeingMonitored="";
          // Convert.ToByte throws on non-numeric text or on values outside 0..255.
          fNormalState = Convert.ToByte(channelData[2].ToString());
        }
        else
        {
          throw new ApplicationException("Corrupt cfg file. Wrong number of data in binary info. Data fields: "+channelData.Count+". Revision year: "+revistionYear.ToString());
        }
      }
      else
      {
        if(channelData.Count==5)
        {
          fChannelID=channelData[1].ToString();
          fPhaseID=channelData[2].ToString();
          fCircuitComponentBeingMonitored=channelData[3].ToString();
          fNormalState = Convert.ToByte(channelData[4].ToString());
        }
        else
        {
          throw new ApplicationException("Corrupt cfg file. Wrong number of data in binary info. Data fields: "+channelData.Count+". Revision year: "+revistionYear.ToString());
        }
      }
    }
  }
}
