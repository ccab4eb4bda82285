/*
 * Generates the data sets of the LD0 LN0 node in an IEC 61850 SCL document for one device, then
 * attaches the report control blocks that refer to them. One private method first builds a filter
 * from the logical nodes of LD1. It uses that filter to pick template FCDA entries from a data set
 * pool file, generates further entries from MMXU, switchgear and user-configured GGIO input, and
 * writes each data set into the shared SCL document. Each FCDA carries a dotype whose weight in
 * htDoType is summed per data set; entries past a running total of 250 are trimmed, moved between
 * StatNrmlA and StatNrmlB, or saved to excess-entry files, and message boxes tell the user. The
 * list of created data set names then selects which template report control blocks are tuned from
 * user settings and appended.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using DRAVEVIO.SCLTool.Core;
using System.Windows.Forms;
using System.Text;
using DRAVEVIO.SCLTool.Core.Helper;
using DRAVEVIO.SCLTool.Core.Interfaces;

namespace DRAVEVIO.SCLTool.CIDGenerate
{
    /// <summary>
    /// DataSets related to IED functionality
    /// </summary>
    public partial class CIDGenerate : ISCLGenerate
    {
        /// <summary>
        /// Runs the whole generation for the device whose user input elements carry a
        /// devicereference equal to deviceReference. It edits SCLXMLDOC in place, reassigns
        /// TempXmlDoc twice (data set pool first, report control pool later) and refills
        /// LnInfoArrayList. Almost all work sits inside the check that LD1 has at least one
        /// non-LPHD logical node, so without such nodes no data sets or report controls are added
        /// here.
        /// </summary>
        private void DataSet(string deviceReference)
        {
            // Collects an XPath predicate that matches an FCDA to any LD1 logical node by prefix,
            // lnClass and lnInst; it is built once and reused against the StatNrmlA, StatNrmlB,
            // StatIedA and StatIedB templates.
            StringBuilder sbFilterDSList = new StringBuilder();
            // Selects every LD1 logical node except LPHD; these nodes drive the FCDA filter, and
            // an empty result skips the rest of the method.
            string xpathLnGSSE =
                "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[not(@lnClass='LPHD')]";
            XmlNodeList xnlFilter = null;
            XmlDocument xndocDSTemp = new XmlDocument();
            XmlNodeList xnlLD1 = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathLnGSSE);
            // Each entry added below is an object[4] holding prefix, lnClass, inst and lnType of
            // one LD1 node, in document order; the list is replaced on every call.
            LnInfoArrayList = new ArrayList();
            object[] LnInfoObjectArray;
            // Running weight totals, one per data set, built by adding the htDoType value of each
            // FCDA's dotype; a dotype that a given switch does not handle adds nothing. Each total
            // is compared against 250 further down.
            int statNrmlSizeOneAddition = 0;
            int statNrmlSizeTwoAddition = 0;
            int measFltSizeAddition = 0;
            int statIedSizeTwoAddition = 0;
            int statUrgSizeAddition = 0;
            int statIedSizeAddition = 0;
            XmlNodeList xnToUpdate = null;
            XmlNodeList filterXmllns = null;

            // Weight table keyed by dotype. Every sizing switch reads a value back with
            // short.Parse(ToString()), so each value must stay a small integer, and a key read by
            // a switch but not assigned here would fail at that read.
            htDoType["MV_simple"] = 4;
            htDoType["DEL_simple"] = 13;
            htDoType["WYE_simple"] = 17;
            htDoType["ACD_phase"] = 11;
            htDoType["ACT_simple"] = 4;
            htDoType["SPS"] = 4;
            htDoType["INS_beh_enum"] = 4;
            htDoType["SPC_simple"] = 5;
            htDoType["DPC_simple"] = 5;
            htDoType["INS_int"] = 4;
            htDoType["SPC_control"] = 9;
            htDoType["INC_control_int"] = 9;


            // Message texts are looked up by resource key once, before any data set is built, and
            // reused by the sizing checks below.
            string successMsg = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_1");
            string titleInfo = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_29");
            string msg = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_2");
            string msg3 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_3");
            string msg4 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_4");
            string msg5 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_5");

            string xpathMissingDS = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_6");
            string msg10 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_7");
            string msg11 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_8");
            string msg17 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_9");

            string msgStatNrmlBLeftOut = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_10");
            string msgStatNrmlBMoved = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_11");

            string msg19 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_IM_12");

            #region Filter Logical nodes from FCDA prefix,lnClass and lninst
            string strToFilterStat;
            // Everything below, including report control generation, depends on LD1 having at
            // least one non-LPHD node.
            if (xnlLD1.Count > 0)
            {
                int t;
                try
                {
                    for (t = 0; t < xnlLD1.Count; t++)
                    {
                        // A fresh array per node is needed because the list keeps a reference to
                        // each one.
                        LnInfoObjectArray = new object[4];
                        sbFilterDSList.Append("(@prefix='");
                        // Every LD1 node must carry prefix, lnClass, inst and lnType attributes; a
                        // missing one throws inside the try and surfaces as the resource message
                        // below.
                        LnInfoObjectArray[0] = xnlLD1[t].Attributes["prefix"].InnerText;
                        sbFilterDSList.Append(LnInfoObjectArray[0]);

                        sbFilterDSList.Append("' and ");
                        sbFilterDSList.Append(" @lnClass='");
                        LnInfoObjectArray[1] = xnlLD1[t].Attributes["lnClass"].InnerText;
                        sbFilterDSList.Append(LnInfoObjectArray[1]);
                        sbFilterDSList.Append("' and ");
                        // lnInst is written without quotes, so XPath compares it as a number. For
                        // a node with prefix PR, lnClass PTOC and inst 1 the term becomes
                        // (@prefix='PR' and  @lnClass='PTOC' and  @lnInst=1) or .
                        sbFilterDSList.Append(" @lnInst=");
                        LnInfoObjectArray[2] = xnlLD1[t].Attributes["inst"].InnerText;
                        sbFilterDSList.Append(LnInfoObjectArray[2]);
                        sbFilterDSList.Append(") or ");
                        LnInfoObjectArray[3] = xnlLD1[t].Attributes["lnType"].InnerText;

                        LnInfoArrayList.Add(LnInfoObjectArray);

                    }

                    // Each term ends with ') or ', five characters; removing four drops ' or '
                    // after the last term but keeps its closing parenthesis, and the appended ']'
                    // closes the FCDA predicate that each query prefixes to this string.
                    sbFilterDSList.Remove(sbFilterDSList.Length - 4, 4);
                    sbFilterDSList.Append("]");
                }
                catch
                {
                    // Any failure while reading LN attributes is replaced by a new exception
                    // carrying only the resource text; the original exception is not attached.
                    strToFilterStat = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_23");
                    throw new Exception(strToFilterStat);
                }

                #endregion
                #region StatNrml
                string strFileName = null, dataSetNames = null;
                // Counts the StatNrmlA template entries at and after the one whose weight pushes
                // the StatNrmlA total past 250; those trailing entries are later cut from
                // StatNrmlA and offered to StatNrmlB. statNrmlTwoCounter plays the same part for
                // StatNrmlB.
                int statNrmlOneCounter = 0;
                int statNrmlTwoCounter = 0;
                XmlDocument xmlDoc = new XmlDocument();
                XmlDocument xndoc = new XmlDocument();
                // xandoc receives the StatNrmlA entries moved into StatNrmlB and later the
                // residual StatNrmlB entries from xndoc1; it is saved as
                // ExcessDSentriesStatNrml.xml when it holds any FCDA.
                XmlDocument xandoc = new XmlDocument();
                xandoc = CreatXmlDocument();
                XmlHelper.CreateNode(ref xandoc, "DataSet", "/SCL", "name", "DatasetResidual");
                // xndoc1 is the matching residual document for StatNrmlB entries moved into
                // StatNrmlA; its remaining FCDAs are appended into xandoc before xandoc is saved.
                XmlDocument xndoc1 = new XmlDocument();
                xndoc1 = CreatXmlDocument();
                XmlHelper.CreateNode(ref xndoc1, "DataSet", "/SCL", "name", "DatasetResidual");
                // The filter string already ends with ']', so this forms a complete XPath over the
                // template's StatNrmlA FCDAs that belong to an LD1 node of this IED.
                string xpathStatNrmlOne = @"/SCL/DataSet[@name='StatNrmlA']/FCDA[" + sbFilterDSList.ToString();
                try
                {
                    // TempXmlDoc holds the data set pool until the report control section reloads
                    // it with the report control pool; every template query before that point
                    // reads this file.
                    string filePath = FolderPathString + @"/ApplicationFolders/61850 XML File Pool/Data Set.xml";
                    TempXmlDoc = LoadDocument(filePath);
                    xnlFilter = XmlHelper.GetDocumentNodes(ref TempXmlDoc, xpathStatNrmlOne);

                    // xmlDoc mirrors the StatNrmlA entries in a scratch TempDataset so the
                    // overflow tail can be isolated without touching SCLXMLDOC.
                    xmlDoc = CreatXmlDocument();
                    XmlHelper.CreateNode(ref xmlDoc, "DataSet", "/SCL", "name", "TempDataset");
                    // StatNrmlA is created only when the template yields at least one matching
                    // FCDA; the same node list is then appended both to SCLXMLDOC and to the
                    // scratch copy.
                    if (xnlFilter.Count > 0)
                    {
                        XmlHelper.CreatePrependNode(ref SCLXMLDOC, "DataSet",
                                              "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", "name",
                                              "StatNrmlA",
                                              "desc", "Protection Events");
                        XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlFilter,
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlA']");
                        XmlHelper.AppendNode(ref xmlDoc, ref xnlFilter, "/SCL/DataSet[@name='TempDataset']");
                        // dataSetNames accumulates each created data set name followed by a comma;
                        // the report control section turns it into a datSet filter, so a name
                        // belongs here once its data set is created.
                        dataSetNames += "StatNrmlA" + ",";

                        // Worked example: 70 SPS entries weigh 4 each; the total is 248 after 62
                        // entries and 252 at the 63rd, so the counter ends at 8, one for each of
                        // entries 63 through 70.
                        for (int l = 0; l < xnlFilter.Count; l++)
                        {
                            strFileName = xnlFilter[l].Attributes["dotype"].InnerText;

                            switch (strFileName)
                            {

                                case "ACD_phase":
                                    {

                                        statNrmlSizeOneAddition += short.Parse(htDoType["ACD_phase"].ToString());
                                        break;
                                    }
                                case "ACT_simple":
                                    {
                                        statNrmlSizeOneAddition += short.Parse(htDoType["ACT_simple"].ToString());
                                        break;
                                    }
                                case "SPS":
                                    {
                                        statNrmlSizeOneAddition += short.Parse(htDoType["SPS"].ToString());
                                        break;
                                    }
                            }
                            // Once the total is above 250, each further entry counts, including
                            // the one that crossed.
                            if (statNrmlSizeOneAddition > 250)
                            {
                                statNrmlOneCounter += 1;
                            }
                        }
                        // The counter is non-zero whenever the total exceeds 250, since both rise
                        // on the same check, so the inner test holds whenever the outer one does.
                        if (statNrmlSizeOneAddition > 250)
                        {
                            if (statNrmlOneCounter > 0)
                            {
                                string msg23 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_EM_30");
                                MessageBox.Show(msg23, titleInfo, MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                                string xpathMax = "/SCL/DataSet[@name='TempDataset']/FCDA";
                                XmlNodeList xnlMaxFilter = XmlHelper.GetDocumentNodes(ref xmlDoc, xpathMax);
                                // Deletes from the front of the scratch list, leaving only the
                                // last statNrmlOneCounter entries: with 70 entries and a counter
                                // of 8 it removes indexes 61 down to 0, keeping entries 63 to 70
                                // for the later move into StatNrmlB.
                                for (int h = xnlFilter.Count - statNrmlOneCounter - 1; h >= 0; h--)
                                {
                                    xnlMaxFilter[h].ParentNode.RemoveChild(xnlMaxFilter[h]);
                                }
                            }
                            string xpathMin = "/SCL/DataSet[@name='TempDataset']/FCDA";
                            XmlHelper.GetDocumentNodes(ref xmlDoc, xpathMin);
                        }
                    }
                }
                catch (Exception e1)
                {
                    throw e1;
                }
                // The same LN filter is applied to the template's StatNrmlB entries.
                xpathStatNrmlOne = @"/SCL/DataSet[@name='StatNrmlB']/FCDA[" + sbFilterDSList.ToString();
                xnToUpdate = XmlHelper.GetDocumentNodes(ref TempXmlDoc, xpathStatNrmlOne);
                xndoc = CreatXmlDocument();
                XmlHelper.CreateNode(ref xndoc, "DataSet", "/SCL", "name", "TempDataset");
                // StatNrmlB is also created when StatNrmlA overflowed but the StatNrmlB template
                // has no matching entries, so the StatNrmlA to StatNrmlB move further down has a
                // target data set.
                if ((statNrmlOneCounter > 0) || (xnToUpdate.Count > 0))
                {
                    XmlHelper.CreatePrependNode(ref SCLXMLDOC, "DataSet",
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", "name",
                                             "StatNrmlB",
                                             "desc", "Protection Events");
                }

                // Sizing of StatNrmlB mirrors StatNrmlA, with xndoc holding the scratch copy and
                // the same weights for ACD_phase (11), ACT_simple (4) and SPS (4).
                if (xnToUpdate.Count > 0)
                {

                    XmlHelper.AppendNode(ref SCLXMLDOC, ref xnToUpdate,
                                         "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlB']");
                    XmlHelper.AppendNode(ref xndoc, ref xnToUpdate, "/SCL/DataSet[@name='TempDataset']");
                    dataSetNames += "StatNrmlB" + ",";
                    for (int i = 0; i < xnToUpdate.Count; i++)
                    {
                        strFileName = xnToUpdate[i].Attributes["dotype"].InnerText;

                        switch (strFileName)
                        {

                            case "ACD_phase":
                                {

                                    statNrmlSizeTwoAddition += short.Parse(htDoType["ACD_phase"].ToString());
                                    break;
                                }
                            case "ACT_simple":
                                {
                                    statNrmlSizeTwoAddition += short.Parse(htDoType["ACT_simple"].ToString());
                                    break;
                                }
                            case "SPS":
                                {
                                    statNrmlSizeTwoAddition += short.Parse(htDoType["SPS"].ToString());
                                    break;
                                }
                        }
                        if (statNrmlSizeTwoAddition > 250)
                        {
                            statNrmlTwoCounter += 1;

                        }


                    }
                    if (statNrmlSizeTwoAddition > 250)
                    {
                        if (statNrmlTwoCounter > 0)
                        {
                            MessageBox.Show(msg, titleInfo, MessageBoxButtons.OK,
                                          MessageBoxIcon.Information);
                            string xpathMax = "/SCL/DataSet[@name='TempDataset']/FCDA";
                            XmlNodeList xnlMaxFilter = XmlHelper.GetDocumentNodes(ref xndoc, xpathMax);
                            // Keeps the last statNrmlTwoCounter scratch entries, which are the
                            // StatNrmlB entries later cut and offered to StatNrmlA.
                            for (int h = xnToUpdate.Count - statNrmlTwoCounter - 1; h >= 0; h--)
                            {
                                xnlMaxFilter[h].ParentNode.RemoveChild(xnlMaxFilter[h]);
                            }

                        }
                        string xpathMin = "/SCL/DataSet[@name='TempDataset']/FCDA";
                        XmlHelper.GetDocumentNodes(ref xndoc, xpathMin);
                    }

                }
                #endregion
                #region MeasFlt
                // MeasFlt is generated rather than filtered from the template: it walks every MMXU
                // node of LD1 and each of its children.
                xnlLD1 = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[@lnClass='MMXU']");
                if (xnlLD1.Count > 0)
                {
                    XmlDocument xndoc2 = new XmlDocument();
                    xndoc2 = CreatXmlDocument();
                    // Entries are built in the scratch xndoc2 first and copied as one list into
                    // SCLXMLDOC afterwards.
                    XmlHelper.CreateNode(ref xndoc2, "DataSet", "/SCL", "name", "MeasFlt", "desc", "Measurands");

                    for (int i = 0; i < xnlLD1.Count; i++)
                    {
                        string LnInst = xnlLD1[i].Attributes["inst"].InnerText;
                        // Each child of an MMXU node is read for a name attribute; this loop has
                        // no try block, so a child without one throws out of the method.
                        for (int j = 0; j < xnlLD1[i].ChildNodes.Count; j++)
                        {
                            //retrive Doi names from Li
                            string doName = xnlLD1[i].ChildNodes[j].Attributes["name"].InnerText;
                            // Every generated FCDA uses the fixed prefix UI, ldInst LD1 and fc MX
                            // and takes lnInst from the MMXU node; the doName picks the dotype,
                            // and these five names map to MV_simple, weight 4.
                            if (doName == "TotW" || doName == "TotVAr" || doName == "TotVA" || doName == "TotPF" || doName == "Hz")
                            {
                                XmlHelper.CreateNode(ref xndoc2, "FCDA", "/SCL/DataSet[@name='MeasFlt']", "lnClass", "MMXU",
                                                     "prefix", "UI", "doName", doName, "lnInst", LnInst, "ldInst", "LD1", "fc",
                                                     "MX", "dotype", "MV_simple");
                            }
                            // PPV maps to DEL_simple, weight 13.
                            if (doName == "PPV")
                            {
                                XmlHelper.CreateNode(ref xndoc2, "FCDA", "/SCL/DataSet[@name='MeasFlt']", "lnClass", "MMXU",
                                                     "prefix", "UI", "doName", doName, "lnInst", LnInst, "ldInst", "LD1", "fc",
                                                     "MX", "dotype", "DEL_simple");
                            }
                            // PhV and A map to WYE_simple, weight 17; any other child name gets no
                            // entry.
                            if (doName == "PhV" || doName == "A")
                            {
                                XmlHelper.CreateNode(ref xndoc2, "FCDA", "/SCL/DataSet[@name='MeasFlt']", "lnClass", "MMXU",
                                                     "prefix", "UI", "doName", doName, "lnInst", LnInst, "ldInst", "LD1", "fc",
                                                     "MX", "dotype", "WYE_simple");
                            }
                        }
                    }
                    // The MeasFlt data set and its name are added even when no child matched and
                    // this list is empty.
                    xnlLD1 = XmlHelper.GetDocumentNodes(ref xndoc2, "/SCL/DataSet/FCDA");
                    XmlHelper.CreatePrependNode(ref SCLXMLDOC, "DataSet",
                                                "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", "name", "MeasFlt",
                                                "desc", "Measurands");
                    XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlLD1,
                                         "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='MeasFlt']");


                    dataSetNames += "MeasFlt" + ",";

                    if (xnlLD1.Count > 0)
                    {
                        // Example: one MMXU instance with all eight names weighs 5×4 + 13 + 2×17 =
                        // 67, so four instances total 268 and show msg3. Only a message results
                        // here; MeasFlt is trimmed later by entry count, keeping 250.
                        for (int j = 0; j < xnlLD1.Count; j++)
                        {
                            strFileName = xnlLD1[j].Attributes["dotype"].InnerText;

                            switch (strFileName)
                            {

                                case "MV_simple":
                                    {

                                        measFltSizeAddition += short.Parse(htDoType["MV_simple"].ToString());

                                        break;
                                    }

                                case "DEL_simple":
                                    {
                                        measFltSizeAddition += short.Parse(htDoType["DEL_simple"].ToString());
                                        break;
                                    }
                                case "WYE_simple":
                                    {
                                        measFltSizeAddition += short.Parse(htDoType["WYE_simple"].ToString());
                                        break;
                                    }
                            }
                        }
                        if (measFltSizeAddition > 250)
                        {
                            MessageBox.Show(msg3, titleInfo, MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                        }
                    }
                }




                #endregion
                #region StatIedA
                // StatIedA matches template FCDAs of LLN0 or LPHD regardless of prefix and
                // instance, or of any LD1 node in the shared filter; the filter string supplies
                // the closing ']'.
                string xpathStatIedAOne = "/SCL/DataSet[@name='StatIedA']/FCDA[" +
                                         @"(@lnClass='LLN0' or @lnClass='LPHD' ) or " + sbFilterDSList.ToString();
                xnlLD1 = XmlHelper.GetDocumentNodes(ref TempXmlDoc, xpathStatIedAOne);
                if (xnlLD1.Count > 0)
                {
                    XmlHelper.CreatePrependNode(ref SCLXMLDOC, "DataSet",
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", "name", "StatIedA",
                                             "desc", "IED Status");
                    XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlLD1,
                                         "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatIedA']");

                    dataSetNames += "StatIedA" + ",";

                    // Only INS_beh_enum entries add weight (4 each); a total over 250 shows msg4
                    // and trims nothing here.
                    for (int k = 0; k < xnlLD1.Count; k++)
                    {
                        strFileName = xnlLD1[k].Attributes["dotype"].InnerText;
                        switch (strFileName)
                        {
                            case "INS_beh_enum":
                                {

                                    statIedSizeTwoAddition += short.Parse(htDoType["INS_beh_enum"].ToString());

                                    break;
                                }
                        }
                    }
                    if (statIedSizeTwoAddition > 250)
                    {
                        MessageBox.Show(msg4, titleInfo, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    }
                }
                #endregion
                #region StatUrg
                // StatUrg and the generated part of StatIedB come from LD1 nodes of classes CILO,
                // XCBR, CSWI and XSWI, collected in xndocDSTemp before anything is written to
                // SCLXMLDOC.
                xpathMissingDS =
                    "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[@lnClass='CILO' or @lnClass='XCBR' or @lnClass='CSWI' or @lnClass='XSWI']";
                xnlLD1 = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathMissingDS);
                bool statUrgFlag = false;
                xndocDSTemp = CreatXmlDocument();
                xnlLD1 = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathMissingDS);
                // Both scratch data sets are created up front so later FCDAs, including the GGIO
                // entries from user input, have a parent to attach to.
                XmlHelper.CreateNode(ref xndocDSTemp, "DataSet", "/SCL", "name", "StatUrg", "desc",
                                     "Primary Switch and General Status");
                XmlHelper.CreateNode(ref xndocDSTemp, "DataSet", "/SCL", "name", "StatIedB", "desc",
                                     "IED Status");
                // Three fixed StatUrg entries are added regardless of the switchgear query: Loc in
                // LLN0 of LD1, and InOv of LPHD instance 1 in both LD0 and LD1. The two LPHD
                // entries carry no dotype, which the StatUrg sizing loop allows for by checking
                // for a null dotype.
                XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "LLN0", "prefix"
                                     , "", "doName", "Loc", "ldInst", "LD1", "fc", "ST", "dotype", "SPS");
                XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "LPHD", "prefix"
                                     , "", "doName", "InOv", "lnInst", "1", "ldInst", "LD0", "fc", "ST");
                XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "LPHD", "prefix"
                                     , "", "doName", "InOv", "lnInst", "1", "ldInst", "LD1", "fc", "ST");



                // Each matched node must have inst, prefix and lnClass attributes; a missing one
                // is reported as the resource message in the catch.
                if (xnlLD1.Count > 0)
                {


                    try
                    {
                        for (int i = 0; i < xnlLD1.Count; i++)
                        {
                            string LnInst = xnlLD1[i].Attributes["inst"].InnerText;
                            string prefix = xnlLD1[i].Attributes["prefix"].InnerText;
                            switch (xnlLD1[i].Attributes["lnClass"].InnerText)
                            {
                                // XCBR and XSWI each give BlkOpn and BlkCls as SPC_simple (weight
                                // 5) to StatUrg and Beh as INS_beh_enum to StatIedB.
                                case "XCBR":
                                    {
                                        // Loc is missed, because it is not available prefix, llnInst and LLNo.
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "XCBR"
                                        , "prefix", prefix, "doName", "BlkOpn", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "SPC_simple");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "XCBR"
                                        , "prefix", prefix, "doName", "BlkCls", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "SPC_simple");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatIedB']", "lnClass", "XCBR"
                                        , "prefix", prefix, "doName", "Beh", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "INS_beh_enum");
                                        break;
                                    }
                                // CILO gives EnaOpn and EnaCls as SPS, weight 4 each, plus Beh to
                                // StatIedB.
                                case "CILO":
                                    {
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "CILO"
                                        , "prefix", prefix, "doName", "EnaOpn", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "SPS");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "CILO"
                                        , "prefix", prefix, "doName", "EnaCls", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "SPS");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatIedB']", "lnClass", "CILO"
                                        , "prefix", prefix, "doName", "Beh", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "INS_beh_enum");
                                        break;
                                    }
                                // CSWI gives Pos as DPC_simple, weight 5, plus Beh to StatIedB.
                                case "CSWI":
                                    {
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "CSWI"
                                        , "prefix", prefix, "doName", "Pos", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "DPC_simple");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatIedB']", "lnClass", "CSWI"
                                        , "prefix", prefix, "doName", "Beh", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "INS_beh_enum");
                                        break;
                                    }
                                case "XSWI":
                                    {
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "XSWI"
                                        , "prefix", prefix, "doName", "BlkOpn", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "SPC_simple");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "XSWI"
                                        , "prefix", prefix, "doName", "BlkCls", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "SPC_simple");
                                        XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatIedB']", "lnClass", "XSWI"
                                        , "prefix", prefix, "doName", "Beh", "lnInst", LnInst, "ldInst", "LD1", "fc", "ST", "dotype", "INS_beh_enum");
                                        break;
                                    }
                            }
                        }
                    }
                    catch
                    {
                        xpathMissingDS = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_24");
                        throw new Exception(xpathMissingDS);
                    }




                    // Marks StatUrg as already listed in dataSetNames, so the sizing block does
                    // not add the name a second time.
                    statUrgFlag = true;
                    dataSetNames += "StatUrg" + ",";

                }//if StatUrg
                #endregion
                #region StatIedB
                // Template StatIedB entries are filtered by the shared LN filter; the generated
                // Beh entries from xndocDSTemp are read alongside, so either source alone creates
                // the data set.
                xpathStatIedAOne = "/SCL/DataSet[@name='StatIedB']/FCDA[" + sbFilterDSList.ToString();
                xnlLD1 = XmlHelper.GetDocumentNodes(ref TempXmlDoc, xpathStatIedAOne);
                XmlNodeList xnlStatIedB = XmlHelper.GetDocumentNodes(ref xndocDSTemp, "/SCL/DataSet[@name='StatIedB']/FCDA");
                if (xnlStatIedB.Count > 0 || xnlLD1.Count > 0)
                {
                    XmlHelper.CreatePrependNode(ref SCLXMLDOC, "DataSet",
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", "name", "StatIedB",
                                             "desc", "IED Status");
                    // Generated entries are appended before template entries, and both feed one
                    // running total, statIedSizeAddition, weighted for SPC_simple, INS_beh_enum,
                    // SPS and DPC_simple.
                    if (xnlStatIedB.Count > 0)
                    {
                        XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlStatIedB,
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatIedB']");
                        for (int k = 0; k < xnlStatIedB.Count; k++)
                        {
                            strFileName = xnlStatIedB[k].Attributes["dotype"].InnerText;

                            switch (strFileName)
                            {
                                case "SPC_simple":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["SPC_simple"].ToString());

                                        break;
                                    }
                                case "INS_beh_enum":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["INS_beh_enum"].ToString());
                                        break;
                                    }
                                case "SPS":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["SPS"].ToString());
                                        break;
                                    }
                                case "DPC_simple":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["DPC_simple"].ToString());
                                        break;
                                    }
                            }
                        }
                    }
                    if (xnlLD1.Count > 0)
                    {
                        XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlLD1,
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatIedB']");
                        for (int k = 0; k < xnlLD1.Count; k++)
                        {
                            strFileName = xnlLD1[k].Attributes["dotype"].InnerText;
                            switch (strFileName)
                            {
                                case "SPC_simple":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["SPC_simple"].ToString());
                                        break;
                                    }
                                case "INS_beh_enum":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["INS_beh_enum"].ToString());
                                        break;
                                    }
                                case "SPS":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["SPS"].ToString());
                                        break;
                                    }
                                case "DPC_simple":
                                    {
                                        statIedSizeAddition += short.Parse(htDoType["DPC_simple"].ToString());
                                        break;
                                    }
                            }
                        }
                    }
                    dataSetNames += "StatIedB" + ",";
                    // A total over 250 only shows msg5; the count-based cap is applied later.
                    if (statIedSizeAddition > 250)
                    {
                        MessageBox.Show(msg5, titleInfo, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    }
                }
                #endregion
                // Get GGIO information from User Input 
                xnlLD1 = XmlHelper.GetDocumentNodes(ref UserXmlDoc, @"/Substation/GeneralStatusControl[@devicereference='"
                                                    + deviceReference + @"']");
                // GGIO entries must be added to xndocDSTemp before the sizing block below reads
                // its StatUrg list; moving this section after that block would leave them out of
                // SCLXMLDOC.
                if (xnlLD1.Count > 0)
                {

                    XmlDocument xndoc3 = new XmlDocument();
                    xndoc3 = CreatXmlDocument();

                    for (int i = 0; i < xnlLD1.Count; i++)
                    {
                        // Only elements whose doiallocation is exactly Yes contribute; this read
                        // sits outside the try, so the attribute must exist on every element.
                        if (xnlLD1[i].Attributes["doiallocation"].InnerText == "Yes")
                        {
                            try
                            {
                                string prefix = xnlLD1[i].Attributes["prefix"].InnerText;
                                string InstanceNum = xnlLD1[i].Attributes["InstanceNumber"].InnerText;
                                // doName joins doiname and doinumber, so doiname Ind with
                                // doinumber 3 gives Ind3; the prefix tests below use doiname
                                // alone.
                                string DOiValue = xnlLD1[i].Attributes["doiname"].InnerText + xnlLD1[i].Attributes["doinumber"].InnerText;
                                string val = xnlLD1[i].Attributes["doiname"].InnerText;
                                // Each StartsWith test is independent and picks the dotype: Beh to
                                // INS_beh_enum, IntIn to INS_int, AnIn to MV_simple, SPCSO to
                                // SPC_control, Ind and Alm to SPS, ISCSO to INC_control_int; a
                                // doiname matching none adds nothing.
                                if (val.StartsWith("Beh"))
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "INS_beh_enum");
                                }

                                if (val.StartsWith("IntIn"))
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "INS_int");
                                }

                                if (val.StartsWith("AnIn"))
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "MV_simple");
                                }

                                if (val.StartsWith("SPCSO"))// Control
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "SPC_control");
                                }

                                if (val.StartsWith("Ind"))
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "SPS");
                                }

                                if (val.StartsWith("ISCSO"))
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "INC_control_int");
                                }

                                if (val.StartsWith("Alm"))
                                {
                                    XmlHelper.CreateNode(ref xndocDSTemp, "FCDA", "/SCL/DataSet[@name='StatUrg']", "lnClass", "GGIO"
                                                         , "prefix", prefix, "doName", DOiValue, "lnInst", InstanceNum, "ldInst", "LD1", "fc", "ST", "dotype", "SPS");
                                }

                            }
                            catch
                            {
                                // A missing prefix, InstanceNumber, doiname or doinumber attribute
                                // surfaces as this resource message.
                                string xpath_GGIO = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_25");
                                throw new Exception(xpath_GGIO);

                            }

                        }//GGIO Inputs
                    }
                }
                #region Missing DS sizing
                // xandoc1 receives a copy of every StatUrg entry written to SCLXMLDOC, in the same
                // order, so trimming its front later leaves copies of exactly the entries cut from
                // the real data set.
                XmlDocument xandoc1 = new XmlDocument();
                xandoc1 = CreatXmlDocument();
                XmlHelper.CreateNode(ref xandoc1, "DataSet", "/SCL", "name", "DatasetResidual");
                // Reads the complete scratch StatUrg list: fixed entries, switchgear entries and
                // GGIO entries.
                xnlFilter = XmlHelper.GetDocumentNodes(ref xndocDSTemp, "/SCL/DataSet[@name='StatUrg']/FCDA");
                int statUrgSizeCalcu = 0;
                if (xnlFilter.Count > 0)
                {


                    // With the three fixed entries added unconditionally above, this list is
                    // normally non-empty, so StatUrg is created and listed even for a device
                    // without switchgear or GGIO input.
                    XmlHelper.CreatePrependNode(ref SCLXMLDOC, "DataSet",
                                         "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", "name", "StatUrg",
                                         "desc", "Primary Switch and General Status");

                    XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlFilter,
                                            "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatUrg']");
                    XmlHelper.AppendNode(ref xandoc1, ref xnlFilter, "/SCL/DataSet[@name='DatasetResidual']");
                    // Adds the name only if the switchgear branch did not already add it.
                    if (!statUrgFlag)
                    {
                        dataSetNames += "StatUrg" + ",";
                    }

                    // Sizes the list as written to SCLXMLDOC rather than the scratch copy.
                    xpathStatIedAOne = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatUrg']/FCDA";
                    xnlFilter = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathStatIedAOne);
                    if (xnlFilter.Count > 0)
                    {
                        for (int l = 0; l < xnlFilter.Count; l++)
                        {
                            // Entries without dotype, such as the fixed LPHD ones, add no weight
                            // but are still counted once the total has passed 250.
                            if (xnlFilter[l].Attributes["dotype"] != null)
                            {
                                strFileName = xnlFilter[l].Attributes["dotype"].InnerText;
                                switch (strFileName)
                                {

                                    case "SPC_simple":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["SPC_simple"].ToString());

                                            break;
                                        }
                                    case "INS_beh_enum":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["INS_beh_enum"].ToString());
                                            break;
                                        }
                                    case "SPS":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["SPS"].ToString());
                                            break;
                                        }
                                    case "DPC_simple":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["DPC_simple"].ToString());
                                            break;
                                        }
                                    case "INS_int":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["INS_int"].ToString());
                                            break;
                                        }
                                    case "MV_simple":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["MV_simple"].ToString());
                                            break;
                                        }

                                    case "SPC_control":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["SPC_control"].ToString());
                                            break;
                                        }
                                    case "INC_control_int":
                                        {
                                            statUrgSizeAddition += short.Parse(htDoType["INC_control_int"].ToString());
                                            break;
                                        }
                                }
                            }
                            // Example: 80 entries weighing 4 each cross 250 at the 63rd (252), so
                            // statUrgSizeCalcu ends at 18 entries to cut.
                            if (statUrgSizeAddition > 250)
                            {
                                statUrgSizeCalcu += 1;
                            }
                        }
                    }
                }

                // The message appends the folder where ExcessDSentriesStatUrg.xml is written; the
                // trim itself happens in the final StatUrg block.
                if (statUrgSizeAddition > 250)
                {

                    string FilePathMissDS = FolderPathString + "/ApplicationFolders/Missing Dataset FCDA Entries";
                    string xpathMaxStatUrg = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_EM_31");
                    MessageBox.Show(xpathMaxStatUrg + FilePathMissDS + ".", titleInfo, MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }
                #endregion
                #region Prunning Missing DS for StatNrmlA StatNrmlB
                // count is the number of moved StatNrmlA entries that push StatNrmlB past 250;
                // countOne plays the same part for the opposite move.
                int count = 0;
                string xpathHomeDataSetStatNrmlAOne = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlA']";
                xnlFilter = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetStatNrmlAOne);
                if (xnlFilter.Count > 0)
                {
                    int noOfFCDA = xnlFilter[0].ChildNodes.Count;
                    // The last statNrmlOneCounter children of StatNrmlA are the overflow tail
                    // counted earlier; removing them from the end matches the entries kept in
                    // xmlDoc.
                    if (statNrmlOneCounter > 0)
                    {
                        for (int i = noOfFCDA - 1; i >= (noOfFCDA - statNrmlOneCounter); i--)
                        {
                            xnlFilter[0].RemoveChild(xnlFilter[0].ChildNodes[i]);
                        }
                        // The move into StatNrmlB runs only while StatNrmlB's own total is under
                        // 250. Since a counter is non-zero only when its total passed 250, this
                        // move and the opposite move further down never both run.
                        if (statNrmlSizeTwoAddition < 250)
                        {
                            // Adds the moved entries' weights onto StatNrmlB's total; with
                            // StatNrmlB at 200 and eight SPS entries moved it reaches 232, and
                            // count stays 0.
                            xnlFilter = xmlDoc.SelectNodes("/SCL/DataSet[@name='TempDataset']/FCDA");
                            if (xnlFilter.Count > 0)
                            {
                                for (int h = 0; h < xnlFilter.Count; h++)
                                {
                                    string val = xnlFilter[h].Attributes["dotype"].InnerText;
                                    switch (val)
                                    {

                                        case "ACD_phase":
                                            {

                                                statNrmlSizeTwoAddition += short.Parse(htDoType["ACD_phase"].ToString());
                                                break;
                                            }
                                        case "ACT_simple":
                                            {
                                                statNrmlSizeTwoAddition += short.Parse(htDoType["ACT_simple"].ToString());
                                                break;
                                            }
                                        case "SPS":
                                            {
                                                statNrmlSizeTwoAddition += short.Parse(htDoType["SPS"].ToString());
                                                break;
                                            }
                                    }
                                    if (statNrmlSizeTwoAddition > 250)
                                    {
                                        count += 1;

                                    }



                                }

                                // All moved entries are appended to StatNrmlB and copied to the
                                // residual xandoc before any trim.
                                XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlFilter,
                                                     "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlB']");
                                XmlHelper.AppendNode(ref xandoc, ref xnlFilter, "/SCL/DataSet[@name='DatasetResidual']");
                                string xpathHomeDataSetStatNrmlA =
                                      "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlB']";
                                XmlNodeList xnlhomeDataSetStatNrmlA = XmlHelper.GetDocumentNodes(ref SCLXMLDOC,
                                                                                                 xpathHomeDataSetStatNrmlA);
                                if (xnlhomeDataSetStatNrmlA.Count > 0)
                                {
                                    int noOfFCDAStatNrmlA = xnlhomeDataSetStatNrmlA[0].ChildNodes.Count;

                                    string msg25 = string.Empty;
                                    // If the combined total passed 250, msg10 and msg11 wrap the
                                    // folder path and the last count children of StatNrmlB, which
                                    // are moved entries, are removed again; otherwise msg17 is
                                    // shown.
                                    if (count > 0)
                                    {
                                        msg25 = msg10 + FolderPathString + msg11;
                                        MessageBox.Show(msg25, titleInfo, MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);
                                        for (int h = noOfFCDAStatNrmlA - 1; h >= (noOfFCDAStatNrmlA - count); h--)
                                        {
                                            xnlhomeDataSetStatNrmlA[0].RemoveChild(xnlhomeDataSetStatNrmlA[0].ChildNodes[h]);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(msg17, titleInfo, MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);

                                    }
                                }
                                if (count > 0)
                                {
                                    string xpathMinStatNrmlA = "/SCL/DataSet[@name='DatasetResidual']/FCDA";
                                    XmlNodeList xnlMinFilterStatNrmlA = XmlHelper.GetDocumentNodes(ref xandoc, xpathMinStatNrmlA);
                                    // Trims xandoc from the front, keeping only the last count
                                    // entries, the ones that fit in neither data set.
                                    for (int h = xnlFilter.Count - count - 1; h >= 0; h--)
                                    {
                                        xnlMinFilterStatNrmlA[h].ParentNode.RemoveChild(xnlMinFilterStatNrmlA[h]);
                                    }
                                }
                            }
                        }

                    }
                }
                #endregion StatNrmlA and homeDataSetStatNrmlA
                //Removing Additional attributes from the doi elements generated implicitly due to schema
                XmlNodeList xnlhomeDataSetStatNrmlAOne = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetStatNrmlAOne);
                if (xnlhomeDataSetStatNrmlAOne.Count > 0)
                {
                    int noOfElements = xnlhomeDataSetStatNrmlAOne[0].ChildNodes.Count;
                    for (int i = 0; i < noOfElements; i++)
                    {
                        XmlAttribute Temp = xnlhomeDataSetStatNrmlAOne[0].ChildNodes[i].Attributes["dotype"];
                        xnlhomeDataSetStatNrmlAOne[0].ChildNodes[i].Attributes.Remove(Temp);
                    }
                }

                // Mirrors the StatNrmlA pruning with the roles swapped: StatNrmlB's tail is cut
                // and offered to StatNrmlA while StatNrmlA's total is under 250.
                int countOne = 0;
                string xpathHomeDataSetStatNrmlAOne1 = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlB']";
                xnlFilter = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetStatNrmlAOne1);
                if (xnlFilter.Count > 0)
                {
                    int noOfFCDA = xnlFilter[0].ChildNodes.Count;
                    if (statNrmlTwoCounter > 0)
                    {
                        for (int i = noOfFCDA - 1; i >= (noOfFCDA - statNrmlTwoCounter); i--)
                        {
                            xnlFilter[0].RemoveChild(xnlFilter[0].ChildNodes[i]);
                        }
                        if (statNrmlSizeOneAddition < 250)
                        {
                            xnlFilter = xndoc.SelectNodes("/SCL/DataSet[@name='TempDataset']/FCDA");
                            if (xnlFilter.Count > 0)
                            {
                                for (int h = 0; h < xnlFilter.Count; h++)
                                {
                                    string val = xnlFilter[h].Attributes["dotype"].InnerText;
                                    switch (val)
                                    {

                                        case "ACD_phase":
                                            {

                                                statNrmlSizeOneAddition += short.Parse(htDoType["ACD_phase"].ToString());
                                                break;
                                            }
                                        case "ACT_simple":
                                            {
                                                statNrmlSizeOneAddition += short.Parse(htDoType["ACT_simple"].ToString());
                                                break;
                                            }
                                        case "SPS":
                                            {
                                                statNrmlSizeOneAddition += short.Parse(htDoType["SPS"].ToString());
                                                break;
                                            }
                                    }
                                    if (statNrmlSizeOneAddition > 250)
                                    {
                                        countOne += 1;

                                    }



                                }

                                XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlFilter,
                                                     "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlA']");
                                // The moved entries are copied to xndoc1 rather than xandoc so the
                                // trim below works on this move alone.
                                XmlHelper.AppendNode(ref xndoc1, ref xnlFilter, "/SCL/DataSet[@name='DatasetResidual']");
                                string xpathHomeDataSetStatNrmlB =
                                    "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatNrmlA']";
                                XmlNodeList xnlhomeDataSetStatNrmlB = XmlHelper.GetDocumentNodes(ref SCLXMLDOC,
                                                                                                 xpathHomeDataSetStatNrmlB);
                                if (xnlhomeDataSetStatNrmlB.Count > 0)
                                {
                                    int noOfFCDAStatNrmlB = xnlhomeDataSetStatNrmlB[0].ChildNodes.Count;

                                    string msg24 = string.Empty;
                                    if (countOne > 0)
                                    {
                                        // msgStatNrmlBLeftOut and msg11 wrap the folder path; the
                                        // last countOne children of StatNrmlA, which are moved
                                        // entries, are removed again.
                                        msg24 = msgStatNrmlBLeftOut + FolderPathString + msg11;
                                        MessageBox.Show(msg24, titleInfo, MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);

                                        for (int h = noOfFCDAStatNrmlB - 1; h >= (noOfFCDAStatNrmlB - countOne); h--)
                                        {
                                            xnlhomeDataSetStatNrmlB[0].RemoveChild(xnlhomeDataSetStatNrmlB[0].ChildNodes[h]);
                                        }

                                    }
                                    else
                                    {
                                        MessageBox.Show(msgStatNrmlBMoved, titleInfo, MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);

                                    }

                                }
                                if (countOne > 0)
                                {
                                    string xpathMinStatNrmlB = "/SCL/DataSet[@name='DatasetResidual']/FCDA";
                                    XmlNodeList xnlMinFilterStatNrmlB = XmlHelper.GetDocumentNodes(ref xndoc1, xpathMinStatNrmlB);
                                    // Keeps only the last countOne residual entries, those that
                                    // fit in neither data set.
                                    for (int h = xnlFilter.Count - countOne - 1; h >= 0; h--)
                                    {
                                        xnlMinFilterStatNrmlB[h].ParentNode.RemoveChild(xnlMinFilterStatNrmlB[h]);
                                    }
                                }
                                // Merges the StatNrmlB residual into xandoc so one saved file
                                // covers both directions.
                                string xpathTemp = "/SCL/DataSet[@name='DatasetResidual']/FCDA";
                                XmlNodeList xnlTemp = XmlHelper.GetDocumentNodes(ref xndoc1, xpathTemp);
                                XmlHelper.AppendNode(ref xandoc, ref xnlTemp, "/SCL/DataSet[@name='DatasetResidual']");
                            }

                        }
                    }
                }
                #region Removing attributes from StatNrmlB
                xnlhomeDataSetStatNrmlAOne = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetStatNrmlAOne1);
                if (xnlhomeDataSetStatNrmlAOne.Count > 0)
                {
                    int noOfElements = xnlhomeDataSetStatNrmlAOne[0].ChildNodes.Count;
                    for (int i = 0; i < noOfElements; i++)
                    {
                        XmlAttribute Temp = xnlhomeDataSetStatNrmlAOne[0].ChildNodes[i].Attributes["dotype"];
                        xnlhomeDataSetStatNrmlAOne[0].ChildNodes[i].Attributes.Remove(Temp);
                    }
                }
                #endregion
                #region PathDefinitions
                // Saved only when the residual holds at least one FCDA; XmlDocument.Save throws if
                // the Missing Dataset FCDA Entries folder does not exist.
                string xpathMissingDSentriesStatNrml = "/SCL/DataSet[@name='DatasetResidual']/FCDA";
                XmlNodeList xnlMissingDSentriesStatNrml = XmlHelper.GetDocumentNodes(ref xandoc, xpathMissingDSentriesStatNrml);
                if (xnlMissingDSentriesStatNrml.Count > 0)
                {
                    string filePathOne = FolderPathString + "/ApplicationFolders/Missing Dataset FCDA Entries/ExcessDSentriesStatNrml.xml";
                    xandoc.Save(filePathOne);
                }
                // MeasFlt, StatIedA and StatIedB are capped by entry count: more than 250 children
                // shows msg19 and removes children from index 250 on, keeping the first 250, so
                // 260 children lose the last 10. dotype is then removed from the survivors.
                string xpathHomeDataSetMeasFlt = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='MeasFlt']";
                xnlFilter = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetMeasFlt);
                if (xnlFilter.Count > 0)
                {
                    int noOfDataset = xnlFilter[0].ChildNodes.Count;
                    if (noOfDataset > 250)
                    {
                        MessageBox.Show(msg19, titleInfo, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                        for (int i = noOfDataset - 1; i >= 250; i--)
                        {
                            xnlFilter[0].RemoveChild(xnlFilter[0].ChildNodes[i]);
                        }
                    }
                    for (int i = 0; i < xnlFilter[0].ChildNodes.Count; i++)
                    {
                        XmlAttribute Temp = xnlFilter[0].ChildNodes[i].Attributes["dotype"];
                        xnlFilter[0].ChildNodes[i].Attributes.Remove(Temp);
                    }
                }
                // Same count cap and dotype removal for StatIedA.
                string xpathHomeDataSetStatIedA = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatIedA']";
                xnlFilter = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetStatIedA);
                if (xnlFilter.Count > 0)
                {
                    int noOfDataset = xnlFilter[0].ChildNodes.Count;
                    if (noOfDataset > 250)
                    {
                        MessageBox.Show(msg19, titleInfo, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                        for (int i = noOfDataset - 1; i >= 250; i--)
                        {
                            xnlFilter[0].RemoveChild(xnlFilter[0].ChildNodes[i]);
                        }
                    }
                    for (int i = 0; i < xnlFilter[0].ChildNodes.Count; i++)
                    {
                        XmlAttribute Temp = xnlFilter[0].ChildNodes[i].Attributes["dotype"];
                        xnlFilter[0].ChildNodes[i].Attributes.Remove(Temp);
                    }
                }

                // Same count cap and dotype removal for StatIedB.
                string xpathHomeDataSetStatIedB = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatIedB']";
                xnlFilter = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, xpathHomeDataSetStatIedB);
                if (xnlFilter.Count > 0)
                {
                    int noOfDataset = xnlFilter[0].ChildNodes.Count;
                    if (noOfDataset > 250)
                    {
                        MessageBox.Show(msg19, titleInfo, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                        for (int i = noOfDataset - 1; i >= 250; i--)
                        {
                            xnlFilter[0].RemoveChild(xnlFilter[0].ChildNodes[i]);
                        }
                    }
                    for (int i = 0; i < xnlFilter[0].ChildNodes.Count; i++)
                    {
                        XmlAttribute Temp = xnlFilter[0].ChildNodes[i].Attributes["dotype"];
                        xnlFilter[0].ChildNodes[i].Attributes.Remove(Temp);
                    }
                }
                XmlNodeList xnlLD1Tmp = null;
                // The final StatUrg pass runs when the device has GeneralStatusControl or
                // PrimarySwitch input or a StatUrg data set exists; the trimming inside needs the
                // data set itself.
                XmlNodeList refHomeDataSetStatUrg =
                    XmlHelper.GetDocumentNodes(ref UserXmlDoc, "/Substation/GeneralStatusControl[@devicereference='"
                                               + deviceReference + @"']");
                XmlNodeList XnlPrimarySwitchRefref =
                    XmlHelper.GetDocumentNodes(ref UserXmlDoc, "/Substation/PrimarySwitch[@ devicereference='"
                                               + deviceReference + @"']");

                xnlLD1 =
                    XmlHelper.GetDocumentNodes(ref SCLXMLDOC, "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatUrg']");

                if (refHomeDataSetStatUrg.Count > 0 || XnlPrimarySwitchRefref.Count > 0 || xnlLD1.Count > 0)
                {
                    if (xnlLD1.Count > 0)
                    {
                        int noOfFCDA = xnlLD1[0].ChildNodes.Count;
                        // Cuts the weight overflow tail first: the last statUrgSizeCalcu children
                        // of StatUrg.
                        if (statUrgSizeCalcu > 0)
                        {
                            for (int i = noOfFCDA - 1; i >= (noOfFCDA - statUrgSizeCalcu); i--)
                            {
                                xnlLD1[0].RemoveChild(xnlLD1[0].ChildNodes[i]);
                            }
                            // Selects the DatasetResidual element itself and removes its children
                            // from the front so only the last statUrgSizeCalcu remain, the copies
                            // of the entries just cut; with 80 entries and 18 to cut, indexes 61
                            // down to 0 go.
                            xnlLD1Tmp = xandoc1.SelectNodes("/SCL/DataSet[@name='DatasetResidual']");
                            int homeDataSetStatUrgnoOfFCDA = xnlLD1Tmp[0].ChildNodes.Count;
                            if (homeDataSetStatUrgnoOfFCDA > 0)
                            {
                                for (int i = homeDataSetStatUrgnoOfFCDA - statUrgSizeCalcu - 1; i >= 0; i--)
                                {
                                    xnlLD1Tmp[0].RemoveChild(xnlLD1Tmp[0].ChildNodes[i]);
                                }
                            }

                            // Saved as ExcessDSentriesStatUrg.xml only when something remains in
                            // the residual.
                            xnlLD1Tmp = xandoc1.SelectNodes("/SCL/DataSet[@name='DatasetResidual']/FCDA");
                            if (xnlLD1Tmp.Count > 0)
                            {
                                string filePathStatUrg = FolderPathString +
                                                         "/ApplicationFolders/Missing Dataset FCDA Entries/ExcessDSentriesStatUrg.xml";
                                xandoc1.Save(filePathStatUrg);

                            }
                        }

                        // After the weight trim, the same count cap of 250 applies as for the
                        // other data sets, followed by dotype removal.
                        noOfFCDA = xnlLD1[0].ChildNodes.Count;
                        if (noOfFCDA > 250)
                        {
                            MessageBox.Show(msg19, titleInfo, MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                            for (int i = noOfFCDA - 1; i >= 250; i--)
                            {
                                xnlLD1[0].RemoveChild(xnlLD1[0].ChildNodes[i]);
                            }
                        }
                        for (int i = 0; i < xnlLD1[0].ChildNodes.Count; i++)
                        {
                            XmlAttribute Temp = xnlLD1[0].ChildNodes[i].Attributes["dotype"];
                            xnlLD1[0].ChildNodes[i].Attributes.Remove(Temp);
                        }

                    }
                    xnlLD1 =
                        XmlHelper.GetDocumentNodes(ref SCLXMLDOC,
                                                   "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0/DataSet[@name='StatUrg']");
                }

                // The report control step runs only when at least one data set name was recorded.
                if (dataSetNames != null)
                {
                    // Every name is followed by a comma, so Split yields one trailing empty
                    // element: StatNrmlA,MeasFlt, gives StatNrmlA, MeasFlt and an empty string.
                    string[] reportControlArray = dataSetNames.Split(',');
                    {

                        strFileName = null;
                        strFileName = "/SCL/ReportControl[";
                        for (int i = 0; i < reportControlArray.Length; i++)
                        {
                            // Each element, including the trailing empty one, adds
                            // @datSet='name'or to the predicate.
                            strFileName = strFileName + "@datSet='" + reportControlArray[i].ToString() + "'or ";
                        }
                        // time is the name count minus one: three names give four array elements
                        // and time 2; it is passed to AppendNode with the selected blocks.
                        int time = reportControlArray.Length - 2;
                        // The trailing empty element contributed 13 characters (@datSet=''or ) and
                        // the term before it ends in 'or ' (3 more), so removing 16 leaves the
                        // last real name's closing quote; StatNrmlA,MeasFlt, yields
                        // /SCL/ReportControl[@datSet='StatNrmlA'or @datSet='MeasFlt'].
                        strFileName = strFileName.Substring(0, strFileName.Length - 16);
                        strFileName = strFileName + "]";
                        // TempXmlDoc now switches to the report control pool; the data set pool is
                        // not read after this point.
                        string filePath = FolderPathString + @"/ApplicationFolders/61850 XML File Pool/Report Control Block.xml";
                        TempXmlDoc = LoadDocument(filePath);
                        var sbAttribValue = new StringBuilder();
                        // User settings overwrite attributes of the template ReportControl whose
                        // name equals ReportId before the templates are filtered by datSet; each
                        // attribute read below must exist on the user element.
                        XmlNodeList reportControlBlock = XmlHelper.GetDocumentNodes(ref UserXmlDoc,
                                                                                    "/Substation/ReportControl[@devicereference='"
                                                                                    + deviceReference + @"']");
                        if (reportControlBlock.Count > 0)
                        {
                            foreach (XmlNode node in reportControlBlock)
                            {
                                string xPath = "/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText + "']";
                                // Values are copied verbatim: Buffered to buffered, Buffertime to
                                // bufTime, ConfigurationRevision to confRev.
                                string reportenable = node.Attributes["Buffered"].InnerText;
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "buffered", reportenable, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "bufTime",
                                                          node.Attributes["Buffertime"].InnerText, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "confRev",
                                                          node.Attributes["ConfigurationRevision"].InnerText, xPath);
                                // TrgOps takes dchg, dupd and qchg from Datachange, Dataupdate and
                                // Qualitychange.
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/TrgOps";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "dchg",
                                                          node.Attributes["Datachange"].InnerText, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "dupd",
                                                          node.Attributes["Dataupdate"].InnerText, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "qchg",
                                                          node.Attributes["Qualitychange"].InnerText, xPath);
                                // OptFields takes seqNum, timeStamp, reasonCode and entryID from
                                // Sequencenumber, Timestamp, Resoncode and EntryID.
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/OptFields";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "seqNum",
                                                          node.Attributes["Sequencenumber"].InnerText, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "timeStamp",
                                                          node.Attributes["Timestamp"].InnerText, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "reasonCode",
                                                          node.Attributes["Resoncode"].InnerText, xPath);
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "entryID",
                                                          node.Attributes["EntryID"].InnerText, xPath);
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/RptEnabled";
                                // max on RptEnabled is also read back when ClientLN children are
                                // trimmed, so it must parse as a 16-bit integer.
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "max",
                                                          node.Attributes["Maxnoofsubscribingclients"].InnerText,
                                                          xPath);
                                // ClientLN[1] to ClientLN[5] are one-based XPath positions and
                                // receive client1 to client5 as iedName.
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/RptEnabled/ClientLN[1]";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "iedName",
                                                          node.Attributes["client1"].InnerText, xPath);
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/RptEnabled/ClientLN[2]";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "iedName",
                                                          node.Attributes["client2"].InnerText, xPath);
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/RptEnabled/ClientLN[3]";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "iedName",
                                                          node.Attributes["client3"].InnerText, xPath);
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/RptEnabled/ClientLN[4]";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "iedName",
                                                          node.Attributes["client4"].InnerText, xPath);
                                xPath = @"/SCL/ReportControl[@name='" + node.Attributes["ReportId"].InnerText +
                                        @"']/RptEnabled/ClientLN[5]";
                                XmlHelper.UpdateAttribute(ref TempXmlDoc, "iedName",
                                                          node.Attributes["client5"].InnerText, xPath);
                            }
                        }

                        // Picks the template report control blocks whose datSet names a data set
                        // created above.
                        xnlFilter = XmlHelper.GetDocumentNodes(ref TempXmlDoc, strFileName);
                        foreach (XmlNode filterNodes in xnlFilter)
                        {
                            filterXmllns = filterNodes.ChildNodes;

                            // Reads max from the third child of each block and removes that
                            // child's children from index 4 down to max, so the first max stay:
                            // max 2 removes indexes 4, 3 and 2, and max 5 or more removes none.
                            // With max below 5, at least five children must exist there.
                            int deleternode = System.Convert.ToInt16(filterXmllns[2].Attributes["max"].InnerText);
                            for (int j = 4; j >= deleternode; j--)
                            {
                                filterXmllns[2].RemoveChild(filterXmllns[2].ChildNodes[j]);
                            }
                        }
                        // The trimmed blocks are appended under LD0's LN0 of SCLXMLDOC, with time
                        // as the extra argument.
                        XmlHelper.AppendNode(ref SCLXMLDOC, ref xnlFilter,
                                             "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD0']/LN0", time);

                    }
                }
                #endregion
            }

        }
    }
}
