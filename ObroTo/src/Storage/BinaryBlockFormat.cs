using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;

using ObroTo;
using ObroTo.Xml;

namespace ObroTo.Storage
{
  /// <summary>
  /// Definition of a storage block
  /// </summary>
  public class BinaryBlockFormat
  {
    private string mstrReferenceFieldName;
    private ushort muiType = 0;
    private string mstrName = "";
    private BlockMorphologies meMorphology = BlockMorphologies.Normal;
    private BinaryBlockProperty[] mProperties = null;
    private XmlConvertInfo mXmlConvert = null;

    public BinaryBlockFormat()
    {
    }

    /// <summary>
    /// Create a block definition from an xml node definition
    /// </summary>
    /// <param name="node">the definition node</param>
    /// <returns></returns>
    public static BinaryBlockFormat CreateFromNode(System.Xml.XmlNode node)
    {
      BinaryBlockFormat newBlockDef = null;
      if (node != null && node.Name == "Block")
      {
        newBlockDef = new BinaryBlockFormat();

        // load the indentity of the block
        newBlockDef.mstrName = DalraNixUtil.GetNodeAttributeString(node, "Name", "");
        // Type is read as a long and truncated to 16 bits.
        newBlockDef.muiType = (ushort)DalraNixUtil.GetNodeAttributeLong(node, "Type", 0);

        // get the morphology of the block
        newBlockDef.meMorphology = (BlockMorphologies)EnumUtil.Parse(typeof(BlockMorphologies), DalraNixUtil.GetNodeAttributeString(node, "Morphology", "Normal"));

        // Only Container and Composite morphologies read a reference field name. For other
        // morphologies it stays null.
        switch(newBlockDef.meMorphology)
        {
          case BlockMorphologies.Container:
            newBlockDef.mstrReferenceFieldName = DalraNixUtil.GetNodePropertyString(node, "ChildCountRef", "");
            break;
          case BlockMorphologies.Composite:
            newBlockDef.mstrReferenceFieldName = DalraNixUtil.GetNodePropertyString(node, "SecondPartTypeRef", "");
            break;
        }

        // load the properties of the block
        System.Collections.IEnumerable enumNodeProps = DalraNixUtil.SelectNodes(node, "child::Property");
        System.Collections.ArrayList alProps = new System.Collections.ArrayList();
        foreach (System.Xml.XmlNode propNode in enumNodeProps)
        {
          BinaryBlockProperty newProp = BinaryBlockProperty.CreateFromNode(propNode);
          // Child nodes that do not yield a property are dropped, so the array keeps layout order
          // without gaps.
          if (newProp != null)
            alProps.Add(newProp);
        }
        newBlockDef.mProperties = new BinaryBlockProperty[alProps.Count];

        for(int index = 0; index < alProps.Count; index++)
          newBlockDef.mProperties[index] = (BinaryBlockProperty)alProps[index];

        // XmlInfo may be null. AppendBlockToXml then appends nothing for this block.
        newBlockDef.mXmlConvert = XmlConvertInfo.LoadFromParentNode(node);
      }
      return newBlockDef;
    }

    public BlockMorphologies Morphology
    {
      get {return this.meMorphology;}
    }


    public string ReferenceFieldName
    {
      get {return this.mstrReferenceFieldName;}
    }
    /// <summary>
    /// Get the definition name of the block
    /// </summary>
    public string Name
    {
      get {return this.mstrName;}
    }
    
    /// <summary>
    /// Get a string representing the block
    /// </summary>
    /// <returns>the definition name of the block</returns>
    public override string ToString()
    {
      return this.Name;
    }

    /// <summary>
    /// Get the type of the block
    /// </summary>
    public ushort Type
    {
      get {return this.muiType;}
    }

    /// <summary>
    /// Get the list of properties of the block definition
    /// </summary>
    public BinaryBlockProperty[] Properties
    {
      get {return this.mProperties;}
    }

    /// <summary>
    /// Get the Xml conversion information of the block
    /// </summary>
    public XmlConvertInfo XmlInfo
    {
      get {return this.mXmlConvert;}
    }

