/*
 * Builds the measurement and primary-switch logical nodes of one bay and appends them to the LD1
 * logical device of SCLXMLDOC. MeasurementPart reads each Measurement element for the bay and
 * splits its four channel groups between NET1 and NET2. For each net that uses at least one
 * channel, it loads a fresh Measurement.xml template into TempXmlDoc, prunes the data objects and
 * DAIs that do not fit the channel setup, renumbers the LN and strips the helper attributes before
 * appending. PrimarySwitchPart loads a fresh Primary Switch.xml template for each PrimarySwitch
 * element and picks the LN types from a key built from switch type, object type and controllable
 * flag. It fills inst, desc and prefix, then edits DAIs through RemoveDAI and AttributeUpdates
 * before appending; it also records each controllable flag in _isControllablePriSwitch. TempXmlDoc
 * is overwritten on every pass, while SCLXMLDOC only accumulates.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.SCLTool.Core.Interfaces;

namespace DRAVEVIO.SCLTool.CIDGenerate
{
    public partial class CIDGenerate : ISCLGenerate
    {
        /// <summary>
        /// Handles each Measurement element of the bay in two independent passes, NET1 and then
        /// NET2, so one element can append up to two LN sets. A FileNotFoundException leaves
        /// unchanged; any other failure is replaced by an Exception whose message is
        /// deviceReference followed by a resource text.
        /// </summary>
        private void MeasurementPart(string deviceReference)
        {

            // Holds "1" or "2" for the pass in progress; it becomes the inst of the first template
            // LN and is appended to its lnType.
            string lastMeasNode = string.Empty;
            // Copies of the current net's four channel values, in the order 1-3, 4-6, 7 and 8.
            // They feed both the switch statements and the DAI XPath.
            string tempString1 = string.Empty;
            string tempString2 = string.Empty;
            string tempString3 = string.Empty;
            string tempString4 = string.Empty;
            string MeasType1 = string.Empty;
            string MeasType2 = string.Empty;
            // For each Measurement element, a channel group is stored in at most one of its two
            // net variables; the other stays empty and later becomes "not used".
            string channel123Net1 = string.Empty;
            string channel123Net2 = string.Empty;
            string channel456Net1 = string.Empty;
            string channel456Net2 = string.Empty;
            string channel7Net1 = string.Empty;
            string channel7Net2 = string.Empty;
            string channel8Net1 = string.Empty;
            string channel8Net2 = string.Empty;
            // netValue1 receives the netPower attribute and decides whether the power totals
            // survive in the current net's LN.
            string netValue1=string.Empty;
            string iedDevName=string.Empty;
           
            


            // Compared with the text of the channel*NET attributes to choose the net a channel
            // group belongs to.
            MeasType1 = "1";
            MeasType2 = "2";

            try
            {
                // The bay reference is spliced into the XPath as a quoted literal. If no
                // Measurement element matches, the loop body never runs and nothing is appended.
                XmlNodeList measurementNodesList = this.XmlHelper.GetDocumentNodes(ref this.UserXmlDoc, "/Substation/Measurement[@devicereference='" + deviceReference + "']");
                foreach (XmlNode measurementNode in measurementNodesList)
                {
                    // Reset for every Measurement element so that values from the previous element
                    // cannot leak into this one.
                    channel123Net1 = channel123Net2 = channel456Net1 = channel456Net2 = channel7Net1 = channel7Net2 = channel8Net1 = channel8Net2 = string.Empty;
                    //get ch1/ch2/ch3 of NET1 and NET2
                    if (measurementNode.Attributes["channel123NET"].InnerText == MeasType1)
                    {
                        // Channels 1-3 are only assigned for NET values "1" or "2"; any other
                        // value leaves both variables empty, so the group counts as unused on both
                        // nets.
                        channel123Net1 = measurementNode.Attributes["channel123UI"].InnerText;
                    }
                    else if (measurementNode.Attributes["channel123NET"].InnerText == MeasType2)
                    {
                        channel123Net2 = measurementNode.Attributes["channel123UI"].InnerText;
                    }
                    //get ch4/ch5/ch6 of NET1 and NET2
                    if (measurementNode.Attributes["channel456NET"].InnerText == MeasType1)
                    {
                        channel456Net1 = measurementNode.Attributes["channel456UI"].InnerText;
                    }
                    else
                    {
                        // Unlike channels 1-3, any channel456NET value other than "1" lands in
                        // NET2 here; channels 7 and 8 below follow the same rule.
                        channel456Net2 = measurementNode.Attributes["channel456UI"].InnerText;
                    }
                    //get ch7 type,i or U
                    if (measurementNode.Attributes["channel7NET"].InnerText == MeasType1)
                    {
                        channel7Net1 = measurementNode.Attributes["channel7UI"].InnerText;
                    }
                    else
                    {
                        channel7Net2 = measurementNode.Attributes["channel7UI"].InnerText;
                    }

                    // Drops the last character of the channel 7 value so that it can match the
                    // single-letter "U" and "I" cases below. A one-character value becomes empty
                    // and is later turned into "not used".
                    if (channel7Net1.ToString() != "")
                    {
                        channel7Net1 = channel7Net1.Substring(0, (channel7Net1.Length - 1));
                    }
                    if (channel7Net2.ToString() != "")
                    {
                        channel7Net2 = channel7Net2.Substring(0, (channel7Net2.Length - 1));
                    }
                    //get ch8 type,i or U
                    if (measurementNode.Attributes["channel8NET"].InnerText == MeasType1)
                    {
                        channel8Net1 = measurementNode.Attributes["channel8UI"].InnerText;
                    }
                    else
                    {
                        channel8Net2 = measurementNode.Attributes["channel8UI"].InnerText;
                    }

                    // Channel 8 is trimmed the same way as channel 7. Only the net variable that
                    // actually received the value is non-empty, so only that one is shortened.
                    if (channel8Net1.ToString() != "")
                    {
                        channel8Net1 = channel8Net1.Substring(0, (channel8Net1.Length - 1));
                    }
                    if (channel8Net2.ToString() != "")
                    {
                        channel8Net2 = channel8Net2.Substring(0, (channel8Net2.Length - 1));
                    }
                    // "not used" is the marker that the switch statements and the DAI XPath
                    // expect. After these eight checks, all eight channel variables are non-empty.
                    if (channel123Net1 == "")
                    {
                        channel123Net1 = "not used";
                    }
                    if (channel456Net1 == "")
                    {
                        channel456Net1 = "not used";
                    }
                    if (channel7Net1 == "")
                    {
                        channel7Net1 = "not used";
                    }
                    if (channel8Net1 == "")
                    {
                        channel8Net1 = "not used";
                    }

                    if (channel123Net2 == "")
                    {
                        channel123Net2 = "not used";
                    }
                    if (channel456Net2 == "")
                    {
                        channel456Net2 = "not used";
                    }
                    if (channel7Net2 == "")
                    {
                        channel7Net2 = "not used";
                    }
                    if (channel8Net2 == "")
                    {
                        channel8Net2 = "not used";
                    }

                    // Flags for the U, I, Uo and Io attributes of the template's data objects.
                    // Channels 1-3 and 4-6 drive U and I, while channels 7 and 8 drive Uo and Io;
                    // a flag becomes "necessary" as soon as one channel needs it.
                    string tempType1 = "no dependency";
                    string tempType2 = "no dependency";
                    string tempType3 = "no dependency";
                    string tempType4 = "no dependency";
                    // A net is only built if some channel starts with U or I, so a net with every
                    // channel "not used" is skipped. This is a prefix test, whereas the switches
                    // below need an exact "U" or "I" to set a flag.
                    if (channel123Net1.StartsWith("U") || channel123Net1.StartsWith("I") || channel456Net1.StartsWith("U") || channel456Net1.StartsWith("I") || channel7Net1.StartsWith("U") || channel7Net1.StartsWith("I") || channel8Net1.StartsWith("U") || channel8Net1.StartsWith("I"))
                    {
                        // The template is reloaded because a previous pass removed nodes from
                        // TempXmlDoc and renamed its LN.
                        this.TempXmlDoc = LoadDocument(this.FolderPathString + "/ApplicationFolders/61850 XML File Pool/Measurement.xml");

                        tempString1 = channel123Net1;
                        tempString2 = channel456Net1;
                        tempString3 = channel7Net1;
                        tempString4 = channel8Net1;
                        lastMeasNode = MeasType1;
                        // Example: channels 1-3 "U", 4-6 "I", 7 "not used", 8 "I" gives tempType1
                        // and tempType2 "necessary", tempType3 "no dependency" and tempType4
                        // "necessary".
                        switch (tempString1)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType1 = "necessary";
                                break;
                            case "I":
                                tempType2 = "necessary";
                                break;
                        }
                        switch (tempString2)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType1 = "necessary";
                                break;
                            case "I":
                                tempType2 = "necessary";
                                break;
                        }
                        switch (tempString3)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType3 = "necessary";
                                break;
                            case "I":
                                tempType4 = "necessary";
                                break;
                        }
                        switch (tempString4)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType3 = "necessary";
                                break;
                            case "I":
                                tempType4 = "necessary";
                                break;
                        }
                        //clear the attribute of U and I of LN0
                        string strxpath;
                        strxpath = "/SCL/LN[@inst='1']";
                        strxpath += "/*[not(((@U= '" + tempType1 + "' or  @U='no dependency') and (@I= '" + tempType2 + "' or  @I='no dependency') and (@Uo='" + tempType3 + "'  or  @Uo='no dependency') and (@Io='" + tempType4 + "'  or  @Io='no dependency')) or ((@name='PhV') and (@U='" + tempType1 + "' or  @Uo='" + tempType3 + "')) or ((@name='A') and (@I='" + tempType2 + "' or  @Io='" + tempType4 + "') ))]";
                        XmlNodeList DeDaiList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, strxpath);
                        // The nodes selected above are children of this LN, which is why
                        // LN0.RemoveChild can detach them directly.
                        XmlNode LN0 = this.TempXmlDoc.DocumentElement.SelectSingleNode("/SCL/LN[@inst=1]");
                        if (DeDaiList.Count > 0)
                        {
                            foreach (XmlNode node in DeDaiList)
                            {
                                // TotW, TotVAr, TotVA and TotPF are spared only when netPower is
                                // "NET1", so the power totals survive only in the LN of the net
                                // that carries power.
                                netValue1 = measurementNode.Attributes["netPower"].InnerText;
                                iedDevName = node.Attributes["name"].InnerText;
                                if (node.Attributes["name"].InnerText == "TotW" || node.Attributes["name"].InnerText == "TotVAr" || node.Attributes["name"].InnerText == "TotVA" || node.Attributes["name"].InnerText == "TotPF")
                                {
                                    if (netValue1 != "NET1")
                                    {
                                        LN0.RemoveChild(node);
                                    }
                                }
                                else
                                {
                                    LN0.RemoveChild(node);
                                }
                            }
                        }
                        //remove all the channel fault NODE of IED 
                        strxpath = "//DAI[not((( @channel123='" + tempString1 + "' or  @channel123='no dependency') and ( @channel456='" + tempString2 + "' or  @channel456='no dependency') and ( @channel7='" + tempString3 + "'  or  @channel7='no dependency') and ( @channel8='" + tempString4 + "'  or  @channel8='no dependency'))";
                        // The base expression selects every DAI whose channel attributes are not
                        // each equal to this net's value or to "no dependency". Each clause added
                        // below is placed inside the not(...), so it saves more DAIs. A clause is
                        // added only when channel 7 and channel 8 differ from the group it names.
                        // Example: 1-3 "U", 7 "not used", 8 "I" adds the channel123 clause, which
                        // keeps DAIs that depend only on channel123='U'.
                        if (tempString3 != tempString1 && tempString4 != tempString1)
                        {
                            strxpath = strxpath + " or ( @channel123='" + tempString1 + "' and ( @channel7='' and  @channel8='' ))";
                        }
                        if (tempString3 != tempString2 && tempString4 != tempString2)
                        {
                            strxpath = strxpath + " or ( @channel456='" + tempString2 + "' and ( @channel7='' and  @channel8='' ))";
                        }
                        // These two clauses mirror the ones above for DAIs that depend only on
                        // channel 7 or channel 8, that is, DAIs whose channel123 and channel456
                        // attributes are empty.
                        if (tempString3 != tempString1 && tempString3 != tempString2)
                        {
                            strxpath = strxpath + " or ( @channel7='" + tempString3 + "' and ( @channel123='' and  @channel456='' ))";
                        }
                        if (tempString4 != tempString1 && tempString4 != tempString2)
                        {
                            strxpath = strxpath + " or ( @channel8='" + tempString4 + "' and ( @channel123='' and  @channel456='' ))";
                        }
                        // Closes both the not( opened in the base expression and the predicate
                        // bracket.
                        strxpath = strxpath + ")]";
                        DeDaiList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, strxpath);
                        if (DeDaiList.Count > 0)
                        {
                            foreach (XmlNode node in DeDaiList)
                            {
                                netValue1 = measurementNode.Attributes["netPower"].InnerText;
                                // Here the selected nodes are DAIs, so the power-total test reads
                                // the name of the parent data object, and each DAI is removed from
                                // that parent.
                                iedDevName = node.ParentNode.Attributes["name"].InnerText;
                                if (node.ParentNode.Attributes["name"].InnerText == "TotW" || node.ParentNode.Attributes["name"].InnerText == "TotVAr" || node.ParentNode.Attributes["name"].InnerText == "TotVA" || node.ParentNode.Attributes["name"].InnerText == "TotPF")
                                {
                                    if (netValue1 != "NET1")
                                    {
                                        node.ParentNode.RemoveChild(node);
                                    }
                                }
                                else
                                {
                                    node.ParentNode.RemoveChild(node);
                                }
                            }
                        }
                        //add measurement and LN of measurement
                        DeDaiList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN");
                        // Only the first LN of the template is renumbered. For the NET2 pass, its
                        // inst becomes "2" and "2" is appended to its lnType, which keeps the two
                        // nets' LNs distinct in LD1.
                        DeDaiList[0].Attributes["inst"].InnerText = lastMeasNode;
                        DeDaiList[0].Attributes["lnType"].InnerText = DeDaiList[0].Attributes["lnType"].InnerText + lastMeasNode;
                        // Strips the helper attributes used for pruning: U, I, Uo and Io from each
                        // data object, and the channel attributes from each DAI. RemoveNamedItem
                        // does nothing when an attribute is absent.
                        for (int i = 0; i < DeDaiList.Count; i++)
                        {
                            for (int j = 0; j < DeDaiList[i].ChildNodes.Count; j++)
                            {
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("U");
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("I");
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("Uo");
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("Io");
                                for (int k = 0; k < DeDaiList[i].ChildNodes[j].ChildNodes.Count; k++)
                                {
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel123");
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel456");
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel7");
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel8");
                                }
                            }
                        }

                        //this XmlHelper.AppendNode( comes from the outside XmlHelper class ) use the XPath language to locate the LDevice node of "/SCL/IED" ,and append all the Information of measurement and LN Of measurement to it.
                        this.XmlHelper.AppendNode(ref SCLXMLDOC, ref DeDaiList, "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']");
                    }
                    // The NET1 switches may have set these flags, so they are reset before the
                    // NET2 decision.
                    tempType1 = "no dependency";
                    tempType2 = "no dependency";
                    tempType3 = "no dependency";
                    tempType4 = "no dependency";

                    // Mirrors the NET1 block with NET2 values. lastMeasNode is "2", and the power
                    // totals are kept only when netPower is "NET2".
                    if (channel123Net2.StartsWith("U") || channel123Net2.StartsWith("I") || channel456Net2.StartsWith("U") || channel456Net2.StartsWith("I") || channel7Net2.StartsWith("U") || channel7Net2.StartsWith("I") || channel8Net2.StartsWith("U") || channel8Net2.StartsWith("I"))
                    {
                        // Reloaded from disk again so that the NET1 pruning and renaming do not
                        // carry over into the NET2 copy.
                        this.TempXmlDoc = LoadDocument(this.FolderPathString + "/ApplicationFolders/61850 XML File Pool/Measurement.xml");
                        tempString1 = channel123Net2;
                        tempString2 = channel456Net2;
                        tempString3 = channel7Net2;
                        tempString4 = channel8Net2;
                        lastMeasNode = MeasType2;
                        switch (tempString1)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType1 = "necessary";
                                break;
                            case "I":
                                tempType2 = "necessary";
                                break;
                        }
                        switch (tempString2)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType1 = "necessary";
                                break;
                            case "I":
                                tempType2 = "necessary";
                                break;
                        }
                        switch (tempString3)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType3 = "necessary";
                                break;
                            case "I":
                                tempType4 = "necessary";
                                break;
                        }
                        switch (tempString4)
                        {
                            case "not used":
                                break;

                            case "U":
                                tempType3 = "necessary";
                                break;
                            case "I":
                                tempType4 = "necessary";
                                break;
                        }
                        //clear the attribute of U and I of LN0
                        string strxpath;
                        strxpath = "/SCL/LN[@inst='1']";
                        // The flags here come only from the NET2 channels, so a data object kept
                        // for NET1 may be removed in this copy.
                        strxpath += "/*[not(((@U= '" + tempType1 + "' or  @U='no dependency') and (@I= '" + tempType2 + "' or  @I='no dependency') and (@Uo='" + tempType3 + "'  or  @Uo='no dependency') and (@Io='" + tempType4 + "'  or  @Io='no dependency')) or ((@name='PhV') and (@U='" + tempType1 + "' or  @Uo='" + tempType3 + "')) or ((@name='A') and (@I='" + tempType2 + "' or  @Io='" + tempType4 + "') ))]";
                        XmlNodeList DeDaiList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, strxpath);
                        XmlNode LN0 = this.TempXmlDoc.DocumentElement.SelectSingleNode("/SCL/LN[@inst=1]");
                        if (DeDaiList.Count > 0)
                        {
                            foreach (XmlNode node in DeDaiList)
                            {
                                netValue1 = measurementNode.Attributes["netPower"].InnerText;
                                iedDevName = node.Attributes["name"].InnerText;
                                if (node.Attributes["name"].InnerText == "TotW" || node.Attributes["name"].InnerText == "TotVAr" || node.Attributes["name"].InnerText == "TotVA" || node.Attributes["name"].InnerText == "TotPF")
                                {
                                    // The comparison is against "NET2", so on a given Measurement
                                    // element the power totals survive in at most one of the two
                                    // nets.
                                    if (netValue1 != "NET2")
                                    {
                                        LN0.RemoveChild(node);
                                    }
                                }
                                else
                                {
                                    LN0.RemoveChild(node);
                                }
                            }
                        }
                        //remove all the channel fault NODE of IED 
                        strxpath = "//DAI[not((( @channel123='" + tempString1 + "' or  @channel123='no dependency') and ( @channel456='" + tempString2 + "' or  @channel456='no dependency') and ( @channel7='" + tempString3 + "'  or  @channel7='no dependency') and ( @channel8='" + tempString4 + "'  or  @channel8='no dependency'))";
                        // Same rule as the NET1 pass: a single-group clause is added only when
                        // channels 7 and 8 differ from that group's value.
                        if (tempString3 != tempString1 && tempString4 != tempString1)
                        {
                            strxpath = strxpath + " or ( @channel123='" + tempString1 + "' and ( @channel7='' and  @channel8='' ))";
                        }
                        if (tempString3 != tempString2 && tempString4 != tempString2)
                        {
                            strxpath = strxpath + " or ( @channel456='" + tempString2 + "' and ( @channel7='' and  @channel8='' ))";
                        }
                        if (tempString3 != tempString1 && tempString3 != tempString2)
                        {
                            strxpath = strxpath + " or ( @channel7='" + tempString3 + "' and ( @channel123='' and  @channel456='' ))";
                        }
                        if (tempString4 != tempString1 && tempString4 != tempString2)
                        {
                            strxpath = strxpath + " or ( @channel8='" + tempString4 + "' and ( @channel123='' and  @channel456='' ))";
                        }
                        strxpath = strxpath + ")]";
                        DeDaiList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, strxpath);
                        if (DeDaiList.Count > 0)
                        {
                            foreach (XmlNode node in DeDaiList)
                            {
                                netValue1 = measurementNode.Attributes["netPower"].InnerText;
                                iedDevName = node.ParentNode.Attributes["name"].InnerText;
                                if (node.ParentNode.Attributes["name"].InnerText == "TotW" || node.ParentNode.Attributes["name"].InnerText == "TotVAr" || node.ParentNode.Attributes["name"].InnerText == "TotVA" || node.ParentNode.Attributes["name"].InnerText == "TotPF")
                                {
                                    if (netValue1 != "NET2")
                                    {
                                        node.ParentNode.RemoveChild(node);
                                    }
                                }
                                else
                                {
                                    node.ParentNode.RemoveChild(node);
                                }
                            }
                        }
                        //add measurement and LN of measurement
                        DeDaiList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN");
                        // The NET2 copy's first LN gets inst "2" and an lnType ending in "2".
                        DeDaiList[0].Attributes["inst"].InnerText = lastMeasNode;
                        DeDaiList[0].Attributes["lnType"].InnerText = DeDaiList[0].Attributes["lnType"].InnerText + lastMeasNode;
                        for (int i = 0; i < DeDaiList.Count; i++)
                        {
                            for (int j = 0; j < DeDaiList[i].ChildNodes.Count; j++)
                            {
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("U");
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("I");
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("Uo");
                                DeDaiList[i].ChildNodes[j].Attributes.RemoveNamedItem("Io");
                                for (int k = 0; k < DeDaiList[i].ChildNodes[j].ChildNodes.Count; k++)
                                {
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel123");
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel456");
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel7");
                                    DeDaiList[i].ChildNodes[j].ChildNodes[k].Attributes.RemoveNamedItem("channel8");
                                }
                            }
                        }

                        //this XmlHelper.AppendNode( comes from the outside XmlHelper class ) use the XPath language to locate the LDevice node of "/SCL/IED" ,and append all the Information of measurement and LN Of measurement to it.
                        this.XmlHelper.AppendNode(ref SCLXMLDOC, ref DeDaiList, "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']");
                        
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // Lets a FileNotFoundException leave as such instead of turning into the generic
                // message below.
                throw ex;
            }
            catch
            {
                // Covers every other failure in the loop, such as a missing attribute on a
                // Measurement or template node, and reports which bay failed.
                string strError = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_15");

                throw new Exception("" + deviceReference + strError);
            }
        }

        /// <summary>
        /// generate the primary switch
        /// </summary>
        /// <param name="deviceReference">the select bay reference</param>
        private void PrimarySwitchPart(string deviceReference)
        {
            // LNODENodeList holds the template LNs chosen for the current switch. strSwitchFupla
            // is the type name plus fuplaobjecttype, without the controllable flag, and is passed
            // to RemoveDAI. strPrefix is set per switch kind.
            XmlNodeList LNODENodeList = null;
            string strSwitchFupla = string.Empty;
            string strPrefix = string.Empty;

            //1, read primaryswitch node from special bay, no matter the primaraySwitch is disconnector or circuitbreaker or earthing.
            XmlNodeList primaryswitchNodesList = this.XmlHelper.GetDocumentNodes(ref this.UserXmlDoc, "/Substation/PrimarySwitch[@ devicereference='" + deviceReference + "']");

            // Compares every pair i<j of switches. When both share fuplaobjecttype and spachannel,
            // the later one's channel is parsed as a short and the inner scan stops. This loop is
            // outside any try, so a missing attribute or a channel that is not a valid short
            // throws out of the method unwrapped.
            if (primaryswitchNodesList.Count > 0)
            {

                string firstString = string.Empty;
                string firstChanel = string.Empty;
                string secondString = string.Empty;
                string secondChanel = string.Empty;
                for (int i = 0; i < primaryswitchNodesList.Count; i++)
                {

                    firstString = primaryswitchNodesList[i].Attributes["fuplaobjecttype"].InnerText;
                    firstChanel = primaryswitchNodesList[i].Attributes["spachannel"].InnerText;
                    for (int j = i + 1; j < primaryswitchNodesList.Count; j++)
                    {

                        secondString = primaryswitchNodesList[j].Attributes["fuplaobjecttype"].InnerText;
                        secondChanel = primaryswitchNodesList[j].Attributes["spachannel"].InnerText;
                        if (firstString == secondString && firstChanel == secondChanel)
                        {

                            short s = short.Parse(primaryswitchNodesList[j].Attributes["spachannel"].InnerText);
                            break;
                        }
                    }
                }

            }
            string strPriSwitch = string.Empty;
            // Sized to all switches of the bay and filled in document order with the raw
            // "controllable" text. A switch whose key matches no case below still takes a slot.
            _isControllablePriSwitch = new string[primaryswitchNodesList.Count];
            int j_isControllable = 0;

            foreach (XmlNode ps in primaryswitchNodesList)
            {
                this.TempXmlDoc = null;
                // Each switch needs its own template copy, because the chosen LNs are edited in
                // place and then appended.
                this.TempXmlDoc = LoadDocument(this.FolderPathString + @"/ApplicationFolders/61850 XML File Pool/Primary Switch.xml");
                // 2, according to primaryswitchNodesList  find out the right xml template 
                try
                {

                    // Codes "0", "1" and "2" become the type names; any other value is kept as is
                    // and ends in the default case. Example: "1" + "Switching object 2-2" + "Yes"
                    // gives "Circuit BreakerSwitching object 2-2Yes".
                    strPriSwitch = ps.Attributes["primaryswitchtype"].InnerText;

                    if (strPriSwitch == "0")
                        strPriSwitch = "Disconnector";
                    if (strPriSwitch == "1")
                        strPriSwitch = "Circuit Breaker";
                    if (strPriSwitch == "2")
                        strPriSwitch = "Earthing Switch";
                    strPriSwitch = strPriSwitch + ps.Attributes["fuplaobjecttype"].InnerText;
                    strSwitchFupla = strPriSwitch;
                    strPriSwitch = strPriSwitch + ps.Attributes["controllable"].InnerText;
                    _isControllablePriSwitch[j_isControllable] = ps.Attributes["controllable"].InnerText;
                    j_isControllable++;
                }
                catch (FileNotFoundException ex) { throw ex; }
                catch
                {
                    // Reports a switch element that is missing one of the attributes read above,
                    // prefixed with the bay reference.
                    string strError = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_16");
                    throw new Exception("" + deviceReference + strError);
                }

                // A controllable switch ("Yes") takes CILO, CSWI and its XCBR or XSWI LN. A
                // non-controllable circuit breaker takes CSWI and XCBR, and the other
                // non-controllable switches take NCCSWI and XSWI. No case mentions a circuit
                // breaker with a 4-4 object.
                switch (strPriSwitch)
                {
                    case "Circuit BreakerSwitching object 2-2Yes":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CILO' or @lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XCBR']");
                        strPrefix = "CB";
                        break;

                    case "Circuit BreakerSwitching object 2-2No":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XCBR']");
                        strPrefix = "CB";
                        break;

                    case "DisconnectorSwitching object 2-2Yes":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CILO' or @lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "DCO";
                        break;

                    case "DisconnectorSwitching object 2-2No":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_NCCSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "DCO";
                        break;

                    case "Earthing SwitchSwitching object 2-2Yes":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CILO' or @lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "ESW";
                        break;

                    case "Earthing SwitchSwitching object 2-2No":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_NCCSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "ESW";
                        break;

                    case "DisconnectorSwitching object 2-2 HYes":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CILO' or @lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "DCO";
                        break;

                    case "DisconnectorSwitching object 2-2 HNo":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_NCCSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "DCO";
                        break;

                    case "DisconnectorSwitching object 4-4 HYes":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CILO' or @lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "DCO";
                        break;

                    case "DisconnectorSwitching object 4-4 HNo":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_NCCSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "DCO";
                        break;

                    case "Earthing SwitchSwitching object 4-4 HYes":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_CILO' or @lnType='ABBREF542plus_CSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "ESW";
                        break;

                    case "Earthing SwitchSwitching object 4-4 HNo":
                        LNODENodeList = this.XmlHelper.GetDocumentNodes(ref this.TempXmlDoc, "/SCL/LN[@lnType='ABBREF542plus_NCCSWI' or @lnType='ABBREF542plus_XSWI']");
                        strPrefix = "ESW";
                        break;

                    // An unmatched key skips this switch entirely, so nothing is appended for it.
                    default:
                        continue;
                }

                string lnodeType = string.Empty;
                XmlNodeList dOINodesList = null;
                try
                {

                    // Every chosen LN gets the switch's spachannel as inst, the chosen prefix, and
                    // a desc of fuplaobjecttype, type name and designation joined by spaces.
                    foreach (XmlNode lnode in LNODENodeList)
                    {
                        lnodeType = lnode.Attributes["lnType"].InnerText;
                        // 3 ,updates all the node's attribute inst and the DAI node's attributes in the template
                        // Add the PrimarySwitch Information
                        string chanel = ps.Attributes["spachannel"].InnerText;
                        lnode.Attributes["inst"].InnerText = chanel;
                        string strSwitchValue = ps.Attributes["primaryswitchtype"].InnerText;

                        if (strSwitchValue == "0")
                            strSwitchValue = "Disconnector";
                        if (strSwitchValue == "1")
                            strSwitchValue = "Circuit Breaker";
                        if (strSwitchValue == "2")
                            strSwitchValue = "Earthing Switch";
                        lnode.Attributes["desc"].InnerText = ps.Attributes["fuplaobjecttype"].InnerText + " " + strSwitchValue + " " + ps.Attributes["designation"].InnerText;
                        lnode.Attributes["prefix"].InnerText = strPrefix;

                        switch (lnodeType)
                        {
                            case "ABBREF542plus_CILO":
                                // The path starts at /SCL, so SelectNodes evaluates it from the
                                // document root rather than from lnode. It therefore reaches the
                                // DAIs of every LN in TempXmlDoc that has this lnType.
                                dOINodesList = lnode.SelectNodes("/SCL/LN[@lnType='" + lnodeType + "']/DOI/DAI");
                                XmlNode primaryNode = ps;
                                AttributeUpdates(ref dOINodesList, ref primaryNode, "Primary");
                                break;
                            case "ABBREF542plus_CBR":
                                dOINodesList = lnode.SelectNodes("/SCL/LN[@lnType='" + lnodeType + "']/DOI/DAI");
                                primaryNode = ps;
                                AttributeUpdates(ref dOINodesList, ref primaryNode, "Primary");
                                break;
                            default:
                                // For the other LN types, the DOIs named Pos, OpCnt or SwTyp are
                                // passed to RemoveDAI by index, together with the switch and
                                // object text.
                                dOINodesList = lnode.SelectNodes("/SCL/LN[@lnType='" + lnodeType + "']/DOI");
                                for (int i = 0; i < dOINodesList.Count; i++)
                                {
                                    string strXPath = dOINodesList[i].Attributes["name"].InnerText;

                                    if (strXPath == "Pos" || strXPath == "OpCnt" || strXPath == "SwTyp")
                                    {
                                        XmlNode removeDAI = dOINodesList[i];
                                        RemoveDAI(ref dOINodesList, i, strSwitchFupla);
                                    }
                                }
                                // The DAIs are selected again after RemoveDAI, so AttributeUpdates
                                // works on the tree as it now stands.
                                dOINodesList = lnode.SelectNodes("/SCL/LN[@lnType='" + lnodeType + "']/DOI/DAI");
                                primaryNode = ps;
                                AttributeUpdates(ref dOINodesList, ref primaryNode, "Primary");
                                break;
                        }
                    }
                    // 4, Appends the new template to the user XML file 
                    this.XmlHelper.AppendNode(ref SCLXMLDOC, ref LNODENodeList, "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']");
                }
                catch
                {
                    // Any failure while editing or appending the LNs is reported with a resource
                    // text only, without the bay reference.
                    string strError = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_17");

                    throw new Exception(strError);
                }
            }

        }
    }
}
