/*
 * Describes how one value is written into XML. A description is built from an XmlConversion node,
 * which supplies the target tag, an optional required parent name, document declaration fields,
 * and XmlParam name/value pairs. It then either appends a new element carrying those pairs as
 * attributes, or writes a string value into a matching parent. A tag containing "::[" switches the
 * writing to attribute mode, where the value goes into an attribute of a child element.
 */
#region

using System;
using System.Collections;
using System.Xml;
using ObroTo.Xml;

#endregion

namespace ObroTo.Storage
{
    public class XmlConvertInfo
    {
        /// <summary>
        /// XmlParam name mapped to its text content; these pairs are written as attributes on the
        /// elements this class creates or fills.
        /// </summary>
        private readonly Hashtable mAttributes = new Hashtable();
        /// <summary>
        /// Marker inside XmlTag; "Child::[Attr]" means attribute Attr on element Child.
        /// </summary>
        private const string mstrArgSearchParam = "::[";
        /// <summary>
        /// Derived in CreateFromNode from whether XmlTag contains the marker.
        /// </summary>
        private bool mbIsAttribute = false;
        private string mstrXmlName = "";
        /// <summary>
        /// Empty means any parent node is accepted.
        /// </summary>
        private string mstrParentName = "";
        private string mstrVersion = "";
        private string mstrEncoding = "";
        private string mstrStandAlone = "";

        public XmlConvertInfo()
        {
        }

        public string Version
        {
            get { return mstrVersion; }
        }

        public string Encoding
        {
            get { return mstrEncoding; }
        }

        public string StandAlone
        {
            get { return mstrStandAlone; }
        }

        /// <summary>
        /// Returns null when parentNode is null or has no XmlConversion child.
        /// </summary>
        public static XmlConvertInfo LoadFromParentNode(XmlNode parentNode)
        {
            XmlConvertInfo result = null;

            if (parentNode != null)
            {
                XmlNode nodeConv = DalraNixUtil.SelectSingleNode(parentNode,
                                                              "child::XmlConversion");
                if (nodeConv != null)
                {
                    result = CreateFromNode(nodeConv);
                }
            }

            return result;
        }

        public static XmlConvertInfo CreateFromNode(XmlNode node)
        {
            XmlConvertInfo result = null;

            // Any node not named exactly XmlConversion gives null.
            if (node != null && node.Name == "XmlConversion")
            {
                result = new XmlConvertInfo();

                result.mstrXmlName = DalraNixUtil
                    .GetNodePropertyString(node, "XmlTag", "");
                result.mbIsAttribute =
                    result.mstrXmlName.IndexOf(mstrArgSearchParam) >= 0;

                result.mstrParentName = DalraNixUtil
                    .GetNodePropertyString(node, "XmlParent", "");

                result.mstrVersion = DalraNixUtil
                    .GetNodePropertyString(node, "Version", "");
                result.mstrEncoding = DalraNixUtil
                    .GetNodePropertyString(node, "Encoding", "");
                result.mstrStandAlone = DalraNixUtil
                    .GetNodePropertyString(node, "StandAlone", "");

                IEnumerable list = DalraNixUtil
                    .SelectNodes(node, "child::XmlParam");
                foreach (XmlNode nodeProp in list)
                {
                    string strPropName = DalraNixUtil
                        .GetNodeAttributeString(nodeProp, "Name", "");
                    string strValue = DalraNixUtil
                        .GetNodeStringContent(nodeProp, "");
                    // Params with an empty name or empty content are dropped; a repeated name
                    // makes Hashtable.Add throw ArgumentException.
                    if (strPropName.Length > 0 && strValue.Length > 0)
                    {
                        result.mAttributes.Add(strPropName, strValue);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates an element named by XmlTag, puts every stored param on it as an attribute, and
        /// appends it. Returns null when the parent is null, the tag is empty, or the parent name
        /// does not match.
        /// </summary>
        public XmlNode AppendToNode(XmlNode nodeParent)
        {
            XmlNode result = null;

            if (nodeParent != null && mstrXmlName != "")
            {
                // A document node is accepted whatever the required parent name is, so a root
                // element can be created.
                if (mstrParentName.Length == 0 ||
                    mstrParentName == nodeParent.Name ||
                    nodeParent.Name == "#document")
                {
                    // An XmlDocument has no owning document of its own, so it is used directly;
                    // any other node supplies its OwnerDocument.
                    XmlDocument doc = (typeof (XmlDocument)
                                           .IsAssignableFrom(
                                               nodeParent.GetType()))
                                          ? (XmlDocument) nodeParent
                                          : nodeParent.OwnerDocument;

                    result = doc.CreateElement(mstrXmlName);
                    if (result != null)
                    {
                        // Attributes are set before the element is attached to the parent.
                        AddAttributes(result);
                        nodeParent.AppendChild(result);
                    }
                }
            }

            return result;
        }

        public void AddAttributes(XmlNode node)
        {
            foreach (string strName in mAttributes.Keys)
            {
                DalraNixUtil.SetNodeAttributeText(node,
                                               strName,
                                               (string) mAttributes[strName]);
            }
        }

        /// <summary>
        /// Writes strValue under nodeParent and returns whether the parent was accepted. Unlike the
        /// element-creating overload, this one does not admit "#document" on its own.
        /// </summary>
        public bool AppendToNode(XmlNode nodeParent, string strValue)
        {
            bool result = false;

            if (nodeParent != null && mstrXmlName != "")
            {
                result = mstrParentName.Length == 0 ||
                         mstrParentName == nodeParent.Name;
                if (result)
                {
                    if (mbIsAttribute)
                    {
                        // For "Child::[Attr]": iArgPos=5, iPos=8, "]" is found at 12, so
                        // iLength=4; this gives strArgAttribute "Attr" and strArgName "Child". The
                        // tag must contain a "]" after the marker.
                        int iArgPos = mstrXmlName.IndexOf(mstrArgSearchParam);
                        int iPos = iArgPos
                                   + mstrArgSearchParam.Length;
                        int iLength = mstrXmlName.IndexOf("]", iPos) - iPos;
                        string strArgAttribute = mstrXmlName
                            .Substring(iPos, iLength);

                        string strArgName = mstrXmlName
                            .Substring(0, iArgPos);

                        // The value goes into the named attribute of the child node that
                        // GetNodeRef returns.
                        XmlNode nodeAttr = DalraNixUtil
                            .GetNodeRef(nodeParent,
                                        strArgName,
                                        null,
                                        false);

                        DalraNixUtil.SetNodeAttributeText(nodeAttr,
                                                       strArgAttribute,
                                                       strValue);
                    }
                    else
                    {
                        // In element mode the value is written as the element's content through
                        // the helper, and the stored params are then applied to the node that a
                        // selection by the same tag finds.
                        DalraNixUtil.SetNodePropertyString(nodeParent, mstrXmlName,
                                                        strValue);

                        XmlNode nodeRef = null;

                        // The extra lookup is skipped when there are no params to add.
                        if (mAttributes.Count > 0)
                        {
                            if ((nodeRef = DalraNixUtil
                                               .SelectSingleNode(nodeParent,
                                                                 mstrXmlName))
                                != null)
                            {
                                AddAttributes(nodeRef);
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