    /// <summary>
    /// Return the list of properties of a given block data
    /// </summary>
    /// <param name="block">the block</param>
    /// <returns>a hashtable of <string: propName, object: propValue></returns>
    public Hashtable GetBlockProperties(Block block)
    {
      Hashtable hashProps = null;
      // Returns null when the block is null or of another type, and returns an empty table when
      // nothing is read.
      if (block != null && block.Type == this.Type)
      {
        hashProps = new Hashtable();

        // get the properties of the current block
        foreach (BinaryBlockProperty prop in Properties)
        {
          try
          {
            // Hashtable.Add throws ArgumentException on a repeated property name. That exception
            // is not caught here.
            hashProps.Add(prop.Name, prop.GetValue(block));
          }
          catch (ApplicationException)
          {
            // we miss that property in the bind list. dont fuss about that
          }
        }

      }

      return hashProps;
    }

   

    /// <summary>
    /// Append the block information as seen from the layout to an xml node tree
    /// </summary>
    /// <param name="parentNode">the parent node</param>
    /// <param name="block">the block</param>
    /// <returns></returns>
    public System.Xml.XmlNode AppendBlockToXml(System.Xml.XmlNode parentNode, Block block)
    {
      System.Xml.XmlNode newNode = null;

      // Block must not be null. It is dereferenced before any null check.
      if (this.Type == block.Type && this.XmlInfo != null && parentNode != null)
      {
        newNode = this.XmlInfo.AppendToNode(parentNode);

        if (newNode != null)
        {
          // defines the nodes of the properties for the block
          foreach (BinaryBlockProperty prop in Properties)
          {
            if (prop.XmlInfo != null)
              prop.XmlInfo.AppendToNode(newNode, prop.GetValueAsString(block));
          }

          if (Morphology == BlockMorphologies.Container)
          {
            // append the childs of the block to the xml node
            Block[] childs = block.Childs;
            // Each child is exported with its own definition, so nested containers recurse to any
            // depth. Children without a definition are skipped.
            foreach (Block child in childs ?? new Block[0])
            {
              BinaryBlockFormat childDef = child.Definition;
              if (childDef != null)
              {
                childDef.AppendBlockToXml(newNode, child);
              }
            }
          }
          else if (Morphology == BlockMorphologies.Composite)
          {
            // defines the nodes of the child block for the composite
            Block childPart = block.ComplementaryBlock;
            if (childPart != null)
            {
              // The complementary block's fields are added to this node and not under a child
              // node.
              foreach (BinaryBlockProperty prop in childPart.Definition.Properties)
              {
                if (prop.XmlInfo != null)
                  prop.XmlInfo.AppendToNode(newNode, prop.GetValueAsString(childPart));
              }
            }
          }
        }

      }
      return newNode;
    }

    /// <summary>
    /// Return the value of a property of a given block
    /// </summary>
    /// <param name="strPropertyName">the name of the property</param>
    /// <param name="block">the block to read the property from</param>
    /// <returns>an object containing the property value, null if the property was not found in that kind of block</returns>
    public object GetBlockPropertyValue(string strPropertyName, Block block)
    {
      object objRetVal = null;

      if (block != null && block.Type == this.Type)
      {
        // start by getting the properties of the current block
        foreach (BinaryBlockProperty prop in Properties)
        {
          // The first property with a matching name wins. Null means there was no match or the
          // block was of another type.
          if (prop.Name == strPropertyName)
          {
            objRetVal = prop.GetValue(block);
            break;
          }
        }
      }

      return objRetVal;
    }

  }

  /// <summary>
  /// Properties of a block definition
  /// </summary>
  public class BinaryBlockProperty
  {
    private FormatDescriptor[] mFormats;
    private string mstrName = "";
    private string mstrType = "";
    private int miOffset = 0;
    private int miSize = 0;
    private XmlConvertInfo mXmlConvert = null;
    private System.Collections.Hashtable mEnumMatch = null;

    public BinaryBlockProperty()
    {
    }

