/*
 * Typed view over a CommunicationChannel XML element that holds a link's settings. Each property
 * reads a child element or an attribute through the inherited DalraNixParser helpers and returns a
 * fixed default when it is absent. Each setter creates any missing path before storing the value
 * as text. The nested SerialProperties and TCPIPProperties objects work on the channel's own
 * element, so their writes land in the same XML and set the channel's Modified flag.
 */
using System;
using System.Xml;

namespace ObroTo.Xml
{
	public class AvCommunicationChannel : DalraNixParser
	{
    public const string TagChannel = "CommunicationChannel";
    /// <summary>
    /// Member names become element and attribute names through ToString, so renaming one changes
    /// the XML that is read and written.
    /// </summary>
    private enum Tags
    {
      TypeNumber = 0,
      SourceId,
      DestinationId,
      Retries,
      RetryTimeOut,
      AsyncStream,
      Description
    }

    /// <summary>
    /// Order matters: IsSerial counts every value below TCPIP, so COM1 to COM4 are serial, while
    /// MODEM1 and Unknown are neither serial nor Ethernet.
    /// </summary>
    public enum ChannelTypes
    {
      COM1 = 0,
      COM2,
      COM3,
      COM4,
      TCPIP,
      MODEM1,
      Unknown = 0xFF
    }
    
    public class SerialProperties
    {
      public enum Tags
      {
        CommPortNumber = 0,
        BaudRate
      }
      public const string TagSerial = "SerialConfiguration";


      public SerialProperties(AvCommunicationChannel Channel)
      {
        Parent = Channel;
      }

      protected AvCommunicationChannel Parent = null;

      public byte ComPortNumber
      {
        get
        {
          byte ReturnValue = 1;
          // The path becomes "SerialConfiguration/CommPortNumber". Non-numeric text or a value
          // over 255 makes Byte.Parse throw.
          XmlNode node = Parent.GetNode (TagSerial + "/" + Tags.CommPortNumber, false);
          if (node != null)
          {
            ReturnValue = Byte.Parse (node.InnerText);
          }
          return ReturnValue;
        }
        set 
        {
          int port = value;
          XmlNode node = null;
          node = Parent.GetNode (TagSerial + "/" + Tags.CommPortNumber, true);
          Parent.SetNodeText (node, port.ToString());
        }
      }
      public string ComPort
      {
        get
        {
          string ReturnValue = "COM1";
          XmlNode node = Parent.GetNode (TagSerial + "/" + Tags.CommPortNumber, false);
          if (node != null)
          {
            // Reads the same element as ComPortNumber: a stored "3" reads as "COM3", and an absent
            // element gives "COM1".
            ReturnValue = string.Format ("COM{0}", int.Parse (node.InnerText));
          }
          return ReturnValue;
        }
        set 
        {
          // Only the single character at index 3 is parsed, so "COM7" stores 7. Input shorter than
          // four characters throws.
          int port = int.Parse (value.Substring(3,1));
          XmlNode node = null;
          node = Parent.GetNode (TagSerial + "/" + Tags.CommPortNumber, true);
          Parent.SetNodeText (node, port.ToString());
        }
      }
      
      
      public uint BaudRate
      {
        get
        {
          uint ReturnValue = 115200;
          XmlNode node = Parent.GetNode (TagSerial + "/" + Tags.BaudRate, false);
          if (node != null)
          {
            ReturnValue = Convert.ToUInt32 (node.InnerText, 10);
          }
          return ReturnValue;
        }
        set { Parent.SetNodeText (Parent.GetNode (TagSerial + "/" + Tags.BaudRate, true), value.ToString ()); }
      }
    }

    /// <summary>
    /// Its path strings match AvTCPIPChannel's Address and Port, so both classes read and write the
    /// same elements.
    /// </summary>
    public class TCPIPProperties
    {
      public const string TagTCPIPConfiguration = "TCPIPConfiguration";
      private enum Tags { IPAddress = 0, PortNumber}

      public TCPIPProperties(AvCommunicationChannel Channel)
      {
        Parent = Channel;
      }

      protected AvCommunicationChannel Parent = null;

      public string Address
      {
        get
        {
          string ReturnValue = "";
          XmlNode node = Parent.GetNode(TagTCPIPConfiguration + "/" + Tags.IPAddress, false);

          if (node != null)
          {
            ReturnValue = node.InnerText;
          }

          return ReturnValue;
        }
        set { Parent.SetNodeText( Parent.GetNode(TagTCPIPConfiguration + "/" + Tags.IPAddress, true) , value); }
      }

