/*
 * Deletes a list of paths on the remote unit, packing as many paths into each delete command as
 * the command parser accepts and moving on batch by batch. StartDelete stores the paths, resets
 * state and calls StartTransmission. GetPacketToSend builds the next batch after
 * m_iLastPendingItemIndex; DispacthReceivedPacket moves m_iLastSentItemIndex forward on an ACK, or
 * rolls the pending index back on a NACK so the same batch is rebuilt, and the ACK covering the
 * last path marks success. Completion reaches the inherited IsCompleted only through m_bCompleted
 * or the retry count, since this class never sets the base's ACK flag.
 */
using System;

using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvPacketManager;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using ObroTo;
using ObroTo.ProgressAndStatus;

namespace TaldeTro.AT2000Communications
{
    public class AT2000DeleteStateHandler : AT2000CommunicationStateHandler
    {
        #region Variables and Properties
        /// <summary>
        /// Paths to delete, in order; both indexes below point into this array.
        /// </summary>
        string[] m_FilePaths = null;
        /// <summary>
        /// Index of the last path placed in a packet so far; -1 before the first batch.
        /// </summary>
        int m_iLastPendingItemIndex = -1;
        /// <summary>
        /// Index of the last path covered by an ACK; a NACK rolls the pending index back to it.
        /// </summary>
        int m_iLastSentItemIndex = -1;
       
        #endregion

        #region Construction
        public AT2000DeleteStateHandler()
        {
        }
        public AT2000DeleteStateHandler( byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries ) :
            base(ucLocalID,ucRemoteID,uiTimeOut,iRetries)
        {
            
        }
        /// <summary>
        /// Consumes every incoming packet, returning true whatever its type; only an ACK or a NACK
        /// changes state.
        /// </summary>
        public override bool DispacthReceivedPacket(IPacket Packet)
        {
            if (mbAbortProcess)
            {
                m_bCompleted = true;
            }
            DrarorenPacket ACPacket = (DrarorenPacket)Packet;
            if (ACPacket.Type == DrarorenPacket.PacketType.eAck)
            {
                // An ACK confirms the whole in-flight batch and restarts the retry count for the
                // next one.
                m_iLastSentItemIndex = m_iLastPendingItemIndex;
                UpdateProgress((uint)m_iLastSentItemIndex);
                m_nCurrentRetryNumber = 0;
                // Example with 3 paths: once the ACK covers index 2 the delete ends with success;
                // earlier ACKs only advance progress.
                if (m_iLastSentItemIndex == (m_FilePaths.Length -1))
                {
                    m_bCompleted = true;
                    m_bSucceeded = true;
                }
            }
            else if (ACPacket.Type == DrarorenPacket.PacketType.eNack)
            {
                // Rolling back makes the next GetPacketToSend rebuild the rejected batch, starting
                // after the last acknowledged path.
                m_iLastPendingItemIndex = m_iLastSentItemIndex;

            }

            return true;
        }

        /// <summary>
        /// Returns a new delete command for the paths after m_iLastPendingItemIndex, or null when
        /// the retries are used up or the delete was aborted; once every path has been placed in a
        /// packet it sends nothing and waits for the ACK.
        /// </summary>
        public override IPacket GetPacketToSend()
        {
            DrarorenPacket packetToSend = null;
            if (!mbAbortProcess)
            {
                if (m_nCurrentRetryNumber <= this.MaxNumberOfRetries)
                {
                    int iLastPendingItemIndex = m_iLastPendingItemIndex;
                    if ((m_iLastPendingItemIndex + 1) < m_FilePaths.Length)
                    {
                        packetToSend = new DrarorenPacket();
                        DeleteCommandParser DeletePacket = new DeleteCommandParser(packetToSend);
                        while ((m_iLastPendingItemIndex + 1) < m_FilePaths.Length)
                        {
                            // Paths are added until AddFile returns false; the second argument is
                            // true only for the final path of the whole list.
                            if (DeletePacket.AddFile(m_FilePaths[m_iLastPendingItemIndex + 1], ((m_iLastPendingItemIndex + 1) == (m_FilePaths.Length - 1) ? true : false)) == true)
                            {
                                m_iLastPendingItemIndex++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        DeletePacket.PrepareForSending(m_ucLocalID, m_ucRemoteID);
                        UpdateStatus(m_nCurrentRetryNumber == 0 ? "Deleting..." : string.Format("Retrying delete {0}", m_nCurrentRetryNumber.ToString() ));
                        m_nCurrentRetryNumber++;
                        // When paths not sent before were added the retry counter restarts at zero, so the
                        // limit applies per batch rather than across the whole list.
                        if (iLastPendingItemIndex != m_iLastPendingItemIndex && iLastPendingItemIndex != m_iLastSentItemIndex)
                        {
                            m_nCurrentRetryNumber = 0;
                        }
                    }
                }
                else
                {
                    // Running out of retries ends the delete without setting m_bSucceeded, so
                    // OnCompleted reports failure.
                    m_bCompleted = true;
                }
            }
            else
            {
                m_bCompleted = true;
            }
            return packetToSend;
        }
        protected override void UpdateProgress(uint uiProgress)
        {
            if (m_iProgressHandler != null)
            {
                m_iProgressHandler.OnProgressChanged (uiProgress, (uint)m_FilePaths.Length, "Elements");
                
            }
        }

        /// <summary>
        /// Only the ACK timeout is used; no separate reply is awaited for a delete.
        /// </summary>
        public override uint GetTimeOutDelay()
        {
            if (IsCompleted() == true)
            {
                return 0;
            }
            return this.m_nAckTimeout;
        }

        public override void OnCompleted()
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                LanneTro.WriteLine("++++++++++++++++++++++++++++++++++++" + "\n" +
                    "Stop of Delete handler" + "\n" +
                    "+++++++++++++++++++++++");
            // m_bSucceeded is set only by the ACK for the last path; AlwaysSucceed is not
            // consulted here.
            m_Event.OnCompleted(this.m_bSucceeded);   
        }
        public override  void  Reset()
        {
            base.Reset();
            m_iLastPendingItemIndex = -1;
            m_iLastSentItemIndex = -1;
        }

 
        #endregion
        #region Public Methods
        /// <summary>
        /// The paths are stored before Reset, which does not clear them; returns true in every
        /// case.
        /// </summary>
        public bool StartDelete(string[] arstrPaths)
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                LanneTro.WriteLine("++++++++++++++++++++++++++++++++++++" + "\n" +
                    "Start of Delete handler" + "\n" +
                    "+++++++++++++++++++++++");
            m_FilePaths = arstrPaths;
            Reset();
            this.StartTransmission();
            return true;
        }
        #endregion


    }
}
