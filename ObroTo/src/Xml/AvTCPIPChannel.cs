/*
 * Channel subclass fixed to TCP/IP that exposes the address and port elements directly on the
 * channel object.
 */
using System;
using System.Xml;

namespace ObroTo.Xml
{
  /// <summary>
  /// Summary description for AvTCPIPChannel.
  /// </summary>
  public class AvTCPIPChannel : AvCommunicationChannel
  {
    public const string TagTCPIPConfiguration = "TCPIPConfiguration";
    /// <summary>
    /// These names match TCPIPProperties' own Tags, so both give the paths
    /// "TCPIPConfiguration/IPAddress" and "TCPIPConfiguration/PortNumber".
    /// </summary>
    private enum Tags { IPAddress, PortNumber}

    public AvTCPIPChannel (XmlNode node) : base (node)
    {
      // Runs after the base constructor has rebound to the CommunicationChannel element, and
      // overwrites whatever type was stored there.
      ChannelType = ChannelTypes.TCPIP;
    }

    public string Address
    {
      get
      {
        string ReturnValue = "";
        XmlNode node = GetNode (TagTCPIPConfiguration + "/" + Tags.IPAddress.ToString(), false);

        if (node != null)
        {
          ReturnValue = node.InnerText;
        }

        return ReturnValue;
      }
      set { SetNodeText (GetNode (TagTCPIPConfiguration + "/" + Tags.IPAddress.ToString(), true), value); }
    }

    public ushort Port
    {
      get
      {
        // Same default and decimal parsing as TCPIPProperties.Port.
        ushort ReturnValue = 3001;
        XmlNode node = GetNode (TagTCPIPConfiguration + "/" + Tags.PortNumber.ToString(), false);

        if (node != null)
        {
          ReturnValue = Convert.ToUInt16 (node.InnerText, 10);
        }

        return ReturnValue;
      }
      set { SetNodeText (GetNode (TagTCPIPConfiguration + "/" + Tags.PortNumber.ToString(), true), value.ToString()); }
    }
  }
}
