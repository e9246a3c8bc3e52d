// Stand-in instrument (see Program.cs): the instrument itself. It holds the served folder, the
// logon, the TCP listener and the serial line, and goes down for a moment on reboot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using MelneVel.Av2500XMLFiles;
using ObroTo.Xml;

namespace At2500Device
{
	class Device
	{
		/// <summary>The target types, which the program gets by this name.</summary>
		public const string TypeListFile = "file.type.xml";
		/// <summary>What the instrument reports about itself: [FirmwareVersion], [AT2500], [AT2000].</summary>
		public const string DeviceFile = "device.ini";
		private const int RebootDownTime = 2000;

		public readonly string Root;
		/// <summary>The device.ini section of the hardware configuration answer.</summary>
		public readonly string Model;

		private readonly object m_Lock = new object();
		private bool m_bLoggedOn = false;
		private volatile bool m_bDown = false;
		private int m_nPort;
		private TcpListener m_Listener = null;
		private readonly List<TcpLink> m_Links = new List<TcpLink>();

		public Device(string root, string model)
		{
			Root = root;
			Model = model;
		}

		#region Logon
		/// <summary>False when a session is already logged on.</summary>
		public bool Logon()
		{
			lock (m_Lock)
			{
				if (m_bLoggedOn)
					return false;
				m_bLoggedOn = true;
				return true;
			}
		}

		public void Logoff()
		{
			lock (m_Lock)
				m_bLoggedOn = false;
		}

		public bool LoggedOn
		{
			get { lock (m_Lock) return m_bLoggedOn; }
		}

		/// <summary>True while rebooting: nothing is answered.</summary>
		public bool Down
		{
			get { return m_bDown; }
		}
		#endregion

		#region Links
		public void Listen(int port)
		{
			m_nPort = port;
			StartListener();
			Thread accept = new Thread(AcceptLoop);
			accept.IsBackground = true;
			accept.Start();
		}