    /// <summary>
    /// Format a prop field definition from an xml layout node
    /// </summary>
    /// <param name="node">the node containing the data</param>
    /// <returns></returns>
    public static BinaryBlockProperty CreateFromNode(System.Xml.XmlNode node)
    {
      BinaryBlockProperty newProp = null;
      if (node != null && node.Name == "Property")
      {
        newProp = new BinaryBlockProperty();

        // load the prop indentity
        newProp.mstrName = DalraNixUtil.GetNodeAttributeString(node, "Name", "");
        newProp.mstrType = DalraNixUtil.GetNodeAttributeString(node, "Type", "");

        // load the prop location of the property
        newProp.miOffset = (int)DalraNixUtil.GetNodeAttributeLong(node, "Offset", 0);

        // load the prop format information
        newProp.miSize = (int)DalraNixUtil.GetNodeAttributeLong(node, "Size", 0);
        // Only children whose name is FormatDescriptor are kept by
        // FormatDescriptor.CreateFromNode, so the query selects <FormatDescriptor>.
        System.Collections.IEnumerable enumFmtDescProps = DalraNixUtil.SelectNodes(node, "child::FormatDescriptor");
        System.Collections.ArrayList alFmtDesc = new System.Collections.ArrayList();
        foreach (System.Xml.XmlNode fmtDescNode in enumFmtDescProps)
        {
          FormatDescriptor newFmtDesc = FormatDescriptor.CreateFromNode(fmtDescNode);
          if (newFmtDesc != null)
            alFmtDesc.Add(newFmtDesc);
        }

        newProp.mFormats = new FormatDescriptor[alFmtDesc.Count];
        for(int index = 0; index < alFmtDesc.Count; index++)
          newProp.mFormats[index] = (FormatDescriptor)alFmtDesc[index];

        // load the Xml info
        newProp.mXmlConvert = XmlConvertInfo.LoadFromParentNode(node);

        // load the info for enum
        System.Xml.XmlNode nodeEnums = DalraNixUtil.SelectSingleNode(node, "child::Enum");
        // When an <Enum> child is present, IsEnum becomes true, even if none of its values parse.
        if (nodeEnums != null)
        {
          newProp.mEnumMatch = new System.Collections.Hashtable();

          System.Collections.IEnumerable enumEnums = DalraNixUtil.SelectNodes(nodeEnums, "child::Value");
          foreach (System.Xml.XmlNode nodeEnum in enumEnums)
          {
            try
            {
              // Each <Value> maps its integer text to its Name attribute. Entries with a missing
              // Name, non-integer text or a repeated key are silently skipped.
              System.Xml.XmlText textValue = node.OwnerDocument.CreateTextNode(nodeEnum.Attributes["Name"].InnerText);
              string strValue = ((System.Xml.XmlNode)textValue).Value;
              newProp.mEnumMatch.Add(int.Parse(nodeEnum.InnerText), strValue);
            }
            catch (System.Exception)
            {
            }
          }
        }
      }
      return newProp;
    }

    public int Offset
    {
      get {return this.miOffset;}
    }

    public int Size
    {
      get {return this.miSize;}
    }

    public string Type
    {
      get {return this.mstrType;}
    }
    
    public string Name
    {
      get {return this.mstrName;}
    }

    

    /// <summary>
    /// Get the Xml conversion information of the property
    /// </summary>
    public XmlConvertInfo XmlInfo
    {
      get {return this.mXmlConvert;}
    }


    public bool IsEnum
    {
      get {return this.mEnumMatch != null;}
    }

   
    /// <summary>
    /// Get the format to use to store the block
    /// </summary>
    public FormatDescriptor StorageFormat
    {
      get
      {
        FormatDescriptor descFmt = null;

        if (this.mFormats != null)
        {
          // find the format to store data
          foreach (FormatDescriptor desc in this.mFormats)
          {
            // The first descriptor named "Storage" is used. Null means there is none.
            if (desc.Name == "Storage")
            {
              descFmt = desc;
              break;
            }
          }

        }
        return descFmt;
      }
    }
    
    /// <summary>
    /// Get the format to use to display the block
    /// </summary>
    public FormatDescriptor DisplayFormat
    {
      get
      {
        FormatDescriptor descFmt = null;

        if (this.mFormats != null)
        {          
          // find the format to display data
          foreach (FormatDescriptor desc in this.mFormats)
          {
            // The first descriptor named "Display" is used. Null means there is none.
            if (desc.Name == "Display")
            {
              descFmt = desc;
              break;
            }
          }
        }
        return descFmt;
      }
    }

