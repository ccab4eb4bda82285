/*
 * Loads a header XML file and a header map XML file, and exposes the header's sections as lists.
 * General and fault-location sections become lists of DataItem name/value pairs. Analogue, binary
 * and event sections become one DataItems per element, holding all of that element's attributes.
 * Each public getter first reads the raw section from the header root. When a map root is present,
 * it then renames the items through the map. Every name/value item must have a map entry, but a
 * channel attribute without one is dropped. Map Translation entries can replace values and set
 * units, and values under the mapped names TrigDateTime and DateTime are reformatted.
 */
using System;
using System.Collections;
using System.Xml;
using System.Globalization;

namespace DRAVEVIO.PCM.Common.CR.DataProvider
{
  /// <summary>
  /// This class contains functionality to read the headerfile.
  /// </summary>
  public class HeaderDataProvider
	{
    /// <summary>
    /// Root of the map document. Map entries are matched on their Value attribute, and their Name
    /// attribute gives the new item name.
    /// </summary>
    XmlElement  fHeaderMapFile=null;
    /// <summary>
    /// Root of the header document, queried with relative paths such as generals/general.
    /// </summary>
    XmlElement  fComtradeHeaderFile=null;

    /// <summary>
    /// Constructor for capturing XmlElements of header and header map files for future use.
    /// </summary>
    /// <param name="headerFileName">XMLFile for holding the header data.</param>
    /// <param name="headerMapFileName">XML file for holding the header mapping information.</param>
    internal HeaderDataProvider(string headerFileName, string headerMapFileName)
    {
      XmlDocument doc;
      try
      {
        // The map file is loaded before the header file, so a bad map is reported first. Each
        // failure is rethrown as an ApplicationException that names the file and keeps the cause
        // as its inner exception.
        doc=new XmlDocument();
        doc.Load(headerMapFileName);
        fHeaderMapFile = doc.DocumentElement; 
      }
      catch(Exception e)
      {
        throw new ApplicationException("Unable to load header map file: "+headerMapFileName+".", e);
      }
      
      try
      {
        doc=new XmlDocument();
        doc.Load(headerFileName);
        fComtradeHeaderFile=doc.DocumentElement;
      }
      catch(Exception e)
      {
        throw new ApplicationException("Unable to load comtrade header file: "+headerFileName+".", e);
      }


    }

    /// <summary>
    /// This method parses header file section generals.
    /// </summary>
    /// <returns></returns>
    public ArrayList GetGeneralData()
    {
      // General items are mapped against General/GeneralTag. Every header general must have an
      // entry there, or the call throws.
      ArrayList returnArrayList=GetNameValueTypeData("generals", "general");
      if(fHeaderMapFile!=null)
      {
        ApplyHeaderMapFileToNameValueData("General", "GeneralTag", returnArrayList);
      }
      return returnArrayList;    
    }
 
    /// <summary>
    /// This method parses a header file section holding name/value items.
    /// </summary>
    /// <returns></returns>
    private ArrayList GetNameValueTypeData(string sectionParent, string sectionChild)
    {
      
      string xpath=sectionParent+"/"+sectionChild;
      XmlNodeList xnList=fComtradeHeaderFile.SelectNodes(xpath);
      // An empty section is an error here, unlike GetChannelData, which returns an empty list.
      if(xnList.Count==0)
      {
        throw new ApplicationException("No data found in header file section: "+xpath+".");
      }
      
      ArrayList returnList = new ArrayList();
      foreach(XmlNode xn in xnList)
      {
        DataItem nvpair = new DataItem();    
        // Both attributes are required. Unit and Type start empty and are only filled in by the
        // map step.
        CheckAttribute(xn, xpath, "name");
        CheckAttribute(xn, xpath, "value");
        
        nvpair.Name  =   GetAttribute(xn, "name");
        nvpair.Value =   GetAttribute(xn, "value");
        nvpair.Unit = "";
        nvpair.Type = ""; 
        returnList.Add(nvpair);
      }
      return returnList;    
    }

   
    /// <summary>
    /// This method parses header file for section faultlocations.
    /// </summary>
    /// <returns></returns>
    public ArrayList GetFaultLocationData()
    {
      ArrayList returnArrayList=GetNameValueTypeData("faultlocations", "faultlocation");
      if(fHeaderMapFile!=null)
        ApplyHeaderMapFileToNameValueData("faultlocations", "faultlocation", returnArrayList);
      return returnArrayList;    
    }

