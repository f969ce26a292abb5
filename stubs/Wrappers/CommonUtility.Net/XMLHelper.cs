// Stand-in for the maker's common helper library: reads and writes the program's XML config file
// in the program folder with XDocument/XElement.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace QuavilorVD.CommonMiddleware.CommonUtility.Net
{
    public class XMLHelper
    {
        public XDocument XDoc { get; private set; }

        public string FilePath { get; private set; }

        /// <summary>
        /// Loads fileName from the folder of the running program.
        /// </summary>
        public void LoadXmlFileInAppPath(string fileName)
        {
            FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            XDoc = XDocument.Load(FilePath);
        }

        public static XElement Parse(string xml)
        {
            return XElement.Parse(xml);
        }

        /// <summary>
        /// First element named name: root itself or any descendant; null when there is none.
        /// </summary>
        public static XElement SelectElement(XElement root, string name, object unused = null)
        {
            return root == null ? null : root.DescendantsAndSelf(name).FirstOrDefault();
        }

        /// <summary>
        /// The attribute's value; null when the element or the attribute is missing.
        /// </summary>
        public static string GetAttribute(XElement element, string name, object unused = null)
        {
            return element == null ? null : (string)element.Attribute(name);
        }

        /// <summary>
        /// Creates or replaces the attribute; a bool is written as true/false.
        /// </summary>
        public static void SetAttribute(XElement element, string name, object value)
        {
            element.SetAttributeValue(name, value);
        }

        /// <summary>
        /// Follows a '/'-separated element path below the document's root and returns the
        /// attribute's value there, or null.
        /// </summary>
        public string GetXmlElementValue(string elementPath, string attributeName)
        {
            XContainer node = XDoc.Root;
            foreach (string name in elementPath.Split('/'))
            {
                node = node == null ? null : node.Element(name);
            }
            return GetAttribute(node as XElement, attributeName);
        }

        /// <summary>
        /// Value of the attribute named key on the first element that carries it, or null.
        /// </summary>
        public string ReadFromConfig(string key)
        {
            return GetAttribute(FindElementWithAttribute(key), key);
        }

        /// <summary>
        /// Writes value to the attribute named key on the first element that carries it and saves
        /// the document to FilePath.
        /// </summary>
        public void UpdateConfig(string key, string value)
        {
            XElement element = FindElementWithAttribute(key);
            if (element != null)
            {
                element.SetAttributeValue(key, value);
            }
            XDoc.Save(FilePath);
        }

        private XElement FindElementWithAttribute(string key)
        {
            return XDoc.Descendants().FirstOrDefault(element => element.Attribute(key) != null);
        }
    }
}
