using System;
using System.Globalization;

namespace DRAVEVIO.PCM.Common
{
  /// <summary>
  /// The PCM localisation helper: holds the culture, the module name, the id of the
  /// message box caption and the language folder a module reads its texts from.
  /// </summary>
  public class Resources
  {
    /// <summary>
    /// The language folders of the PCM modules.
    /// </summary>
    public enum LanguageFolders
    {
      /// <summary>
      /// This is the only language folder defined. A module with its own text folder needs a new
      /// member here.
      /// </summary>
      TimeDiagramModule
    }

    private CultureInfo fCulture;
    private string fModuleName;
    private string fCaptionID;
    private bool fShowMessages;
    private LanguageFolders fLanguageFolder;

    /// <summary>
    /// Stores the five arguments as given. Nothing is checked here, so null values are kept.
    /// </summary>
    public Resources(CultureInfo culture, string moduleName, string captionID, bool showMessages, LanguageFolders languageFolder)
    {
      fCulture = culture;
      fModuleName = moduleName;
      fCaptionID = captionID;
      fShowMessages = showMessages;
      fLanguageFolder = languageFolder;
    }
  }
}