    /// <summary>
    /// This method parses header file for section analoguechannel.
    /// </summary>
    /// <returns></returns>
    public ArrayList GetAnalogueData()
    {
      ArrayList returnArrayList=GetChannelData("analoguechannels", "analoguechannel");
      if(fHeaderMapFile!=null)
      {
        // The result holds one DataItems per channel element, renamed through
        // Channels/AnalogueChannels/AnalogueChannel.
        ApplyHeaderMapFileToChannelData("Channels/AnalogueChannels", "AnalogueChannel", returnArrayList);
      }          
      return returnArrayList;    
    }

    /// <summary>
    /// This method parses header file for section binarychannels.
    /// </summary>
    /// <returns></returns>
    public ArrayList GetBinaryData()
    {
      ArrayList returnArrayList=GetChannelData("binarychannels", "binarychannel");
      if(fHeaderMapFile!=null)
      {
        ApplyHeaderMapFileToChannelData("Channels/BinaryChannels", "BinaryChannel", returnArrayList);
      }          
      return returnArrayList;    
    }


    /// <summary>
    /// This method parses header file for section channels.
    /// </summary>
    /// <returns></returns>
    private ArrayList GetChannelData(string sectionParent, string sectionChild)
    {
      // Each matching element becomes one DataItems, with one DataItem per attribute carrying the
      // name and value as written. No attribute is required, and a missing section yields an empty
      // list, so a header without this kind of data is accepted.
      string xpath=sectionParent+"/"+sectionChild;
      ArrayList returnList = new ArrayList();
      XmlNodeList xnList=fComtradeHeaderFile.SelectNodes(xpath);
      if(xnList.Count==0)
      {
        return returnList;
      }
      
      foreach(XmlNode xn in xnList)
      {
        DataItems items = new DataItems();     
        foreach(XmlAttribute xa in xn.Attributes)
        {
          items.Add(new DataItem(xa.Name, xa.Value));
        }
        returnList.Add(items);
      }
        
      return returnList;
    }
    
    /// <summary>
    /// This method parses header file for section events.
    /// </summary>
    /// <returns></returns>
    public ArrayList GetEventData()
    {
      // Events take the same attribute-per-item form as channels and are mapped under
      // Events/Event.
      ArrayList returnArrayList=GetChannelData("events", "event");
      if(fHeaderMapFile!=null)
        ApplyHeaderMapFileToChannelData("Events", "Event", returnArrayList);    
      return returnArrayList;    
    }   

    /// <summary>
    /// Each item is renamed through the first map entry whose Value equals its header name, and
    /// Type comes from Datatype or stays empty. For example, header item a = x, with map entry
    /// Value="a", Name="B" and a Translation key "x" with value "y", becomes B = y.
    /// </summary>
    private void ApplyHeaderMapFileToNameValueData(string sectionParent, string sectionChild, ArrayList headerDataList)
    {
      foreach(DataItem gi in headerDataList)
      {
        if(fHeaderMapFile==null)
        {
          throw new ApplicationException("Header Map file not initiated!");
        }
        
        string xpath=sectionParent+"/"+sectionChild;
        XmlNodeList xnList=fHeaderMapFile.SelectNodes(xpath);
        if(xnList==null || xnList.Count==0)
        {
          throw new ApplicationException("Incorrect header map file. No data found in element: "+xpath);
        }
        
        bool found=false;
        foreach(XmlNode xn in xnList)
        {
          string xvalue=GetAttribute(xn, "Value");
          string xname=GetAttribute(xn, "Name");
          string xtype = "";
          if(xn.Attributes["Datatype"] != null)
            xtype=GetAttribute(xn, "Datatype");
          // The comparison is exact and case-sensitive on the header's original name.
          if(xvalue==gi.Name)
          {
            gi.Name=xname;            
            // Translation runs before the date reformat, so the date conversion sees the
            // translated value.
            ApplyHeaderMapFileTranslation(xn, gi);
            gi.Type=xtype;
            if(gi.Name=="TrigDateTime")
              gi.Value = ConvertDateString(gi.Value);         
            found = true;
            break;
          }
        }
        if(!found) // did not find value
        {
          // gi.Name still holds the unmapped header name here, because renaming only happens on a
          // match.
          throw new ApplicationException("Incorrect Map file. Header element name missing in map file: "+gi.Name+".");
        }
      }
    }
    
