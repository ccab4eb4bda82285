/*
 * Tests the ICD and CID generators on SampleConfiguration.xml. Each factory's
 * GetSCLGenerate().GenerateSCL takes a device reference and the user configuration and returns an
 * SCL XmlDocument, which the tests query with XPath through Text and Count. The ICD is expected to
 * be a template named TEMPLATE without report clients, while the CID takes names, clients,
 * substation and addresses from the configuration. Two tests change files in the program folder,
 * either moving a template away or deleting the excess data-set file. One test also switches the
 * static LHClass.cul to Italian and sets it back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.SCLTool.CIDGenerate;
using DRAVEVIO.SCLTool.Core.Interfaces;
using DRAVEVIO.SCLTool.ICDGenerate;
using DRAVEVIO.SCLTool.Utilities;
using Xunit;

namespace SCLTool.Tests
{
    // One class: the tests share the program folder's data files and must not run at the same time.
    public class SCLGenerateTests
    {
        /// <summary>
        /// The folder of the running assembly, under which the tool's ApplicationFolders data files
        /// are read and written.
        /// </summary>
        static readonly string ToolFolder = new CurrentAssembly().GetCurrentAssemblyPath();
        /// <summary>
        /// These XPaths use no prefix, and XPath 1.0 matches unprefixed names only in no namespace.
        /// The tests therefore need the generated elements to carry no namespace, even though the
        /// root has an xmlns attribute.
        /// </summary>
        const string LD1 = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']";
        const string LN0 = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0";

        static XmlDocument SampleConfiguration()
        {
            XmlDocument user = new XmlDocument();
            // Each call loads a fresh document. GenerateSCL receives it by ref, and one test edits
            // it, so no test sees another test's changes.
            user.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleConfiguration.xml"));
            return user;
        }

        static XmlDocument Generate(ISCLFactory factory, string deviceReference, XmlDocument user)
        {
            // The configuration is passed by ref, and whatever the generator leaves in the local
            // variable is discarded.
            return factory.GetSCLGenerate().GenerateSCL(deviceReference, ref user);
        }

        static string Text(XmlNode node, string xpath)
        {
            XmlNodeList nodes = node.SelectNodes(xpath);
            // The assert requires exactly one match, so an XPath that matches nothing or matches
            // twice fails with the path and the count in its message. Attributes and text nodes
            // return their Value; elements have a null Value and return InnerText.
            Assert.True(nodes.Count == 1, xpath + " found " + nodes.Count + " times");
            return nodes[0].Value != null ? nodes[0].Value : nodes[0].InnerText;
        }

        static int Count(XmlNode node, string xpath)
        {
            return node.SelectNodes(xpath).Count;
        }

        [Fact]
        public void GeneratesTheIcdOfADevice()
        {
            XmlDocument icd = Generate(new ICDGenerateFactory(), "E01", SampleConfiguration());

            Assert.Equal("xml", icd.FirstChild.Name);
            Assert.Equal("http://www.iec.ch/61850/2003/SCL", icd.DocumentElement.GetAttribute("xmlns"));
            Assert.Equal("TEMPLATE", Text(icd, "/SCL/IED/@name"));
            Assert.Equal("E01", Text(icd, LD1 + "/@desc"));
            Assert.StartsWith("REF542plus SCL Tool  ", Text(icd, LD1 + "/LN0/DOI/DAI[@name='configRev']/Val"));
            // protection: the chosen LNs, event numbers filled in, the rest 99
            Assert.Equal("ACD,1,0,1", Text(icd, LD1 + "/LN[@prefix='OC'][@inst='1']/DOI[@name='Str']/DAI/@sAddr"));
            Assert.Equal("INS,1,99,99", Text(icd, LD1 + "/LN[@prefix='OC']/DOI[@name='Beh']/DAI/@sAddr"));
            Assert.Equal("ACT,2,99,99", Text(icd, LD1 + "/LN[@prefix='EF']/DOI[@name='Op']/DAI/@sAddr"));
            // No LN with prefix UV may appear, so an LN that is not configured for E01 is left out
            // rather than emitted empty.
            Assert.Equal(0, Count(icd, LD1 + "/LN[@prefix='UV']"));
            Assert.Equal("Control Settings", Text(icd, "/SCL/IED/Private[@type='DRAVEVIO_CommonSA_FBDescription']/*/*[3]/*"));
            // measurement on NET1 with residual voltage and current
            XmlNode mmxu = icd.SelectSingleNode(LD1 + "/LN[@lnClass='MMXU']");
            Assert.Equal("1", mmxu.Attributes["inst"].Value);
            Assert.Equal("ABBREF542plus_MMXU1", mmxu.Attributes["lnType"].Value);
            Assert.Equal("WYE,7", Text(mmxu, "DOI[@name='PhV']/DAI[@name='neut']/@sAddr"));
            // The union checks in one query that neither a U attribute on a DOI nor a channel123
            // attribute on a DAI is left in the output.
            Assert.Equal(0, Count(mmxu, "DOI/@U | DOI/DAI/@channel123"));
            // primary switches: controllable circuit breaker on 201, disconnector on 202
            Assert.Equal("SPS,1,1,12,13", Text(icd, LD1 + "/LN[@prefix='CB'][@lnClass='CILO'][@inst='201']/DOI[@name='EnaOpn']/DAI/@sAddr"));
            Assert.Equal("Switching object 2-2 Circuit Breaker Q0", Text(icd, LD1 + "/LN[@lnClass='XCBR']/@desc"));
            Assert.Equal("ABBREF542plus_NCCSWI", Text(icd, LD1 + "/LN[@prefix='DCO'][@lnClass='CSWI']/@lnType"));
            Assert.Equal("2", Text(icd, LD1 + "/LN[@prefix='DCO'][@lnClass='XSWI']/DOI[@name='SwTyp']/DAI/Val"));
            // general status: this device's entries only
            XmlNode ggio = icd.SelectSingleNode(LD1 + "/LN[@lnClass='GGIO']");
            Assert.Equal("ABBREF542plus_GGIO_1", ggio.Attributes["lnType"].Value);
            Assert.Equal("Indication:SPA 21:21", Text(ggio, "DOI[@name='Ind1']/@desc"));
            Assert.Equal("SPC,22,7,8", Text(ggio, "DOI[@name='SPCSO1']/DAI[@name='stVal']/@sAddr"));
            Assert.Equal("Reset lockout", Text(ggio, "DOI[@name='SPCSO1']/DAI[@name='d']/Val"));
            // Only two DOIs, Ind1 and SPCSO1, come from E01; GGIO entries of other devices in the
            // configuration are dropped.
            Assert.Equal(2, Count(ggio, "DOI"));
            // data sets before the report controls, without their dotype; no clients in an ICD
            string[] dataSets = new string[] { "StatUrg", "StatIedB", "StatIedA", "MeasFlt", "StatNrmlB", "StatNrmlA" };
            // Worked positions: for i = 0, child 1 of LN0 must be the StatUrg data set and child 7
            // the report control of StatNrmlA; for i = 5, child 6 is StatNrmlA and child 12
            // reports on StatUrg. Data sets fill positions 1–6, and their report controls follow
            // at 7–12 in reverse order. The self:: predicate also checks the element kind at each
            // position.
            for (int i = 0; i < dataSets.Length; i++)
            {
                Assert.Equal(dataSets[i], Text(icd, LN0 + "/*[" + (i + 1) + "][self::DataSet]/@name"));
                Assert.Equal(dataSets[5 - i], Text(icd, LN0 + "/*[" + (i + 7) + "][self::ReportControl]/@datSet"));
            }
            Assert.Equal(13, Count(icd, LN0 + "/DataSet[@name='StatUrg']/FCDA"));
            Assert.Equal(6, Count(icd, LN0 + "/DataSet[@name='StatIedA']/FCDA"));
            Assert.Equal(0, Count(icd, "//FCDA/@dotype | //ClientLN"));
            Assert.Equal("100", Text(icd, LN0 + "/ReportControl[@name='rcbStatUrg']/@bufTime"));
            Assert.Equal("false", Text(icd, LN0 + "/ReportControl[@name='rcbStatNrmlA']/OptFields/@reasonCode"));
            // substation and communication
            Assert.Equal("TEMPLATE", Text(icd, "/SCL/Substation/@name"));
            Assert.Equal(6, Count(icd, "/SCL/Substation/VoltageLevel/Bay/LNode"));
            Assert.Equal("Circuit Breaker no.1 Switching object 2-2 : 1", Text(icd, "/SCL/Substation/VoltageLevel/Bay/ConductingEquipment[@name='Q0']/@desc"));
            Assert.Equal("TEMPLATE", Text(icd, "/SCL/Communication/SubNetwork/ConnectedAP/@iedName"));
            // data type templates: the types used, MMXU and GGIO types built from their DOIs
            Assert.Equal(13, Count(icd, "/SCL/DataTypeTemplates/LNodeType"));
            Assert.Equal("SPC_control", Text(icd, "/SCL/DataTypeTemplates/LNodeType[@id='ABBREF542plus_GGIO_1']/DO[@name='SPCSO1']/@type"));
            Assert.Equal("WYE_simple", Text(icd, "/SCL/DataTypeTemplates/LNodeType[@id='ABBREF542plus_MMXU1']/DO[@name='A']/@type"));
            Assert.Equal(1, Count(icd, "/SCL/DataTypeTemplates/DOType[@id='CMV_simple']"));
            Assert.Equal(0, Count(icd, "/SCL/DataTypeTemplates/DOType[@id='INC_control_int']"));
        }

        [Fact]
        public void GeneratesTheCidOfADevice()
        {
            XmlDocument cid = Generate(new CIDGenerateFactory(), "E01", SampleConfiguration());

            // In the CID the device's own IED comes first under its configured name, and the
            // client IEDs follow as IED[2] and IED[3].
            Assert.Equal("E01_REF542plus", Text(cid, "/SCL/IED[1]/@name"));
            Assert.Equal("E01_REF542plus", Text(cid, "/SCL/IED/Private[@type='Scales_for_the_type_conversion']/*/*/*"));
            Assert.Equal("HMI1", Text(cid, "/SCL/IED[2]/@name"));
            Assert.Equal("GW1", Text(cid, "/SCL/IED[3]/@name"));
            Assert.Equal("1", Text(cid, LN0 + "/DOI[@name='DayLight']/DAI/Val"));
            // The circuit breaker contributes three LNs with prefix CB: XCBR, CILO and CSWI.
            Assert.Equal(3, Count(cid, LD1 + "/LN[@lnClass='XCBR' or @lnClass='CILO' or @lnClass='CSWI'][@prefix='CB']"));
            Assert.Equal(2, Count(cid, LD1 + "/LN[@lnClass='GGIO']/DOI"));
            // report controls with the clients of the configuration
            Assert.Equal(6, Count(cid, LN0 + "/ReportControl"));
            Assert.Equal("HMI1", Text(cid, LN0 + "/ReportControl[@name='rcbStatNrmlA']/RptEnabled[@max='1']/ClientLN/@iedName"));
            Assert.Equal(2, Count(cid, LN0 + "/ReportControl[@name='rcbStatUrg']/RptEnabled/ClientLN"));
            Assert.Equal(0, Count(cid, "//FCDA/@dotype"));
            // substation and communication from the configuration
            Assert.Equal("Riverside", Text(cid, "/SCL/Substation/@name"));
            Assert.Equal("20", Text(cid, "/SCL/Substation/VoltageLevel[@name='E1']/Voltage"));
            Assert.Equal("E01_REF542plus", Text(cid, "/SCL/Substation/VoltageLevel/Bay[@name='Feeder E01']/ConductingEquipment[@name='Q1']/LNode[@lnClass='XSWI']/@iedName"));
            XmlNode ap = cid.SelectSingleNode("/SCL/Communication/SubNetwork/ConnectedAP[@iedName='E01_REF542plus']");
            Assert.Equal("10.10.0.11", Text(ap, "Address/P[@type='IP']"));
            Assert.Equal("10.20.0.11", Text(ap, "Private[@type='IP_Secondary']"));
            Assert.Equal("10", Text(ap, "Private[@type='EndOfDSTmonth']"));
            Assert.Equal("10.10.0.253", Text(cid, "/SCL/Communication/SubNetwork/ConnectedAP[@iedName='SNTPServerIP4']/Address/P"));
            Assert.Equal("10.10.0.101", Text(cid, "/SCL/Communication/SubNetwork/ConnectedAP[@iedName='GW1']/Address/P[@type='IP']"));
            // Besides the IEDs, each SNTP server appears as a ConnectedAP of its own, which brings
            // the total to 10.
            Assert.Equal(10, Count(cid, "/SCL/Communication/SubNetwork/ConnectedAP"));
            Assert.Equal(13, Count(cid, "/SCL/DataTypeTemplates/LNodeType"));
        }

        [Fact]
        public void AnUnknownDeviceGivesABareIcdAndNoCid()
        {
            // E99 is not in the configuration. The ICD is still built, with the reference as the
            // LD description, one LN in LD1 and no data sets. Its templates are those of an empty
            // SCL, 5 LNodeTypes.
            XmlDocument icd = Generate(new ICDGenerateFactory(), "E99", SampleConfiguration());

            Assert.Equal("E99", Text(icd, LD1 + "/@desc"));
            Assert.Equal(1, Count(icd, LD1 + "/LN"));
            Assert.Equal(0, Count(icd, LN0 + "/DataSet"));
            // the data type templates of an empty SCL
            Assert.Equal(5, Count(icd, "/SCL/DataTypeTemplates/LNodeType"));
            Assert.Equal(1, Count(icd, "/SCL/DataTypeTemplates/DOType[@id='SPS']"));

            // For the unknown device the CID generator must throw; any exception type passes.
            Assert.ThrowsAny<Exception>(delegate { Generate(new CIDGenerateFactory(), "E99", SampleConfiguration()); });
        }

        [Fact]
        public void AMissingTemplateFileIsReported()
        {
            string file = Path.Combine(ToolFolder, "ApplicationFolders/61850 XML File Pool/Primary Switch.xml");
            // The template is moved aside and put back in the finally block, so a failing assert
            // does not leave the program folder without it.
            File.Move(file, file + ".away");
            try
            {
                Exception icdError = Assert.ThrowsAny<Exception>(delegate { Generate(new ICDGenerateFactory(), "E01", SampleConfiguration()); });
                Assert.Equal(file + " is missing or is not a valid XML file.", icdError.Message);
                Exception cidError = Assert.ThrowsAny<Exception>(delegate { Generate(new CIDGenerateFactory(), "E01", SampleConfiguration()); });
                // The CID generator prefixes the same message with the tool name and ": ", while
                // the ICD generator reports it bare.
                Assert.Equal("REF542plus SCL Tool: " + file + " is missing or is not a valid XML file.", cidError.Message);
                // LHClass.cul is static and chooses the language of the messages. The finally
                // block sets it back to en-US so that later tests get English texts.
                LHClass.cul = new System.Globalization.CultureInfo("it-IT");
                icdError = Assert.ThrowsAny<Exception>(delegate { Generate(new ICDGenerateFactory(), "E01", SampleConfiguration()); });
                Assert.Equal(file + " manca o non è un file XML valido.", icdError.Message);
            }
            finally
            {
                LHClass.cul = new System.Globalization.CultureInfo("en-US");
                File.Move(file + ".away", file);
            }
        }

        [Fact]
        public void StatUrgIsCutAt250AttributesAndTheRestSaved()
        {
            // 70 indications of one GGIO: 4 attributes each, past 250 with the switch entries
            XmlDocument user = SampleConfiguration();
            XmlNode template = user.SelectSingleNode("/Substation/GeneralStatusControl[@devicereference='E01'][@doiname='Ind']");
            // Cloning the E01 Ind entry with doinumber 2 to 70 gives 70 indications. This pushes
            // StatUrg past its limit.
            for (int i = 2; i <= 70; i++)
            {
                XmlElement entry = (XmlElement)template.CloneNode(true);
                entry.SetAttribute("doinumber", i.ToString());
                user.DocumentElement.AppendChild(entry);
            }
            string excess = Path.Combine(ToolFolder, "ApplicationFolders/Missing Dataset FCDA Entries/ExcessDSentriesStatUrg.xml");
            // The residual file is deleted first, so the file loaded afterwards can only come from
            // this run.
            File.Delete(excess);

            XmlDocument cid;
            // The generator shows one modal message box while cutting the data set. The closer's
            // timer closes it from inside the box's message loop, so GenerateSCL can return.
            using (MessageBoxCloser closer = new MessageBoxCloser())
            {
                cid = Generate(new CIDGenerateFactory(), "E01", user);
                Assert.Equal(1, closer.Closed);
            }

            XmlNodeList statUrg = cid.SelectNodes(LN0 + "/DataSet[@name='StatUrg']/FCDA");
            XmlDocument rest = new XmlDocument();
            rest.Load(excess);
            XmlNodeList saved = rest.SelectNodes("/SCL/DataSet[@name='DatasetResidual']/FCDA");
            // 3 IED entries + 8 switch entries + 71 GGIO entries
            Assert.Equal(82, statUrg.Count + saved.Count);
            Assert.Equal("Ind70", saved[saved.Count - 1].Attributes["doName"].Value);
            // The cut keeps the order and moves the tail to the residual file. Worked example: if
            // 10 entries are saved, they end at Ind70, and StatUrg must end at Ind60.
            Assert.Equal("Ind" + (70 - saved.Count), statUrg[statUrg.Count - 1].Attributes["doName"].Value);
        }

        // Closes the message boxes that the generators show, counting them
        class MessageBoxCloser : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer, so Tick runs on the UI thread, including inside a modal box's
            /// message loop.
            /// </summary>
            readonly Timer _timer = new Timer();
            public int Closed;

            public MessageBoxCloser()
            {
                _timer.Interval = 200;
                _timer.Tick += delegate
                {
                    // Every 200 ms at most one modal form is closed and counted, because of the
                    // break; a later tick handles the next one.
                    foreach (Form box in Application.OpenForms)
                    {
                        if (box.Modal)
                        {
                            box.Close();
                            Closed++;
                            break;
                        }
                    }
                };
                _timer.Start();
            }

            public void Dispose()
            {
                _timer.Dispose();
            }
        }
    }
}
