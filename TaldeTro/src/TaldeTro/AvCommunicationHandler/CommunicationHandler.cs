/*
 * Runs a packet exchange on a thread-pool worker, with subclasses supplying the packets to send,
 * the per-packet timeout, the completion test and the dispatch of incoming packets.
 * StartTransmission creates a PacketMachine, stores it in m_CurrentHandler and queues its worker.
 * The worker installs the machine as the packet event of the packet handler, keeps the previous
 * event for pass-through, and loops between sending and waiting until completion or an error. On
 * exit it restores the previous event, clears m_CurrentHandler and calls OnCompleted only when no
 * exception was received.
 */
using System;
using System.Threading;

using ObroTo;

using TaldeTro.AvPacketManager;

namespace TaldeTro.AvCommunicationHandler
{
    public abstract class CommunicationHandler
    {
        // Exception receive by signal OnError
        public Exception ReceivedException
        {
            get
            {
                return m_receivedException;
            }
        }

        /// <summary>
        /// The interface receives OnError and OnFailure notifications; with none set, they are only
        /// recorded or dropped.
        /// </summary>
        virtual public void SetPacketStateHandlerEventInterface(IPacketStateHandlerEvent Event)
        {
            m_Event = Event;
        }
        #region Attributes
        protected IPacketStateHandlerEvent m_Event = null;
        protected Exception m_receivedException = null;
        #endregion

        #region Constructor
        public CommunicationHandler()
        {
        }
        #endregion

        #region Handler to IPacketEvent Link
        #region Handler Interface between Packet manager and the Handler
        public class PacketMachine : IPacketEvent
        {
            #region Attributes
            public CommunicationHandler m_Parent = null;
            #endregion
            #region Protected attributes
            /// <summary>
            /// The event that was active before the machine took over; packets the parent does not
            /// consume are handed to it.
            /// </summary>
            private IPacketEvent m_PassThruPacketEvent = null;
            #endregion

            #region Work management 
            public static void TransmissionWorker(Object obj)
            {
                CommunicationHandler.PacketMachine Processor = (CommunicationHandler.PacketMachine)obj;

                Processor.TransmissionWorker();
            }

            /// <summary>
            /// Each round asks for a packet, where null means nothing to send, then waits up to
            /// GetTimeOutDelay milliseconds or until a consumed packet or an error sets the waiter.
            /// With a 500 ms timeout and no reply, GetPacketToSend is called again after 500 ms.
            /// </summary>
            protected void TransmissionWorker()
            {
                IPacketHandler PacketHandler = m_Parent.GetPacketHandlerInterface();

                m_PassThruPacketEvent = PacketHandler.SetPacketEvent(this);

                while (m_Parent.ReceivedException == null && !m_Parent.IsCompleted())
                {
                    IPacket PacketToSend = m_Parent.GetPacketToSend();
                    if (PacketToSend != null)
                    {
                        PacketHandler.SendPacket(PacketToSend);
                    }
                    // Checked again after sending so the worker does not wait a full timeout once
                    // the exchange has already finished or failed.
                    if (m_Parent.ReceivedException == null && !m_Parent.IsCompleted())
                    {
                        mWaiter.WaitOne((int)m_Parent.GetTimeOutDelay(), false);
                    }
                }

                PacketHandler.SetPacketEvent(m_PassThruPacketEvent);
                // Cleared before OnCompleted runs, so CanSend already returns true inside
                // OnCompleted.
                m_Parent.m_CurrentHandler = null;
                if (m_Parent.ReceivedException == null)
                {
                    m_Parent.OnCompleted();
                }
            }

            public ObroTo.AvWaitEvent mWaiter = new ObroTo.AvWaitEvent();
            #endregion

