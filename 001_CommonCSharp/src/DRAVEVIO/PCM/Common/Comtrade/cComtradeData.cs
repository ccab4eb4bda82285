using System;
using System.Collections;
using System.Globalization;

using DRAVEVIO.PCM.Common;
using DRAVEVIO.PCM.Common.CR.DataProvider;

namespace DRAVEVIO.PCM.Common.Comtrade
{
  /// <summary>
  /// This class handles data stored in comtrade files (.cfg and .dat).
  /// </summary>
  public class ComtradeData
  {
    private ComtradeDataProvider  fDataProvider=null;
		
    private AnalogueChannels	  fAnalogueChannels=null;
    private BinaryChannels		  fBinaryChannels=null;
		
    
    /// <summary>
    /// This property holds a list of available analogue channels of the instantiated comtrade instance.
    /// </summary>
    public AnalogueChannels AnalogueChannels
    {
      get {return fAnalogueChannels;}
    }

    /// <summary>
    /// This property holds a list of available binary channels of the instantiated comtrade instance.
    /// </summary>
    public BinaryChannels BinaryChannels
    {
      get {return fBinaryChannels;}
    }
   
    /// <summary>
    /// Returns the name of the station that recorded the data for the instantiated comtrade instance.
    /// </summary>
    public string StationName
    {
      // Each read calls the provider again. Nothing is cached in this class.
      get { return fDataProvider.GetStationName();}
    }

    /// <summary>
    /// Returns the name of the device that recorded the data for the instantiated comtrade instance.
    /// </summary>
    public string RecordingDeviceID
    {
      get{return fDataProvider.GetRecordingDeviceID();}
    }

    /// <summary>
    /// Returns the revision year of the comtrade file of the instantiated instance.
    /// </summary>
    public int ComtradeRevisionYear
    {
      get{return fDataProvider.GetComtradeRevisionYear();}
    }

    /// <summary>
    /// Returns the number of channels included in the recording.
    /// </summary>
    public int NumberOfChannels
    {
      get{return fDataProvider.GetNumberOfChannels();}
    }

    /// <summary>
    /// Returns the number of analogue channels included in the recording.
    /// </summary>
    public int NumberOfAnalogueChannels
    {
      get{return fDataProvider.GetNumberOfAnalogueChannels();}
    }

    /// <summary>
    /// Returns the number of binary channels included in the recording.
    /// </summary>
    public int NumberOfBinaryChannels
    {
      get{return fDataProvider.GetNumberOfBinaryChannels();}
    }

    /// <summary>
    /// Returns the first timestamp of the recording.
    /// </summary>
    public DateTime DateTimeOfFirstDataValue
    {
      get{return fDataProvider.GetDateTimeOfFirstDataValue();}
    }
    
    /// <summary>
    /// Returns the system frequency.
    /// </summary>
    public double SystemFrequency
    {
      get{return fDataProvider.GetSystemFrequency();}
    }
    
    /// <summary>
    /// Returns the number of different sampeling rates in the comtrade recording.
    /// </summary>
    public int NumberOfSampleRates
    {
      get{return fDataProvider.GetNumberOfSampeRates();}
    }
    
    /// <summary>
    /// Returns the timestamp for the triggerpoint.
    /// </summary>
    public DateTime DateTimeOfTriggerPoint
    {
      get{return fDataProvider.GetDateTimeOfTriggerPoint();}
    }
    
    public bool IsDatFileAsciiEncoded
    {
		get{return fDataProvider.IsDatFileAsciiEncoded();}
    }
	
	public double TimeStampMultiplicationFactor
	{
		get{return fDataProvider.GetTimeStampMultiplier();}
	}
    
  
    //---------------------------------------------------------------//
    //---- START ACCESS TO HEADER FILE DATA ------------------------//
    //---------------------------------------------------------------//
    /// <summary>
    /// This method gets the value of the general item LineLength in the header file.
    /// </summary>
    /// <param name="LineLengthValue"></param>
    /// <returns></returns>
    public bool GetHeaderLineLength(ref long LineLengthValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      // Any exception during lookup, for example when there is no header data, gives false and
      // leaves the ref value unchanged.
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("LineLength");
      }
      catch
      {
         return false;
      }
      // A missing item also gives false with the ref value unchanged.
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
								
