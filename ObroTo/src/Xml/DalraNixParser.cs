/*
 * Base for classes that read and write settings in an XML tree relative to one associated node.
 * Paths are resolved through DalraNixUtil.SelectSingleNode and, when asked, built segment by
 * segment by CreateNode. The typed Get methods all go through GetString and parse its text,
 * falling back to a formatted default when the node or attribute is missing. The Set methods
 * format a value and go through SetString. Writes through SetNodeText or SetString raise the
 * public Modified flag.
 */
using System;
using System.Xml;

namespace ObroTo.Xml
{
	/// <summary>
	/// Summary description for DalraNixParser.
	/// </summary>
	public abstract class DalraNixParser
	{
		/// <summary>
		/// A null node is allowed. Every lookup then returns null or the caller's default, and
		/// writes store nothing.
		/// </summary>
		public DalraNixParser(XmlNode node)
		{
			mNode = node; 
		}
		public enum XmlElementType
		{
			Node = 0,
			Attribute
		}
		protected XmlNode mNode = null;
		public XmlNode AssociatedNode{ set { mNode = value; } get { return mNode;}}
		/// <summary>
		/// Nothing in this class sets it back to false.
		/// </summary>
		public bool Modified = false;

		#region DalraNixParser handling methods

		/// <summary>
		/// Compares element names only, and returns false when no node is associated.
		/// </summary>
		public bool IsSameType(XmlElement node)
		{
			bool ReturnValue = false;

			if (mNode != null)
			{
				ReturnValue = mNode.Name == node.Name;
			}

			return ReturnValue;
		} // IsSameType(...)

		/// <summary>
		/// Looks the attribute up on mNode by name. With bCreate, a missing one is made in the
		/// owner document with an empty value and appended.
		/// </summary>
		protected XmlAttribute GetAttribute(string strName, bool bCreate)
		{
			XmlAttribute ReturnValue = null;
      
			if (mNode != null)
			{
				ReturnValue = mNode.Attributes[strName];

				if (ReturnValue == null)
				{
					if (bCreate)
					{
						if ((ReturnValue = mNode.OwnerDocument.CreateAttribute(strName)) != null)
						{
							mNode.Attributes.Append(ReturnValue);
						}
					}
				}
			}

			return ReturnValue;
		} // GetAttribute()

		protected string GetAttributeText(string strName)
		{
			string ReturnValue = "";
			XmlAttribute attr = GetAttribute(strName, false);

			if (attr != null)
			{
				ReturnValue = attr.OwnerDocument.CreateTextNode(attr.Value).Value;
			}

			return ReturnValue;
		} // GetAttributeText()

		/// <summary>
		/// strName is a path handed to DalraNixUtil.SelectSingleNode relative to mNode, such as
		/// "SerialConfiguration/BaudRate". With bCreate, the whole missing chain is built by
		/// CreateNode.
		/// </summary>
		protected XmlNode GetNode(string strName, bool bCreate)
		{
			XmlNode node = null;

			if (mNode != null)
			{
				// The lookup runs first, so an existing node is reused and bCreate matters only
				// when the node is missing.
				node = DalraNixUtil.SelectSingleNode(mNode, strName);

				if (node == null)
				{
					if (bCreate)
					{
						node = CreateNode(mNode.OwnerDocument, mNode, strName);
					}
				}
			}

			return node;
		} // GetNode(...)

		/// <summary>
		/// Walks the '/' segments from parent. It descends into a child that already exists and
		/// appends a new element, with no namespace, where one is missing, then returns the node
		/// for the last segment. Example: with SerialConfiguration present,
		/// "SerialConfiguration/BaudRate" reuses it and adds only BaudRate. An empty name or a null
		/// doc returns null.
		/// </summary>
		protected XmlNode CreateNode(XmlDocument doc, XmlNode parent, string strNodeName)
		{
			XmlNode node = null;

			if (doc != null && strNodeName.Length > 0)
			{
				string[] names = strNodeName.Split('/');
        foreach (string strName in names)
				{
					if ((node = DalraNixUtil.SelectSingleNode(parent, strName)) == null)
					{
						if ((node = doc.CreateNode(XmlNodeType.Element, strName, "")) == null)
							break;

						// AppendChild returns the appended node, so the next segment is created
						// beneath it.
						parent = parent.AppendChild(node);
					}
					else
						parent = node;
				}
			}

			return node;
		} // CreateNode(...)

		protected string GetNodeText(string strName)
		{
			string ReturnValue = "";
			XmlNode node = GetNode(strName, false);

			if (node != null)
			{
				ReturnValue = node.OwnerDocument.CreateTextNode(node.InnerText).Value;
			}

			return ReturnValue;
		} // GetNodeText(...)

