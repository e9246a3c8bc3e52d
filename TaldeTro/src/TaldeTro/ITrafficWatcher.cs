/*
 * Observer with one hook for incoming packets and one for outgoing packets.
 */
using TaldeTro.AvPacketManager;

namespace TaldeTro
{
	public interface ITrafficWatcher
	{
		void OnPacketIn(IPacket packet);
		void OnPacketOut(IPacket packet);
	}
}
