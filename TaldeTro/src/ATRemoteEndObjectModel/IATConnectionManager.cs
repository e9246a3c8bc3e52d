/*
 * Declares the connection lifecycle of a remote end as Begin/End pairs. A link is opened over a
 * host and port or over a serial port and baud rate, a logon uses a local and a remote byte ID,
 * and pinging, rebooting, logging off and disconnecting follow the same pattern. The properties
 * expose the current link state and its parameters; Host, TimeOutDelay and RetryCount can also be
 * set.
 */
using System;
using TaldeTro.RenvaVex;
using TaldeTro.AvDrarorenProtocol;

namespace ATRemoteEndObjectModel
{
	public interface IATConnectionManager
	{
        IAvAsyncRequest BeginConnect(string strHost, ushort iPort, Object AsyncState);
		Object EndConnect(IAvAsyncRequest iRequest);
        IAvAsyncRequest BeginSerialConnect(string strComPort, int BaudRate, Object AsyncState);
        Object EndSerialConnect(IAvAsyncRequest iRequest);
        IAvAsyncRequest BeginDisconnect(Object AsyncState);
		Object EndDisconnect(IAvAsyncRequest iRequest);

        IAvAsyncRequest BeginLogon(byte ucLocalID, byte ucRemoteID, Object AsyncState);
		Object EndLogon(IAvAsyncRequest iRequest);
        IAvAsyncRequest BeginLogoff(Object AsyncState);
		Object EndLogoff(IAvAsyncRequest iRequest);
        IAvAsyncRequest BeginReboot(RebootTypes eRebootType, bool bReconnect, Object AsyncState);
		Object EndReboot(IAvAsyncRequest iRequest);
        IAvAsyncRequest BeginPing(Object AsyncState);
		Object EndPing(IAvAsyncRequest iRequest);

		string RealIpAddress{get;}
		bool Connected{get;}
		bool LoggedOn{get;}
		bool IsIdle{get;}
		int BaudRate{get;} 
		string ComPort{get;} 
		string Host{get;set;} 
		bool IsEthernet{get;} 
		bool IsSerial{get;} 
		byte LocalID{get;} 
		ushort Port{get;} 
		byte RemoteID{get;} 
		ushort TimeOutDelay{get;set;}
		ushort RetryCount{get;set;}


	}
}
