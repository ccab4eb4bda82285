/*
 * Tests the globalized-text and file-description helpers of the PCM interfaces library. A small
 * enum and a settings class carry attributes whose texts are looked up in the test assembly's
 * resources, and the tests read those texts back through TypeDescriptor, as a property grid would.
 * The last test fills binary and text file descriptions in memory and checks that Save writes
 * exactly what was appended.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Resources;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using Xunit;

namespace PCM.Tests
{
    /// <summary>
    /// The converter is named by an assembly-qualified string, so
    /// TypeDescriptor.GetConverter(typeof(LinkType)) returns that library converter instead of the
    /// default EnumConverter; the enum test depends on this.
    /// </summary>
    [TypeConverter("DRAVEVIO.PCM.PCMInterfaces.PCMInterfacesEnumConverter, DRAVEVIO.PCM.PCMInterfaces")]
    public enum LinkType
    {
        Dialup,
        Fixed
    }

    public class LinkSettings : GlobalizedObject
    {
        /// <summary>
        /// One resource manager serves both the base class and the PCMEnumConverter built in the
        /// enum test, so both read the "PCM.Tests.Texts" resources embedded in this assembly.
        /// </summary>
        public static readonly ResourceManager Texts = new ResourceManager("PCM.Tests.Texts", typeof(LinkSettings).Assembly);

        public LinkSettings() : base(Texts)
        {
        }

        /// <summary>
        /// The attribute holds resource keys, not texts: the test expects the key "LinkName" to
        /// resolve to "Connection" and "LinkDescription" to the description text.
        /// </summary>
        [GlobalizedProperty("LinkName", Description = "LinkDescription")]
        public LinkType Link
        {
            get { return LinkType.Fixed; }
        }

        /// <summary>
        /// Retries has no attribute, so the test expects its own name as the display name and an
        /// empty description.
        /// </summary>
        public int Retries
        {
            get { return 3; }
        }
    }

    public class LibraryTests
    {
        [Fact]
        public void GlobalizedObjectNamesItsPropertiesFromTheResources()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(new LinkSettings());

            Assert.Equal("Connection", properties["Link"].DisplayName);
            Assert.Equal("How the tool reaches the IED", properties["Link"].Description);
            Assert.Equal("Retries", properties["Retries"].DisplayName);
            Assert.Equal("", properties["Retries"].Description);
        }

        [Fact]
        public void EnumConvertersTranslateValuesBothWays()
        {
            // The two converters are expected to differ for Dialup: the attribute's converter
            // shows "Dial-up", while the one built on LinkSettings.Texts shows the plain enum
            // name. Both accept "Fixed line", and the attribute's converter also takes the plain
            // name "Dialup" back.
            TypeConverter interfaces = TypeDescriptor.GetConverter(typeof(LinkType));
            Assert.Equal("Dial-up", interfaces.ConvertToString(LinkType.Dialup));
            Assert.Equal(LinkType.Fixed, interfaces.ConvertFromString("Fixed line"));
            Assert.Equal(LinkType.Dialup, interfaces.ConvertFromString("Dialup"));

            PCMEnumConverter own = new PCMEnumConverter(typeof(LinkType), LinkSettings.Texts);
            Assert.Equal("Fixed line", own.ConvertToString(LinkType.Fixed));
            Assert.Equal("Dialup", own.ConvertToString(LinkType.Dialup));
            Assert.Equal(LinkType.Fixed, own.ConvertFromString("Fixed line"));
        }

        [Fact]
        public void FileDescriptionsSaveWhatWasAppended()
        {
            string folder = Path.Combine(HostFixture.Root, "files");
            Directory.CreateDirectory(folder);
            PCMFileDescription binary = new PCMFileDescription(FileType.BinaryFile, "block.bin");
            // Worked value: byte i holds i % 251, so block[1199] is 1199 - 4 * 251 = 195. The
            // saved file must hold the same value at that index.
            byte[] block = new byte[1200];
            for (int i = 0; i < block.Length; i++)
            {
                block[i] = (byte)(i % 251);
            }
            // Append(array, count) followed by Append(byte) gives 1200 + 1 = 1201 bytes, with 0xFF
            // as the last byte at index 1200.
            binary.Append(block, block.Length);
            binary.Append((byte)0xFF);
            binary.Save(Path.Combine(folder, binary.Name));
            byte[] saved = File.ReadAllBytes(Path.Combine(folder, binary.Name));
            Assert.Equal(1201, saved.Length);
            Assert.Equal(block[1199], saved[1199]);
            Assert.Equal(0xFF, saved[1200]);

            // For an ASCII description each appended string becomes its own line, which is why
            // ReadAllLines returns exactly the two strings.
            PCMNativeFileDescription text = new PCMNativeFileDescription(FileType.ASCIIFile, "report.txt");
            text.Append("IED A1");
            text.Append("Bay E01");
            text.Save(Path.Combine(folder, text.Name));
            Assert.Equal(new string[] { "IED A1", "Bay E01" }, File.ReadAllLines(Path.Combine(folder, text.Name)));

            // made without a type, then set to binary
            PCMNativeFileDescription typedLater = new PCMNativeFileDescription();
            typedLater.Type = FileType.BinaryFile;
            // The type is set after construction, and Append(block, 3) takes only the first three
            // bytes of the 1200, which are 0, 1 and 2.
            typedLater.Append(block, 3);
            typedLater.Save(Path.Combine(folder, "later.bin"));
            Assert.Equal(new byte[] { 0, 1, 2 }, File.ReadAllBytes(Path.Combine(folder, "later.bin")));
        }
    }
}
