/*
 * Console program that reads one COMTRADE recording and prints its configuration, its samples and,
 * when there is one, its header data. Main needs at least a folder and a base name. It hands them,
 * with an optional map file, to ComtradeReader, then prints the ComtradeData fields, every
 * analogue and binary channel, each sample rate, the sample table and finally the header sections
 * through PrintChannels. A missing header ends the run after the samples with exit code 0; only
 * too few arguments give 1.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

using DRAVEVIO.PCM.Common;
using DRAVEVIO.PCM.Common.Comtrade;

namespace ComtradeExample
{
  /// <summary>
  /// Reads a COMTRADE recording through ComtradeReader and prints what it holds.
  /// Usage: ComtradeExample folder baseName [mapFile]
  /// </summary>
  class Program
  {
    static int Main(string[] args)
    {
      if (args.Length < 2)
      {
        Console.WriteLine("usage: ComtradeExample folder baseName [mapFile]");
        return 1;
      }
      // With no third argument an empty string, not null, is passed as the map file name.
      string mapFile = args.Length > 2 ? args[2] : "";
      // Path.GetFullPath makes the folder absolute against the current directory before
      // ComtradeReader sees it.
      RecordingData recording = new ComtradeReader(CultureInfo.CurrentCulture, Path.GetFullPath(args[0]), args[1], mapFile, true).ComtradeRecording;
      ComtradeData data = recording.ComtradeData;

      Console.WriteLine("Station:        " + data.StationName);
      Console.WriteLine("Device:         " + data.RecordingDeviceID);
      Console.WriteLine("Revision:       " + data.ComtradeRevisionYear);
      Console.WriteLine("Frequency:      " + data.SystemFrequency);
      Console.WriteLine("Channels:       " + data.NumberOfChannels + " (" + data.NumberOfAnalogueChannels + "A, " + data.NumberOfBinaryChannels + "D)");
      for (int i = 0; i < data.AnalogueChannels.Count; i++)
      {
        AnalogueChannel ac = data.AnalogueChannels[i];
        Console.WriteLine("  A" + ac.Index + " " + ac.ChannelID + " [" + ac.Units + "] no " + ac.ChannelNo + " a=" + ac.Multiplier + " b=" + ac.ChannelOffset + " skew=" + ac.Skew);
      }
      for (int i = 0; i < data.BinaryChannels.Count; i++)
      {
        BinaryChannel bc = data.BinaryChannels[i];
        Console.WriteLine("  D" + bc.Index + " " + bc.ChannelID + " no " + bc.ChannelNo);
      }
      // Sample rates are numbered from 1, so the loop runs up to NumberOfSampleRates inclusive;
      // both results come back through ref, hence the zero start values.
      for (int rate = 1; rate <= data.NumberOfSampleRates; rate++)
      {
        double sampleRate = 0;
        long lastSample = 0;
        data.GetSampleRateInfo(rate, ref sampleRate, ref lastSample);
        Console.WriteLine("Sample rate " + rate + ":  " + sampleRate + " Hz up to sample " + lastSample);
      }
      Console.WriteLine("First sample:   " + data.DateTimeOfFirstDataValue.ToString("yyyy-MM-dd HH:mm:ss.fff"));
      Console.WriteLine("Trigger:        " + data.DateTimeOfTriggerPoint.ToString("yyyy-MM-dd HH:mm:ss.fff"));
      Console.WriteLine(".dat encoding:  " + (data.IsDatFileAsciiEncoded ? "ASCII" : "BINARY") + ", time factor " + data.TimeStampMultiplicationFactor);

      ArrayList timeStamps = new ArrayList();
      ArrayList samples = new ArrayList();
      // Both lists are filled by this call; the loop below pairs time stamps and samples by index
      // and takes its count from samples.
      data.GetChannelDataSampleBased(timeStamps, samples);
      for (int i = 0; i < samples.Count; i++)
      {
        Console.WriteLine("  t=" + timeStamps[i] + ": " + samples[i]);
      }

      HeaderData header = recording.HeaderInfo;
      if (header == null)
      {
        Console.WriteLine("No header (.hdr with its map file) read.");
        return 0;
      }
      foreach (HeaderGeneralItem item in header.GeneralData)
      {
        Console.WriteLine("General:        " + item.Name + " = " + item.Value);
      }
      foreach (HeaderGeneralItem item in header.FaultLocationData)
      {
        Console.WriteLine("Fault location: " + item.Name + " = " + item.Value);
      }
      PrintChannels("Analogue", header.AnalogueData);
      PrintChannels("Binary", header.BinaryData);
      PrintChannels("Event", header.EventData);
      return 0;
    }

    /// <summary>
    /// One line per header item: the title, then each column as name=value, for example "Event:
    /// Name=Trip Time=12.5" for an item with two columns.
    /// </summary>
    static void PrintChannels(string title, HeaderChannels channels)
    {
      foreach (HeaderChannelItem item in channels)
      {
        string line = title + ":";
        foreach (HeaderChannelColumn column in item.Columns)
        {
          line += " " + column.Name + "=" + column.Value;
        }
        Console.WriteLine(line);
      }
    }
  }
}
