using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace ObroTo.Xml
{
	/// <summary>
	/// Static XML helpers. A "property" is the text of a child element found by a relative XPath
	/// such as "a/b" or "."; an "attribute" is an attribute of the node itself. Readers return the
	/// default when the node, the child or the attribute is missing or when the text does not
	/// parse. Numbers are read and written with GlobalXmlCulture. The GetNode*/SetNode* methods
	/// are extension methods, so they can also be called as node.GetNodePropertyLong(...).
	/// </summary>
	public static class DalraNixUtil
	{
		/// <summary>
		/// Culture used for every number stored in XML.
		/// </summary>
		public static readonly CultureInfo GlobalXmlCulture = CultureInfo.InvariantCulture;

		#region Node lookup

		/// <summary>
		/// Returns null when node or strXPath is null or nothing matches.
		/// </summary>
		public static XmlNode SelectSingleNode(XmlNode node, string strXPath)
		{
			XmlNode ReturnValue = null;

			if (node != null && strXPath != null)
			{
				ReturnValue = node.SelectSingleNode(strXPath);
			}

			return ReturnValue;
		} // SelectSingleNode(...)

		/// <summary>
		/// Never returns null: an empty list when node is null or nothing matches.
		/// </summary>
		public static IEnumerable SelectNodes(XmlNode node, string strXPath)
		{
			IEnumerable ReturnValue = null;

			if (node != null && strXPath != null)
			{
				ReturnValue = node.SelectNodes(strXPath);
			}

			if (ReturnValue == null)
			{
				ReturnValue = new XmlNode[0];
			}

			return ReturnValue;
		} // SelectNodes(...)

		/// <summary>
		/// Same as GetNodeRef(node, strPath, null, false): missing elements are created.
		/// </summary>
		public static XmlNode GetNodeRef(this XmlNode node, string strPath)
		{
			return GetNodeRef(node, strPath, null, false);
		} // GetNodeRef(...)

		/// <summary>
		/// Walks strPath one "/" segment at a time under node, reusing the first matching child
		/// and appending a new element for each missing one, so the result can be written to.
		/// Segments are looked up with nsmgr when given; a new element gets no namespace unless
		/// its segment has a prefix known to nsmgr. With bNoCreate nothing is created and null is
		/// returned for a missing element. Empty segments are skipped, so an empty path returns
		/// node itself. Returns null when node is null.
		/// </summary>
		public static XmlNode GetNodeRef(this XmlNode node, string strPath, XmlNamespaceManager nsmgr, bool bNoCreate)
		{
			XmlNode ReturnValue = node;

			if (node != null && strPath != null)
			{
				// A document has no OwnerDocument, so it creates the elements itself.
				XmlDocument doc = (node is XmlDocument) ? (XmlDocument)node : node.OwnerDocument;
				string[] names = strPath.Split('/');

				foreach (string strName in names)
				{
					if (strName.Length == 0)
						continue;

					XmlNode child = (nsmgr != null)
						? ReturnValue.SelectSingleNode(strName, nsmgr)
						: ReturnValue.SelectSingleNode(strName);

					if (child == null)
					{
						if (bNoCreate || doc == null)
						{
							ReturnValue = null;
							break;
						}

						string strNamespace = "";
						int iColon = strName.IndexOf(':');

						if (nsmgr != null && iColon > 0)
						{
							strNamespace = nsmgr.LookupNamespace(strName.Substring(0, iColon));
							if (strNamespace == null)
								strNamespace = "";
						}

						child = ReturnValue.AppendChild(doc.CreateElement(strName, strNamespace));
					}

					ReturnValue = child;
				}
			}
			else
			{
				ReturnValue = null;
			}

			return ReturnValue;
		} // GetNodeRef(...)

		/// <summary>
		/// Text of node itself, or strDefault when node is null.
		/// </summary>
		public static string GetNodeStringContent(this XmlNode node, string strDefault)
		{
			string ReturnValue = strDefault;

			if (node != null)
			{
				ReturnValue = node.InnerText;
			}

			return ReturnValue;
		} // GetNodeStringContent(...)

		#endregion

		#region Attributes

		/// <summary>
		/// Value of attribute strName of node, or strDefault when either is missing.
		/// </summary>
		public static string GetNodeAttributeString(this XmlNode node, string strName, string strDefault)
		{
			string ReturnValue = strDefault;

			if (node != null && node.Attributes != null)
			{
				XmlAttribute attr = node.Attributes[strName];

				if (attr != null)
				{
					ReturnValue = attr.Value;
				}
			}

			return ReturnValue;
		} // GetNodeAttributeString(...)

		public static long GetNodeAttributeLong(this XmlNode node, string strName)
		{
			return GetNodeAttributeLong(node, strName, 0);
		} // GetNodeAttributeLong(...)

		public static long GetNodeAttributeLong(this XmlNode node, string strName, long lDefault)
		{
			return ParseLong(GetNodeAttributeString(node, strName, null), lDefault);
		} // GetNodeAttributeLong(...)

		public static bool GetNodeAttributeBool(this XmlNode node, string strName, bool bDefault)
		{
			return ParseBool(GetNodeAttributeString(node, strName, null), bDefault);
		} // GetNodeAttributeBool(...)

		/// <summary>
		/// Index in astrValues of the attribute text, or lDefault when the attribute is missing or
		/// its text is not in the list.
		/// </summary>
		public static long GetNodeAttributeStringLookup(this XmlNode node, string strName, string[] astrValues, long lDefault)
		{
			return Lookup(GetNodeAttributeString(node, strName, null), astrValues, lDefault);
		} // GetNodeAttributeStringLookup(...)

		/// <summary>
		/// Sets (creating it when missing) attribute strName of node. Does nothing when node is
		/// null or is not an element.
		/// </summary>
		public static void SetNodeAttributeText(this XmlNode node, string strName, string strValue)
		{
			XmlElement element = node as XmlElement;

			if (element != null)
			{
				element.SetAttribute(strName, strValue);
			}
		} // SetNodeAttributeText(...)

		#endregion

		#region Properties

		/// <summary>
		/// Text of the child found by strPath, or strDefault when node or child is missing. An
		/// empty element gives an empty string.
		/// </summary>
		public static string GetNodePropertyString(this XmlNode node, string strPath, string strDefault)
		{
			string ReturnValue = strDefault;
			XmlNode child = SelectSingleNode(node, strPath);

			if (child != null)
			{
				ReturnValue = child.InnerText;
			}

			return ReturnValue;
		} // GetNodePropertyString(...)

		public static long GetNodePropertyLong(this XmlNode node, string strPath, long lDefault)
		{
			return ParseLong(GetNodePropertyString(node, strPath, null), lDefault);
		} // GetNodePropertyLong(...)

		public static int GetNodePropertyInt(this XmlNode node, string strPath, int iDefault)
		{
			int ReturnValue = iDefault;
			string str = GetNodePropertyString(node, strPath, null);

			if (str == null || !int.TryParse(str, NumberStyles.Integer, GlobalXmlCulture, out ReturnValue))
			{
				ReturnValue = iDefault;
			}

			return ReturnValue;
		} // GetNodePropertyInt(...)

		public static Int32 GetNodePropertyInt32(this XmlNode node, string strPath, Int32 iDefault)
		{
			return GetNodePropertyInt(node, strPath, iDefault);
		} // GetNodePropertyInt32(...)

		public static Int16 GetNodePropertyInt16(this XmlNode node, string strPath, Int16 iDefault)
		{
			Int16 ReturnValue = iDefault;
			string str = GetNodePropertyString(node, strPath, null);

			if (str == null || !Int16.TryParse(str, NumberStyles.Integer, GlobalXmlCulture, out ReturnValue))
			{
				ReturnValue = iDefault;
			}

			return ReturnValue;
		} // GetNodePropertyInt16(...)

		public static UInt16 GetNodePropertyUInt16(this XmlNode node, string strPath, UInt16 uiDefault)
		{
			UInt16 ReturnValue = uiDefault;
			string str = GetNodePropertyString(node, strPath, null);

			if (str == null || !UInt16.TryParse(str, NumberStyles.Integer, GlobalXmlCulture, out ReturnValue))
			{
				ReturnValue = uiDefault;
			}

			return ReturnValue;
		} // GetNodePropertyUInt16(...)

		public static double GetNodePropertyDouble(this XmlNode node, string strPath)
		{
			return GetNodePropertyDouble(node, strPath, 0.0);
		} // GetNodePropertyDouble(...)

		/// <summary>
		/// Accepts a decimal point and an exponent, but no thousands separator.
		/// </summary>
		public static double GetNodePropertyDouble(this XmlNode node, string strPath, double dDefault)
		{
			double ReturnValue = dDefault;
			string str = GetNodePropertyString(node, strPath, null);

			if (str == null || !double.TryParse(str, NumberStyles.Float, GlobalXmlCulture, out ReturnValue))
			{
				ReturnValue = dDefault;
			}

			return ReturnValue;
		} // GetNodePropertyDouble(...)

		public static bool GetNodePropertyBool(this XmlNode node, string strPath, bool bDefault)
		{
			return ParseBool(GetNodePropertyString(node, strPath, null), bDefault);
		} // GetNodePropertyBool(...)

		/// <summary>
		/// Index in astrValues of the child's text, or lDefault when the child is missing or its
		/// text is not in the list.
		/// </summary>
		public static long GetNodePropertyStringLookup(this XmlNode node, string strPath, string[] astrValues, long lDefault)
		{
			return Lookup(GetNodePropertyString(node, strPath, null), astrValues, lDefault);
		} // GetNodePropertyStringLookup(...)

		/// <summary>
		/// Replaces the text of the child found by strPath, creating the missing elements of the
		/// path first. Does nothing when node is null.
		/// </summary>
		public static void SetNodePropertyString(this XmlNode node, string strPath, string strValue)
		{
			XmlNode child = GetNodeRef(node, strPath);

			if (child != null)
			{
				child.InnerText = strValue;
			}
		} // SetNodePropertyString(...)

		public static void SetNodePropertyLong(this XmlNode node, string strPath, long lValue)
		{
			SetNodePropertyString(node, strPath, lValue.ToString(GlobalXmlCulture));
		} // SetNodePropertyLong(...)

		public static void SetNodePropertyInt(this XmlNode node, string strPath, int iValue)
		{
			SetNodePropertyString(node, strPath, iValue.ToString(GlobalXmlCulture));
		} // SetNodePropertyInt(...)

		#endregion

		#region Parsing helpers

		private static long ParseLong(string str, long lDefault)
		{
			long ReturnValue = lDefault;

			if (str == null || !long.TryParse(str, NumberStyles.Integer, GlobalXmlCulture, out ReturnValue))
			{
				ReturnValue = lDefault;
			}

			return ReturnValue;
		} // ParseLong(...)

		/// <summary>
		/// "true"/"false" in any case, or "1"/"0"; anything else gives bDefault.
		/// </summary>
		private static bool ParseBool(string str, bool bDefault)
		{
			bool ReturnValue = bDefault;

			if (str != null)
			{
				string strTrimmed = str.Trim();

				if (strTrimmed == "1" || string.Equals(strTrimmed, "true", StringComparison.OrdinalIgnoreCase))
					ReturnValue = true;
				else if (strTrimmed == "0" || string.Equals(strTrimmed, "false", StringComparison.OrdinalIgnoreCase))
					ReturnValue = false;
			}

			return ReturnValue;
		} // ParseBool(...)

		/// <summary>
		/// Exact (case-sensitive) match of the trimmed text against astrValues.
		/// </summary>
		private static long Lookup(string str, string[] astrValues, long lDefault)
		{
			long ReturnValue = lDefault;

			if (str != null && astrValues != null)
			{
				int iIndex = Array.IndexOf(astrValues, str.Trim());

				if (iIndex >= 0)
				{
					ReturnValue = iIndex;
				}
			}

			return ReturnValue;
		} // Lookup(...)

		#endregion
	}

	/// <summary>
	/// ElneZo is the same helper as DalraNixUtil under the other name the code calls it by. A
	/// static class cannot be derived from, and DalraNixUtil must be static for its extension
	/// methods, so ElneZo forwards the members called through this name. These are plain static
	/// methods, not extension methods, so node.GetNodeRef(...) stays unambiguous.
	/// </summary>
	public static class ElneZo
	{
		public static readonly CultureInfo GlobalXmlCulture = DalraNixUtil.GlobalXmlCulture;

		public static XmlNode SelectSingleNode(XmlNode node, string strXPath)
		{
			return DalraNixUtil.SelectSingleNode(node, strXPath);
		}

		public static XmlNode GetNodeRef(XmlNode node, string strPath)
		{
			return DalraNixUtil.GetNodeRef(node, strPath);
		}

		public static XmlNode GetNodeRef(XmlNode node, string strPath, XmlNamespaceManager nsmgr, bool bNoCreate)
		{
			return DalraNixUtil.GetNodeRef(node, strPath, nsmgr, bNoCreate);
		}

		public static string GetNodePropertyString(XmlNode node, string strPath, string strDefault)
		{
			return DalraNixUtil.GetNodePropertyString(node, strPath, strDefault);
		}

		public static long GetNodePropertyLong(XmlNode node, string strPath, long lDefault)
		{
			return DalraNixUtil.GetNodePropertyLong(node, strPath, lDefault);
		}

		public static int GetNodePropertyInt(XmlNode node, string strPath, int iDefault)
		{
			return DalraNixUtil.GetNodePropertyInt(node, strPath, iDefault);
		}

		public static double GetNodePropertyDouble(XmlNode node, string strPath, double dDefault)
		{
			return DalraNixUtil.GetNodePropertyDouble(node, strPath, dDefault);
		}

		public static bool GetNodePropertyBool(XmlNode node, string strPath, bool bDefault)
		{
			return DalraNixUtil.GetNodePropertyBool(node, strPath, bDefault);
		}

		public static void SetNodePropertyString(XmlNode node, string strPath, string strValue)
		{
			DalraNixUtil.SetNodePropertyString(node, strPath, strValue);
		}

		public static void SetNodePropertyLong(XmlNode node, string strPath, long lValue)
		{
			DalraNixUtil.SetNodePropertyLong(node, strPath, lValue);
		}

		public static void SetNodePropertyInt(XmlNode node, string strPath, int iValue)
		{
			DalraNixUtil.SetNodePropertyInt(node, strPath, iValue);
		}
	}
}