		private void StartListener()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, m_nPort);
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Start();
			m_Listener = listener;
		}

		private void AcceptLoop()
		{
			while (true)
			{
				try
				{
					TcpLink link = new TcpLink(m_Listener.AcceptTcpClient());
					lock (m_Links)
						m_Links.Add(link);
					Session session = new Session(this, link);
					Thread reader = new Thread(() =>
					{
						link.Run(session);
						lock (m_Links)
							m_Links.Remove(link);
					});
					reader.IsBackground = true;
					reader.Start();
				}
				catch (Exception)
				{
					// The listener is stopped while rebooting.
					Thread.Sleep(100);
					while (m_bDown)
						Thread.Sleep(100);
				}
			}
		}

		public void OpenSerial(string port, int baud)
		{
			SerialLink link = new SerialLink(port, baud);
			link.Session = new Session(this, link);
			if (!link.Open())
				throw new IOException("Cannot open " + port);
		}

		/// <summary>
		/// Waits for the program to close the link that asked for the reboot (it does once the ack is
		/// in), then drops every link and refuses connections for two seconds.
		/// </summary>
		public void Reboot(ILink from)
		{
			Thread reboot = new Thread(() =>
			{
				from.WaitClosed(5000);
				Console.WriteLine("rebooting");
				m_bDown = true;
				Logoff();
				m_Listener.Stop();
				lock (m_Links)
					foreach (TcpLink link in m_Links)
						link.Close();
				Thread.Sleep(RebootDownTime);
				StartListener();
				m_bDown = false;
				Console.WriteLine("up again");
			});
			reboot.IsBackground = true;
			reboot.Start();
		}
		#endregion

		#region Files
		/// <summary>
		/// The local path of an instrument path ("/data/a.txt" or "data/a.txt"); null when it leaves
		/// the served folder.
		/// </summary>
		public string LocalPath(string name)
		{
			string local = Root;
			foreach (string part in name.Replace('\\', '/').Split('/'))
			{
				if (part.Length == 0 || part == ".")
					continue;
				if (part == "..")
					return null;
				local = Path.Combine(local, part);
			}
			return local;
		}

		/// <summary>
		/// The file's bytes; the enumerator file of a folder, when no such file stands there, is
		/// made from the folder's entries. Null when there is neither.
		/// </summary>
		public byte[] ReadFile(string name)
		{
			string local = LocalPath(name);
			if (local == null)
				return null;
			if (File.Exists(local))
				return File.ReadAllBytes(local);
			string tag = GetTypeList("EnumeratorTag");
			string folder = Path.GetDirectoryName(local);
			if (tag.Length > 0 && Path.GetFileName(local) == tag && Directory.Exists(folder))
				return Listing(folder, tag);
			return null;
		}

		/// <summary>
		/// One Entry per subfolder and file, in the layout WinCom2BLL's Folder reads: type attribute
		/// "folder" or "file", Name, Size and LastModificationTime.
		/// </summary>
		private byte[] Listing(string folder, string tag)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("Directory"));
			List<FileSystemInfo> entries = new List<FileSystemInfo>(new DirectoryInfo(folder).GetFileSystemInfos());
			entries.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
			foreach (FileSystemInfo info in entries)
			{
				if (info.Name == tag)
					continue;
				XmlElement entry = (XmlElement)root.AppendChild(doc.CreateElement("Entry"));
				entry.SetAttribute("type", info is DirectoryInfo ? "folder" : "file");
				entry.AppendChild(doc.CreateElement("Name")).InnerText = info.Name;
				entry.AppendChild(doc.CreateElement("Size")).InnerText = info is FileInfo ? ((FileInfo)info).Length.ToString() : "0";
				entry.AppendChild(doc.CreateElement("LastModificationTime")).InnerText = info.LastWriteTime.ToString("s");
			}
			return Encoding.UTF8.GetBytes(doc.OuterXml);
		}

		/// <summary>A value of file.type.xml by XPath from its root; "" when absent.</summary>
		private string GetTypeList(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Path.Combine(Root, TypeListFile));
			return DalraNixUtil.GetNodePropertyString(doc.DocumentElement, path, "");
		}

		/// <summary>
		/// Commits the network configuration file (the NETCONFIG target of file.type.xml): it must
		/// read as one; false when it does not.
		/// </summary>
		public bool CommitNetworkConfig()
		{
			string local = LocalPath(GetTypeList("PathDescriptor[@type='NETCONFIG']/Path"));
			try
			{
				AT2500RemoteIPConfigXMLParser config = new AT2500RemoteIPConfigXMLParser(local, true);
				Console.WriteLine("network configuration committed: {0}, DHCP {1}, address {2}, mask {3}, gateway {4}",
					config.Adapter, config.DHCP, config.IpAddress, config.NetMask, config.Gateway);
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine("network configuration not committed: " + e.Message);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Sets the answer's fields from a section of device.ini, "Field=Value" a line (";" starts a
		/// comment), the fields named as the answer's parser names them. False when the file or the
		/// section is missing.
		/// </summary>
		public bool ReadInfo(string section, object answer)
		{
			string file = Path.Combine(Root, DeviceFile);
			if (!File.Exists(file))
				return false;
			string current = null;
			bool found = false;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				int equal = line.IndexOf('=');
				if (line.StartsWith(";"))
					continue;
				if (line.StartsWith("["))
				{
					current = line.Trim('[', ']');
					found |= current == section;
				}
				else if (current == section && equal > 0)
				{
					string name = line.Substring(0, equal).Trim();
					string value = line.Substring(equal + 1).Trim();
					PropertyInfo field = answer.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					if (field == null)
						throw new InvalidDataException(DeviceFile + ": no field " + name + " in " + section);
					field.SetValue(answer, field.PropertyType.IsEnum ? Enum.Parse(field.PropertyType, value)
						: Convert.ChangeType(value, field.PropertyType, CultureInfo.InvariantCulture), null);
				}
			}
			return found;
		}
	}
}
