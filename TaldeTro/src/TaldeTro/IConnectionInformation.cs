/*
 * Exposes the parameters of a serial or Ethernet link plus the local and remote IDs; only Host is
 * writable.
 */
namespace TaldeTro
{
	public interface IConnectionInformation
	{
		bool IsEthernet{get;}
		bool IsSerial{get;}
		string ComPort{get;}
		int BaudRate{get;}
		string Host{get;set;}
		ushort Port{get;}
		byte LocalID{get;}
		byte RemoteID{get;}
	}
}