    private void ApplyHeaderMapFileToAnalogueData( ArrayList headerDataList)
    {
      string xpath="Channels/AnalogueChannels/AnalogueChannel";
      if(fHeaderMapFile==null)
      {
        throw new ApplicationException("Header Map file not initiated!");
      }
      
      XmlNodeList xnList=fHeaderMapFile.SelectNodes(xpath);
      if(xnList==null || xnList.Count==0)
      {
        throw new ApplicationException("Incorrect header map file. No analogue channel data found in element: "+xpath);
      }
      
      foreach(DataItems analogueItems in headerDataList)
      {
        foreach (DataItem analogueItem in analogueItems)
        {
          analogueItem.Name = GetHeaderChannelMapName(analogueItem.Name, xnList);
        }
      }
    }

   
    /// <summary>
    /// Unlike name/value mapping, an attribute without a map entry is not an error: it is removed
    /// from its channel. Only mapped attributes survive, under their new names. For example,
    /// attributes {id, x} with a map entry only for id leave the channel with a single renamed
    /// item.
    /// </summary>
    private void ApplyHeaderMapFileToChannelData(string sectionParent, string sectionChild, ArrayList headerDataList)
    {
      string xpath=sectionParent+"/"+sectionChild;
      if(fHeaderMapFile==null)
      {
        throw new ApplicationException("Header Map file not initiated!");
      }
      
      XmlNodeList xnList=fHeaderMapFile.SelectNodes(xpath);
      if(xnList==null || xnList.Count==0)
      {
        throw new ApplicationException("Incorrect header map file. No channel data found in element: "+xpath);
      }
      
      foreach(DataItems channelItemsIn in headerDataList)
      {
        DataItems channelItemsOut = new DataItems();
        foreach (DataItem channelItem in channelItemsIn)
        {
          string newName = GetHeaderChannelMapName(channelItem.Name, xnList);
          if(newName == null)
          {
            channelItemsOut.Add(channelItem);
            continue;
          }
          else
          {
            channelItem.Name = newName;
            // The test uses the new name, so an attribute is only date-reformatted if the map
            // renames it to DateTime.
            if(channelItem.Name == "DateTime")
            {
              channelItem.Value = ConvertDateString(channelItem.Value);
            }
          }
        }
        // Removal waits until after the inner loop so that channelItemsIn is not changed while it
        // is being enumerated.
        foreach(DataItem channelItem in channelItemsOut)
        {
          channelItemsIn.Remove(channelItem);
        }
      }
    }

    /// <summary>
    /// Returns the Name of the first map node whose Value equals headerName, or null when none
    /// matches. The caller treats null as the signal to drop the item. Every map node scanned
    /// before a match must carry both attributes, or GetAttribute throws.
    /// </summary>
    private string GetHeaderChannelMapName(string headerName, XmlNodeList xnMapFileAnalogueList)
    {
      foreach (XmlNode xnMapFileAnalogue in xnMapFileAnalogueList)
      {
        string xvalue=GetAttribute(xnMapFileAnalogue, "Value");
        string xname=GetAttribute(xnMapFileAnalogue, "Name");
        if(xvalue==headerName)
        {
          return xname;
        }
      }
      return null;
    }


    /// <summary>
    /// Translation is optional. A non-empty Unit attribute sets the item's unit. Then the first
    /// Translation/Value child whose key equals the current value replaces it, and a value with no
    /// matching key stays as it is.
    /// </summary>
    private void ApplyHeaderMapFileTranslation(XmlNode xn, DataItem gi)
    {
      XmlNode node=xn.SelectSingleNode("Translation");
      if(node==null) 
        return;
        
      XmlAttribute xatt=node.Attributes["Unit"];
      if(xatt!=null && xatt.Value.Length>0)
      {
        gi.Unit=xatt.Value;        
      }         
      
      XmlNodeList xnList = xn.SelectNodes("Translation/Value");
      if(xnList==null) 
        return;
      
      foreach(XmlNode xnTrans in xnList)
      {
        
        string key=GetAttribute(xnTrans, "key");
        string value=GetAttribute(xnTrans, "value");
        if(key == gi.Value)
        {
          gi.Value=value;
          return;
        }
      }
    }
  
    
    private void CheckAttribute(XmlNode xn, string section, string attribute)
    {
      if(xn.Attributes[attribute]==null)
      {
        throw new ApplicationException(section+" element attribute is missing: "+attribute+".");
      }
    }


    /// <summary>
    /// A missing attribute throws inside the try. The catch rewraps it, so the caller gets an
    /// ApplicationException whose inner exception carries the first message.
    /// </summary>
    private string GetAttribute(XmlNode xn, string attributeName)
    {
      try
      {
        string s="";
        XmlAttribute att=xn.Attributes[attributeName];
        if(att==null)
        {
          throw new ApplicationException("Attribute is missing: "+attributeName+". Element: "+xn.Name+".");
        }
        s=att.Value;
        return s;
      }      
      catch (Exception e)
      {
        throw new ApplicationException("Unable to fetch attribute: "+attributeName+". Element: "+xn.Name+".",e);
      }
    }

