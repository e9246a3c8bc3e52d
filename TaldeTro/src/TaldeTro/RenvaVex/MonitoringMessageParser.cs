/*
 * Base for every monitoring message. The first byte of the data section holds the sub type, and
 * derived parsers declare theirs by overriding GetSubType and GetMinimumDataLen. The constructor
 * either initializes an empty packet from those overrides or checks that a filled packet's byte 0
 * matches, throwing otherwise. The static IsCompatible overloads check packet type and length
 * through DrarorenMessageParser. The sub-type overload then builds a temporary parser to read byte
 * 0, and GetSubType(packet) reads it the same way without throwing.
 */
using System;
using TaldeTro.RenvaVex.MonitoringCommandParsers;

namespace TaldeTro.RenvaVex {
    public class MonitoringMessageParser: DrarorenMessageParser
    {
        /// <summary>
        /// One byte, just enough for the sub type.
        /// </summary>
        private const int MonitoringMinDataLen = 1;

        public MonitoringMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            :base(Packet)
        {
            // An empty packet is treated as new and filled from the class's own overrides. These
            // virtual calls run from the base constructor, before any derived constructor body, so
            // the overrides must not depend on derived fields.
            if (m_Packet.DataLength == 0)
            {
                // Sized before SubType is set, so that byte 0 exists when the setter writes it.
                SetDataSectionMinimumSize(GetMinimumDataLen());
                SubType = GetSubType();
            }
            else if((GetSubType() != eMonitoringSubTypes.None)
                            &&(SubType != GetSubType()))
            {  
                // Reached only when the class declares a sub type other than None and byte 0 holds
                // a different one, for example a PollFloodStatistics packet given to
                // FloodResetCommandParser. Classes that keep the default None accept any sub type.
                string ErrorDescription =
                     string.Format("Packet can't be decoded: {0} packet in {1} parser",SubType.ToString(),
                                                                        GetSubType().ToString());
                throw new Exception(ErrorDescription);
            }
        }

        #region DrarorenMessageParser overrides
        public override AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType()
        {
            return MessageType;
        }

        protected override int GetMinimumDataLen()
        {
            return MonitoringMinDataLen;
        }
        #endregion
        public TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes SubType
        {
            get
            {
                // Copies byte 0 into the packet's own SubType whenever the two differ, so each
                // read leaves them in step.
                if (GetByte(0) != m_Packet.SubType)
                {
                    m_Packet.SubType = GetByte(0);
                }
                return (TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes)GetByte(0);
            }
            set
            {
                m_Packet.SubType = GetByte(0);
                SetByte((byte)value, 0);
            }
        }

        protected virtual TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes GetSubType()
        {
            return MonitoringCommandParsers.eMonitoringSubTypes.None;
        }

        /// <summary>
        /// Returns None for a null or empty packet and for any exception while parsing. The
        /// temporary parser's GetSubType returns None, so its constructor skips the mismatch check.
        /// </summary>
        public static TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes GetSubType(AvDrarorenProtocol.DrarorenPacket packet)
        {
            MonitoringCommandParsers.eMonitoringSubTypes returnValue
                = MonitoringCommandParsers.eMonitoringSubTypes.None;
                
            if((packet != null)
                && (packet.DataLength >= 1))
            {
                try
                {
                    MonitoringMessageParser messageParser = new MonitoringMessageParser(packet);
                    returnValue = messageParser.SubType;
                }
                catch (Exception)
                {
            
                }
            }
            
            return returnValue;
        }

        public override bool ExpectResponse
        {
            get 
            {
                bool returnValue = false;
                // Nine sub types expect a reply; every other value, None included, yields false.
                switch(SubType)
                {
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.PollStatus:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetNextAlarm:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetNextStat:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetNextIntegral:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetSerials:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetSourceSequence:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetSourceSettings:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetAlarmThresholds:
                    case TaldeTro.RenvaVex.MonitoringCommandParsers.eMonitoringSubTypes.GetNextAlarm32:
                        returnValue = true;
                    break;
                }
                return returnValue;
            }
        }

        public new static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            // Checks only the packet type and a 1-byte variable-length minimum. Any monitoring
            // packet that passes scores this base's derivation level, regardless of sub type.
            if(DrarorenMessageParser.IsCompatible(packet,MessageType,1,IsFixedLength))
            {
                returnValue = GetParserDerivationLevel(typeof(MonitoringMessageParser));
            }
            return returnValue;
        }

        #region Static Properties
        public new static AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
        {
            get
            {
                return AvDrarorenProtocol.DrarorenPacket.PacketType.eMonitoring;
            }
        }

        public new static bool IsFixedLength
        {
            get
            {
                return false;
            }
        }

        #endregion

        public static bool IsCompatible(AvDrarorenProtocol.DrarorenPacket packet,
                                    eMonitoringSubTypes subType,
                                    int minimumLength, bool isFixedLength)
        {
            bool returnValue = false;
            if(DrarorenMessageParser.IsCompatible(packet,MessageType,minimumLength,isFixedLength))
            {
                // A plain MonitoringMessageParser is used because its None sub type never triggers
                // the mismatch throw on a filled packet, so only byte 0 decides the match.
                MonitoringMessageParser messageParser = new MonitoringMessageParser(packet);
                if (messageParser.SubType == subType)
                {
                    returnValue = true;
                }
            }
            
            return returnValue;
        }

    }
}
