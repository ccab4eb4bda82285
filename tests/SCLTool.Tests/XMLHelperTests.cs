/*
 * Exercises XMLHelper on small SCL-shaped documents parsed by Load. One test copies nodes selected
 * from a source document into a destination by appending, inserting at a child index, re-appending
 * the destination's own nodes and replacing, while the source stays unchanged. The other checks
 * that value, attribute and node edits reach only the first XPath match and that unmatched paths
 * change nothing.
 */
using System.Xml;
using DRAVEVIO.SCLTool.Core.Helper;
using Xunit;

namespace SCLTool.Tests
{
    public class XMLHelperTests
    {
        static XmlDocument Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException on malformed markup, which fails the test.
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void AppendAndReplaceImportCopiesIntoTheFirstMatch()
        {
            XMLHelper helper = new XMLHelper();
            XmlDocument src = Load("<SCL><LN inst='1'/><LN inst='2'/></SCL>");
            XmlDocument dest = Load("<SCL><LD><A/><B/></LD><LD/></SCL>");
            XmlNodeList lns = helper.GetDocumentNodes(ref src, "/SCL/LN");

            helper.AppendNode(ref dest, ref lns, "/SCL/LD");
            Assert.Equal("<LD><A /><B /><LN inst=\"1\" /><LN inst=\"2\" /></LD><LD />", dest.DocumentElement.InnerXml);
            Assert.Equal(2, src.DocumentElement.ChildNodes.Count);

            // after the child at the index, in order; at the start when there is no such child
            helper.AppendNode(ref dest, ref lns, "/SCL/LD", 0);
            // Index 0 puts the copies after A in the first LD; the second LD has no children, so
            // they land at its start.
            helper.AppendNode(ref dest, ref lns, "/SCL/LD[2]", 0);
            Assert.Equal("<LD><A /><LN inst=\"1\" /><LN inst=\"2\" /><B /><LN inst=\"1\" /><LN inst=\"2\" /></LD><LD><LN inst=\"1\" /><LN inst=\"2\" /></LD>", dest.DocumentElement.InnerXml);

            // a list of the destination's own nodes
            XmlNodeList own = helper.GetDocumentNodes(ref dest, "/SCL/LD[2]/LN");
            helper.AppendNode(ref dest, ref own, "/SCL/LD[2]");
            // Appending its own two LN nodes doubles the second LD to four rather than moving
            // them.
            Assert.Equal(4, dest.SelectNodes("/SCL/LD[2]/LN").Count);

            helper.ReplaceNode(ref dest, ref src, "/SCL/LD", "/SCL/LN");
            // The 19 characters are one LN element (15) plus the following <LD> (4), so the first
            // LD is replaced by the first source LN.
            Assert.Equal("<LN inst=\"1\" /><LD>", dest.DocumentElement.InnerXml.Substring(0, 19));
            Assert.Equal(2, src.DocumentElement.ChildNodes.Count);
        }

        [Fact]
        public void NodesAndAttributesAreSetOnTheFirstMatchOnly()
        {
            XMLHelper helper = new XMLHelper();
            XmlDocument doc = Load("<SCL><P type='IP'>0</P><P type='IP'>0</P><X/></SCL>");

            helper.UpdateNodeValue(ref doc, "10.0.0.1", "/SCL/P[@type='IP']");
            helper.UpdateAttribute(ref doc, "desc", "first", "/SCL/P");
            helper.UpdateAttribute(ref doc, "desc", "none", "/SCL/Missing");
            helper.UpdateNodeValue(ref doc, "none", "/SCL/Missing");
            // The flat array is read as name/value pairs: a=1, b=2.
            helper.CreateAttribute(ref doc, "/SCL/P", new object[4] { "a", "1", "b", "2" });
            helper.CreateNode(ref doc, "FCDA", "/SCL/*", "doName", "Pos", "fc", "ST");
            helper.CreatePrependNode(ref doc, "DataSet", "/SCL", "name", "StatUrg");

            Assert.Equal("<DataSet name=\"StatUrg\" /><P type=\"IP\" desc=\"first\" a=\"1\" b=\"2\">10.0.0.1<FCDA doName=\"Pos\" fc=\"ST\" /></P><P type=\"IP\">0</P><X />", doc.DocumentElement.InnerXml);
        }
    }
}
