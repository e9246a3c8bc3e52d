/*
 * Sits between a client and a server connection of a proxy and either answers client requests
 * locally or passes packets on to the other side. Client bytes go through a protocol handler wired
 * to the nested PacketManager, while server bytes are parsed here in a loop. Every packet then
 * reaches DispatchPacket, which picks the client or server handler; when that returns false the
 * packet is forwarded to the opposite endpoint. File transfers are handed to a single state
 * handler stored in m_CurrentFileTransfer, which OnCompleted clears so a later InitFileTransfer
 * can start a new one.
 */
using System;

using DeviceInfo.AT1800;

using ObroTo;

using TaldeTro.AvChannelManager;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex;
using GeneralCommandParsers = TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.Proxy;


namespace TaldeTro.AT1800Server
{
    public class AT1800Server : IAvTCPIPProxyEvents, IDisposable, ObroTo.ProgressAndStatus.ICompletionHandler
    {
        /// <summary>
        /// Packet sink for the client protocol handler: each parsed client packet goes through
        /// DispatchPacket, and if no handler consumes it, it is forwarded to the server.
        /// </summary>
        private class PacketManager : IPacketEvent
        {
            public AT1800Server Parent = null;
            /// <summary>
            /// Never changed after construction, so every packet arriving here is treated as coming
            /// from the client.
            /// </summary>
            public ProxyEndPoint EndPoint = ProxyEndPoint.Client;
            #region Implementation of IPacketEvent
            /// <summary>
            /// Always returns null, whether the packet was consumed or forwarded; nothing happens
            /// if Parent is unset.
            /// </summary>
            public IPacket OnReceivedpacket(IPacket Packet)
            {
                if (Parent != null)
                {
                    if (!Parent.DispatchPacket(Packet, EndPoint))
                    {
                        Parent.SendPacket(Packet, ProxyEndPoint.Server);
                    }
                }
                return null;
            }

            public void OnSendCompleted()
            {
            }

            public void OnError(Exception e)
            {
            }
            #endregion
        };

        #region Attributes
        private IProxy m_proxy = null;

        /// <summary>
        /// The same instance is given to the client protocol handler and used directly by
        /// TranslateBuffer to parse server data, so both directions use one protocol.
        /// </summary>
        public IProtocol Protocol = new DrarorenProtocolHandler();
        private IAT1800ServerEvents m_Events = null;

        private ProtocolHandler m_ClientProtocolHandler = new ProtocolHandler();
        private PacketManager m_ClientPacketManager = new PacketManager();

        /// <summary>
        /// Holds at most one transfer at a time; while it exists and is not completed,
        /// ProcessFileTransfertPacket sends every transfer-related packet to it.
        /// </summary>
        private CommunicationHandler m_CurrentFileTransfer = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Directories are created and the client path is fully wired before Hook registers this
        /// object with the proxy, so no proxy event can arrive before the handlers exist.
        /// </summary>
        public AT1800Server(IProxy proxy)
        {
            AT1800FileSystem.CreateDirectories();

            m_ClientPacketManager.Parent = this;
            m_ClientProtocolHandler.m_IProtocol = Protocol;
            m_ClientProtocolHandler.m_IPacketEvent = m_ClientPacketManager;
            m_ClientProtocolHandler.m_IoHandler = proxy.ClientIoHandler;

            m_proxy = proxy;
            this.Hook();
        }
        #endregion

        #region Public methods
        #region Attributes
        public IAT1800ServerEvents Events
        {
            get { return m_Events; }
            set { m_Events = value; }
        }
        #endregion

