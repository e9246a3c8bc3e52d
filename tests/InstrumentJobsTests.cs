/*
 * Runs the instrument program At2500Device.exe under mono against a temporary served folder and
 * drives it through WinCom2BLLClass. Instrument writes the folder's target, device and network
 * files, picks a free loopback port, starts the process and gathers its output. Client turns the
 * callback interface into blocking calls: each request is started, then waited for until
 * OnCompleted or OnError fires. The TCP tests share one instrument as a class fixture and use a
 * new client for each test. The serial tests start their own instrument on a pseudo-terminal pair.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using AvCommunicationLogicLayer;
using MelneVel.Av2500XMLFiles;
using WinCom2BLL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in instrument (bin/At2500Device.exe), started on a free loopback port (or a serial
    /// device) with a served folder made here.
    /// </summary>
    public class Instrument : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each instance's served folder separate.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "instrument-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        private readonly Process m_Process;
        private readonly ManualResetEvent m_Started = new ManualResetEvent(false);
        private string m_Output = "";

        public Instrument(params string[] options)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "data"));
            // Declares two targets: DATA, an enumerable folder at /data shown as "Data", and
            // NETCONFIG, a private single file at /netconfig.xml. The logon test checks exactly
            // these.
            File.WriteAllText(Path.Combine(Folder, "file.type.xml"), "<FileTypes><EnumeratorTag>dir.xml</EnumeratorTag>"
                + "<PathDescriptor type=\"DATA\"><DisplayName>Data</DisplayName><Enumerable>true</Enumerable><Path>/data</Path></PathDescriptor>"
                + "<PathDescriptor type=\"NETCONFIG\"><DisplayName>Network</DisplayName><Visibility>private</Visibility><Path>/netconfig.xml</Path></PathDescriptor></FileTypes>");
            File.WriteAllText(Path.Combine(Folder, "device.ini"), "[AT2500]\nSystemType=AT2500\nMaximumFrequency=15\n");
            // The host name "bench" and the address written here are what the TCP/IP configuration
            // test expects to retrieve.
            File.WriteAllText(Path.Combine(Folder, "netconfig.xml"), "<DeviceCommSettings><DHCP>disabled</DHCP><IpAddr>127.0.0.1</IpAddr>"
                + "<HostName>bench</HostName></DeviceCommSettings>");

            // Port 0 makes the system choose a free port. The listener is stopped again at once so
            // that the instrument process can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The program path, the served folder, -port with the chosen port, and then any extra
            // options such as -serial with a device path.
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" -port {2} {3}",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "At2500Device.exe"), Folder, Port, string.Join(" ", options)));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            m_Process = Process.Start(start);
            // The lock guards m_Output between the output-reading thread and the test thread; any
            // output line also signals that the process is up.
            m_Process.OutputDataReceived += (sender, e) => { lock (this) m_Output += e.Data + "\n"; m_Started.Set(); };
            m_Process.BeginOutputReadLine();
            // The constructor fails the test if the process prints nothing within 10 seconds.
            Assert.True(m_Started.WaitOne(10000), "the stand-in instrument did not start");
        }

        /// <summary>What the instrument printed, a line per request.</summary>
        public string Output
        {
            get { lock (this) return m_Output; }
        }

        /// <summary>Whether the output comes to pass within 5 s (it is read as it comes).</summary>
        public bool Printed(Func<string, bool> expected)
        {
            // Polls up to 50 times at 100 ms, then checks one last time, so output that arrives
            // late in the wait still counts.
            for (int i = 0; i < 50 && !expected(Output); i++)
                Thread.Sleep(100);
            return expected(Output);
        }

        public string Served(string name)
        {
            // Names with forward slashes such as "data/sub" are joined as given under the served
            // folder.
            return Path.Combine(Folder, name);
        }

        public void Dispose()
        {
            // The process is killed before the folder is deleted, since it may still hold files in
            // it.
            m_Process.Kill();
            m_Process.WaitForExit(5000);
            Directory.Delete(Folder, true);
        }
    }

    public class TcpInstrument : Instrument
    {
        /// <summary>
        /// Gives the class fixture a constructor with no parameters; with no options the instrument
        /// serves over TCP only.
        /// </summary>
        public TcpInstrument() : base() { }
    }

    /// <summary>WinCom2BLLClass as WinCom2 holds it, each request waited for.</summary>
    class Client : ICLLEvent
    {
        public readonly WinCom2BLLClass Bll;
        /// <summary>
        /// An auto-reset event lets each wait consume exactly one completion, so a finished request
        /// cannot release a later wait.
        /// </summary>
        private readonly AutoResetEvent m_Done = new AutoResetEvent(false);
        private object m_Result;
        private Exception m_Error;

        public Client()
        {
            Bll = new WinCom2BLLClass(this);
        }

        /// <summary>
        /// A successful answer clears any error left over from an earlier request.
        /// </summary>
        public void OnCompleted(object Result, object UserParam) { m_Result = Result; m_Error = null; m_Done.Set(); }
        /// <summary>
        /// A null exception is replaced, so a failed request always gives Answer a non-null result.
        /// </summary>
        public void OnError(Exception ex, object UserParam) { m_Error = ex ?? new Exception("failed"); m_Done.Set(); }
        /// <summary>
        /// A lost connection is ignored here; the tests that expect one check the Connected flag
        /// instead.
        /// </summary>
        public void OnConnectionLost(Exception ex) { }

        public object Run(Func<WinCom2BLLClass, bool> start)
        {
            // Errors are thrown back to the test; on success the value handed to OnCompleted is
            // returned.
            Exception error = Answer(start);
            if (error != null)
                throw error;
            return m_Result;
        }

        /// <summary>The error that the request's answer reported to OnError, or null.</summary>
        public Exception Answer(Func<WinCom2BLLClass, bool> start)
        {
            // The delegate returns whether the request was started. Calls that return an object
            // are written as "!= null" to produce that flag, and their real result arrives later
            // through OnCompleted.
            Assert.True(start(Bll), "the request did not start");
            Assert.True(m_Done.WaitOne(20000), "no answer");
            return m_Error;
        }

        public void Connect(Instrument instrument)
        {
            // Logs on to the instrument on loopback at the port it was started with.
            Run(b => b.ConnectToAT2500("127.0.0.1", (ushort)instrument.Port, 10, 1, 3, 1, null));
        }

        public IFolder Data()
        {
            // The DATA folder can be bound only through the target types, so these are fetched
            // first and the folder target is then bound.
            var types = (ITargetTypes)Run(b => b.GetTargetTypes(null) != null);
            return (IFolder)Run(b => ((IFolderTargetType)types["DATA"]).Bind(null) != null);
        }
    }

    public class InstrumentJobsTests : IClassFixture<TcpInstrument>
    {
        private readonly Instrument m_Instrument;
        /// <summary>
        /// xUnit builds a new test class instance for every test, so each test gets its own client
        /// while the instrument and its folder are shared. Tests therefore use file names of their
        /// own.
        /// </summary>
        private readonly Client m_Client = new Client();

        public InstrumentJobsTests(TcpInstrument instrument)
        {
            m_Instrument = instrument;
        }

        // WinCom2's logon sequence: connect and log on, hardware configuration, target types; then
        // the folder of a type is listed from its real entries.
        [Fact]
        public void LogsOnOverTcpGetsTheTargetTypesAndListsAFolder()
        {
            Directory.CreateDirectory(m_Instrument.Served("data/sub"));
            File.WriteAllText(m_Instrument.Served("data/list.txt"), "12345");
            var written = new DateTime(2024, 3, 1, 10, 20, 30);
            // The listing must report this exact time as the entry's date; "12345" gives a size of
            // 5.
            File.SetLastWriteTime(m_Instrument.Served("data/list.txt"), written);

            m_Client.Connect(m_Instrument);
            object hardware = m_Client.Run(b => b.GetHardwareInfo(null));
            var types = (ITargetTypes)m_Client.Run(b => b.GetTargetTypes(null) != null);
            var data = (IFolder)m_Client.Run(b => ((IFolderTargetType)types["DATA"]).Bind(null) != null);

            Assert.True(m_Client.Bll.Connected);
            // The hardware answer is classified as an AT2500, the system type named in the
            // device.ini that Instrument writes.
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.AT2500, WcHardwareConfigResultManager.GetDeviceType(hardware));
            Assert.Equal(2, types.Count);
            Assert.True(types["DATA"].IsFolder);
            Assert.Equal("Data", types["DATA"].DisplayName);
            Assert.True(types["NETCONFIG"].Private);
            Assert.Equal("netconfig.xml", ((IFileTargetType)types["NETCONFIG"]).FileName);
            // Target type lookup is by exact case, so "data" finds nothing.
            Assert.Null(types["data"]);
            var entries = Enumerable.Range(0, data.FileCount).Select(i => data[i]).ToList();
            Assert.Contains(entries, e => e.Name == "list.txt" && !e.IsFolder && e.Size == 5 && e.Date == written);
            Assert.Contains(entries, e => e.Name == "sub" && e.IsFolder);
        }

        // A listed entry dropped as its virtual path (drag and drop, the clipboard) binds back to
        // the same file or folder; the file bound back is deleted on the instrument.
        [Fact]
        public void ListedEntriesBindBackFromTheirVirtualPathsAndDelete()
        {
            Directory.CreateDirectory(m_Instrument.Served("data/dropped"));
            File.WriteAllText(m_Instrument.Served("data/drop.txt"), "123");
            m_Client.Connect(m_Instrument);
            IFolder data = m_Client.Data();
            var entries = Enumerable.Range(0, data.FileCount).Select(i => data[i]).ToList();
            IFileDescription listed = entries.Single(e => e.Name == "drop.txt");

            // Bind resolves a virtual path on the spot, without a request and wait.
            var file = (IFile)m_Client.Bll.Bind(listed.GetVirtualPath());
            IFileDescriptor folder = m_Client.Bll.Bind(entries.Single(e => e.Name == "dropped").GetVirtualPath());

            Assert.Equal("drop.txt", file.Name);
            Assert.Equal(listed.Size, file.Size);
            Assert.Equal(listed.Date, file.Date);
            Assert.IsAssignableFrom<IFolder>(folder);
            Assert.Equal("dropped", folder.Name);
            // A plain instrument path is not a virtual path, so it binds to null.
            Assert.Null(m_Client.Bll.Bind("/data/drop.txt"));
            // The block ignores what DeleteFiles returns and always reports the request as
            // started.
            m_Client.Run(b => { b.DeleteFiles(new[] { file }, null); return true; });
            Assert.False(File.Exists(m_Instrument.Served("data/drop.txt")));
        }

        [Fact]
        public void RetrievesAFileInBlocksWithItsBytes()
        {
            // A fixed seed gives the same content on every run, and the odd length of 9001 cannot
            // split into whole blocks of any even size.
            byte[] content = new byte[9001];
            new Random(7).NextBytes(content);
            File.WriteAllBytes(m_Instrument.Served("data/trace.bin"), content);
            // GetTempFileName creates an empty file, and the retrieval must overwrite it with the
            // full content.
            string local = Path.GetTempFileName();
            m_Client.Connect(m_Instrument);

            m_Client.Run(b => b.RetrieveFile("/data/trace.bin", local, null));

            Assert.Equal(content, File.ReadAllBytes(local));
            File.Delete(local);
        }

        [Fact]
        public void SendsAFileIntoTheServedFolder()
        {
            byte[] content = new byte[4500];
            new Random(8).NextBytes(content);
            m_Client.Connect(m_Instrument);
            IFolder data = m_Client.Data();

            m_Client.Run(b => data.SendFile("sent.bin", content, null));

            Assert.Equal(content, File.ReadAllBytes(m_Instrument.Served("data/sent.bin")));
        }

        [Fact]
        public void DeletesTwoFiles()
        {
            File.WriteAllText(m_Instrument.Served("data/old1.txt"), "1");
            File.WriteAllText(m_Instrument.Served("data/old2.txt"), "2");
            m_Client.Connect(m_Instrument);
            IFolder data = m_Client.Data();
            // Only this test creates names starting with "old", so other files in the shared
            // folder are not picked up.
            IFile[] old = Enumerable.Range(0, data.FileCount).Select(i => data[i]).Where(e => e.Name.StartsWith("old")).Cast<IFile>().ToArray();

            m_Client.Run(b => b.DeleteFiles(old, null));

            Assert.Equal(2, old.Length);
            Assert.False(File.Exists(m_Instrument.Served("data/old1.txt")) || File.Exists(m_Instrument.Served("data/old2.txt")));
        }

        [Fact]
        public void ADeleteTheInstrumentRefusesReportsAnError()
        {
            Directory.CreateDirectory(m_Instrument.Served("data/keep"));
            m_Client.Connect(m_Instrument);

            // Answer returns the reported error without throwing; deleting a folder through
            // DeleteFile is refused and the folder stays.
            Assert.NotNull(m_Client.Answer(b => b.DeleteFile("/data/keep", null)));
            Assert.True(Directory.Exists(m_Instrument.Served("data/keep")));
        }

        [Fact]
        public void RebootsAndIsConnectedAgain()
        {
            m_Client.Connect(m_Instrument);

            m_Client.Run(b => b.Reboot(RebootType.System, null));

            // The instrument prints "up again" after the reboot; the client must still be
            // connected and able to talk to it.
            Assert.True(m_Instrument.Printed(o => o.Contains("up again")));
            Assert.True(m_Client.Bll.Connected);
            m_Client.Run(b => b.CheckCommunication(null));
        }

        [Fact]
        public void GetsAndSendsTheTcpIpConfiguration()
        {
            string local = Path.GetTempFileName();
            m_Client.Connect(m_Instrument);
            // Following the logon sequence, the target types are fetched before the configuration.
            m_Client.Run(b => b.GetTargetTypes(null) != null);

            m_Client.Run(b => b.RetrieveTCPIPConfig(local, null));
            var config = new AT2500RemoteIPConfigXMLParser(local, true);
            Assert.Equal("bench", config.HostName);
            Assert.Equal("127.0.0.1", config.IpAddress);
            Assert.Equal("eth0", config.Adapter);
            Assert.Equal("255.255.255.0", config.NetMask);
            config.HostName = "field";
            config.Save();
            m_Client.Run(b => b.SendTCPIPConfig(local, null));

            // The new host name must reach the served file itself, and committing it ends the
            // connection.
            Assert.Equal("field", new AT2500RemoteIPConfigXMLParser(m_Instrument.Served("netconfig.xml"), true).HostName);
            Assert.True(m_Instrument.Printed(o => o.Contains("network configuration committed")));
            Assert.False(m_Client.Bll.Connected);
            File.Delete(local);
        }

        [Fact]
        public void LogsOff()
        {
            m_Client.Connect(m_Instrument);

            m_Client.Run(b => b.Disconnect(null));

            Assert.False(m_Client.Bll.Connected);
            // Logging off must be the last request the instrument prints.
            Assert.True(m_Instrument.Printed(o => o.EndsWith("logoff\n")));
        }

        // WinCom2 lists a file target (NETCONFIG) as one remote entry: it is received under its file
        // name and copied through the clipboard as a remote file.
        [Fact]
        public void ReceivesAFileTargetUnderItsNameAndCopiesItThroughTheClipboard()
        {
            // Unlike GetTempFileName, this only makes up a name; the retrieval creates the file.
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            m_Client.Connect(m_Instrument);
            var types = (ITargetTypes)m_Client.Run(b => b.GetTargetTypes(null) != null);
            // A file target is bound through its file description and yields a single remote file.
            var file = (IFile)m_Client.Run(b => ((IFileTargetType)types["NETCONFIG"]).FileDescription.Bind(null) != null);

            m_Client.Run(b => b.RetrieveFile(file, local, null));

            Assert.Equal("netconfig.xml", file.Name);
            Assert.Equal(File.ReadAllText(m_Instrument.Served("netconfig.xml")), File.ReadAllText(local));
            var copy = new WinCom2.WcFileDataObject(false);
            copy.AddFileDescs(new IFileDescriptor[] { file }, null);
            Clipboard.SetDataObject(copy);
            IFileDescriptor[] pasted;
            // Pasted descriptions are resolved against the client's WinCom2BLLClass and keep the
            // remote file's name.
            Assert.True(WinCom2.WcFileDataObject.CreateFromClipboard().GetFileDescriptions(m_Client.Bll, out pasted));
            Assert.Equal("netconfig.xml", pasted[0].Name);
            File.Delete(local);
        }

        [Fact]
        public void RetrievingAFileThatIsNotThereReportsAnError()
        {
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            m_Client.Connect(m_Instrument);

            Assert.NotNull(m_Client.Answer(b => b.RetrieveFile("/data/none.bin", local, null)));
            // A failed retrieval must not leave a local file behind.
            Assert.False(File.Exists(local));
        }
    }

    public class InstrumentSerialTests
    {
        [Fact]
        public void LogsOnThroughTheSerialLine()
        {
            string pty = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // socat links two raw pseudo-terminals at pty.0 and pty.1; the instrument takes one
            // end and the client the other.
            Process socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0}.0 pty,raw,echo=0,link={0}.1", pty)) { UseShellExecute = false });
            // Waits up to 5 seconds for socat to create the link the instrument will open.
            for (int i = 0; i < 50 && !File.Exists(pty + ".1"); i++)
                Thread.Sleep(100);
            try
            {
                using (var instrument = new Instrument("-serial", pty + ".1"))
                {
                    var client = new Client();

                    client.Run(b => b.SerialConnectToAT2500(pty + ".0", 115200, 10, 1, 3, 1, null));

                    Assert.True(client.Bll.Connected);
                    Assert.True(instrument.Printed(o => o.Contains("logon")));
                    client.Run(b => b.Disconnect(null));
                }
            }
            finally
            {
                // socat is killed even when the test fails, after the instrument has already been
                // disposed.
                socat.Kill();
            }
        }

        [Fact]
        public void LogonOnASerialPortThatIsNotThereReportsTheError()
        {
            var client = new Client();

            // There is no such port, so the logon fails, and its error message must name the port.
            Exception error = client.Answer(b => b.SerialConnectToAT2500("COM9", 115200, 10, 1, 3, 1, null));

            Assert.Contains("COM9", error.Message);
            Assert.False(client.Bll.Connected);
        }
    }
}
