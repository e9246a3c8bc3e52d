/*
 * Declares the notifications a server listener receives: server connect and disconnect, client
 * logon and logoff with both IDs, trace and settings packets, channel-plan reload, shutdown, and
 * low battery voltage.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.AT1800Server
{
	public interface IAT1800ServerEvents
	{
		void OnServerConnected();
		void OnServerDisconnected();
		void OnClientLogon( ushort ClientID , ushort ServerId );
		void OnClientLogoff( ushort ClientID , ushort ServerId  );
		void OnTraceReceived(DrarorenPacket Packet);
		void OnSettingsRetrieved(DrarorenPacket Packet);
		void OnReloadChannelPlan();
		void OnShutOffServer();
		void OnBatteryLow(double voltage);
	}
}