        /// <summary>
        /// Makes this object the client and server event sink of the proxy and logs the type of the
        /// server sink it replaces. The "NOT Hooking" message is logged both when this object is
        /// already the server sink and when there is no proxy.
        /// </summary>
        public void Hook()
        {
            if (m_proxy != null && m_proxy.ClientProxyEvents != this)
            {
                m_proxy.ClientProxyEvents = this;
            }
            if (m_proxy != null && m_proxy.ServerProxyEvents != this)
            {
                if (m_proxy.ServerProxyEvents != null)
                {
                    LanneTro.WriteLine("Hooking Proxy. Event handled was : " + m_proxy.ServerProxyEvents.GetType().Name);
                }
                else
                {
                    LanneTro.WriteLine("Hooking Proxy. Event handled was : null");
                }
                m_proxy.ServerProxyEvents = this;
            }
            else
            {
                LanneTro.WriteLine("NOT Hooking Proxy. Event handled was : ");
            }
        }

        /// <summary>
        /// Clears a sink only if it still points at this object, so a handler installed later by
        /// someone else is left in place.
        /// </summary>
        public void UnHook()
        {
            if (m_proxy != null && m_proxy.ClientProxyEvents == this)
            {
                m_proxy.ClientProxyEvents = null;
            }
            if (m_proxy != null && m_proxy.ServerProxyEvents == this)
            {
                m_proxy.ServerProxyEvents = null;
            }
        }
        #endregion

        #region Client packet management
        /// <summary>
        /// Copies the sequence, source id, destination id, type and subtype unchanged from the
        /// request; callers then overwrite the type and subtype for acks and nacks.
        /// </summary>
        protected DrarorenPacket GetResponsePacket(DrarorenPacket Source)
        {
            DrarorenPacket packet = new DrarorenPacket();
            packet.NewSequence = Source.NewSequence;
            packet.SourceId = Source.SourceId;
            packet.DestinationId = Source.DestinationId;
            packet.Type = Source.Type;
            packet.SubType = Source.SubType;
            return packet;
        }

        #region Send Responses
        /// <summary>
        /// The ack carries Number both as its subtype and as its AckCode, and is written straight
        /// to the client I/O handler rather than through SendPacket.
        /// </summary>
        protected void SendAckToClient(byte Number, DrarorenPacket Source)
        {
            DrarorenPacket packet = GetResponsePacket(Source);
            packet.SubType = Number;
            packet.Type = DrarorenPacket.PacketType.eAck;

            // The code is set through a parser built on the packet before GetMessageBuffer is
            // called, so the buffer that is sent already carries it.
            AckParser parser = new AckParser(packet);
            parser.AckCode = Number;
            m_proxy.ClientIoHandler.BeginSendData(packet.GetMessageBuffer());
        }

        /// <summary>
        /// Sends a nack whose subtype is the numeric nack code, going straight to the client I/O
        /// handler.
        /// </summary>
        protected void SendNackToClient(NackParser.NackCodes Code, DrarorenPacket Source)
        {
            DrarorenPacket packet = GetResponsePacket(Source);
            packet.Type = DrarorenPacket.PacketType.eNack;
            NackParser parser = new NackParser(packet);
            parser.NackCode = Code;
            try
            {
                packet.SubType = (byte)Code;
            }
            catch (Exception)
            {
            }

            m_proxy.ClientIoHandler.BeginSendData(packet.GetMessageBuffer());
        }
        #endregion

        #region Convert Station Path To File Path
        /// <summary>
        /// Returns the station path unchanged, so client file names are used as local paths exactly
        /// as received.
        /// </summary>
        protected string ConvertFileName(string FileName)
        {
            return FileName;
        }

        #endregion

