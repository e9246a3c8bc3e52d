/*
 * Holds the live state and the settings of one connection to a remote end. It pairs a current
 * state value, whose setter locks on the instance, with public fields that pick Ethernet or serial
 * transport and carry the parameters for each.
 */
using System.Threading;
namespace ATRemoteEndObjectModel
{
	internal class ATConnectionState
	{
		#region Attributes
		// State attribs
		public States State
		{
			get{ return m_eCurrentState;} 
			set
			{ 
				// Only writes take the lock on this instance; the getter above returns the field
				// without locking.
				lock(this) // Mutex
				{
					m_eCurrentState = value;
				}
			}
		}
		/// <summary>
		/// A new instance starts as NotConnected until something assigns State.
		/// </summary>
		protected States m_eCurrentState = States.NotConnected;
		#endregion
		#region Services
		public enum States { Connected, LoggingOn, LoggingOut, Idle, SendingCommand, SendingRequest, SendingFile, ReceivingFile, Disconnecting, Rebooting, NotConnected, Connecting, SerialConnecting };
		#endregion
		#region Data
		// For serial or ethernet connection
		public enum eConnectionTypes	{ Ethernet, Serial };
		public eConnectionTypes 		m_ConnectionType = eConnectionTypes.Ethernet;
		
		// Serial port
		public string m_strComPort 					= "COM1";
		public int m_nBaudrate 						= 115200;
		
		// ethernet
		public string m_strHost 					= "";
		public string m_strRealIpAddress			= "";
		public ushort m_uiPort 						= 1234;

		public byte m_ucRemoteID					= 0;
		public byte m_ucLocalID						= 0;
		/// <summary>
		/// The default timeout of 5000 and retry count of 3 are plain numbers here; the code states
		/// no unit for the timeout.
		/// </summary>
		public ushort m_usTimeOutDelay				= 5000;
		public ushort m_usRetryCount				= 3;
		#endregion
	}
}
