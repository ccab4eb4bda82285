/*
 * Fills the DataTypeTemplates section of the output SCL document in SCLXMLDOC from a template XML
 * file loaded into TempXmlDoc. It first copies a fixed set of LNodeType elements, plus one for
 * each entry of LnInfoArrayList. It then builds LNodeType elements from scratch for the generic
 * and MMXU logical nodes already under LDevice LD1 of the output document, so that IED section
 * must exist before this runs. Finally it gathers every DO type that the output's LNodeTypes refer
 * to, and copies the matching DOType elements and all DAType and EnumType elements from the
 * template.
 */
using System;
using System.Xml;
using DRAVEVIO.SCLTool.Core;
using DRAVEVIO.SCLTool.Core.Interfaces;
using DRAVEVIO.SCLTool.Core.Helper;

namespace DRAVEVIO.SCLTool.CIDGenerate
{
    public partial class CIDGenerate : ISCLGenerate
    {
        /// <summary>
        /// Changes SCLXMLDOC in place and overwrites the shared TempXmlDoc field. When
        /// LnInfoArrayList is empty it returns without copying anything, not even the fixed types
        /// named below.
        /// </summary>
        private void DataTemplateType()
        {
            // The template is read from a fixed relative path under FolderPathString. It stays in
            // TempXmlDoc for the later DOType, DAType and EnumType lookups.
            TempXmlDoc = LoadDocument(FolderPathString + "/ApplicationFolders/61850 XML File Pool/Data Type " + "Templates.xml");

            // The predicate is left open with a trailing " or " so the loop below can keep
            // appending id tests before the list is closed.
            string selectNodeStr = "/SCL/DataTypeTemplates/LNodeType[@id='ABBREF542plus_REF542plusEBLLN0' or "
                + "@id='ABBREF542plus_REF542plusEBLPHD' or @id='ABBREF542plus_COMDIAG' or "
                + "@id='ABBREF542plus_REF542plusLPHD' or @id='ABBREF542plus_REF542plusLLN0' or ";
            object[] LnInfo;
            // Decides whether CMV_simple is added to the DOType query further down.
            bool isMmxuFlag = false;

            if (LnInfoArrayList.Count > 0)
            {
                for (int i = 0; i < LnInfoArrayList.Count; i++)
                {
                    LnInfo = (object[])LnInfoArrayList[i];
                    // Element 3 of each entry is used as an LNodeType id. The separator ends in
                    // two spaces, and the trim below depends on that.
                    selectNodeStr = selectNodeStr + "@id='" + LnInfo[3] + "' or  ";
                }
                // Removing four characters drops "or  " from the last "' or  ", which leaves
                // "@id='X' ". With "]" appended, the list reads "... or @id='X' ]".
                selectNodeStr = selectNodeStr.Substring(0, selectNodeStr.Length - 4);
                selectNodeStr = selectNodeStr + "]";
                // Only LNodeTypes whose id appears in the list are fetched from the template. An
                // id the template lacks is skipped without error.
                XmlNodeList dataNodeList = XmlHelper.GetDocumentNodes(ref TempXmlDoc, selectNodeStr);
                XmlHelper.AppendNode(ref SCLXMLDOC, ref dataNodeList, "/SCL/DataTypeTemplates");
                //拷贝GGIO相关部分
                selectNodeStr = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[starts-with(@lnType,'"
                + "ABBREF542plus_GGIO')]";
                XmlDocument tempDataDocument = new XmlDocument();
                tempDataDocument = CreatXmlDocument();
                // These LN elements come from the output document, not the template, and their
                // lnType values become the ids of newly built LNodeTypes.
                XmlNodeList nodeList = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, selectNodeStr);
                for (int i = 0; i < nodeList.Count; i++)
                {
                    // A fresh document for each LN holds exactly one LNodeType. The lnClass-based
                    // paths below therefore always reach that one element, even when several LNs
                    // share a class.
                    tempDataDocument = CreatXmlDocument();
                    string idDateString = nodeList[i].Attributes["lnClass"].InnerText;
                    string typeId = nodeList[i].Attributes["lnType"].InnerText;

                    // Each generated type takes the LN's lnType as its id and gets five common
                    // DOs, whatever the LN contains.
                    XmlHelper.CreateNode(ref tempDataDocument, "LNodeType", "/SCL", "id", typeId, "lnClass", idDateString);
                    XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                        + idDateString + "']", "name", "Mod", "type", "INC_simple_enum");
                    XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                        + idDateString + "']", "name", "Beh", "type", "INS_beh_enum");
                    XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                        + idDateString + "']", "name", "Health", "type", "INS_health_enum");
                    XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                        + idDateString + "']", "name", "NamPlt", "type", "LPL_simple");
                    XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                        + idDateString + "']", "name", "Loc", "type", "SPS");
                    for (int k = 0; k < nodeList[i].ChildNodes.Count; k++)
                    {
                        // Only the first three characters of a child's name choose the DO type. A
                        // child named "Ind3" yields an SPS DO named "Ind3", "SPCSO1" yields
                        // SPC_control, and a prefix not listed adds nothing. A name shorter than
                        // three characters makes Substring throw, and this code is outside the
                        // try.
                        string aa = nodeList[i].ChildNodes[k].Attributes["name"].InnerText.Substring(0, 3);
                        switch (aa)
                        {
                            case "Alm":
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                    + idDateString + "']", "name", nodeList[i].ChildNodes[k].Attributes["name"].InnerText, "type", "SPS");
                                break;
                            case "Ind":
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                    + idDateString + "']", "name", nodeList[i].ChildNodes[k].Attributes["name"].InnerText, "type", "SPS");
                                break;
                            case "SPC":
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                    + idDateString + "']", "name", nodeList[i].ChildNodes[k].Attributes["name"].InnerText, "type", "SPC_control");
                                break;
                            case "DPC":
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                    + idDateString + "']", "name", nodeList[i].ChildNodes[k].Attributes["name"].InnerText, "type", "DPC_control");
                                break;
                            case "ISC":
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                    + idDateString + "']", "name", nodeList[i].ChildNodes[k].Attributes["name"].InnerText, "type", "INC_control_int");
                                break;
                            case "Int":
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                    + idDateString + "']", "name", nodeList[i].ChildNodes[k].Attributes["name"].InnerText, "type", "INS_int");
                                break;
                            default:
                                break;
                        }
                    }
                    // The single LNodeType built above goes into the output before the next LN
                    // replaces the temporary document.
                    XmlNodeList LNodeTypeNodeList = XmlHelper.GetDocumentNodes(ref tempDataDocument, "/SCL/LNodeType");
                    XmlHelper.AppendNode(ref SCLXMLDOC, ref LNodeTypeNodeList, "/SCL/DataTypeTemplates");
                }
                //拷贝MMXU相关部分
                selectNodeStr = "/SCL/IED/AccessPoint/Server/LDevice[@inst='LD1']/LN[@lnClass='MMXU']";
                tempDataDocument = new XmlDocument();
                tempDataDocument = CreatXmlDocument();
                string constidDateString = string.Empty;
                nodeList = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, selectNodeStr);
                // MMXU types get no fixed DOs. A DO is produced only for a child whose exact name
                // is listed in the switch, so an MMXU LN without Mod gets a type without Mod.
                for (int i = 0; i < nodeList.Count; i++)
                {
                    // This is set inside the loop, so it turns true only when at least one MMXU LN
                    // exists.
                    isMmxuFlag = true;
                    tempDataDocument = CreatXmlDocument();
                    string idDateString = nodeList[i].Attributes["lnClass"].InnerText;
                    string typeId = nodeList[i].Attributes["lnType"].InnerText;
                    // typeId is reused below as the DO type name, because its lnType value has
                    // already been used here.
                    XmlHelper.CreateNode(ref tempDataDocument, "LNodeType", "/SCL", "id", typeId, "lnClass", idDateString);
                    for (int k = 0; k < nodeList[i].ChildNodes.Count; k++)
                    {
                        // For example, a child named "TotW" becomes a DO "TotW" of type MV_simple.
                        // "PhV" and "A" become WYE_simple, "PPV" becomes DEL_simple, and any other
                        // name is dropped.
                        constidDateString = nodeList[i].ChildNodes[k].Attributes["name"].InnerText;
                        string temp = constidDateString;
                        switch (temp)
                        {
                            case "Mod":
                                typeId = "INC_simple_enum";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "Beh":
                                typeId = "INS_beh_enum";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "Health":
                                typeId = "INS_health_enum";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "NamPlt":
                                typeId = "LPL_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "TotW":
                                typeId = "MV_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "TotVA":
                                typeId = "MV_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "TotVAr":
                                typeId = "MV_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "TotPF":
                                typeId = "MV_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "Hz":
                                typeId = "MV_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "PPV":
                                typeId = "DEL_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "PhV":
                                typeId = "WYE_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            case "A":
                                typeId = "WYE_simple";
                                XmlHelper.CreateNode(ref tempDataDocument, "DO", "/SCL/LNodeType[@lnClass='"
                                        + idDateString + "']", "name", constidDateString, "type", typeId);
                                break;
                            default:
                                break;
                        }
                    }
                    XmlNodeList mmxuNodeList = XmlHelper.GetDocumentNodes(ref tempDataDocument, "/SCL/LNodeType");
                    XmlHelper.AppendNode(ref SCLXMLDOC, ref mmxuNodeList, "/SCL/DataTypeTemplates");
                }
                // This query comes after both loops because it reads every LNodeType now in the
                // output, copied or generated, to learn which DO types are used.
                XmlNodeList cmvNodeList = XmlHelper.GetDocumentNodes(ref SCLXMLDOC, "/SCL/DataTypeTemplates/LNodeType");

                try
                {
                    // The DOType, DAType and EnumType copy runs only when the output already holds
                    // at least one LNodeType.
                    if (cmvNodeList.Count > 0)
                    {
                        selectNodeStr = null;
                        if (isMmxuFlag == true)
                        {
                            // CMV_simple is requested only when an MMXU node was found.
                            selectNodeStr = "/SCL/DataTypeTemplates/DOType[@id='CMV_simple' or";
                        }
                        else
                        {
                            selectNodeStr = "/SCL/DataTypeTemplates/DOType[";
                        }
                        for (int j = 0; j < cmvNodeList.Count; j++)
                        {
                            for (int k = 0; k < cmvNodeList[j].ChildNodes.Count; k++)
                            {
                                // Every child's type attribute is added, so a type used by several
                                // DOs appears several times. That only repeats a test in the
                                // predicate, and each DOType is still matched once. A child
                                // without a type attribute throws here and ends in the catch.
                                selectNodeStr = selectNodeStr + "@id='" + cmvNodeList[j].ChildNodes[k].Attributes["type"].InnerText + "' or ";
                            }
                        }
                        // Dropping four characters removes " or " from the final "' or ", so
                        // "@id='SPS' or " becomes "@id='SPS'" before "]" closes the list. If no id
                        // was appended, the trim cuts into the fixed prefix, the expression is not
                        // valid XPath, and the query fails into the catch.
                        selectNodeStr = selectNodeStr.Substring(0, selectNodeStr.Length - 4);
                        selectNodeStr = selectNodeStr + "]";

                        // Matching DOTypes come from the template, so a type id with no DOType
                        // there is not copied.
                        cmvNodeList = XmlHelper.GetDocumentNodes(ref TempXmlDoc, selectNodeStr);
                        XmlHelper.AppendNode(ref SCLXMLDOC, ref cmvNodeList, "/SCL/DataTypeTemplates");

                        // DAType and EnumType are not filtered: every one in the template is
                        // copied, whether any DO refers to it or not.
                        XmlNodeList DaTypeNodeList = XmlHelper.GetDocumentNodes(ref TempXmlDoc, "/SCL/DataTypeTemplates/DAType");

                        XmlHelper.AppendNode(ref SCLXMLDOC, ref DaTypeNodeList, "/SCL/DataTypeTemplates");

                        XmlNodeList EnumTypeNodeList = XmlHelper.GetDocumentNodes(ref TempXmlDoc, "/SCL/DataTypeTemplates/EnumType");
                        XmlHelper.AppendNode(ref SCLXMLDOC, ref EnumTypeNodeList, "/SCL/DataTypeTemplates");
                    }
                }
                catch
                {
                    // Any exception from the DOType, DAType or EnumType step is replaced by a
                    // message looked up in the resource file. The original exception is not
                    // attached.
                    string sourceText_ES_25 = GetStringFromResourceFile("CIDGenerate_CIDGenerate_MS_ES_26");
                    throw new Exception(sourceText_ES_25);
                }
            }
        }

    }
}
