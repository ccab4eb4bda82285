/*
 * Turns one device's GeneralStatusControl entries from the user substation document into SCL
 * logical nodes, and appends those nodes to the generated SCL document. GeneralStatus first
 * gathers the distinct instance numbers. For each instance it then merges entries that share a DOI
 * name and number, copies the LN and the matching DOI templates from the General Status and
 * Control pool file, and fills in their names, descriptions, Val placeholders and sAddr tokens.
 * AttributeUpdates replaces the sAddr tokens using attributes of the source entry, and RemoveDAI
 * prunes child elements by their desc text. Failures are rethrown with the device reference in the
 * message.
 */
using System;
using System.Xml;
using System.Collections;
using DRAVEVIO.SCLTool.Core.Helper;
using DRAVEVIO.SCLTool.Core.Interfaces;
using System.Windows.Forms;

namespace DRAVEVIO.SCLTool.CIDGenerate
{
    /// <summary>
    /// Generates both CID and ICD files using ICD and SCD files.
    /// </summary>
    public partial class CIDGenerate : ISCLGenerate
    {
        /// <summary>
        /// Special Attributes updates for Primary Switch
        /// </summary>
        /// <param name="switchList"></param>
        /// <param name="nodes"></param>
        /// <param name="switchType"></param>
        private void AttributeUpdates(ref XmlNodeList switchList, ref XmlNode nodes, string switchType)
        {
            // Rewrites the sAddr attribute of every node in switchList, replacing placeholder
            // tokens with values taken from attributes of the source node "nodes"; switchType
            // decides which source attributes feed the event-number and channel tokens. The two
            // resource messages are loaded before the loop because they become the text of the
            // exceptions thrown when a channel or instance attribute cannot be parsed.
            string sAddrValue = null;
            short xchannelvalue = 0;
            String[] split;
            string strInterlockopen = string.Empty;
            string strInterlockclose = string.Empty;
            string bstrInterlockopen = string.Empty;
            string bstrInterlockclose = string.Empty;
            string interlockopeneventnumber = string.Empty;
            string interlockcloseeventnumber = string.Empty;
            string sysstreventnum = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_19");
            string instancestr = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_20");
            string eventnumber;

            //Primary Switch changes
            if (switchType == "Primary")
            {
                // For a primary switch, the open and close event numbers each hold up to two
                // space-separated values. The first goes into the str... variable and the second,
                // if present, into the bstr... one, so "12 13" gives 12 and 13, while "12" alone
                // leaves the second value empty. These attributes are read without a guard, so
                // they must exist on the node.
                interlockopeneventnumber = nodes.Attributes["interlockopeneventnumber"].InnerText;
                if (interlockopeneventnumber != "")
                {
                    split = interlockopeneventnumber.Split(" ".ToCharArray());
                    strInterlockopen = split[0];
                    if (split.Length > 1)
                    {
                        bstrInterlockopen = split[1];
                    }
                }
                interlockcloseeventnumber = nodes.Attributes["interlockcloseeventnumber"].InnerText;
                if (interlockcloseeventnumber != "")
                {
                    split = interlockcloseeventnumber.Split(" ".ToCharArray());
                    strInterlockclose = split[0];
                    if (split.Length > 1)
                    {
                        bstrInterlockclose = split[1];
                    }
                }
            }
            //Digital Input Changes
            else
            {
                // Any other switch type reads only EventNumber, into the open pair; the close pair
                // keeps its empty start value, so tokens KKK and LLL resolve to empty text.
                eventnumber = nodes.Attributes["EventNumber"].InnerText;
                if (eventnumber != "")
                {
                    split = eventnumber.Split(" ".ToCharArray());
                    strInterlockopen = split[0];
                    if (split.Length > 1)
                    {
                        bstrInterlockopen = split[1];
                    }
                }
            }
            //main node traversing
            foreach (XmlNode itemNode in switchList)
            {
                //used in generating %xxx%, %yyy% and other fields in sAddr
                for (int i = 0; i < itemNode.Attributes.Count; i++)
                {
                    // The attribute is matched by LocalName, so a prefixed sAddr attribute is
                    // handled the same way.
                    if (itemNode.Attributes[i].LocalName == "sAddr")
                    {
                        //Copies the string s from each node to sAddrValue
                        sAddrValue = itemNode.Attributes[i].InnerText;
                        // The sAddr value is a comma-separated list. Only entries that equal a
                        // placeholder in full are replaced; all other entries are kept unchanged,
                        // and the list is joined back with commas after the loop.
                        String[] sAddrSplit = sAddrValue.Split(',');
                        string result = string.Empty;
                        //for all the substrings separated by comma in sAddr attribute of DOI
                        for (int k = 0; k < sAddrSplit.Length; k++)
                        {
                            switch (sAddrSplit[k].ToString())
                            {
                                case ("XXX"):
                                    try
                                    {
                                        // XXX becomes the SPA channel, with 200 subtracted from
                                        // values of 200 or more, so 205 gives 5 and 12 stays 12. A
                                        // missing, non-numeric or out-of-range value (outside the
                                        // short range) is rethrown as an exception carrying the
                                        // MS_ES_18 message.
                                        xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                    }
                                    catch
                                    {
                                        string message = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_18");
                                        throw (new Exception(message));
                                    }
                                    if (xchannelvalue >= 200)
                                    {
                                        xchannelvalue = (short)(xchannelvalue - 200);
                                    }
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    break;
                                // AAA and BBB copy the Interlockopen and Interlockclose
                                // attributes, which are separate from the interlock...eventnumber
                                // attributes split above.
                                case "AAA":
                                    sAddrSplit[k] = nodes.Attributes["Interlockopen"].InnerText;
                                    break;
                                case "BBB":
                                    sAddrSplit[k] = nodes.Attributes["Interlockclose"].InnerText;
                                    break;
                                case "YYY":
                                    // A channel is parsed first (spachannel for Primary, lninst
                                    // for General), so an unparsable value throws with the
                                    // matching message. The text written last into the slot is the
                                    // first part of the open event number.
                                    if (switchType == "Primary")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(sysstreventnum));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    if (switchType == "General")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["lninst"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(instancestr));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    xchannelvalue = (short)(((xchannelvalue - 1) * 2) + 1);
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    sAddrSplit[k] = strInterlockopen.ToString();
                                    break;
                                case "ZZZ":
                                    // ZZZ goes through the same parse steps as YYY and ends with
                                    // the second part of the open event number, which is empty
                                    // when that number had only one part.
                                    if (switchType == "Primary")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(sysstreventnum));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    if (switchType == "General")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["lninst"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(instancestr));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    xchannelvalue = (short)((xchannelvalue - 1) * 2);
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    sAddrSplit[k] = bstrInterlockopen.ToString();
                                    break;
                                case "KKK":
                                    // KKK goes through the same parse steps and ends with the
                                    // first part of the close event number; for any type other
                                    // than Primary this is always empty, because only EventNumber
                                    // was read.
                                    if (switchType == "Primary")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(sysstreventnum));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    if (switchType == "General")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["lninst"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(instancestr));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    xchannelvalue = (short)(((xchannelvalue - 1) * 2) + 1);
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    sAddrSplit[k] = strInterlockclose.ToString();
                                    break;
                                case "LLL":
                                    // LLL goes through the same parse steps and ends with the
                                    // second part of the close event number.
                                    if (switchType == "Primary")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(sysstreventnum));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    if (switchType == "General")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["lninst"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(instancestr));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    xchannelvalue = (short)((xchannelvalue - 1) * 2);
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    sAddrSplit[k] = bstrInterlockclose.ToString();
                                    break;
                                case "111":
                                    // 111 and 222 mirror YYY and ZZZ, except that General reads
                                    // InstanceNumber instead of lninst for the parse check.
                                    if (switchType == "Primary")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(sysstreventnum));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    if (switchType == "General")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["InstanceNumber"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(instancestr));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    xchannelvalue = (short)(((xchannelvalue - 1) * 2) + 1);
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    sAddrSplit[k] = strInterlockopen.ToString();
                                    break;
                                case "222":
                                    if (switchType == "Primary")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["spachannel"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(sysstreventnum));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    if (switchType == "General")
                                    {
                                        try
                                        {
                                            xchannelvalue = short.Parse(nodes.Attributes["InstanceNumber"].InnerText);
                                        }
                                        catch
                                        {
                                            throw (new Exception(instancestr));
                                        }
                                        if (xchannelvalue >= 200)
                                        {
                                            xchannelvalue = (short)(xchannelvalue - 200);
                                        }
                                    }
                                    xchannelvalue = (short)((xchannelvalue - 1) * 2);
                                    sAddrSplit[k] = xchannelvalue.ToString();
                                    sAddrSplit[k] = bstrInterlockopen.ToString();
                                    break;
                                // DDD takes spachannel for General and Interlockopen for Primary;
                                // for any other type the token is left as it is.
                                case "DDD":
                                    if (switchType == "General")
                                    {
                                        sAddrSplit[k] = nodes.Attributes["spachannel"].InnerText;
                                    }
                                    if (switchType == "Primary")
                                    {
                                        sAddrSplit[k] = nodes.Attributes["Interlockopen"].InnerText;
                                    }
                                    break;
                                // UUU needs secondspachannel, which GeneralStatus adds only to
                                // entries merged with a partner; without it the indexer returns
                                // null and reading InnerText throws.
                                case "UUU":
                                    sAddrSplit[k] = nodes.Attributes["secondspachannel"].InnerText;
                                    break;
                            }
                        }
                        // The parts are rejoined with a trailing comma that is then cut off, so
                        // ["5","A","7"] gives "5,A,7," and then "5,A,7". An empty sAddr splits
                        // into one empty part and comes back empty.
                        result = string.Empty;
                        for (int j = 0; j < sAddrSplit.Length; j++)
                        {
                            result += sAddrSplit[j].ToString() + ",";
                        }
                        result = result.Substring(0, result.Length - 1);
                        itemNode.Attributes[i].InnerText = result;
                    }
                }
            }
        }
        /// <summary>
        /// This function removes DAI if they are not part of inputs
        /// </summary>
        /// <param name="removeNodeList"></param>
        /// <param name="position"></param>
        /// <param name="daistring"></param>
        private void RemoveDAI(ref XmlNodeList removeNodeList, int position, string daistring)
        {
            // Removes every child of the node at position whose desc attribute differs from
            // daistring; children that have no desc are kept. temp_count counts visits up to the
            // original child count, and after a removal j steps back, so the next sibling, which
            // slides into the freed index, is visited next.
            XmlNode NestedNode = removeNodeList.Item(position);
            int maxchildnode = NestedNode.ChildNodes.Count;
            int temp_count = -1;
            int j = -1;
            bool flag = true;
            // A node without children is left untouched.
            if (NestedNode.ChildNodes.Count > 0)
            {
                while (flag == true)
                {
                    j++;
                    temp_count++;
                    XmlNode daiNode = null;
                    daiNode = NestedNode.ChildNodes.Item(j);
                    for (int i = 0; i < daiNode.Attributes.Count; i++)
                    {
                        if (daiNode.Attributes[i].LocalName == "desc" && daiNode.Attributes[i].InnerText != daistring)
                        {
                            NestedNode.RemoveChild(daiNode);
                            j--;
                        }
                    }
                    if (temp_count >= maxchildnode - 1)
                    {
                        flag = false;
                    }
                }
            }
        }
        /// <summary>
        /// This function generates genral status.
        /// </summary>
        /// <param name="deviceReference"></param>
        private void GeneralStatus(string deviceReference)
        {
            // Builds one logical node for each distinct InstanceNumber among the device's
            // GeneralStatusControl entries and appends each node to LDevice LD1 of SCLXMLDOC. The
            // work runs in two passes: the first collects the instances, and the second edits the
            // user document and the template copies for each instance.
            XmlNodeList xmlNodeList;
            ArrayList tempList = new ArrayList();
            object[] objArrayList = new object[5];
            int InstanceNumber;
            bool duplicateFound = false;
            XmlDocument myXmlDoc = new XmlDocument();
            object[] obj = new object[3];
            xmlNodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, "/Substation/GeneralStatusControl[@devicereference='" + deviceReference +"']");            
            try
            {
                if (xmlNodeList.Count > 0)
                {
                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        duplicateFound = false;
                        // Instance numbers must parse as short. The value is stored in an int, so
                        // the boxed entries below hold int and the (int) unboxing casts succeed.
                        InstanceNumber = short.Parse(xmlNodeList[i].Attributes["InstanceNumber"].InnerText);
                        // A linear search over earlier entries keeps only the first entry's prefix
                        // and channel for a repeated instance number, so entries with instances 3,
                        // 1, 3 give two instances, 3 and 1, in that order.
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            obj = (object[])tempList[j];
                            if (InstanceNumber == (int)obj[0])
                            {
                                duplicateFound = true;
                                break;
                            }
                        }
                        if (!duplicateFound)
                        {
                            objArrayList = new object[3];
                            objArrayList[0] = InstanceNumber;
                            objArrayList[1] = xmlNodeList[i].Attributes["prefix"].InnerText;
                            objArrayList[2] = xmlNodeList[i].Attributes["spachannel"].InnerText;
                            tempList.Add(objArrayList);
                        }
                    }
                }
            }
            catch (System.IO.FileNotFoundException thrownException)
            {
                // A FileNotFoundException passes through unchanged. Any other failure, such as a
                // missing attribute or a bad instance number, becomes an exception whose message
                // starts with the device reference.
                throw thrownException;
            }
            catch
            {
                string message = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_21");
                throw (new Exception("" + deviceReference + message));
            }
            try
            {
                // Each instance gets a fresh document from CreatXmlDocument, which collects its LN
                // and DOIs before they are copied into SCLXMLDOC.
                for (int i = 0; i < tempList.Count; i++)
                {
                    object[] arrayDetails = (object[])tempList[i];
                    myXmlDoc = new XmlDocument();
                    myXmlDoc = CreatXmlDocument();                    
                    xmlNodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, "/Substation/GeneralStatusControl[@devicereference='" + deviceReference + "'][@InstanceNumber='" + (int)arrayDetails[0] + "']");
                    #region Secondary SPA
                    if (xmlNodeList.Count > 0)
                    {
                        string doiname = string.Empty;
                        string doinumber = string.Empty;

                        // Pairs entries that share doiname and doinumber. The later entry's
                        // spachannel becomes secondspachannel on the earlier one, and the two
                        // fuplaobjecttype values are concatenated. EventNumber is copied over when
                        // the earlier entry's is empty, and doiallocation when the earlier one is
                        // not "Yes". The later entry is then deleted from UserXmlDoc, and the
                        // break lets each entry absorb at most one partner.
                        for (int l = 0; l < xmlNodeList.Count; l++)
                        {
                            doiname = xmlNodeList[l].Attributes["doiname"].InnerText;
                            doinumber = xmlNodeList[l].Attributes["doinumber"].InnerText;
                            for (int j = l + 1; j < xmlNodeList.Count; j++)
                            {
                                if (doiname == xmlNodeList[j].Attributes["doiname"].InnerText && doinumber == xmlNodeList[j].Attributes["doinumber"].InnerText)
                                {
                                    XmlAttribute N2Attribute = UserXmlDoc.CreateAttribute("secondspachannel");
                                    N2Attribute.Value = xmlNodeList[j].Attributes["spachannel"].InnerText;
                                    XmlNode docXmlNode = xmlNodeList[l];
                                    docXmlNode.Attributes.SetNamedItem(N2Attribute);
                                    xmlNodeList[l].Attributes["fuplaobjecttype"].InnerText = xmlNodeList[l].Attributes["fuplaobjecttype"].InnerText + xmlNodeList[j].Attributes["fuplaobjecttype"].InnerText;
                                    if (xmlNodeList[l].Attributes["EventNumber"].InnerText == "")
                                    {
                                        xmlNodeList[l].Attributes["EventNumber"].InnerText = xmlNodeList[j].Attributes["EventNumber"].InnerText;
                                    }
                                    if (xmlNodeList[l].Attributes["doiallocation"].InnerText != "Yes")
                                    {
                                        xmlNodeList[l].Attributes["doiallocation"].InnerText = xmlNodeList[j].Attributes["doiallocation"].InnerText;
                                    }
                                    xmlNodeList[j].ParentNode.RemoveChild(xmlNodeList[j]);
                                    break;
                                }
                            }
                        }
                    }
                    #endregion Secondary SPA
                    // The query runs again so the loop below sees UserXmlDoc after the merges and
                    // removals.
                    xmlNodeList = XmlHelper.GetDocumentNodes(ref UserXmlDoc, "/Substation/GeneralStatusControl[@devicereference='" + deviceReference + "'][@InstanceNumber='" + (int)arrayDetails[0] + "']");
                    // The LN elements of the pool template are appended under /SCL of the instance
                    // document before any DOI, since the DOIs are later appended under /SCL/LN.
                    TempXmlDoc = LoadDocument(FolderPathString + "/ApplicationFolders/61850 XML File Pool/General Status and Control.xml");
                    XmlNodeList lnXmlNodelist = XmlHelper.GetDocumentNodes(ref TempXmlDoc, "/SCL/LN");
                    XmlHelper.AppendNode(ref myXmlDoc, ref lnXmlNodelist, "/SCL", 0);

                    for (int k = 0; k < xmlNodeList.Count; k++)
                    {
                        XmlNode currentXmlNode = xmlNodeList[k];
                        // The template DOI is looked up by doiname followed by fuplaobjecttype, so
                        // a merged entry, whose types were concatenated, selects the template
                        // named for the combined type. Entries with no matching template are
                        // skipped.
                        string strCommon = "/SCL/DOIS/DOI[@name='" + xmlNodeList[k].Attributes["doiname"].InnerText + "" + xmlNodeList[k].Attributes["fuplaobjecttype"].InnerText + "']";
                        // The template file is reloaded for every entry, so each edit starts from
                        // unmodified placeholders.
                        TempXmlDoc = LoadDocument(FolderPathString + "/ApplicationFolders/61850 XML File Pool/General Status and Control.xml");
                        XmlNodeList templist = XmlHelper.GetDocumentNodes(ref TempXmlDoc, strCommon);
                        if (templist.Count > 0)
                        {
                            #region Attribute updates
                            for (int j = 0; j < templist[0].Attributes.Count; j++)
                            {
                                switch (templist[0].Attributes[j].LocalName)
                                {
                                    case "name":
                                        // The template name is replaced by doiname followed by
                                        // doinumber.
                                        templist[0].Attributes["name"].InnerText = currentXmlNode.Attributes["doiname"].InnerText + currentXmlNode.Attributes["doinumber"].InnerText;
                                        break;
                                    case "desc":
                                        String strSecondsplit = string.Empty;
                                        String[] descSplit = null;
                                        String[] spaceSplit = null;
                                        string resultstr = string.Empty;
                                        strSecondsplit = templist[0].Attributes[j].InnerText;
                                        // When desc has more than two colon-separated parts, the
                                        // words of the second part are checked one by one. For
                                        // example, "a:XXX and UUU:b" with spachannel 5 and
                                        // secondspachannel 7 becomes "a:5 and 7:b".
                                        descSplit = strSecondsplit.Split(':');
                                        if (descSplit.Length > 2)
                                        {
                                            spaceSplit = descSplit[1].Split(' ');
                                            for (int k1 = 0; k1 < spaceSplit.Length; k1++)
                                            {
                                                switch (spaceSplit[k1].ToString())
                                                {
                                                    case "XXX":
                                                        spaceSplit[k1] = currentXmlNode.Attributes["spachannel"].InnerText;
                                                        break;
                                                    case "UUU":
                                                        spaceSplit[k1] = currentXmlNode.Attributes["secondspachannel"].InnerText;
                                                        break;
                                                }

                                            }
                                            for (int m = 0; m < spaceSplit.Length; m++)
                                            {
                                                resultstr = resultstr + spaceSplit[m].ToString() + " ";
                                            }

                                            resultstr = resultstr.Substring(0, resultstr.Length - 1);
                                            descSplit[1] = resultstr;
                                        }

                                        // Next, any colon-separated part that is exactly XXX or
                                        // DDD becomes spachannel, and one that is exactly UUU
                                        // becomes secondspachannel, so a desc of just "XXX" is
                                        // replaced whole.
                                        for (int l = 0; l < descSplit.Length; l++)
                                        {

                                            switch (descSplit[l].ToString())
                                            {
                                                case "XXX":
                                                case "DDD":
                                                    descSplit[l] = currentXmlNode.Attributes["spachannel"].InnerText;
                                                    break;
                                                case "UUU":
                                                    descSplit[l] = currentXmlNode.Attributes["secondspachannel"].InnerText;
                                                    break;
                                            }
                                        }
                                        // Concatenating null with a string in C# yields the
                                        // string, so the join starts clean; the trailing colon is
                                        // cut off afterwards.
                                        resultstr = null;
                                        for (int m = 0; m < descSplit.Length; m++)
                                        {
                                            resultstr = resultstr + descSplit[m].ToString() + ":";
                                        }
                                        resultstr = resultstr.Substring(0, resultstr.Length - 1);
                                        templist[0].Attributes["desc"].InnerText = resultstr;
                                        break;
                                }
                            }
                            // "//Val" is an absolute XPath, so it matches Val elements anywhere in
                            // the template document, not only under this DOI. Each Val whose text
                            // is EEE receives the entry's designation.
                            XmlNodeList valXmlNode = templist[0].SelectNodes("//Val");
                            for (int z = 0; z < valXmlNode.Count; z++)
                            {
                                if (valXmlNode[z].InnerText == "EEE")
                                {
                                    valXmlNode[z].InnerText = currentXmlNode.Attributes["designation"].InnerText;
                                }
                            }
                            // The DOI's children have their sAddr tokens filled by
                            // AttributeUpdates in General mode, using this entry's attributes.
                            XmlNodeList switchesList = templist[0].ChildNodes;
                            AttributeUpdates(ref switchesList, ref currentXmlNode, "General");                            
                            // The filled DOI is appended under the LN in the instance document.
                            XmlHelper.AppendNode(ref myXmlDoc, ref templist, "/SCL/LN");
                            #endregion Attribute updates
                        }
                    }

                    // The first LN gets the instance's prefix and inst, and its lnType gets "_"
                    // plus the instance number, so type T with instance 3 becomes T_3. This runs
                    // even when no DOI template matched.
                    xmlNodeList = XmlHelper.GetDocumentNodes(ref myXmlDoc, "/SCL/LN");
                    xmlNodeList[0].Attributes["prefix"].InnerText = (string)arrayDetails[1];
                    String ss = arrayDetails[0].ToString();
                    xmlNodeList[0].Attributes["inst"].InnerText = ss;
                    xmlNodeList[0].Attributes["lnType"].InnerText = xmlNodeList[0].Attributes["lnType"].InnerText + "_" + ss + "";
                    // The finished LN is appended to LDevice LD1 of the generated SCL document.
                    XmlHelper.AppendNode(ref SCLXMLDOC, ref xmlNodeList, "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']");
                }
            }
            catch
            {
                // Any failure in the second pass, including a missing or unreadable template file,
                // is reported with the MS_ES_22 message after the device reference.
                string message = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_22");
                throw (new Exception(" " + deviceReference + message));
            }
        }
    }
}
