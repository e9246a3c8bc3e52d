/*
 * Carries XML text as ASCII bytes in a variable-length data section with no minimum size. Changing
 * the text to a different length drops the old data section before the new text is written.
 */
using System;
using System.Text;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
	public class XmlMessageParser : DrarorenMessageParser
	{

		private const int MinDataLen = 0;
		
		public XmlMessageParser(DrarorenPacket packet)
			: base(packet)
		{
		}
        
		public string XmlContent
		{
			get 
			{
				string Content = string.Empty;
				// An empty or missing buffer yields an empty string; otherwise the whole buffer is
				// decoded, including any bytes after the text.
				if( DataBuffer != null && DataBuffer.Length > 0 )
				{
					Content = ASCIIEncoding.ASCII.GetString(DataBuffer, 0, DataBuffer.Length);
				}
				return Content;
			}
			set
			{
				// Null, or text whose length plus one reaches 0xFFF (4095), throws, so 4093
				// characters is the longest accepted. Text equal to the current content is not
				// rewritten.
				if( value != null && value.Length + 1 <  0xFFF )
				{
					if( value != XmlContent )
					{
						if( value.Length != XmlContent.Length )
						{
							// A length change clears the data section first, so no bytes of the
							// previous content remain. SetString then writes one byte more than
							// the text length.
							ResetMessageData();
						}
						SetString(value, 0, value.Length + 1);
					}
				}
				else
				{
					throw new System.InvalidOperationException("xml packet content can't be longer than 0xFFF ");
				}
			}
		}

        public static bool IsFixedLength
        {
            get { return false; }
        }
        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        public override DrarorenPacket.PacketType GetMessageType()
        {
            return DrarorenPacket.PacketType.eXMLMessage;
        }
		public override bool IsVariableLen
		{
			get { return true; }
		}

		/// <summary>
		/// Drops the packet's data section entirely instead of zeroing it.
		/// </summary>
		void ResetMessageData()
		{
			GetPacket().DataSection = null;
		}
        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(XmlMessageParser));
            }
            return lvl;
        }

        public static DrarorenPacket.PacketType MessageType
        {
            get { return DrarorenPacket.PacketType.eXMLMessage; }
        }

    }
}
