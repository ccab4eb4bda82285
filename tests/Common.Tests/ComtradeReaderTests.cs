/*
 * Checks that ComtradeReader turns COMTRADE recordings, kept in a Recordings folder beside the
 * test binaries, into a RecordingData. It covers the configuration, the samples and time stamps
 * and, when a map file is given, the .hdr header as that map translates it. Every read goes
 * through Read, which passes the invariant culture to the reader. Tests that edit or leave out
 * files first copy the recording with CopyRecording into a fresh temporary folder, so the shared
 * recordings are not touched.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using DRAVEVIO.PCM.Common;
using DRAVEVIO.PCM.Common.Comtrade;
using Xunit;

namespace Common.Tests
{
  public class ComtradeReaderTests
  {
    static readonly string Recordings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Recordings");

    /// <summary>
    /// An empty map path reads the recording without a map; the last argument is true in every
    /// test.
    /// </summary>
    static RecordingData Read(string folder, string name, string map)
    {
      return new ComtradeReader(CultureInfo.InvariantCulture, folder, name, map, true).ComtradeRecording;
    }

    /// <summary>
    /// Each call makes a new folder named after a fresh Guid, so runs do not share files. Only the
    /// listed extensions are copied, which lets a test leave out the .dat, .cfg or .hdr.
    /// </summary>
    static string CopyRecording(string name, params string[] extensions)
    {
      string dir = Path.Combine(Path.GetTempPath(), "comtrade-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      foreach (string ext in extensions)
        File.Copy(Path.Combine(Recordings, name + ext), Path.Combine(dir, name + ext));
      return dir;
    }

    [Fact]
    public void ReadsA1999RecordingWithItsHeader()
    {
      RecordingData recording = Read(Recordings, "rec1999", Path.Combine(Recordings, "rec1999.map"));
      ComtradeData data = recording.ComtradeData;

      Assert.Equal("Substation North", data.StationName);
      Assert.Equal("REF542plus-7", data.RecordingDeviceID);
      Assert.Equal(1999, data.ComtradeRevisionYear);
      Assert.Equal(3, data.NumberOfChannels);
      Assert.Equal(2, data.NumberOfAnalogueChannels);
      Assert.Equal(1, data.NumberOfBinaryChannels);
      Assert.Equal(50.0, data.SystemFrequency);
      Assert.True(data.IsDatFileAsciiEncoded);

      AnalogueChannel ua = data.AnalogueChannels[1];
      Assert.Equal("UA", ua.ChannelID);
      Assert.Equal("kV", ua.Units);
      Assert.Equal(0.1, ua.Multiplier);
      Assert.Equal(0.5, ua.ChannelOffset);
      Assert.Equal(0.25, ua.Skew);
      Assert.Equal(12, ua.ChannelNo);                       // channel number from the .hdr
      Assert.Equal("Trip", data.BinaryChannels[0].ChannelID);
      Assert.Equal(31, data.BinaryChannels[0].ChannelNo);

      double rate = 0;
      long last = 0;
      // The call takes rate index 1 and fills both refs: 1000 samples per second, up to sample
      // number 4.
      data.GetSampleRateInfo(1, ref rate, ref last);
      Assert.Equal(1000.0, rate);
      Assert.Equal(4, last);
      Assert.Equal(new DateTime(2002, 1, 17, 0, 0, 28, 10), data.DateTimeOfFirstDataValue);
      // The trigger lies 2 ms after the first sample, at 28.012 s against 28.010 s.
      Assert.Equal(new DateTime(2002, 1, 17, 0, 0, 28, 12), data.DateTimeOfTriggerPoint);

      ArrayList stamps = new ArrayList(), samples = new ArrayList();
      data.GetChannelDataSampleBased(stamps, samples);
      // COMTRADE time stamps are in microseconds. At 1000 samples per second the samples lie 1000
      // apart, giving 0, 1000, 2000 and 3000.
      Assert.Equal(new object[] { "0", "1000", "2000", "3000" }, stamps.ToArray());
      // Each sample is one comma-joined string: the two analogue values, then the one binary
      // value, in channel order.
      Assert.Equal("200,-40,1", samples[1]);

      long lineLength = 0, recordingNumber = 0;
      string trigChannel = null, loop = null;
      double distance = 0;
      Assert.True(data.GetHeaderLineLength(ref lineLength));
      Assert.Equal(13, lineLength);
      Assert.True(data.GetHeaderTrigChannel(ref trigChannel));
      Assert.Equal("IA", trigChannel);                      // translated by the map
      Assert.True(data.GetHeaderRecordingNumber(ref recordingNumber));
      Assert.Equal(42, recordingNumber);
      Assert.True(data.GetHeaderFaultLocDistanceToFault(ref distance));
      Assert.Equal(3.5, distance);
      Assert.True(data.GetHeaderFaultLocFaultedLoop(ref loop));
      Assert.Equal("L1-E", loop);
      // General header items keep the text they were read with; this is the same instant as
      // DateTimeOfTriggerPoint above.
      Assert.Equal("2002-01-17 00:00:28.012", recording.HeaderInfo.GeneralData.GetItem("TrigDateTime").Value);
    }

    [Fact]
    public void Reads1991ConfigurationWithBinaryData()
    {
      // An empty map path: the 1991 recording is read from its .cfg and .dat alone.
      ComtradeData data = Read(Recordings, "rec1991", "").ComtradeData;

      Assert.Equal(1991, data.ComtradeRevisionYear);
      Assert.False(data.IsDatFileAsciiEncoded);
      // The 1991 layout has no time-stamp multiplier, so the factor reads as 1.0.
      Assert.Equal(1.0, data.TimeStampMultiplicationFactor);
      // 1991 dates are mm/dd/yy
      Assert.Equal(new DateTime(2002, 1, 17, 10, 15, 30, 500), data.DateTimeOfFirstDataValue);
      // With two binary channels, each three-value sample below holds one analogue value and two
      // binary ones.
      Assert.Equal("Start", data.BinaryChannels[0].ChannelID);
      Assert.Equal("Trip", data.BinaryChannels[1].ChannelID);

      ArrayList stamps = new ArrayList(), samples = new ArrayList();
      data.GetChannelDataSampleBased(stamps, samples);
      // one value per analogue and per binary channel
      Assert.Equal(new object[] { "120,1,0", "-80,1,1", "5,0,1" }, samples.ToArray());
      // With 1.0 as the multiplier, the stamps are taken as they stand, 500 apart.
      Assert.Equal(new object[] { "0", "500", "1000" }, stamps.ToArray());
    }

    [Fact]
    public void DecimalPointsAreReadUnderACommaCulture()
    {
      // Only .cfg and .dat are copied, so the culture check runs without a header or a map.
      string dir = CopyRecording("rec1999", ".cfg", ".dat");
      string cfg = Path.Combine(dir, "rec1999.cfg");
      // Writes the frequency as 50.0 so that the line holds a decimal point. The pattern only
      // matches a line of its own that ends in CR LF.
      File.WriteAllText(cfg, File.ReadAllText(cfg).Replace("\n50\r", "\n50.0\r"));
      CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
      // de-DE uses a comma as its decimal separator. If the reader used the thread's culture
      // instead of the one passed to it, 50.0 and 0.1 would be misread.
      System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
      try
      {
        ComtradeData data = Read(dir, "rec1999", "").ComtradeData;
        Assert.Equal(50.0, data.SystemFrequency);
        Assert.Equal(0.1, data.AnalogueChannels[1].Multiplier);
      }
      finally
      {
        // Restored in finally, so a failed assertion does not leave later tests on this thread
        // running under de-DE.
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
      }
    }

    [Fact]
    public void HeaderIsMappedByTheMapFile()
    {
      RecordingData recording = Read(Recordings, "rec1999", Path.Combine(Recordings, "rec1999.map"));
      Assert.True(recording.IsHeaderMapFileIncluded);

      // a header column that the map does not name is dropped
      HeaderChannelItem ia = (HeaderChannelItem)recording.HeaderInfo.AnalogueData[0];
      Assert.Equal(3, ia.Columns.Count);
      Assert.DoesNotContain(ia.Columns.ToArray(), c => ((HeaderChannelColumn)c).Name == "spare");
      // Event rows are mapped as well: the first column of the first event comes out under the
      // name DateTime.
      HeaderChannelColumn eventTime = (HeaderChannelColumn)((HeaderChannelItem)recording.HeaderInfo.EventData[0]).Columns[0];
      Assert.Equal("DateTime", eventTime.Name);
      Assert.Equal("2002-01-17 00:00:28.013", eventTime.Value);

      // without its map the .hdr is seen but not read
      RecordingData unmapped = Read(Recordings, "rec1999", "");
      Assert.True(unmapped.IsHeaderDataIncluded);
      Assert.False(unmapped.IsHeaderMapFileIncluded);
      Assert.Null(unmapped.HeaderInfo);
      // Without the map, channel numbers are not taken from the .hdr, so the first analogue
      // channel keeps number 1.
      Assert.Equal(1, unmapped.ComtradeData.AnalogueChannels[0].ChannelNo);

      // a general name of the .hdr that the map lacks is refused
      string dir = CopyRecording("rec1999", ".cfg", ".dat", ".hdr", ".map");
      string map = Path.Combine(dir, "rec1999.map");
      // Renames the map's entry for recno, so the .hdr's recno item has nothing to match.
      File.WriteAllText(map, File.ReadAllText(map).Replace("Value=\"recno\"", "Value=\"other\""));
      ApplicationException e = Assert.Throws<ApplicationException>(() => Read(dir, "rec1999", map));
      // The exception message names the item that found no match.
      Assert.Contains("recno", e.Message);
    }

    [Fact]
    public void MissingFilesAreRefused()
    {
      // Each case fails with its own message: a missing folder, a missing .dat, a missing .cfg,
      // and a name for which neither file exists.
      Assert.Contains("Path to comtrade file not valid",
        Assert.Throws<ApplicationException>(() => Read(Path.Combine(Recordings, "nowhere"), "rec1999", "")).Message);
      // Only the .cfg is copied, so the folder lacks the .dat.
      Assert.Contains("(.dat) file is missing",
        Assert.Throws<ApplicationException>(() => Read(CopyRecording("rec1999", ".cfg"), "rec1999", "")).Message);
      Assert.Contains("(.cfg) file is missing",
        Assert.Throws<ApplicationException>(() => Read(CopyRecording("rec1999", ".dat"), "rec1999", "")).Message);
      Assert.Contains("does not exist",
        Assert.Throws<ApplicationException>(() => Read(Recordings, "norecording", "")).Message);
    }
  }
}