        #region General Communication Messages 
        /// <summary>
        /// The ack goes out before any file is touched, so the client gets the same reply whether
        /// or not the files existed or could be deleted.
        /// </summary>
        protected void DeleteFile(DrarorenPacket Packet)
        {
            if (Packet != null && Packet.Type == DrarorenPacket.PacketType.eGeneralCommand)
            {
                SendAckToClient(0, Packet);
                GeneralCommandParsers.DeleteCommandParser Parser = new GeneralCommandParsers.DeleteCommandParser(Packet);
                foreach (string FileName in Parser.Files)
                {
                    string FilePath = ConvertFileName(FileName);
                    // Missing files are skipped, and delete failures are swallowed so one bad
                    // entry does not stop the rest of the list.
                    if (System.IO.File.Exists(FilePath)) // Use Exists to avoid thre throw of exception 
                    {
                        try
                        {
                            System.IO.File.Delete(FilePath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always answers with an eFullPipe nack, whatever the request holds.
        /// </summary>
        protected void SendConnectionInfo(DrarorenPacket Packet)
        {
            SendNackToClient(NackParser.NackCodes.eFullPipe, Packet);
        }

        /// <summary>
        /// For an existing file, sends an ack and then a second packet that carries the CRC32 and
        /// the length. A missing file gets an eTransferCancelRequest nack instead.
        /// </summary>
        protected void GetFileCRC32(DrarorenPacket Packet)
        {
            if (Packet != null && Packet.Type == DrarorenPacket.PacketType.eGeneralCommand)
            {
                GeneralCommandParsers.GetCRC32CommandParser Parser = new GeneralCommandParsers.GetCRC32CommandParser(Packet);
                string FilePath = ConvertFileName(Parser.FilePath);
                if (System.IO.File.Exists(FilePath))
                {
                    SendAckToClient(0, Packet);

                    DrarorenPacket ResponsePacket = GetResponsePacket(Packet);
                    GeneralCommandParsers.GetCRC32MessageParser ResponseParser = new GeneralCommandParsers.GetCRC32MessageParser(ResponsePacket);
                    ResponseParser.CRC32 = ObroTo.Crc32.ComputeFile(FilePath);

                    System.IO.FileInfo fi = new System.IO.FileInfo(FilePath);
                    // In the default unchecked context the cast keeps only the low 32 bits, so a 5
                    // GiB file would report 1 GiB.
                    ResponseParser.FileLength = (uint)fi.Length;
                    SendPacket(ResponsePacket, ProxyEndPoint.Client);
                }
                else
                {
                    SendNackToClient(NackParser.NackCodes.eTransferCancelRequest, Packet);
                }
            }
        }

        /// <summary>
        /// Moves the file only when the source exists and the target does not, so an existing file
        /// is never overwritten. The ack is sent after the attempt whatever the outcome, and move
        /// errors are swallowed.
        /// </summary>
        protected void RenameFile(DrarorenPacket Packet)
        {
            if (Packet != null && Packet.Type == DrarorenPacket.PacketType.eGeneralCommand)
            {
                GeneralCommandParsers.RenameCommandParser Parser = new GeneralCommandParsers.RenameCommandParser(Packet);
                string OldFile = ConvertFileName(Parser.OldFileName);
                string NewFile = ConvertFileName(Parser.NewFileName);

                if (System.IO.File.Exists(OldFile) && !System.IO.File.Exists(NewFile))
                {
                    try
                    {
                        System.IO.File.Move(OldFile, NewFile);
                    }
                    catch (Exception)
                    {
                    }
                }
                SendAckToClient(0, Packet);
            }
        }

        /// <summary>
        /// Always returns true, so general requests are never forwarded to the server, even an
        /// unknown subtype that falls to default.
        /// </summary>
        protected bool ProcessGeneralRequestPacket(DrarorenPacket Packet)
        {
            GeneralMessageParser Parser = new GeneralMessageParser(Packet);
            switch (Parser.SubType)
            {
                case GeneralCommandParsers.eGeneralMessageTypes.DeleteFile:
                    DeleteFile(Packet);
                    break;

                case GeneralCommandParsers.eGeneralMessageTypes.GetConnectionInfo:
                    SendConnectionInfo(Packet);
                    break;

                case GeneralCommandParsers.eGeneralMessageTypes.GetFileCRC32:
                    this.GetFileCRC32(Packet);
                    break;

                // The event is raised before the ack, so any reload it triggers begins before the
                // client is told the command succeeded.
                case GeneralCommandParsers.eGeneralMessageTypes.ReloadChannelPlan:
                    if (m_Events != null)
                    {
                        m_Events.OnReloadChannelPlan();
                    }
                    SendAckToClient(0, Packet);
                    break;

                case GeneralCommandParsers.eGeneralMessageTypes.RemoteIPConfigCommit:
                    SendNackToClient(NackParser.NackCodes.eFuturOption, Packet);
                    break;

                case GeneralCommandParsers.eGeneralMessageTypes.RenameFile:
                    this.RenameFile(Packet);
                    break;

                case GeneralCommandParsers.eGeneralMessageTypes.TransactionRequest:
                    SendNackToClient(NackParser.NackCodes.eFuturOption, Packet);
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Always returns true, so transfer packets never reach the server. With no active
        /// transfer, an ack or nack is silently dropped because it is not a general command.
        /// </summary>
        protected bool ProcessFileTransfertPacket(DrarorenPacket Packet)
        {
            // A completed transfer that OnCompleted has not yet cleared is treated like no
            // transfer, so a new InitFileTransfer can replace it.
            if (m_CurrentFileTransfer != null && !m_CurrentFileTransfer.IsCompleted())
            {
                m_CurrentFileTransfer.PacketEvent.OnReceivedpacket(Packet);
            }
            else
            {
                if (Packet.Type == DrarorenPacket.PacketType.eGeneralCommand)
                {
                    GeneralMessageParser Parser = new GeneralMessageParser(Packet);
                    if (Parser.SubType == GeneralCommandParsers.eGeneralMessageTypes.InitFileTransfer)
                    {
                        GeneralCommandParsers.FileTransfer.InitFileTransferCommandParser SubParser = new GeneralCommandParsers.FileTransfer.InitFileTransferCommandParser(Packet);
                        // An upload request from the client creates the download state handler,
                        // and any other request creates the upload handler. The InitFileTransfer
                        // packet is then fed to the new handler so it starts from that request.
                        if (SubParser.IsUpload)
                        {
                            m_CurrentFileTransfer = new AT1800ServerFileDownloadStateHandler(m_ClientProtocolHandler, this, 1);
                            m_CurrentFileTransfer.PacketEvent.OnReceivedpacket(Packet);
                        }
                        else
                        {
                            m_CurrentFileTransfer = new AT1800ServerFileUploadStateHandler(m_ClientProtocolHandler, this, 1);
                            m_CurrentFileTransfer.PacketEvent.OnReceivedpacket(Packet);
                        }
                    }
                    else
                    {
                        // Any transfer command other than InitFileTransfer that arrives with no
                        // transfer running is refused with eTransferCancelRequest.
                        SendNackToClient(NackParser.NackCodes.eTransferCancelRequest, Packet);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false, so SetDateTime commands are passed on to the server untouched.
        /// </summary>
        protected bool ProcessSetDateTimePacket(DrarorenPacket Packet)
        {
            return false;
        }


        /// <summary>
        /// Raises the logon event and then returns false, so the logon packet still reaches the
        /// server.
        /// </summary>
        protected bool ProcessLogonPacket(DrarorenPacket Packet)
        {
            if (Events != null)
            {
                Events.OnClientLogon(Packet.SourceId, Packet.DestinationId);
            }
            return false;
        }

        /// <summary>
        /// Like logon, the event is raised and the packet still goes on to the server.
        /// </summary>
        protected bool ProcessLogoffPacket(DrarorenPacket Packet)
        {
            if (Events != null)
            {
                Events.OnClientLogoff(Packet.SourceId, Packet.DestinationId);
            }
            return false;
        }


        #region XML Messages 
        /// <summary>
        /// XML messages are refused with an eFuturOption nack and not forwarded.
        /// </summary>
        protected bool ProcessXMLPacket(DrarorenPacket Packet)
        {
            SendNackToClient(NackParser.NackCodes.eFuturOption, Packet);
            return true;
        }
        #endregion

        /// <summary>
        /// Routes client packets by type and then by general subtype. Anything that no case
        /// consumes, such as an unknown type or subtype, returns false and is forwarded to the
        /// server by the caller.
        /// </summary>
        protected bool ProcessClientPacket(DrarorenPacket Packet)
        {
            bool IsConsumed = false;
            switch (Packet.Type)
            {
                case DrarorenPacket.PacketType.eAck:
                case DrarorenPacket.PacketType.eNack:
                    IsConsumed = ProcessFileTransfertPacket(Packet);
                    break;

                case DrarorenPacket.PacketType.eGeneralCommand:
                    {
                        GeneralMessageParser Parser = new GeneralMessageParser(Packet);
                        switch (Parser.SubType)
                        {
                            case GeneralCommandParsers.eGeneralMessageTypes.GetConnectionInfo:
                            case GeneralCommandParsers.eGeneralMessageTypes.GetFileCRC32:
                            case GeneralCommandParsers.eGeneralMessageTypes.ReloadChannelPlan:
                            case GeneralCommandParsers.eGeneralMessageTypes.RenameFile:
                            case GeneralCommandParsers.eGeneralMessageTypes.DeleteFile:
                            case GeneralCommandParsers.eGeneralMessageTypes.RemoteIPConfigCommit:
                            case GeneralCommandParsers.eGeneralMessageTypes.TransactionRequest:
                                IsConsumed = ProcessGeneralRequestPacket(Packet);
                                break;

                            case GeneralCommandParsers.eGeneralMessageTypes.InitFileTransfer:
                            case GeneralCommandParsers.eGeneralMessageTypes.FileTransfer:
                            case GeneralCommandParsers.eGeneralMessageTypes.CloseFileTransfer:
                                IsConsumed = ProcessFileTransfertPacket(Packet);
                                break;

                            case GeneralCommandParsers.eGeneralMessageTypes.SetDateTime:
                                IsConsumed = ProcessSetDateTimePacket(Packet);
                                break;

                            default:
                                break;
                        }
                    }
                    break;

                case DrarorenPacket.PacketType.eLogon:
                    IsConsumed = ProcessLogonPacket(Packet);
                    break;

                case DrarorenPacket.PacketType.eLogoff:
                    IsConsumed = ProcessLogoffPacket(Packet);
                    break;

                case DrarorenPacket.PacketType.eXMLMessage:
                    IsConsumed = ProcessXMLPacket(Packet);
                    break;

                default:
                    break;
            }
            return IsConsumed;
        }
        #endregion

        #region Server packet management
        /// <summary>
        /// IsConsumed is never set, so every server packet is forwarded to the client after any
        /// event has been raised.
        /// </summary>
        protected bool ProcessServerPacket(DrarorenPacket Packet)
        {
            bool IsConsumed = false;
            switch (Packet.Type)
            {
                case DrarorenPacket.PacketType.eShutoffServer:
                    if (Events != null)
                    {
                        Events.OnShutOffServer();
                    }
                    break;

                case DrarorenPacket.PacketType.eBattlow:
                    if (Events != null)
                    {
                        // The parser is built only when a listener exists, since the voltage is
                        // needed just for the event.
                        LowBattParser Parser = new LowBattParser(Packet);
                        Events.OnBatteryLow(Parser.BatteryVoltage);
                    }
                    break;

                // Settings message : 
                case DrarorenPacket.PacketType.eGeneralCommand:
                    {
                        GeneralMessageParser Parser = new GeneralMessageParser(Packet);
                        switch (Parser.SubType)
                        {
                            case GeneralCommandParsers.eGeneralMessageTypes.GetSettings:
                                if (Events != null)
                                {
                                    Events.OnSettingsRetrieved(Packet);
                                }
                                break;

                            default:
                                break;
                        }
                    }
                    break;

                // IQ TESTS 
                case DrarorenPacket.PacketType.eImageSpectrum:
                case DrarorenPacket.PacketType.eQAM:
                    if (Events != null)
                    {
                        Events.OnTraceReceived(Packet);
                    }
                    break;


                case DrarorenPacket.PacketType.eControlSpectrum:
                    break;


                default:
                    break;
            }
            return IsConsumed;
        }
        #endregion


        #region Basic functionnalities
        /// <summary>
        /// Packets that are not DrarorenPacket return false and so are forwarded unchanged to the
        /// other side.
        /// </summary>
        protected bool DispatchPacket(IPacket Packet, ProxyEndPoint EndPoint)
        {
            bool IsConsumed = false;
            // Is it an AT1800 packet  ???
            DrarorenPacket AvPacket = Packet as DrarorenPacket;
            if (AvPacket != null)
            {
                if (EndPoint == ProxyEndPoint.Client)
                {
                    IsConsumed = ProcessClientPacket(AvPacket);
                }
                else
                {
                    IsConsumed = ProcessServerPacket(AvPacket);
                }
            }
            return IsConsumed;
        }
        #endregion
        #endregion



        #region Implementation of IAvTCPIPProxyClient
        #region Set buffer back to IProtocol
        // Return ture if all the buffer have been consumed 
        public bool TranslateBuffer(IMultipleBuffer buffer, ProxyEndPoint EndPoint)
        {
            // Client data goes to the protocol handler, which reports packets through
            // PacketManager. Server data is parsed here, one packet at a time, until
            // ParseNextPacket returns null.
            if (EndPoint == ProxyEndPoint.Client)
            {
                m_ClientProtocolHandler.OnReceivedData(buffer);
            }
            else
            {
                // Send the buffer to the Protocol handler
                IPacket packet = null;
                while ((packet = Protocol.ParseNextPacket(buffer)) != null)
                {
                    // Detect specific packet, else retranslate to the other side 
                    if (!DispatchPacket(packet, EndPoint))
                    {
                        // Send to the other side 
                        if (EndPoint == ProxyEndPoint.Client)
                        {
                            SendPacket(packet, ProxyEndPoint.Server);
                        }
                        else
                        {
                            SendPacket(packet, ProxyEndPoint.Client);
                        }
                    }
                }
            }
            // Always reports the whole buffer as consumed.
            return true;
        }

        /// <summary>
        /// Starts an asynchronous send of the packet's message buffer on the I/O handler of the
        /// chosen endpoint.
        /// </summary>
        public void SendPacket(IPacket Packet, ProxyEndPoint Destination)
        {
            if (Destination == ProxyEndPoint.Server)
            {
                m_proxy.ServerIoHandler.BeginSendData(Packet.GetMessageBuffer());
            }
            else
            {
                m_proxy.ClientIoHandler.BeginSendData(Packet.GetMessageBuffer());
            }
        }

        public void OnConnectionEstablished(ProxyEndPoint EndPoint)
        {
            LanneTro.WriteLine("AT1800Server::OnConnectionEstablished");
            if (EndPoint == ProxyEndPoint.Client)
            {
                // Points the client protocol handler at the proxy's current client I/O handler, so
                // replies go to the connection that has just been set up.
                m_ClientProtocolHandler.m_IoHandler = m_proxy.ClientIoHandler;
            }

            // OnServerConnected is raised for whichever endpoint connected, client or server.
            if (Events != null)
            {
                LanneTro.WriteLine("AT1800Server::OnConnectionEstablished : Calling OnServerConnected");
                Events.OnServerConnected();
            }
        }

        public void OnConnectionLost(ProxyEndPoint EndPoint)
        {
        }
        #endregion
        #endregion

        #region Implementation of IDisposable
        /// <summary>
        /// Disposing only detaches from the proxy; a running file transfer is not stopped here.
        /// </summary>
        public void Dispose()
        {
            this.UnHook();
        }

        /// <summary>
        /// Clears the transfer slot so the next InitFileTransfer creates a fresh state handler.
        /// </summary>
        public void OnCompleted(Object userState)
        {
            m_CurrentFileTransfer = null;
        }
        #endregion
    }
}