		/// <summary>
		/// Afterwards the element's InnerText is exactly strText. Clearing first removes earlier
		/// text and any child elements.
		/// </summary>
		protected XmlText SetNodeText(XmlNode node, string strText)
		{
			XmlText ReturnValue = null;

			if (node != null)
			{
				ReturnValue = node.OwnerDocument.CreateTextNode(strText);
				node.InnerText = "";
				node.AppendChild(ReturnValue);
				Modified = true;
			}

			return ReturnValue;
		} // SetNodeText(...)

		/// <summary>
		/// Unlike SetNodeText, this leaves Modified unchanged.
		/// </summary>
		protected XmlText SetAttributeText(XmlAttribute attr, string strText)
		{
			XmlText ReturnValue = null;

			if (attr != null)
			{
				ReturnValue = attr.OwnerDocument.CreateTextNode(strText);
				attr.Value = "";
				attr.AppendChild(ReturnValue);
			}

			return ReturnValue;
		} // SetAttributeText(...)

		/// <summary>
		/// Depth-first search: tries the path at root, then recurses into each child in document
		/// order and returns the first match, or null.
		/// </summary>
		public static XmlNode DeepSeek(XmlNode root, string strSectionName)
		{
			XmlNode ReturnValue = null;

			if (root != null && typeof(XmlNode).IsAssignableFrom(root.GetType()))
			{
				if ( (ReturnValue = DalraNixUtil.SelectSingleNode(root, strSectionName)) == null)
				{
					foreach (XmlNode node in root.ChildNodes)
					{
						if ((ReturnValue = DeepSeek(node, strSectionName)) != null)
							break;
					}
				}
			}

			return ReturnValue;

		} // DeepSeek()

		#region General Data methods
		/// <summary>
		/// Modified becomes true even when no node or attribute could be obtained, such as when
		/// mNode is null.
		/// </summary>
		public void SetString(string strNodeName, XmlElementType eElementType, string sValue)
		{
			switch (eElementType)
			{
				case XmlElementType.Node:
				{
					XmlNode node = GetNode(strNodeName, true);

					if (node != null)
					{
						SetNodeText(node, sValue);
					}
				}
					break;

				case XmlElementType.Attribute:
				{
					XmlAttribute attr = GetAttribute(strNodeName, true);


					if (attr != null)
					{
						SetAttributeText(attr, sValue);
					}
				}
					break;
			}

			Modified = true;

		} // SetString(..)

		public void SetUInt(string strNodeName, XmlElementType eElementType, uint uiValue)
		{
			SetString(strNodeName, eElementType, uiValue.ToString() );
		} // SetUInt(...)
        
		public void SetInt(string strNodeName, XmlElementType eElementType, int iValue)
		{
			SetString(strNodeName, eElementType, iValue.ToString() );
		} // SetInt(...)
        
		/// <summary>
		/// Formats with GlobalXmlCulture, the same culture GetFloat and GetDouble parse with.
		/// </summary>
		public void SetFloating(string strNodeName, XmlElementType eElementType, double dValue)
		{
			SetString(strNodeName, eElementType, dValue.ToString(DalraNixUtil.GlobalXmlCulture) );
		} // SetFloating(...)

		/// <summary>
		/// Writes "True" or "False", which GetBool reads back through bool.Parse.
		/// </summary>
		public void SetBool(string strNodeName, XmlElementType eElementType, bool bValue)
		{
			SetString(strNodeName, eElementType, bValue.ToString() );
		} // SetBool(...)

		/// <summary>
		/// The default is used only when the element or attribute is missing. An empty element
		/// returns "", which the numeric getters then fail to parse.
		/// </summary>
		public string GetString(string strNodeName, XmlElementType eElementType, string sDefault)
		{
			string ReturnValue = sDefault;

			switch (eElementType)
			{
				case XmlElementType.Node:
				{
					XmlNode node = GetNode(strNodeName, false);

					if (node != null)
					{
						ReturnValue = node.OwnerDocument.CreateTextNode(node.InnerText).Value;
					}
				}
					break;

				case XmlElementType.Attribute:
				{
					XmlAttribute attr = GetAttribute(strNodeName, false);

					if (attr != null)
					{
						ReturnValue = attr.OwnerDocument.CreateTextNode(attr.InnerText).Value;
					}

				}
					break;
			}

			return ReturnValue;

		} // GetString()