    /// <summary>
    /// Get the prop value as a user string
    /// </summary>
    /// <param name="block">the block to read from</param>
    /// <returns>the user formated value</returns>
    public string GetValueAsString(Block block)
    {
      string strValue = "";
      if (block != null)
      {
        object valueToFormat = this.GetValue(block);
        if (valueToFormat != null)
        {
          if (IsEnum)
          {
            // The raw value is parsed back to int, so enum fields must hold integer-typed values.
            // An unmapped value gives an empty string.
            int iEnumIntVal = int.Parse(valueToFormat.ToString());
            if (mEnumMatch.ContainsKey(iEnumIntVal))
              strValue = (string)mEnumMatch[iEnumIntVal];
          }
          else
            strValue = valueToFormat.ToString();
        }
      }
      return strValue;
    }

    /// <summary>
    /// Get the number of bytes allowed for a type string
    /// </summary>
    /// <param name="strType">the type string</param>
    /// <returns>the number of bytes allocated</returns>
    public static ushort GetTypeSize(string strType)
    {
      // determine dll prop size
      ushort uiTypeSize = 0;
      // Matching is case-insensitive. "string" and unknown types give 0.
      switch(strType.ToLower())
      {
        case "uint16":
        case "int16":
          uiTypeSize = 2;
          break;
        case "uint32":
        case "int32":
          uiTypeSize = 4;
          break;
        case "uint64":
        case "int64":
        case "double":
          uiTypeSize = 8;
          break;
        case "byte":
        case "char":
        case "boolean":
          uiTypeSize = 1;
          break;
      }
      return uiTypeSize;
    }
    
    
    public object GetValue(Block block)
    {
      object objValue = null;
      string strPropType = this.Type;
      // A "[]" suffix reads Size bytes as an array of the base type.
      if (strPropType.EndsWith("[]"))
      {
        strPropType = strPropType.Replace("[]", "");
        objValue = GetValueArray(block);
      }
      else
      {
        // An unrecognised type, including "char" for a scalar, returns null.
        switch (strPropType.ToLower())
        {
          case "string":
            objValue = block.GetString(this.Offset, this.Size);
            break;
          case "uint16":
            objValue = block.GetUInt16(this.Offset);
            break;
          case "uint32":
            objValue = block.GetUInt32(this.Offset);
            break;
          case "uint64":
            objValue = block.GetUInt64(this.Offset);
            break;
          case "int16":
            objValue = block.GetInt16(this.Offset);
            break;
          case "int32":
            objValue = block.GetInt32(this.Offset);
            break;
          case "int64":
            objValue = block.GetInt64(this.Offset);
            break;
          case "byte":
            objValue = block.GetByte(this.Offset);
            break;
          case "boolean":
            objValue = block.GetBool(this.Offset);
            break;
          case "double":
            objValue = block.GetDouble(this.Offset);
            break;
        }
      }
      return objValue;
    }

    private object GetValueArray(Block block)
    {
      object objValue = null;
      ushort uiTypeSize = 0, usiNumElement = 0;
      string strType = this.Type.Replace("[]", "");

