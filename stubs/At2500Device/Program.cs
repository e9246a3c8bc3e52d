// Stand-in for the instrument that WinCom2 logs on to (an AT2500, or with -at2000 an AT2000).
// A console program that serves a folder as the instrument's file system, on 127.0.0.1 (port from
// the command line, default 3001) and, when one is named, on a serial device:
//
//   mono At2500Device.exe <folder> [-port N] [-serial <device> [-baud N]] [-at2000]
//
// It speaks the frame of TaldeTro's DrarorenPacket and reads and builds every message with
// TaldeTro's own parsers, so both ends share one wire format. It answers logon/logoff, ping,
// firmware version and hardware configuration (from device.ini in the folder), file download and
// upload in blocks (the target types are the folder's file.type.xml; a folder's enumerator file is
// made from the folder's real entries), delete, reboot (the link drops and connections are
// refused for two seconds) and the commit of the network configuration file.
using System;
using System.IO;
using System.Threading;

namespace At2500Device
{
	class Program
	{
		static int Main(string[] args)
		{
			string folder = null;
			string serial = null;
			int port = 3001;
			int baud = 115200;
			bool at2000 = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "-port": port = int.Parse(args[++i]); break;
					case "-serial": serial = args[++i]; break;
					case "-baud": baud = int.Parse(args[++i]); break;
					case "-at2000": at2000 = true; break;
					default: folder = args[i]; break;
				}
			}
			if (folder == null || !Directory.Exists(folder))
			{
				Console.Error.WriteLine("usage: At2500Device.exe <folder> [-port N] [-serial <device> [-baud N]] [-at2000]");
				return 2;
			}

			Device device = new Device(Path.GetFullPath(folder), at2000 ? "AT2000" : "AT2500");
			device.Listen(port);
			if (serial != null)
			{
				device.OpenSerial(serial, baud);
			}
			Console.WriteLine("{0} serving {1} on 127.0.0.1:{2}{3}", device.Model, device.Root, port,
				serial != null ? " and on " + serial : "");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
