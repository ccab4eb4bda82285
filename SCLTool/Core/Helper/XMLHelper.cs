using System.Xml;

namespace DRAVEVIO.SCLTool.Core.Helper
{
    /// <summary>
    /// XML helpers of the SCL generators. Every method acts on the first node that its XPath finds.
    /// </summary>
    public class XMLHelper
    {
        public XmlNodeList GetDocumentNodes(ref XmlDocument xmlDoc, string xPath)
        {
            return xmlDoc.SelectNodes(xPath);
        }

        /// <summary>
        /// Appends a copy of each node of the list to the first node found by destXPath
        /// </summary>
        public void AppendNode(ref XmlDocument destDoc, ref XmlNodeList nodeList, string destXPath)
        {
            XmlNode destNode = destDoc.SelectSingleNode(destXPath);
            foreach (XmlNode node in ToArray(nodeList))
            {
                destNode.AppendChild(destDoc.ImportNode(node, true));
            }
        }

        /// <summary>
        /// Inserts a copy of each node of the list, in order, after the child at index of the first node
        /// found by destXPath (at its start if there is no such child)
        /// </summary>
        public void AppendNode(ref XmlDocument destDoc, ref XmlNodeList nodeList, string destXPath, int index)
        {
            XmlNode destNode = destDoc.SelectSingleNode(destXPath);
            XmlNode refNode = destNode.ChildNodes[index];
            foreach (XmlNode node in ToArray(nodeList))
            {
                refNode = destNode.InsertAfter(destDoc.ImportNode(node, true), refNode);
            }
        }

        /// <summary>
        /// Replaces the first node found by destXPath with a copy of the first node found by srcXPath
        /// </summary>
        public void ReplaceNode(ref XmlDocument destDoc, ref XmlDocument srcDoc, string destXPath, string srcXPath)
        {
            XmlNode destNode = destDoc.SelectSingleNode(destXPath);
            XmlNode srcNode = srcDoc.SelectSingleNode(srcXPath);
            destNode.ParentNode.ReplaceChild(destDoc.ImportNode(srcNode, true), destNode);
        }

        /// <summary>
        /// Sets attributes (name, value, name, value...) on the first node found by xPath
        /// </summary>
        public void CreateAttribute(ref XmlDocument xmlDoc, string xPath, params object[] nameValues)
        {
            SetAttributes((XmlElement)xmlDoc.SelectSingleNode(xPath), nameValues);
        }

        /// <summary>
        /// Appends a new element with the attributes (name, value...) to the first node found by parentXPath
        /// </summary>
        public void CreateNode(ref XmlDocument xmlDoc, string nodeName, string parentXPath, params object[] nameValues)
        {
            XmlElement element = xmlDoc.CreateElement(nodeName);
            SetAttributes(element, nameValues);
            xmlDoc.SelectSingleNode(parentXPath).AppendChild(element);
        }

        /// <summary>
        /// Inserts a new element with the attributes (name, value...) as first child of the first node found by parentXPath
        /// </summary>
        public void CreatePrependNode(ref XmlDocument xmlDoc, string nodeName, string parentXPath, params object[] nameValues)
        {
            XmlElement element = xmlDoc.CreateElement(nodeName);
            SetAttributes(element, nameValues);
            xmlDoc.SelectSingleNode(parentXPath).PrependChild(element);
        }

        /// <summary>
        /// Sets one attribute of the first node found by xPath; nothing happens if there is none
        /// </summary>
        public void UpdateAttribute(ref XmlDocument xmlDoc, string attributeName, string value, string xPath)
        {
            XmlElement element = (XmlElement)xmlDoc.SelectSingleNode(xPath);
            if (element != null)
            {
                element.SetAttribute(attributeName, value);
            }
        }

        /// <summary>
        /// Sets the text of the first node found by xPath; nothing happens if there is none
        /// </summary>
        public void UpdateNodeValue(ref XmlDocument xmlDoc, string value, string xPath)
        {
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            if (node != null)
            {
                node.InnerText = value;
            }
        }

        private XmlNode[] ToArray(XmlNodeList nodeList)
        {
            XmlNode[] nodes = new XmlNode[nodeList.Count];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = nodeList[i];
            }
            return nodes;
        }

        private void SetAttributes(XmlElement element, object[] nameValues)
        {
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                element.SetAttribute(nameValues[i].ToString(), nameValues[i + 1].ToString());
            }
        }
    }
}
