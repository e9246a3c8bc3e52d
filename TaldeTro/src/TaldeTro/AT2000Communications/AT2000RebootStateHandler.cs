/*
 * Sends a reboot command and turns the peer's reply into a success or failure result. StartReboot
 * resets the base state, stores the reboot type and starts transmission. Each GetPacketToSend call
 * builds a fresh command with that type and counts a retry, unless an abort was requested, which
 * marks completion and returns null. An Ack or Nack completes the exchange, and OnCompleted passes
 * the success flag to the event sink.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex.GeneralCommandParsers;

namespace TaldeTro.AT2000Communications
{
    public class AT2000RebootStateHandler : AT2000CommunicationStateHandler
    {
        private RebootTypes m_eRebootType;

        public AT2000RebootStateHandler()
            :
            base() 
        {

        }
        public AT2000RebootStateHandler(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries)
            :
            base(ucLocalID, ucRemoteID, uiTimeOut, iRetries)
        {

        }
        public override bool DispacthReceivedPacket(IPacket Packet)
        {
            bool bHandled = true;
            // A packet that is not a DrarorenPacket throws InvalidCastException here.
            DrarorenPacket p = (DrarorenPacket)Packet;
            switch (p.Type)
            {
                case DrarorenPacket.PacketType.eAck:
                    m_bCompleted = true;
                    m_bSucceeded = true;
                    break;

                case DrarorenPacket.PacketType.eNack:
                    m_bCompleted = true;
                    m_bSucceeded = false;
                    break;

                default:
                    // Other packet types leave completion and success unchanged.
                    bHandled = false;
                    break;
            }

            return bHandled;
        }
        public override IPacket GetPacketToSend()
        {
            DrarorenPacket Packet = null;
            if (!mbAbortProcess)
            {
                Packet = new DrarorenPacket();
                RebootCommandParser parser = new RebootCommandParser(Packet);
                parser.RebootType = m_eRebootType;
                parser.PrepareForSending(m_ucLocalID, m_ucRemoteID);
                m_nCurrentRetryNumber++;
            }
            else
            {
                m_bCompleted = true;
            }

            return Packet;
        }

        public override uint GetTimeOutDelay()
        {
            if (IsCompleted())
            {
                // A zero delay once completed means no further wait is requested.
                return 0;
            }
            return m_nAckTimeout;
        }

        public override void OnCompleted()
        {
            m_Event.OnCompleted(m_bSucceeded);
        }

        public bool StartReboot(RebootTypes eType)
        {
            Reset();
            // Stored before StartTransmission because every command built reads this type.
            m_eRebootType = eType;
            StartTransmission();
            // Always reports true.
            return true;
        }
    }
}
