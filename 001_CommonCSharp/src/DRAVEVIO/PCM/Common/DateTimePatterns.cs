using System;

namespace DRAVEVIO.PCM.Common
{
  /// <summary>
  /// Date and time patterns of the PCM.
  /// </summary>
  public class DateTimePatterns
  {
    /// <summary>
    /// Date and time of a COMTRADE 1999 file: dd/mm/yyyy,hh:mm:ss.ffffff
    /// </summary>
    public const string Comtrade1999 = "dd/MM/yyyy,HH:mm:ss.FFFFFF";
    /// <summary>
    /// The full date and time, with milliseconds.
    /// </summary>
    public const string ExtendedFullDateTime = "yyyy-MM-dd HH:mm:ss.fff";
  }
}
