/*
 * Channel subclass for serial links. It keeps its own port and speed elements under
 * SerialConfiguration and can set the channel type from its constructor argument.
 */
using System;
using System.Xml;

namespace ObroTo.Xml
{
  /// <summary>
  /// Summary description for MelleRix.
  /// </summary>
  public class MelleRix : AvCommunicationChannel
  {
    public const string TagSerial = "SerialConfiguration";

    public enum Tags
    {
      ComPort = 0,
      Speed
    }

    public MelleRix (XmlNode node, ChannelTypes type) : base (node)
    {
      // Only COM1 to COM4 are applied. Any other type keeps what the base constructor left, which
      // is either the stored type or TCPIP.
      switch (type)
      {
        case ChannelTypes.COM1:
        case ChannelTypes.COM2:
        case ChannelTypes.COM3:
        case ChannelTypes.COM4:
          ChannelType = type;
          break;
      }
    }

    public ChannelTypes COMPort
    {
      get
      {
        ChannelTypes ReturnValue = ChannelTypes.COM1;
        // Uses "SerialConfiguration/ComPort" and "SerialConfiguration/Speed" rather than
        // SerialProperties' CommPortNumber and BaudRate, so the two views keep separate values.
        XmlNode node = GetNode (TagSerial + "/" + Tags.ComPort.ToString (), false);
        if (node != null)
        {
          ReturnValue = (ChannelTypes)EnumUtil.Parse (typeof (ChannelTypes), node.InnerText);
        }
        return ReturnValue;
      }
      // Writes the enum name, such as "COM3", rather than a number.
      set { SetNodeText (GetNode (TagSerial + "/" + Tags.ComPort.ToString(), true), value.ToString ());}
    }

    public UInt32 Speed
    {
      get
      {
        uint ReturnValue = 115200;
        XmlNode node = GetNode (TagSerial + "/" + Tags.Speed.ToString (), false);
        if (node != null)
        {
          ReturnValue = Convert.ToUInt32 (node.InnerText, 10);
        }
        return ReturnValue;
      }
      set { SetNodeText (GetNode (TagSerial + "/" + Tags.Speed.ToString (), true), value.ToString ()); }
    }
  }
}