            #region Packet dispatcher
            #region Implementation of IPacketEvent
            /// <summary>
            /// A consumed packet wakes the worker at once; any other packet goes to the saved
            /// pass-through event, whose result is returned.
            /// </summary>
            public IPacket OnReceivedpacket(IPacket Packet)
            {
                bool IsConsumed = m_Parent.DispatchPacket(Packet);
                if (IsConsumed)
                {
                    mWaiter.Set();
                }
                else
                {
                    if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    {
                        LanneTro.WriteLine("Dispacth to passthru ");
                    }
                    return m_PassThruPacketEvent.OnReceivedpacket(Packet);
                }
                return null;
            }

            public void OnSendCompleted()
            {
            }

            /// <summary>
            /// Recording the exception ends the worker loop, and waking the waiter makes that
            /// happen without waiting for the timeout; OnCompleted is then skipped.
            /// </summary>
            public void OnError(Exception e)
            {
                m_Parent.OnError(e);
                mWaiter.Set();
            }
            #endregion
            #endregion
        };
        #endregion

        #region Attributes
        public CommunicationHandler.PacketMachine m_CurrentHandler = null;
        #endregion

        #region Public methods
        /// <summary>
        /// Null before StartTransmission and again after the worker finishes.
        /// </summary>
        public IPacketEvent PacketEvent
        {
            get { return this.m_CurrentHandler; }
        }

        // Raw packet dispatcher, should return true if the packet is consumed before the timeout
        public abstract bool DispatchPacket(IPacket Packet);

        /// <summary>
        /// Only one machine may run per handler; true only while m_CurrentHandler is null.
        /// </summary>
        public bool CanSend()
        {
            if (m_CurrentHandler == null)
            {
                return true;
            }
            return false;
        }

        // Next packet to send, Null if no new packet available
        public abstract IPacket GetPacketToSend();
        // Get the time out used for each packet
        public abstract uint GetTimeOutDelay();
        // Is it the end of the transmission
        public abstract bool IsCompleted();

        #region State management
        // Result value 
        public enum eResult
        {
            Unused,
            StillRunning,
            Success,
            HostAbort,
            LocalAbort,
            InsufficientDiskSpaceOnHost,
            UnableToLoadFile,
            UnableToInitiateTransfer,
            TooManyRetriesDuringTransfer,
            CurrentBlockExceedFileSize,
            FileTooBig,
            ReceivedLowLevelException
        }
        #endregion

        public abstract IPacketHandler GetPacketHandlerInterface();


        public abstract void OnCompleted();

        /// <summary>
        /// The exception is stored before the listener is notified, so the worker sees it as soon
        /// as it wakes.
        /// </summary>
        public void OnError(Exception e)
        {
            m_receivedException = e;
            if (m_Event != null)
            {
                m_Event.OnError(e);
            }
        }

        public void OnFailure(string strDescription)
        {
            if (m_Event != null)
            {
                m_Event.OnFailure(strDescription);
            }
        }

        #endregion

        #region Result management
        protected eResult m_eResult = eResult.Unused;
        #endregion

        /// <summary>
        /// Returns false without starting anything if a machine is already running. Otherwise
        /// m_CurrentHandler is set before the work item is queued, so CanSend returns false from
        /// this point.
        /// </summary>
        protected bool StartTransmission()
        {
            if (!CanSend())
            {
                return false;
            }
            PacketMachine processor = new PacketMachine();
            processor.m_Parent = this;
            this.m_CurrentHandler = processor;

            WaitCallback ProcessorMachine = new WaitCallback(PacketMachine.TransmissionWorker);
            ThreadPool.QueueUserWorkItem(ProcessorMachine, (object)processor);
            return true;
        }

        /// <summary>
        /// Only the first final result is kept: Unused and StillRunning can be replaced, but after
        /// Success a later HostAbort is ignored.
        /// </summary>
        protected void SetResult(eResult Result)
        {
            if (m_eResult == eResult.StillRunning || m_eResult == eResult.Unused)
            {
                m_eResult = Result;
            }
        }

        public eResult Result
        {
            get { return m_eResult; }
        }

        public String ResultText
        {
            get { return Result.ToString(); }
        }
        #endregion
    }
}
