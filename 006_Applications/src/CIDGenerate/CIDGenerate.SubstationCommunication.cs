/*
 * Builds the Substation and Communication sections of the SCL document held in SCLXMLDOC for one
 * device reference. A template is loaded into TempXmlDoc, and its Substation and Communication
 * elements and their attributes are copied into SCLXMLDOC. Addresses, time-sync settings and
 * daylight-saving settings are then filled in from the Station, Communication and ReportControl
 * entries of UserXmlDoc whose devicereference matches. Next a Bay is built under VoltageLevel,
 * with LNode references to the LN0 and LN entries already present in SCLXMLDOC's LD1 logical
 * device, and one ConductingEquipment is appended per PrimarySwitch entry. Failures inside the try
 * block are rethrown as a new Exception carrying a resource message.
 */
using DRAVEVIO.SCLTool.Core.Interfaces;

using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DRAVEVIO.SCLTool.CIDGenerate
{
    /// <summary>
    /// CIDGenerate class implements the ISCLGenerate interface
    /// </summary>
    public partial class CIDGenerate : ISCLGenerate
    {
        #region Private Functions
        /// <summary>
        /// SubStationCommuncation function 
        /// </summary>
        /// <param name="deviceReference">deviceReference parameter</param>
        private void SubStationCommuncation(string deviceReference)
        {
            //Load File 
            TempXmlDoc = LoadDocument(FolderPathString + "/ApplicationFolders/61850 XML File Pool/Substation and Communication.xml");
            // Get the node from the xml document
            XmlNodeList xmlNodeList = XmlHelper.GetDocumentNodes(ref TempXmlDoc, "/SCL");
            // The user entry is picked by splicing deviceReference into the XPath between single
            // quotes, so "DEV1" yields /Substation/Communication[@devicereference='DEV1']. This
            // query and the template load run outside the try block, so their exceptions reach the
            // caller unwrapped. Later steps read communicationNodeList[0] for nearly every
            // setting.
            XmlNodeList communicationNodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, @"/Substation/Communication[@devicereference='" + deviceReference + "']");

            // Replace the Node in sclxmlDoc with tempXmlDoc
            XmlHelper.ReplaceNode(ref SCLXMLDOC, ref TempXmlDoc, "/SCL/Substation", "/SCL/Substation");
            // Any exception from here to the end of the method is caught and replaced by one
            // generic exception, so a missing attribute, an empty node list or a null node all
            // surface the same way.
            try
            {
                // The Substation element is read back from the template, not from SCLXMLDOC. Its
                // attributes are then written one by one onto SCLXMLDOC's Substation through
                // CreateAttribute, so the copy carries the template's attribute values.
                XmlNode substationNode = TempXmlDoc.DocumentElement.SelectSingleNode("/SCL/Substation");
                //Loop through the attributes of Substation node and insert to the sclxmlDoc
                for (int attrValue = 0; attrValue < substationNode.Attributes.Count; attrValue++)
                {
                    // The loop works by index over the template node's attribute collection. Each
                    // attribute is passed as a two-element array holding the local name and the
                    // value, which is the name/value pair form CreateAttribute takes here.
                    XmlAttribute substationAttrName = substationNode.Attributes[attrValue];
                    XmlHelper.CreateAttribute(ref SCLXMLDOC, "/SCL/Substation", new object[2] { substationAttrName.LocalName, substationAttrName.Value.ToString() });
                }

                // Communication is replaced only after the Substation attributes are copied. The
                // same copy-then-attribute sequence follows further down for the Communication
                // node.
                XmlHelper.ReplaceNode(ref SCLXMLDOC, ref TempXmlDoc, "/SCL/Communication", "/SCL/Communication");

                //get sntpclient and sntpServerip;
                XmlNodeList nodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, @"/Substation/Station[@devicereference='" + deviceReference + "']");

                // sntpClient holds the Station entry's iedname. It stays empty when there is no
                // Station entry or when the iedname is an empty string. It is used both as the
                // iedName filter in the ConnectedAP selectors below and as the iedName of every
                // LNode created for the Bay and for the switches.
                string sntpClient = string.Empty;
                // Only this read checks that a Station entry exists. The later reads of
                // nodeList[0] (stationname, voltagelevel, voltage, iedname, designation) throw
                // with an empty list, and that exception lands in the catch block.
                if (nodeList.Count > 0)
                    if (nodeList[0].Attributes["iedname"].InnerText != "")
                        sntpClient = nodeList[0].Attributes["iedname"].InnerText;

                // As with Substation, the attribute values come from the template's Communication
                // element and are written onto the node that ReplaceNode just placed in SCLXMLDOC.
                XmlNode commNode = TempXmlDoc.DocumentElement.SelectSingleNode("/SCL/Communication");
                //Loop through the attributes of COMMUNICATION node and insert to the sclxmlDoc
                for (int attrValue = 0; attrValue < commNode.Attributes.Count; attrValue++)
                {
                    // Each attribute is copied by local name, so a prefixed attribute is written
                    // without its prefix.
                    XmlAttribute commAttrName = commNode.Attributes[attrValue];
                    XmlHelper.CreateAttribute(ref SCLXMLDOC, "/SCL/Communication", new object[2] { commAttrName.LocalName, commAttrName.Value.ToString() });
                }
                // The station name is written after the template's Substation attributes have been
                // copied.
                XmlHelper.CreateAttribute(ref SCLXMLDOC, "/SCL/Substation", new object[2] { "name", nodeList[0].Attributes["stationname"].InnerText });

                // The VoltageLevel name and, on the next write, the Voltage element text both come
                // from the same Station entry.
                XmlHelper.UpdateAttribute(ref SCLXMLDOC, "name", nodeList[0].Attributes["voltagelevel"].InnerText, "/SCL/Substation/VoltageLevel");

                // The voltage string is written as the element's text, unchanged and unconverted.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, nodeList[0].Attributes["voltage"].InnerText, "/SCL/Substation/VoltageLevel/Voltage");

                // The selectors from the SntpMode update onward look for the UPLINK ConnectedAP
                // whose iedName equals sntpClient, so this iedName update must run before them.
                // Moving it later would leave those selectors pointing at a name the document does
                // not yet hold.
                XmlHelper.UpdateAttribute(ref SCLXMLDOC, "iedName", nodeList[0].Attributes["iedname"].InnerText, "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP");

                // Channel 1 settings go into the standard Address/P elements of the UPLINK
                // ConnectedAP, keyed by the P type: IP, IP-SUBNET and IP-GATEWAY.
                string xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP/Address/P[@type='IP']";
                // channel1ip, channel1subnet and channel1gateway are written even when empty,
                // which overwrites any template value.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["channel1ip"].InnerText, xmlNode);

                // This selector has no iedName filter, the same as the IP selector above it.
                xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP/Address/P[@type='IP-SUBNET']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["channel1subnet"].InnerText, xmlNode);

                // The gateway is the last of the three channel 1 P values.
                xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP/Address/P[@type='IP-GATEWAY']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["channel1gateway"].InnerText, xmlNode);

                // From here the selectors are narrowed to the ConnectedAP named sntpClient and
                // target its Private elements, which are distinguished by their type attribute.
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='SntpMode']";
                // The SntpMode private takes the raw sntpClientMode string, which also chooses the
                // branch below.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["sntpClientMode"].InnerText, xmlNode);

                // When the mode is "0", all four server addresses are written, including empty
                // ones. In any other mode only server 1 is written, and only when it is non-empty,
                // so servers 2 to 4 keep whatever value the template holds.
                if (communicationNodeList[0].Attributes["sntpClientMode"].InnerText == "0")
                {
                    // Each server has its own ConnectedAP, found by the fixed iedName
                    // SNTPServerIP1 to SNTPServerIP4, and its address goes into that ConnectedAP's
                    // IP P element.
                    xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='SNTPServerIP1']/Address/P[@type='IP']";
                    XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["sntpServerIp1"].InnerText, xmlNode);

                    // sntpServerIp2 maps to the ConnectedAP named SNTPServerIP2.
                    xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='SNTPServerIP2']/Address/P[@type='IP']";
                    XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["sntpServerIp2"].InnerText, xmlNode);

                    // sntpServerIp3 maps to the ConnectedAP named SNTPServerIP3.
                    xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='SNTPServerIP3']/Address/P[@type='IP']";
                    XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["sntpServerIp3"].InnerText, xmlNode);

                    // sntpServerIp4 maps to the ConnectedAP named SNTPServerIP4.
                    xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='SNTPServerIP4']/Address/P[@type='IP']";
                    XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["sntpServerIp4"].InnerText, xmlNode);
                }
                else
                {
                    // In this branch only the first server ConnectedAP is touched.
                    xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='SNTPServerIP1']/Address/P[@type='IP']";
                    // The attribute is read into a local only so the empty check can be made. The
                    // update on the next line reads the attribute again.
                    string sntpServerip = communicationNodeList[0].Attributes["sntpServerIp1"].InnerText;
                    // An empty sntpServerIp1 leaves the template's server 1 address in place.
                    if (sntpServerip != "")
                        XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["sntpServerIp1"].InnerText, xmlNode);
                }

                // The TimeZoneCorrection selector, unlike the others in this group, is not
                // narrowed by sntpClient.
                xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP/Private[@type='TimeZoneCorrection']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["timezonecorrection"].InnerText, xmlNode);

                // Channel 2 settings are stored as Private elements with a _Secondary type suffix,
                // not as Address/P elements as for channel 1.
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='IP_Secondary']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["channel2ip"].InnerText, xmlNode);

                // channel2subnet goes into the IP-SUBNET_Secondary private.
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='IP-SUBNET_Secondary']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["channel2subnet"].InnerText, xmlNode);

                // channel2gateway goes into the IP-GATEWAY_Secondary private.
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='IP-GATEWAY_Secondary']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["channel2gateway"].InnerText, xmlNode);

                // The Topology private takes the duodriver attribute.
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='Topology']";
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["duodriver"].InnerText, xmlNode);

                //protocoltype;
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='Protocol-Type']";
                // The protocoltype value is copied as text, unchecked.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["protocoltype"].InnerText, xmlNode);

                //DSTCorrection
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='DstCorrection']";
                // The DstCorrection private takes the DSTCorrection attribute.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["DSTCorrection"].InnerText, xmlNode);

                //start of daylight.
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='StartOfDSTwDay']";
                // Six private values mark the start of daylight saving time, each copied as text
                // from one Communication attribute. Here StartWeekDay fills StartOfDSTwDay.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["StartWeekDay"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='StartOfDSTmDay']";
                // StartMonthDay fills StartOfDSTmDay.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["StartMonthDay"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='StartOfDSTmonth']";
                // StartMonth fills StartOfDSTmonth.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["StartMonth"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='StartOfDSThour']";
                // The StartOfDSThour private takes the StartDay attribute.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["StartDay"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='StartOfDSTmin']";
                // StartMinute fills StartOfDSTmin.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["StartMinute"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='StartOfDSTsec']";
                // StartSecond fills StartOfDSTsec.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["StartSecond"].InnerText, xmlNode);

                //end of daylight
                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='EndOfDSTwDay']";
                // The end-of-daylight-saving block mirrors the start block element for element,
                // using the End attributes. Here EndWeekDay fills EndOfDSTwDay.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["EndWeekDay"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='EndOfDSTmDay']";
                // EndMonthDay fills EndOfDSTmDay.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["EndMonthDay"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='EndOfDSTmonth']";
                // EndMonth fills EndOfDSTmonth.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["EndMonth"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='EndOfDSThour']";
                // The EndOfDSThour private takes the EndDay attribute.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["EndDay"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='EndOfDSTmin']";
                // EndMinute fills EndOfDSTmin.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["EndMinute"].InnerText, xmlNode);

                xmlNode = @"/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='" + sntpClient + @"']/Private[@type='EndOfDSTsec']";
                // EndSecond fills EndOfDSTsec.
                XmlHelper.UpdateNodeValue(ref SCLXMLDOC, communicationNodeList[0].Attributes["EndSecond"].InnerText, xmlNode);

                //Report Control Entries
                XmlNodeList reportControlNodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, @"/Substation/ReportControl[@devicereference='" + deviceReference + "']");
                // Without a ReportControl entry all five client ConnectedAPs keep their template
                // values. When one exists, only its first entry is used.
                if (reportControlNodeList.Count > 0)
                {
                    // Five client slots are filled, numbered from 1. For example, i = 0 targets
                    // the ConnectedAP with iedName Client1 and reads client1IP, client1IPSubnet,
                    // client1IPGateway and client1. Each of these attributes must exist, because a
                    // missing one gives a null attribute and an exception.
                    for (int i = 0; i < 5; i++)
                    {
                        // Empty client values are skipped, so the template's address stays in
                        // place for unused clients.
                        xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='Client" + (i + 1) + "']/Address/P[@type='IP']";
                        if (reportControlNodeList[0].Attributes["client" + (i + 1) + "IP"].Value != "")
                            XmlHelper.UpdateNodeValue(ref SCLXMLDOC, reportControlNodeList[0].Attributes["client" + (i + 1) + "IP"].InnerText, xmlNode);

                        // The subnet is written only when client(n)IPSubnet is non-empty.
                        xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='Client" + (i + 1) + "']/Address/P[@type='IP-SUBNET']";
                        if (reportControlNodeList[0].Attributes["client" + (i + 1) + "IPSubnet"].Value != "")
                            XmlHelper.UpdateNodeValue(ref SCLXMLDOC, reportControlNodeList[0].Attributes["client" + (i + 1) + "IPSubnet"].InnerText, xmlNode);

                        // The gateway is written only when client(n)IPGateway is non-empty.
                        xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='Client" + (i + 1) + "']/Address/P[@type='IP-GATEWAY']";
                        if (reportControlNodeList[0].Attributes["client" + (i + 1) + "IPGateway"].Value != "")
                            XmlHelper.UpdateNodeValue(ref SCLXMLDOC, reportControlNodeList[0].Attributes["client" + (i + 1) + "IPGateway"].InnerText, xmlNode);

                        // The rename to the client's own name comes last. The three address
                        // selectors above find the node by its template iedName ClientN, and
                        // renaming it first would stop them from matching.
                        xmlNode = "/SCL/Communication/SubNetwork[@name='UPLINK']/ConnectedAP[@iedName='Client" + (i + 1) + "']";
                        // The attribute name is "client" followed by the number with nothing after
                        // it, for example client3.
                        if (reportControlNodeList[0].Attributes["client" + (i + 1) + ""].Value != "")
                            XmlHelper.UpdateAttribute(ref SCLXMLDOC, "iedName", reportControlNodeList[0].Attributes["client" + (i + 1) + ""].InnerText, xmlNode);
                    }
                }

                //Creating Bay
                string prefix = string.Empty;
                // prefix, lnClass and inst are reused across the three LN loops and the switch
                // loop, and each iteration overwrites them before use.
                string lnClass = string.Empty;
                // In the switch loop inst is reassigned from the spachannel attribute.
                string inst = string.Empty;

                // First process LN0 nodes
                xmlNode = @"/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN0[@lnClass='LLN0']";
                // These queries read SCLXMLDOC's own IED section, so it must already hold LDevice
                // LD1 before this method runs, or no Bay entries are produced.
                xmlNodeList = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xmlNode);
                // The Bay is created only when LD1 has an LLN0, while every later LNode and
                // ConductingEquipment step targets the Bay path.
                if (xmlNodeList.Count > 0)
                {
                    // The Bay name comes from the Station entry's designation attribute.
                    XmlHelper.CreateNode(ref SCLXMLDOC, "Bay", "/SCL/Substation/VoltageLevel", new object[2] { "name", nodeList[0].Attributes["designation"].InnerText });
                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        lnClass = xmlNodeList[i].Attributes["lnClass"].InnerText;
                        inst = xmlNodeList[i].Attributes["inst"].InnerText;
                        // LN0 references carry no prefix. The eight-element array holds four
                        // name/value pairs, and ldInst is always LD1.
                        XmlHelper.CreateNode(ref SCLXMLDOC, "LNode", "/SCL/Substation/VoltageLevel/Bay", new object[8] { "iedName", sntpClient, "ldInst", "LD1", "lnClass", lnClass, "lnInst", inst });
                    }
                }

                // Next look for LPHD
                xmlNode = @"/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[@lnClass='LPHD']";
                // LPHD is processed on its own, so its LNode follows the LLN0 entry in the Bay.
                // The LNode order in the Bay follows the order of these three queries.
                xmlNodeList = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xmlNode);
                if (xmlNodeList.Count > 0)
                {
                    // The LPHD LNode is written with the same attributes as LLN0, without a
                    // prefix.
                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        lnClass = xmlNodeList[i].Attributes["lnClass"].InnerText;
                        inst = xmlNodeList[i].Attributes["inst"].InnerText;
                        // Each LPHD entry in LD1 produces one LNode.
                        XmlHelper.CreateNode(ref SCLXMLDOC, "LNode", "/SCL/Substation/VoltageLevel/Bay", new object[8] { "iedName", sntpClient, "ldInst", "LD1", "lnClass", lnClass, "lnInst", inst });
                    }
                }

                // Then take all remaining LN nodes except LPHD and the switch related ones
                xmlNode = @"/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[not(@lnClass='LPHD' or  @lnClass='CILO' or @lnClass='XCBR' or @lnClass='CSWI' or @lnClass='XSWI')]";
                // LPHD is excluded because it was already added above. CILO, XCBR, CSWI and XSWI
                // are excluded because the switch step places them under their ConductingEquipment
                // instead of directly under the Bay.
                xmlNodeList = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xmlNode);
                if (xmlNodeList.Count > 0)
                {
                    // These remaining LNs are the only Bay-level references that include a prefix.
                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        // Every remaining LN must carry a prefix attribute, or the null attribute
                        // access throws.
                        prefix = xmlNodeList[i].Attributes["prefix"].InnerText;
                        lnClass = xmlNodeList[i].Attributes["lnClass"].InnerText;
                        inst = xmlNodeList[i].Attributes["inst"].InnerText;
                        // The ten-element array adds the prefix pair between ldInst and lnClass.
                        XmlHelper.CreateNode(ref SCLXMLDOC, "LNode", "/SCL/Substation/VoltageLevel/Bay", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", prefix, "lnClass", lnClass, "lnInst", inst });
                    }
                }

                //Creating the PrimarySwitch

                xmlNodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, @"/Substation/PrimarySwitch[@devicereference='" + deviceReference + "']");
                // primarySwitch becomes a lookup key joining three attributes with no separator.
                string primarySwitch = string.Empty;
                // Each switch gets its own fresh document, so the ConductingEquipment query in
                // each case returns only that switch's element.
                XmlDocument primarySwitchDoc = new XmlDocument();
                // The three counters start at 1 and number each kind separately in the desc text.
                // A key that matches no case adds nothing and advances no counter.
                int circuitBreakerCnt = 1;
                int diseConnectorCnt = 1;
                int workingEarthCnt = 1;
                // With no PrimarySwitch entries the Bay holds only the LN references above.
                if (xmlNodeList.Count > 0)
                {
                    foreach (XmlNode xmlnode in xmlNodeList)
                    {
                        //loop through primary switch.
                        primarySwitchDoc = CreatXmlDocument();
                        // For example, primaryswitchtype "1", fuplaobjecttype "Switching object
                        // 2-2" and controllable "Yes" give the key "1Switching object 2-2Yes".
                        primarySwitch = xmlnode.Attributes["primaryswitchtype"].InnerText;
                        primarySwitch += xmlnode.Attributes["fuplaobjecttype"].InnerText;
                        primarySwitch += xmlnode.Attributes["controllable"].InnerText;
                        // The spachannel value becomes the lnInst of every LNode this switch
                        // creates and also ends the desc text.
                        inst = xmlnode.Attributes["spachannel"].InnerText;
                        string psDesignation = xmlnode.Attributes["designation"].InnerText;
                        string fuplaObjectType = xmlnode.Attributes["fuplaobjecttype"].InnerText;

                        // The leading digit picks the kind by the cases shown: 1 gives a breaker
                        // with prefix CB and type CBR, 0 a disconnector with prefix DCO and type
                        // DIS, and 2 an earthing switch with prefix ESW and type DIS. A Yes suffix
                        // adds a CILO LNode ahead of the CSWI and XCBR or XSWI nodes.
                        switch (primarySwitch)
                        {
                            // With circuitBreakerCnt 1 and spachannel "3", the desc becomes
                            // "Circuit Breaker no.1 Switching object 2-2 : 3".
                            case "1Switching object 2-2Yes":
                                //Translate fuplaobjecttype( here it says switches). 
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Circuit Breaker no." + circuitBreakerCnt + " " + fuplaObjectType + " : " + inst, "type", "CBR" });
                                // The CILO LNode is only in the Yes variant of each pair.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "CB", "lnClass", "CILO", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "CB", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "CB", "lnClass", "XCBR", "lnInst", inst });
                                // The query collects the single ConductingEquipment built in this
                                // iteration, which AppendNode then adds under the Bay in
                                // SCLXMLDOC.
                                XmlNodeList nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The breaker counter advances only after the append, so the next
                                // breaker's desc shows the next number.
                                circuitBreakerCnt = circuitBreakerCnt + 1;
                                break;
                            // This case matches the case above minus the CILO LNode.
                            case "1Switching object 2-2No":
                                //Translate fuplaobjecttype( here it says switches). 
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Circuit Breaker no." + circuitBreakerCnt + " " + fuplaObjectType + " : " + inst, "type", "CBR" });
                                // Without CILO, CSWI is the first LNode in this
                                // ConductingEquipment.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "CB", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "CB", "lnClass", "XCBR", "lnInst", inst });
                                // nodeLists was declared in the first case and is reused by every
                                // later case.
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                circuitBreakerCnt = circuitBreakerCnt + 1;
                                break;
                            // Disconnector cases use diseConnectorCnt in the desc and the DCO
                            // prefix.
                            case "0Switching object 2-2Yes":
                                //Translate fuplaobjecttype( here it says switches).   
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Disconnector no." + diseConnectorCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // XSWI is used where breakers use XCBR.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CILO", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "XSWI", "lnInst", inst });
                                // As in the breaker cases, only this iteration's element is
                                // appended.
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The counter is shared by every disconnector case, including the
                                // H and 4-4 H keys below.
                                diseConnectorCnt = diseConnectorCnt + 1;
                                break;

                            // The disconnector case without CILO.
                            case "0Switching object 2-2No":
                                //Translate fuplaobjecttype( here it says switches).
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Disconnector no." + diseConnectorCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The same DCO prefix and lnInst are used as in the Yes case.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // Disconnector numbering continues across all disconnector cases.
                                diseConnectorCnt = diseConnectorCnt + 1;
                                break;
                            // Earthing switches are written with type DIS, the same as
                            // disconnectors, and are told apart by the ESW prefix and the desc
                            // text.
                            case "2Switching object 2-2Yes":
                                //Translate fuplaobjecttype( here it says switches). 
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Earthing Switch no." + workingEarthCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The CILO LNode carries the ESW prefix.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "CILO", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // workingEarthCnt numbers earthing switches separately from
                                // disconnectors.
                                workingEarthCnt = workingEarthCnt + 1;
                                break;
                            // The earthing switch case without CILO.
                            case "2Switching object 2-2No":
                                //Translate fuplaobjecttype( here it says switches). 
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Earthing Switch no." + workingEarthCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The same ESW prefix and lnInst are used as in the Yes case.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // Earthing switch numbering is shared with the 4-4 H earthing
                                // cases below.
                                workingEarthCnt = workingEarthCnt + 1;
                                break;

                            //H-switches are handled separately from P-switches.

                            case "0Switching object 2-2 HYes":
                                //Translate fuplaobjecttype( here it says switches).   
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Disconnector no." + diseConnectorCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The H keys differ from the plain keys only in the key text. The
                                // output has the same nodes, prefix and type.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CILO", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "XSWI", "lnInst", inst });
                                // The desc still embeds the full fuplaobjecttype text, so the H
                                // shows up there.
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The same disconnector counter is used as for the plain keys.
                                diseConnectorCnt = diseConnectorCnt + 1;
                                break;

                            // The H disconnector case without CILO.
                            case "0Switching object 2-2 HNo":
                                //Translate fuplaobjecttype( here it says switches).
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Disconnector no." + diseConnectorCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The nodes and prefix are the same as in the plain "0Switching
                                // object 2-2No" case.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The disconnector counter continues.
                                diseConnectorCnt = diseConnectorCnt + 1;
                                break;

                            // The 4-4 H disconnector produces the same structure as the 2-2 cases.
                            case "0Switching object 4-4 HYes":
                                //Translate fuplaobjecttype( here it says switches).   
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Disconnector no." + diseConnectorCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The CILO, CSWI and XSWI LNodes use the DCO prefix.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CILO", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "XSWI", "lnInst", inst });
                                // Only this switch's ConductingEquipment is appended.
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The disconnector counter continues.
                                diseConnectorCnt = diseConnectorCnt + 1;
                                break;

                            // The 4-4 H disconnector case without CILO.
                            case "0Switching object 4-4 HNo":
                                //Translate fuplaobjecttype( here it says switches).
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Disconnector no." + diseConnectorCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // Only CSWI and XSWI are created.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "DCO", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The disconnector counter continues.
                                diseConnectorCnt = diseConnectorCnt + 1;
                                break;

                            // The 4-4 H earthing switch case with CILO.
                            case "2Switching object 4-4 HYes":
                                //Translate fuplaobjecttype( here it says switches). 
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Earthing Switch no." + workingEarthCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // The ESW prefix is the same as in the 2-2 earthing cases.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "CILO", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                // The earthing counter continues.
                                workingEarthCnt = workingEarthCnt + 1;
                                break;

                            // The 4-4 H earthing switch case without CILO.
                            case "2Switching object 4-4 HNo":
                                //Translate fuplaobjecttype( here it says switches). 
                                XmlHelper.CreateNode(ref primarySwitchDoc, "ConductingEquipment", "/SCL", new object[6] { "name", psDesignation, "desc", "Earthing Switch no." + workingEarthCnt + " " + fuplaObjectType + " : " + inst, "type", "DIS" });
                                // Only CSWI and XSWI are created, with the ESW prefix.
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "CSWI", "lnInst", inst });
                                XmlHelper.CreateNode(ref primarySwitchDoc, "LNode", "/SCL/ConductingEquipment", new object[10] { "iedName", sntpClient, "ldInst", "LD1", "prefix", "ESW", "lnClass", "XSWI", "lnInst", inst });
                                nodeLists = XmlHelper.GetDocumentNodes(ref primarySwitchDoc, "/SCL/ConductingEquipment");
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref nodeLists, "/SCL/Substation/VoltageLevel/Bay");
                                primarySwitchDoc = CreatXmlDocument();
                                // The earthing counter advances after the append, as in the other
                                // cases.
                                workingEarthCnt = workingEarthCnt + 1;
                                break;
                        } // end of switch
                    }//foreach ends here
                }//if ends here
            }
            catch
            {
                // The message text is looked up by resource key at the time of failure.
                string CIDGENEXC = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_27");
                // The caught exception is not attached, so only the device reference followed by
                // the resource text reaches the caller.
                throw new Exception(deviceReference + CIDGENEXC);
            }
        }
        #endregion
    }
}