		/// <summary>
		/// The integer getters format the default with the current culture but parse with
		/// DalraNixUtil.GlobalXmlCulture, and no spaces or separators are accepted; only the signed
		/// getters accept a leading sign. Empty or invalid text throws.
		/// </summary>
		public UInt64 GetUInt64(string strNodeName, XmlElementType eElementType, UInt64 uiDefault)
		{
			string str = GetString(strNodeName, eElementType, uiDefault.ToString());
			return UInt64.Parse(str, 0, DalraNixUtil.GlobalXmlCulture);
		} // GetUInt64()

		public UInt32 GetUInt32(string strNodeName, XmlElementType eElementType, UInt32 uiDefault)
		{
			string str = GetString(strNodeName, eElementType, uiDefault.ToString());
			return UInt32.Parse(str, 0, DalraNixUtil.GlobalXmlCulture);
		} // GetUInt32()

		/// <summary>
		/// The default is a UInt32, so a default above 65535 formats without error but makes
		/// UInt16.Parse throw OverflowException when the node is absent.
		/// </summary>
		public UInt16 GetUInt16(string strNodeName, XmlElementType eElementType, UInt32 uiDefault)
		{
			string str = GetString(strNodeName, eElementType, uiDefault.ToString());
			return UInt16.Parse(str, 0, DalraNixUtil.GlobalXmlCulture);
		} // GetUInt16()

		public Byte GetByte(string strNodeName, XmlElementType eElementType, Byte ucDefault)
		{

			string str = GetString(strNodeName, eElementType, ucDefault.ToString());
			return Byte.Parse(str, 0, DalraNixUtil.GlobalXmlCulture);
		} // GetByte()

		public Int64 GetInt64(string strNodeName, XmlElementType eElementType, Int64 iDefault)
		{
			string str = GetString(strNodeName, eElementType, iDefault.ToString());
			return Int64.Parse(str, System.Globalization.NumberStyles.AllowLeadingSign, DalraNixUtil.GlobalXmlCulture);
		} // GetInt64()

		public Int32 GetInt32(string strNodeName, XmlElementType eElementType, Int32 iDefault)
		{
			string str = GetString(strNodeName, eElementType, iDefault.ToString());
			return Int32.Parse(str, System.Globalization.NumberStyles.AllowLeadingSign, DalraNixUtil.GlobalXmlCulture);
		} // GetInt32()

		public Int16 GetInt16(string strNodeName, XmlElementType eElementType, Int16 iDefault)
		{
			string str = GetString(strNodeName, eElementType, iDefault.ToString());
			return Int16.Parse(str, System.Globalization.NumberStyles.AllowLeadingSign, DalraNixUtil.GlobalXmlCulture);
		} // GetInt16()

		public char GetChar(string strNodeName, XmlElementType eElementType, char cDefault)
		{
			char ReturnValue = '\0';
			string str = GetString(strNodeName, eElementType, cDefault.ToString() );
			// char.Parse needs exactly one character, so empty or longer text throws.
			ReturnValue = char.Parse(str);

			return ReturnValue;
		} // GetChar(...)

		/// <summary>
		/// Parses with GlobalXmlCulture, the culture SetFloating writes with.
		/// </summary>
		public float GetFloat(string strNodeName, XmlElementType eElementType, float fDefault)
		{
			string str = GetString(strNodeName, eElementType, fDefault.ToString(DalraNixUtil.GlobalXmlCulture));
			return float.Parse(str, DalraNixUtil.GlobalXmlCulture);
		} // GetFloat()

		public double GetDouble(string strNodeName, XmlElementType eElementType, double dDefault)
		{
			string str = GetString(strNodeName, eElementType, dDefault.ToString(DalraNixUtil.GlobalXmlCulture));
			return double.Parse(str, DalraNixUtil.GlobalXmlCulture);
		} // GetDouble()

		public bool GetBool(string strNodeName, XmlElementType eElementType, bool bDefault)
		{
			string str = GetString(strNodeName, eElementType, bDefault.ToString());
			// bool.Parse ignores case and surrounding spaces but rejects "1" and "0".
			return bool.Parse(str);
		} // GetBool()

		

		#endregion

		#region Utility Methods

		/// <summary>
		/// Enum.Parse is case-sensitive here and also accepts numeric text such as "4". Any
		/// failure, including a null string, gives null instead of an exception.
		/// </summary>
		public static object GetEnumValueFromString(Type type, string strString)
		{
			object ReturnValue = null;

			try
			{
				ReturnValue = Enum.Parse(type, strString);
			}
			catch (Exception )
			{
			}

			return ReturnValue;
		} // GetEnumValueFromString(...)

		#endregion

		#endregion
	}
}