      public ushort Port
      {
        get
        {
          // Port 3001 is assumed when the element is absent. Convert.ToUInt16 throws on text above
          // 65535 or text with non-digit characters.
          ushort ReturnValue = 3001;
          XmlNode node = Parent.GetNode(TagTCPIPConfiguration + "/" + Tags.PortNumber, false);

          if (node != null)
          {
            ReturnValue = Convert.ToUInt16(node.InnerText, 10);
          }

          return ReturnValue;
        }
        set { Parent.SetNodeText(Parent.GetNode(TagTCPIPConfiguration + "/" + Tags.PortNumber, true) , value.ToString()); }
      }
    }

		public AvCommunicationChannel ( XmlNode node ) : base ( node )
		{
      // Rebinds to a CommunicationChannel element found or created under the passed node, so every
      // later path is relative to that element. This must come before the ChannelType read below.
      AssociatedNode = GetNode (TagChannel, true);
      // A missing or unparsed TypeNumber attribute reads as Unknown, and the type is then written
      // as TCPIP, so constructing a channel can change the XML.
      if (ChannelType == ChannelTypes.Unknown)
        ChannelType = ChannelTypes.TCPIP;

      Serial = new SerialProperties (this);
      TCPIP = new TCPIPProperties (this);
      
		}

    public SerialProperties Serial = null;
    public TCPIPProperties TCPIP = null;


    public bool IsSerial
    {
      get { return ChannelType < ChannelTypes.TCPIP; }
    }

    public bool IsEthernet
    {
      get { return ChannelType == ChannelTypes.TCPIP; }
    }


    public ChannelTypes ChannelType
    {
      get
      {
        ChannelTypes ReturnValue = ChannelTypes.Unknown;
        // Reads the TypeNumber attribute of the channel element. When EnumUtil.Parse gives null,
        // the result stays Unknown.
        XmlAttribute attrib = GetAttribute (Tags.TypeNumber.ToString (), false);

        if (attrib != null)
        {
          object obj;
          if ((obj = EnumUtil.Parse (typeof (ChannelTypes), attrib.Value)) != null)
            ReturnValue = (ChannelTypes)obj;
        }
        
        return ReturnValue;
      }
      // Stores the number, not the name: TCPIP is written as "4".
      set { SetAttributeText (GetAttribute (Tags.TypeNumber.ToString(), true), ((int)value).ToString ());}
    }

    public byte LocalID
    {
      get
      {
        // Defaults are 10 for LocalID and 1 for RemoteID. Stored text must be a decimal byte, or
        // Convert.ToByte throws.
        byte ReturnValue = 0x0A;
        XmlNode node = GetNode (Tags.SourceId.ToString(), false);
        if (node != null)
        {
          ReturnValue = Convert.ToByte (node.InnerText, 10);
        }
        return ReturnValue;
      }
      set { SetNodeText (GetNode (Tags.SourceId.ToString (), true), value.ToString ()); }
    }

    public byte RemoteID
    {
      get
      {
        byte ReturnValue = 0x01;
        XmlNode node = GetNode (Tags.DestinationId.ToString (), false);
        if (node != null)
        {
          ReturnValue = Convert.ToByte (node.InnerText, 10);
        }
        return ReturnValue;
      }
      set { SetNodeText (GetNode (Tags.DestinationId.ToString (), true), value.ToString ()); }
    }

    public byte RetryCount
    {
      get
      {
        // Three retries, and a RetryDelay of 2, are assumed when the Retries and RetryTimeOut
        // elements are missing.
        byte ReturnValue = 3;
        XmlNode node = GetNode (Tags.Retries.ToString (), false);
        if (node != null)
        {
          ReturnValue = Convert.ToByte (node.InnerText, 10);
        }
        return ReturnValue;
      }
      set { SetNodeText (GetNode (Tags.Retries.ToString (), true), value.ToString ()); }
    }

    public byte RetryDelay
    {
      get
      {
        byte ReturnValue = 2;
        XmlNode node = GetNode (Tags.RetryTimeOut.ToString (), false);
        if (node != null)
        {
          ReturnValue = Convert.ToByte (node.InnerText, 10);
        }
        return ReturnValue;
      }
      set { SetNodeText (GetNode (Tags.RetryTimeOut.ToString (), true), value.ToString ()); }
    }

    public bool Asynchronous
    {
      get
      {
        bool ReturnValue = true;
        XmlNode node = GetNode (Tags.AsyncStream.ToString (), false);

        if (node != null)
        {
          // The setter stores "1" or "0". Any nonzero byte reads as true, and an absent element
          // also means true.
          ReturnValue = Convert.ToByte (node.InnerText, 10) != 0;
        }
        
        return ReturnValue;
      }
      set { SetNodeText (GetNode (Tags.AsyncStream.ToString (), true), Convert.ToByte (value).ToString ()); }
    }
 	}
}