      // get the size of the primitive type
      uiTypeSize = GetTypeSize(strType);
      // A zero type size leaves the count at 0, so the method returns null.
      if (uiTypeSize > 0)
      {
        // get the number of elements in the array
        usiNumElement = (ushort)(this.Size / uiTypeSize);
      }
      for (ushort i = 0; i < usiNumElement; i++)
      {
        // The offset is computed in 16 bits, so it wraps above 65535.
        ushort usiOffset = (ushort)(this.Offset + i*uiTypeSize);
        switch (strType.ToLower())
        {
          case "uint16":
            // The typed array is created on the first element and filled on each later pass.
            if (i == 0)
              objValue = new ushort[usiNumElement];
            ((ushort[])objValue).SetValue(block.GetUInt16(usiOffset), i);
            break;
          case "uint32":
            if (i == 0)
              objValue = new UInt32[usiNumElement];
            ((UInt32[])objValue).SetValue(block.GetUInt32(usiOffset), i);
            break;
          case "uint64":
            if (i == 0)
              objValue = new UInt64[usiNumElement];
            ((UInt64[])objValue).SetValue(block.GetUInt64(usiOffset), i);
            break;
          case "int16":
            if (i == 0)
              objValue = new short[usiNumElement];
            ((short[])objValue).SetValue(block.GetInt16(usiOffset), i);
            break;
          case "int32":
            if (i == 0)
              objValue = new int[usiNumElement];
            ((int[])objValue).SetValue(block.GetInt32(usiOffset), i);
            break;
          case "int64":
            if (i == 0)
              objValue = new long[usiNumElement];
            ((long[])objValue).SetValue(block.GetInt64(usiOffset), i);
            break;
          case "byte":
            if (i == 0)
              objValue = new byte[usiNumElement];
            ((byte[])objValue).SetValue(block.GetByte(usiOffset), i);
            break;
          case "boolean":
            if (i == 0)
              objValue = new bool[usiNumElement];
            ((bool[])objValue).SetValue(block.GetBool(usiOffset), i);
            break;
          case "char":
            if (i == 0)
              objValue = new char[usiNumElement];
            ((char[])objValue).SetValue((char)block.GetByte(usiOffset), i);
            break;
          case "double":
            if (i == 0)
              objValue = new double[usiNumElement];
            ((double[])objValue).SetValue(block.GetDouble(usiOffset), i);
            break;
        }
      }

      return objValue;
    }
  }

  /// <summary>
  /// Memory Format descriptor of a block field
  /// </summary>
  public class FormatDescriptor
  {
    private string mstrName= "";
    private int miDivider = 1;
    private int miDecimals = 0;
    private string mstrShortUnit = "";
    private string mstrLongUnit = "";

    public FormatDescriptor()
    {
    }

    #region description about the format

    public override string ToString()
    {
      return this.Name;
    }

    /// <summary>
    /// Get the name of the format descriptor
    /// </summary>
    public string Name
    {
      get {return this.mstrName;}
    }

    /// <summary>
    /// Get the shortened unit to append to the value in this format
    /// </summary>
    public string ShortUnit
    {
      get {return this.mstrShortUnit;}
    }
    /// <summary>
    /// Get the extended unit to append to the value in this format
    /// </summary>
    public string LongUnit
    {
      get {return this.mstrLongUnit;}
    }

    /// <summary>
    /// Get the count of decimal to show after the real value
    /// </summary>
    public int DecimalCount
    {
      get {return this.miDecimals;}
    }
    /// <summary>
    /// Get the factor to divide the value with to reach the displayed value
    /// </summary>
    public int Divider
    {
      get {return this.miDivider;}
    }

    #endregion

    /// <summary>
    /// load a field info for the reading/writing of values of a block
    /// </summary>
    /// <param name="node">Layout xml node describing the field</param>
    /// <returns></returns>
    public static FormatDescriptor CreateFromNode(System.Xml.XmlNode node)
    {
      FormatDescriptor newDesc = null;
      // Returns null unless the node is a <FormatDescriptor> element.
      if (node != null && node.Name == "FormatDescriptor")
      {
        newDesc = new FormatDescriptor();
        newDesc.mstrName = DalraNixUtil.GetNodeAttributeString(node, "Name", "");
        // A Divider of 1 and 0 Decimals are the defaults when the property is absent.
        newDesc.miDivider = DalraNixUtil.GetNodePropertyInt(node, "Divider", 1);
        newDesc.miDecimals = DalraNixUtil.GetNodePropertyInt(node, "Decimals", 0);

        // The units stay empty when there is no <Unit> child.
        System.Xml.XmlNode nodeUnit = DalraNixUtil.SelectSingleNode(node, "Unit");
        if (nodeUnit != null)
        {
          newDesc.mstrShortUnit = DalraNixUtil.GetNodePropertyString(nodeUnit, "Short", "");
          newDesc.mstrLongUnit = DalraNixUtil.GetNodePropertyString(nodeUnit, "Long", "");
        }
      }
      return newDesc;
    }
  }
}
