// Stand-in for CommBase.CommBaseClass, the serial port library that TaldeTro.MelleRix.SerialHandler
// derives from. It holds only what SerialHandler uses. It is for Linux: it opens the device node
// itself and sets the line (speed, 8N1, raw, flow control) through termios, because Mono's
// SerialPort fails to open a pseudo-terminal (setting DTR). A receive thread hands what arrives to
// OnRxChars.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace CommBase
{
	public class CommBaseClass
	{
		public enum Handshake { none, XonXoff, CtsRts, DsrDtr }

		public class CommBaseSettings
		{
			public string port = "COM1";
			public int baudRate = 115200;
			public Handshake handshake = Handshake.none;

			public void SetStandard(string Port, int Baud, Handshake Hs)
			{
				port = Port;
				baudRate = Baud;
				handshake = Hs;
			}
		}

		private int mFd = -1;
		private Thread mRxThread = null;
		private volatile bool mOnline = false;

		public bool Online
		{
			get { return mOnline; }
		}

		/// <summary>
		/// Opens the port with the settings of CommSettings and starts the receive thread; false
		/// when AfterOpen refuses the port.
		/// </summary>
		public bool Open()
		{
			if (mOnline)
				return true;
			OpenDeviceNode(CommSettings());
			mOnline = true;
			if (!AfterOpen())
			{
				Close();
				return false;
			}
			mRxThread = new Thread(ReceiveThread);
			mRxThread.IsBackground = true;
			mRxThread.Start();
			return true;
		}

		public void Close()
		{
			if (!mOnline)
				return;
			BeforeClose(false);
			mOnline = false;
			if (mRxThread != null && mRxThread != Thread.CurrentThread)
				mRxThread.Join(1000);
			mRxThread = null;
			if (mFd >= 0)
				close(mFd);
			mFd = -1;
		}

		public void Send(byte[] data)
		{
			int sent = 0;
			while (sent < data.Length)
			{
				byte[] rest = new byte[data.Length - sent];
				Buffer.BlockCopy(data, sent, rest, 0, rest.Length);
				int n = write(mFd, rest, (IntPtr)rest.Length).ToInt32();
				if (n < 0)
					ThrowException("Write to " + mFd + " failed, errno " + Marshal.GetLastWin32Error());
				sent += n;
			}
			OnTxDone();
		}

		protected void ThrowException(string reason)
		{
			// Unlike the library, which closes an online port (calling BeforeClose with true)
			// before throwing its own exception type, this stub throws a plain
			// ApplicationException and leaves the port and receive thread as they are.
			throw new ApplicationException(reason);
		}

		#region Overridables
		protected virtual CommBaseSettings CommSettings()
		{
			return new CommBaseSettings();
		}

		protected virtual bool AfterOpen()
		{
			return true;
		}

		protected virtual void BeforeClose(bool error)
		{
		}

		protected virtual void OnStartReception()
		{
		}

		protected virtual void OnRxChars(byte[] chars)
		{
		}

		protected virtual void OnTxDone()
		{
		}

		protected virtual void OnRxException(Exception e)
		{
		}
		#endregion

		private void ReceiveThread()
		{
			OnStartReception();
			byte[] buffer = new byte[4096];
			try
			{
				while (mOnline)
				{
					int n = read(mFd, buffer, (IntPtr)buffer.Length).ToInt32();
					if (n < 0 && Marshal.GetLastWin32Error() != EINTR)
						throw new IOException("Read from the serial port failed, errno " + Marshal.GetLastWin32Error());
					if (n > 0 && mOnline)
					{
						byte[] chars = new byte[n];
						Buffer.BlockCopy(buffer, 0, chars, 0, n);
						OnRxChars(chars);
					}
				}
			}
			catch (Exception e)
			{
				if (mOnline)
					OnRxException(e);
			}
		}

		#region termios
		// Linux termios: c_iflag @0, c_oflag @4, c_cflag @8, c_lflag @12, c_line @16, c_cc @17.
		private const int O_RDWR = 2, O_NOCTTY = 0x100, EINTR = 4;
		private const uint IXON = 0x400, IXOFF = 0x1000, CSTOPB = 0x40, CREAD = 0x80, CLOCAL = 0x800, CRTSCTS = 0x80000000;
		private const int VTIME = 5, VMIN = 6, TCSANOW = 0;

		private void OpenDeviceNode(CommBaseSettings settings)
		{
			int fd = open(settings.port, O_RDWR | O_NOCTTY);
			if (fd < 0)
				ThrowException("Cannot open " + settings.port + ", errno " + Marshal.GetLastWin32Error());
			byte[] tio = new byte[256];
			if (tcgetattr(fd, tio) != 0)
			{
				close(fd);
				ThrowException(settings.port + " is not a serial line");
			}
			cfmakeraw(tio);
			uint iflag = BitConverter.ToUInt32(tio, 0);
			uint cflag = BitConverter.ToUInt32(tio, 8);
			cflag = (cflag & ~(CSTOPB | CRTSCTS)) | CREAD | CLOCAL;
			if (settings.handshake == Handshake.CtsRts)
				cflag |= CRTSCTS;
			// DsrDtr sets no flow control in this stub, so the line runs without handshake,
			// whereas the library enables DSR/DTR flow control for it.
			if (settings.handshake == Handshake.XonXoff)
				iflag |= IXON | IXOFF;
			Buffer.BlockCopy(BitConverter.GetBytes(iflag), 0, tio, 0, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(cflag), 0, tio, 8, 4);
			// Reads return after 0.1 s without data, so the receive thread sees Close.
			tio[17 + VMIN] = 0;
			tio[17 + VTIME] = 1;
			if (cfsetspeed(tio, SpeedCode(settings.baudRate)) != 0 || tcsetattr(fd, TCSANOW, tio) != 0)
			{
				close(fd);
				ThrowException("Cannot set " + settings.port + " to " + settings.baudRate + " baud");
			}
			mFd = fd;
		}

		private static uint SpeedCode(int baud)
		{
			switch (baud)
			{
				case 1200: return 9;
				case 2400: return 11;
				case 4800: return 12;
				case 9600: return 13;
				case 19200: return 14;
				case 38400: return 15;
				case 57600: return 0x1001;
				case 115200: return 0x1002;
				case 230400: return 0x1003;
			}
			throw new ArgumentException("Unsupported baud rate " + baud);
		}

		[DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
		[DllImport("libc")] private static extern int close(int fd);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
		[DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc")] private static extern int tcsetattr(int fd, int action, byte[] termios);
		[DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
		[DllImport("libc")] private static extern int cfsetspeed(byte[] termios, uint speed);
		#endregion
	}
}