    private DateTime ConvertHeaderFileDateTime( string HeaderFileDateTime)
    {
      try
      {
        string[] strTimeDateArray = HeaderFileDateTime.Split(new Char[]{ ','});
        string[] dateStrArray = strTimeDateArray[0].Split(new Char[]{ '/'});
        string[] timeStrArray = strTimeDateArray[1].Split(new Char[]{ ':'});
        int nDay;
        int nMonth;
        int nYear;
        if(dateStrArray.Length == 3)
        {
          nDay = Convert.ToInt32(dateStrArray[0]);
          nMonth = Convert.ToInt32(dateStrArray[1]);
          if(Convert.ToInt32(dateStrArray[2]) >= 100)
            nYear = Convert.ToInt32(dateStrArray[2]);
          else
            if(Convert.ToInt32(dateStrArray[2]) < 100 && Convert.ToInt32(dateStrArray[2]) > 70 )
              nYear = Convert.ToInt32("19"+dateStrArray[2]);
            else
              nYear = Convert.ToInt32("20"+dateStrArray[2]);            
        }
        else
        {
          throw new ApplicationException("HeaderFile date info incorrect syntax: " +HeaderFileDateTime + ".");
        }
        int nHour;
        int nMin;
        int nSec;
        int nMSec;
        if(strTimeDateArray.Length == 2)
        {
          if(timeStrArray.Length == 3)
          {
            nHour = Convert.ToInt32(timeStrArray[0]);        
            nMin = Convert.ToInt32(timeStrArray[1]);
            string tmp=timeStrArray[2];
            string[] fStr = tmp.Split(new Char[]{'.'});
            nSec = Convert.ToInt32(fStr[0]);
            string strMillisecond=fStr[1];
            
            if(strMillisecond.Length < 3)
             strMillisecond = strMillisecond.PadRight(3, '0');
            else
             if(strMillisecond.Length > 3)
              strMillisecond = strMillisecond.Substring(0,3);
            
            nMSec = Convert.ToInt32(strMillisecond);
          }
          else
          {
            throw new ApplicationException("HeaderFile date and time info incorrect syntax: " +HeaderFileDateTime + ".");
          }
        }
        else
        {
          nHour = 0;
          nMin = 0;
          nSec = 0;
          nMSec = 0;
        }
        
        DateTime abc = new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec, nMSec);
        return abc;
      }
      catch (Exception e)
      {
        throw new ApplicationException("Failed to convert HeaderFile date time format to internal DateTime format: " +HeaderFileDateTime + ".", e);
      }
    }

    /// <summary>
    /// Converts date/time/frac to general format.
    /// Because of phase instruments the date (only date) can be given as dd/mm/yyyy or
    /// mm/dd/yyyy. We need to check both formats and act correctly. If the date is 
    /// not changed it means that the date format is not recognized and standard format 
    /// should be used insted.
    /// Requirements: 
    ///   The date max be of type:
    ///      nn/nn/yyyy,hh:mm:ss.mmm      
    ///   i.e. unchanged comtrade or
    ///      dd/mm/yyyy,hh:mm:ss.mmm
    ///   or   
    ///      mm/dd/yyyy,hh:mm:ss.mmm
    /// </summary>
    /// <param name="inStrDate">The original date/time/frac string to be converted</param>
    /// <returns></returns>
    private static string ConvertDateString(string inStrDate)
    {
      
      try
      {
        DateTimeFormatInfo dtFormat = new DateTimeFormatInfo();
        dtFormat.FullDateTimePattern = DateTimePatterns.Comtrade1999;
        // The "F" specifier makes ParseExact use the FullDateTimePattern set above. The input must
        // therefore match Comtrade1999 exactly, apart from whitespace, and is read with the
        // culture-independent format info that new DateTimeFormatInfo() gives.
        DateTime dt = DateTime.ParseExact(inStrDate, "F", dtFormat, DateTimeStyles.AllowWhiteSpaces);
        return dt.ToString(DateTimePatterns.ExtendedFullDateTime);
      }
      catch
      {
        // Any parse failure returns the input unchanged, so an unrecognised date passes through as
        // written instead of stopping the mapping.
        return inStrDate;
      }
    }

  }
}
