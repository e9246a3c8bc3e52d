/*
 * Base parser for switch command packets, plus the port-list message built on it. The data section
 * holds a sub-command word at offset 2. Values from 0x8000 up also set the packet's own SubType
 * byte to the value minus 0x8000, and lower values set it to 0. Subclasses name their expected
 * sub-command through the virtual GetSubType, which the constructor uses both to stamp new packets
 * and to reject packets of another kind.
 */
using System;

using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
namespace TaldeTro.RenvaVex
{
    public class SwitchCommandParser : DrarorenMessageParser
    {
        private const int MinSwitchDataLen = 4;//two words
        public SwitchCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // An empty packet is treated as one being built: it is sized to the minimum and
            // stamped with the subclass's sub-command. GetSubType and GetMinimumDataLen are
            // virtual and run here before any subclass constructor body, so overrides may rely
            // only on the packet.
            if (m_Packet.DataLength == 0)
            {
                SetDataSectionMinimumSize(GetMinimumDataLen());
                //init some standard fields:
                this.SubType = GetSubType();
            }
            else
                if (GetSubType() != SwitchCommandParsers.eSwitchCommandTypes.None)
                {
                    // A non-empty packet is being decoded. A subclass that declares a sub-command
                    // throws when the stored one differs, while None skips the check.
                    if (SubType != GetSubType())
                    {
                        string text = String.Format("Packet can't be decoded: {0} packet in {1} parser", SubType.ToString(), GetSubType().ToString());
                        throw new Exception(text);
                    }

                }

        }
        protected virtual SwitchCommandParsers.eSwitchCommandTypes GetSubType()
        {
            return SwitchCommandParsers.eSwitchCommandTypes.None;
        }
        public override DrarorenPacket.PacketType GetMessageType()
        {
            return SwitchCommandParser.MessageType;
        }
        protected override int GetMinimumDataLen()
        {
            return MinSwitchDataLen;
        }
        /// <summary>
        /// Returns None for a null packet, for a packet of another type, or when decoding raises
        /// any exception.
        /// </summary>
        public static SwitchCommandParsers.eSwitchCommandTypes GetSubType(DrarorenPacket packet)
        {
            SwitchCommandParsers.eSwitchCommandTypes result = SwitchCommandParsers.eSwitchCommandTypes.None;
            if ((packet != null) && (packet.Type == DrarorenPacket.PacketType.eSwitchCommand))
            {
                try
                {
                    SwitchCommandParser parser = new SwitchCommandParser(packet);
                    result = parser.SubType;
                }
                catch { }
            }
            return result;
        }
        //Will put 0 in the packet so that command from the old system will go towards the old system handling
        public SwitchCommandParsers.eSwitchCommandTypes SubType
        {
            get
            {
                byte Oldsub = 0;
                // Example: a stored word of 0x8005 sets the packet SubType to 5, while 0x0012 sets
                // it to 0. The cast keeps only the low byte, so 0x8105 also gives 5.
                ushort subBits = GetUShort(2);
                if(subBits < 0x8000)
                {
                    Oldsub = 0;
                }
                else
                {
                    Oldsub = (byte)(subBits - 0x8000);
                }

                if(Oldsub != m_Packet.SubType)
                {
                    m_Packet.SubType = Oldsub;
                }
                // Returns the full 16-bit word, not the byte just mirrored into the packet.
                return (SwitchCommandParsers.eSwitchCommandTypes)(GetUShort(2));
            }
            set
            {
                // Keeps the packet SubType byte in step with the word the getter reads, using the
                // same 0x8000 split.
                if((UInt16)value < 0x8000)
                {
                    m_Packet.SubType = 0;
                }
                else
                {
                    m_Packet.SubType = (byte)((UInt16)value - 0x8000);
                }
                SetUShort((UInt16)value, 2);
            }
        }
        //To be used in the off chance it reaches the meter as a message intended for regular architecture:
        public bool IsOldRPTPCommand()
        {
            // True for any sub-command word below 0x8000.
            if ((UInt16)SubType < 0x8000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A non-zero level means the packet is a switch command with at least four data bytes; the
        /// length may vary.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            if (IsCompatible(packet, MessageType, MinSwitchDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(SwitchCommandParser));
            }
            return lvl;
        }
        public static DrarorenPacket.PacketType MessageType
        {
            get { return DrarorenPacket.PacketType.eSwitchCommand; }
        }
        public static bool IsFixedLength
        {
            get { return false; }
        }
    }
}

namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    /// <summary>
    /// Carries a count word at offset 4 followed by that many port words from offset 6. This base
    /// form expects the GetListOfSelectedRPTP sub-command.
    /// </summary>
    public class SwitchPortListMessageParser : SwitchCommandParser
    {
        public SwitchPortListMessageParser(DrarorenPacket Packet)
            : base(Packet) { }
        protected override eSwitchCommandTypes GetSubType()
        {
            return eSwitchCommandTypes.GetListOfSelectedRPTP;
        }
        protected override int GetMinimumDataLen()
        {
            return 6;
        }
        public UInt16 NumberOfPorts
        {
            get
            {
                return GetUShort(4);
            }
            set
            {
                SetUShort(value, 4);
                // The data section becomes the leading word, the sub-command word and the count word
                // plus one word per port. For example, 3 ports give 6 + 6 = 12 bytes, with the port
                // words starting at offset 6.
                SetDataSectionFixedSize(6 + value * 2);
            }
        }
        public UInt16[] PortList
        {
            get
            {
                UInt16[] RetVal = new UInt16[NumberOfPorts];
                // The array length and the loop bound both come from the count word at offset 4.
                for (int i = 0; i < NumberOfPorts; i++)
                {
                    RetVal[i] = GetUShort(i * 2 + 6);
                }
                return RetVal;
            }
            set
            {
                // Setting the count first resizes the data section, so the port words written next
                // have room. A null array throws, and lengths above 65535 are truncated by the
                // ushort cast.
                NumberOfPorts = (ushort)(value.GetLength(0));
                for (int i = 0; i < NumberOfPorts; i++)
                {
                    SetUShort(value[i], i * 2 + 6);
                }
            }
        }
    }
}
