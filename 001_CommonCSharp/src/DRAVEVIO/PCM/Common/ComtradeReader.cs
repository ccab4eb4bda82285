using System;
using System.Globalization;
using System.IO;

using DRAVEVIO.PCM.Common;
using DRAVEVIO.PCM.Common.CR.DataProvider;

using System.Reflection;

namespace DRAVEVIO.PCM.Common
{
  /// <summary>
  /// This is the entrance class for the ComtradeReader class.
  /// After declaring an object of the class ComtradeReader,
  /// and passing the necessary parameters to the constructor
  /// the resulting object will hold header and comtrade data for
  /// the instance dark file specified.
  /// </summary>
  public class ComtradeReader
  {
    /// <summary>
    /// This is static, so all readers share one resource object, and each new reader replaces it
    /// with one for its own culture.
    /// </summary>
    static Resources        fResources = null;
   
    internal static Resources Resources
    {
      get{return fResources;}
    }
    /// <summary>
    /// Fetches an instance of the RecordingData class containing header and dat- data belonging to the 
    /// instantiated dark file.
    /// </summary>
    public RecordingData ComtradeRecording
    {
      get {return fComtradeRecording;}
    }
    
    /// <summary>
    /// This is static and public, so it holds the setting of the most recently constructed reader
    /// for every instance.
    /// </summary>
    public static bool fIncludeDAT = false;
      
    private RecordingData fComtradeRecording=null;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="currentPCMculture">Culture info object to use in dataprovider.</param>
    /// <param name="comtradeFilePath">Path to comtrade dark file.</param>
    /// <param name="comtradeFileName">The short filename of the comtrade dark file, i.e not including ".dat" and ".cfg".</param>
    /// <param name="headerMapFileName">Full path and filename to the header map file.</param>
    /// <param name="includeDAT">Includes a read of the whole dat file if true.</param>
    public ComtradeReader(CultureInfo currentPCMculture, string comtradeFilePath, string comtradeFileName, string headerMapFileName, bool includeDAT)
    {
      // Resources are built before the parameters are checked. A failure here is wrapped with the
      // original exception as the inner exception.
      InitResources(currentPCMculture);

      // File names are later joined by plain string concatenation, so the folder must end with a
      // backslash.
      if(!comtradeFilePath.EndsWith("\\"))
      {
        comtradeFilePath+="\\";
      }
      CheckParameters(comtradeFilePath, comtradeFileName, headerMapFileName);

      // This is assigned before RecordingData is created, so anything read during that
      // construction sees this call's value.
      fIncludeDAT = includeDAT;
	  
      fComtradeRecording = new RecordingData(comtradeFilePath, comtradeFileName, headerMapFileName);
    }

    private void CheckParameters(string comtradeFilePath, string comtradeFileName, string headerMapFileName)
    {
      if(comtradeFilePath==null || !Directory.Exists(comtradeFilePath))
      {
        throw new ApplicationException("Path to comtrade file not valid: "+comtradeFilePath+".");
      }
      if(comtradeFileName==null || comtradeFileName.Length==0)
      {
        throw new ApplicationException("Comtrade file name parameter not set!");
      }

      string comtradeFile = comtradeFilePath+comtradeFileName;
      // An exception is thrown only when exactly one file of the pair exists. When neither file
      // exists, no exception is thrown here.
      if(!File.Exists(comtradeFile+".cfg") && File.Exists(comtradeFile+".dat"))
      {
        throw new ApplicationException("Comtrade config (.cfg) file is missing. Both config and datafile for a specific recording must be present at the same time!");
      }
      if(File.Exists(comtradeFile+".cfg") && !File.Exists(comtradeFile+".dat"))
      {
        throw new ApplicationException("Comtrade data (.dat) file is missing. Both config and datafile for a specific recording must be present at the same time!");
      }
    }

    private void InitResources(System.Globalization.CultureInfo currentPCMculture)
    {
      try
      {
        fResources = new Resources(currentPCMculture, "Time Diagram Module", "MODULE_TD_GeneralMessageBoxCaption", true, Resources.LanguageFolders.TimeDiagramModule);
      }
      catch(Exception e)
      {
        throw new ApplicationException("Unable to initialize resource object!",e);
      }
    }

  }
}