        // "Not applicable" becomes the sentinel -1, so the caller gets true and -1 rather than a
        // parse failure.
        if(generalItemValue == "Not applicable")
          generalItemValue = "-1";
        try
        {
          // The separator is normalised first, so "12,5" and "12.5" both parse under the current
          // culture. Convert.ToInt32 then rounds half to even: 12.5 gives 12 and 13.5 gives 14.
          // Values outside the int range throw and give false, even though the target is a long.
          LineLengthValue = Convert.ToInt32(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }
   
    /// <summary>
    /// This method gets the value of the general item TrigChannel in the header file.
    /// </summary>
    /// <param name="TrigChannelValue"></param>
    /// <returns></returns>
    public bool GetHeaderTrigChannel(ref string TrigChannelValue)
    {
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("TrigChannel");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        // The text is returned exactly as stored, with no "Not applicable" mapping and no
        // trimming.
        TrigChannelValue = generalItem.Value;
        return true;
      }
      return false;
    }

    /// <summary>
    /// This method gets the value of the general item RecordingNumber in the header file.
    /// </summary>
    /// <param name="RecordingNumberValue"></param>
    /// <returns></returns>
    public bool GetHeaderRecordingNumber(ref long RecordingNumberValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("RecordingNumber");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
        
        try
        {
          // Here "Not applicable" is not mapped, so that text fails conversion and gives false.
          RecordingNumberValue = Convert.ToInt32(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// This method gets the value of the general item SequenceNumber in the header file.
    /// </summary>
    /// <param name="SequenceNumberValue"></param>
    /// <returns></returns>
    public bool GetHeaderSequenceNumber(ref int SequenceNumberValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("SequenceNumber");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
        
        try
        {
          // Convert.ToInt16 limits the result to -32768..32767. A larger value, such as 40000,
          // throws and gives false.
          SequenceNumberValue = Convert.ToInt16(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }
    
    /// <summary>
    /// This method gets the value of the general item TotalRecordingTime in the header file.
    /// </summary>
    /// <param name="TotalRecordingTimeValue"></param>
    /// <returns></returns>
    public bool GetHeaderTotalRecordingTime(ref long TotalRecordingTimeValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("TotalRecordingTime");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
        
        try
        {
          // This uses the same rounding and int range as LineLength. Text that is not a number
          // gives false.
          TotalRecordingTimeValue = Convert.ToInt32(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }
    
    /// <summary>
    /// This method gets the value of the general item PreTrigRecordingTime in the header file.
    /// </summary>
    /// <param name="PreTrigRecordingTimeValue"></param>
    /// <returns></returns>
    public bool GetHeaderPreTrigRecordingTime(ref long PreTrigRecordingTimeValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("PreTrigRecordingTime");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
        
        try
        {
          PreTrigRecordingTimeValue = Convert.ToInt32(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }
    
    /// <summary>
    /// This method gets the value of the general item PostFaultRecordingTime in the header file.
    /// </summary>
    /// <param name="PostFaultRecordingTimeValue"></param>
    /// <returns></returns>
    public bool GetHeaderPostFaultRecordingTime(ref long PostFaultRecordingTimeValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("PostFaultRecordingTime");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
        
        try
        {
          PostFaultRecordingTimeValue = Convert.ToInt32(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// This method gets the value of the general item RecordingTimeLimitSetting in the header file.
    /// </summary>
    /// <param name="RecordingTimeLimitSettingValue"></param>
    /// <returns></returns>
    public bool GetHeaderRecordingTimeLimitSetting(ref long RecordingTimeLimitSettingValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.GeneralData.GetItem("RecordingTimeLimitSetting");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
        
        try
        {
          RecordingTimeLimitSettingValue = Convert.ToInt32(Convert.ToDouble(CheckDecimal(generalItemValue)));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }
    
    //---------------------------------------------------------------
    public bool GetHeaderFaultLocDistanceToFault(ref double FaultLocDistanceToFaultValue)
    {
      string generalItemValue = "";
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.FaultLocationData.GetItem("FaultLocDistanceToFault");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        generalItemValue = generalItem.Value;
			
        // "Not applicable" maps to -1.0 here as well.
        if(generalItemValue == "Not applicable")
          generalItemValue = "-1";
        try
        {
          // The value stays a double and is not rounded, so "3,75" gives 3.75 in a culture that
          // uses "." as the decimal separator.
          FaultLocDistanceToFaultValue = Convert.ToDouble(CheckDecimal(generalItemValue));
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }
    
    //---------------------------------------------------------------
    public bool GetHeaderFaultLocFaultedLoop(ref string FaultLocFaultedLoopValue)
    {
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.FaultLocationData.GetItem("FaultLocFaultedLoop");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        FaultLocFaultedLoopValue = generalItem.Value;
        return true;
      }
      return false;
    }
    
    //---------------------------------------------------------------
    public bool GetHeaderFaultLocDirectionToFault(ref string FaultLocDirectionToFaultValue)
    {
      HeaderGeneralItem generalItem;
      try
      {
        generalItem = fDataProvider.HeaderData.FaultLocationData.GetItem("FaultLocDirectionToFault");
      }
      catch
      {
        return false;
      }
      if (generalItem!=null)
      {
        FaultLocDirectionToFaultValue = generalItem.Value;
        return true;
      }
      return false;
    }
    
         
    //---------------------------------------------------------------
    // Private methods:
    
    private string CheckDecimal(string strValue)
    {
      // Every comma or period is treated as the decimal separator of the current culture. So a
      // value that contains grouping separators, such as "1,234.5", becomes "1.234.5" and will not
      // parse.
      string outstr = "";
      NumberFormatInfo nfi = null;
		
      CultureInfo ci = CultureInfo.CurrentCulture;
      nfi = (NumberFormatInfo)ci.NumberFormat.Clone();
      // Only the separator is read here, so the cloned format is not otherwise used.
      if(nfi.NumberDecimalSeparator == ".")
      {
        outstr = strValue.Replace(',', '.');
      }
      else
      {
        outstr = strValue.Replace('.', ',');
      }
		
      return outstr;
    }
   /// <summary>
    /// This constructor initiates an object with header data and a ComtradeDataProvider to handle the actual dark file.
    /// </summary>
    /// <param name="comtradeFilePath">Folder where instantiated dark file resides.</param>
    /// <param name="comtradeFileName">The name of the dark file.</param>
    /// <param name="headerData">Collection of header file data.</param>
    public ComtradeData(string comtradeFilePath,string comtradeFileName, HeaderData headerData)
    {
      // The provider must exist before the channel collections, because both are built from it.
      fDataProvider = new ComtradeDataProvider(comtradeFilePath, comtradeFileName, headerData);


      fAnalogueChannels=new AnalogueChannels(fDataProvider);
      fBinaryChannels=new BinaryChannels(fDataProvider);
   
	}

    //---------------------------------------------------------------------//
    //---- METHODS -----------------------------------------------------//
    //---------------------------------------------------------------------//
    
    public void GetChannelDataSampleBased(ArrayList recordTimeStamps, ArrayList recordSamples)
    {
      fDataProvider.GetChannelDataSampleBased(recordTimeStamps, recordSamples);
    }

    /// <summary>
    /// rateNumber and both ref values are passed straight to the provider. Their ranges and their
    /// behaviour on failure are set there.
    /// </summary>
    public void GetSampleRateInfo(int rateNumber, ref double sampleRate, ref long lastSampleNumber)
    {
      fDataProvider.GetSampleRateInfo(rateNumber, ref sampleRate, ref lastSampleNumber);
    }
  }
}
