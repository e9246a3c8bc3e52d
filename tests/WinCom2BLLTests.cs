using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AvCommunicationLogicLayer;
using TaldeTro.AvChannelManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;
using WinCom2BLL;
using Xunit;

namespace Tests
{
    public class WinCom2BLLTests
    {
        const string TypeList =
            "<FileTypes><EnumeratorTag>dir.xml</EnumeratorTag>" +
            "<PathDescriptor type=\"TRACES\"><DisplayName>Traces</DisplayName><Enumerable>true</Enumerable><Path>/traces</Path></PathDescriptor>" +
            "<PathDescriptor type=\"NETCONFIG\"><Visibility>private</Visibility><Path>/etc/net.xml</Path></PathDescriptor>" +
            "</FileTypes>";
        const string Listing =
            "<Directory><Entry type=\"file\"><Name>1.VID.xml</Name><Size>1234</Size><LastModificationTime>2024-03-01T10:20:30</LastModificationTime></Entry>" +
            "<Entry type=\"folder\"><Name>old</Name><Hidden>TRUE</Hidden></Entry></Directory>";

        /// <summary>
        /// Just enough instrument on 127.0.0.1 for these tests: it acks every command, answers the
        /// hardware configuration as an AT2500, serves files in one block and records deletions.
        /// </summary>
        class Instrument
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
            public readonly List<string> Deleted = new List<string>();

            public Instrument()
            {
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public ushort Port { get { return (ushort)((IPEndPoint)listener.LocalEndpoint).Port; } }

            void Serve()
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var buffer = new MultipleBuffer();
                    int count;
                    do
                    {
                        byte[] channel;
                        buffer.BeginReceive(out channel);
                        count = stream.Read(channel, 0, channel.Length);
                        buffer.EndReceive(count);
                        DrarorenPacket packet;
                        while ((packet = (DrarorenPacket)DrarorenPacket.ParseNextPacket(buffer)) != null)
                            Answer(stream, packet);
                    } while (count > 0);
                }
                listener.Stop();
            }

            static void Send(Stream stream, DrarorenMessageParser parser)
            {
                parser.PrepareForSending(1, 10);
                byte[] frame = parser.GetPacket().GetMessageBuffer();
                stream.Write(frame, 0, frame.Length);
            }

            void Answer(Stream stream, DrarorenPacket packet)
            {
                if (packet.Type == DrarorenPacket.PacketType.eAck)
                    return;
                eGeneralMessageTypes subType = GeneralMessageParser.GetSubType(packet);
                if (subType == eGeneralMessageTypes.DeleteFile)
                    Deleted.AddRange(new DeleteCommandParser(packet).Files);
                Send(stream, new AckParser(new DrarorenPacket()));
                switch (subType)
                {
                    case eGeneralMessageTypes.GetHardwareConfig:
                        Send(stream, new HardwareConfigMessageParser(new DrarorenPacket()) { MaximumFrequency = 15 });
                        break;
                    case eGeneralMessageTypes.InitFileTransfer:
                        byte[] data = Encoding.ASCII.GetBytes(Files[new InitFileTransferCommandParser(packet).FileName]);
                        Send(stream, new InitFileTransferMessageParser(new DrarorenPacket()) { LengthOfFile = (uint)data.Length, BlockSize = 4000 });
                        Send(stream, new FileTransferBlock(new DrarorenPacket()) { BlockSize = (ushort)data.Length, Data = data });
                        break;
                }
            }
        }

        class Events : ICLLEvent
        {
            readonly AutoResetEvent done = new AutoResetEvent(false);
            object result;
            Exception error;

            public void OnCompleted(object Result, object UserParam) { result = Result; done.Set(); }
            public void OnError(Exception ex, object UserParam) { error = ex; done.Set(); }
            public void OnConnectionLost(Exception ex) { }

            public object Wait()
            {
                Assert.True(done.WaitOne(10000));
                Assert.Null(error);
                return result;
            }
        }

        // The logon sequence of WinCom2: connect and log on, hardware configuration, target types;
        // then the folder of the enumerable type is bound.
        static IFolder Browse(Instrument device, Events events, out WinCom2BLLClass bll, out ITargetTypes types)
        {
            device.Files["file.type.xml"] = TypeList;
            device.Files["/traces/dir.xml"] = Listing;
            bll = new WinCom2BLLClass(events);
            Assert.True(bll.ConnectToAT2500("127.0.0.1", device.Port, 10, 1, 3, 2, null));
            events.Wait();
            Assert.True(bll.GetHardwareInfo(null));
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.AT2500, WcHardwareConfigResultManager.GetDeviceType(events.Wait()));
            types = bll.GetTargetTypes(null);
            Assert.Same(types, events.Wait());
            IFolder folder = ((IFolderTargetType)types["TRACES"]).Bind(null);
            Assert.Same(folder, events.Wait());
            return folder;
        }

        [Fact]
        public void LogonReadsTheTargetTypesAndBrowsesAFolder()
        {
            WinCom2BLLClass bll;
            ITargetTypes types;
            var events = new Events();
            IFolder folder = Browse(new Instrument(), events, out bll, out types);

            Assert.Equal(2, types.Count);
            Assert.True(types[0].IsFolder);
            Assert.Equal("Traces", types[0].DisplayName);
            Assert.True(types["NETCONFIG"].Private);
            Assert.Equal("net.xml", ((IFileTargetType)types["NETCONFIG"]).FileName);
            Assert.Null(types["traces"]);
            Assert.Equal(2, folder.FileCount);
            Assert.Equal("1.VID.xml", folder[0].Name);
            Assert.Equal(1234UL, folder[0].Size);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 20, 30), folder[0].Date);
            Assert.False(folder[0].IsFolder);
            Assert.True(folder[1].IsFolder);
            Assert.True(folder[1].Hidden);
            Assert.True(bll.Disconnect(null));
            events.Wait();
        }

        [Fact]
        public void ListedFileDroppedAsAVirtualPathBindsBackAndDeletes()
        {
            WinCom2BLLClass bll;
            ITargetTypes types;
            var events = new Events();
            var device = new Instrument();
            IFolder folder = Browse(device, events, out bll, out types);

            var file = (IFile)bll.Bind(folder[0].GetVirtualPath());
            var subFolder = bll.Bind(folder[1].GetVirtualPath());

            Assert.Equal("1.VID.xml", file.Name);
            Assert.Equal(folder[0].Size, file.Size);
            Assert.Equal(folder[0].Date, file.Date);
            Assert.IsAssignableFrom<IFolder>(subFolder);
            Assert.Equal("old", subFolder.Name);
            Assert.Null(bll.Bind("/traces/1.VID.xml"));
            Assert.True(bll.DeleteFiles(new[] { file }, null));
            events.Wait();
            Assert.Equal(new[] { "/traces/1.VID.xml" }, device.Deleted);
            Assert.True(bll.Disconnect(null));
            events.Wait();
        }

        [Fact]
        public void OlderAndUnknownHardwareAreToldApart()
        {
            var config = new HardwareConfigMessageParser(new DrarorenPacket());

            config.MaximumFrequency = 10;
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.AT2000, WcHardwareConfigResultManager.GetDeviceType(config));
            config.MaximumFrequency = 0;
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.AT2000, WcHardwareConfigResultManager.GetDeviceType(config));
            config.MaximumFrequency = 7;
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.Unknown, WcHardwareConfigResultManager.GetDeviceType(config));
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.Unknown, WcHardwareConfigResultManager.GetDeviceType("reply"));
        }
    }
}
