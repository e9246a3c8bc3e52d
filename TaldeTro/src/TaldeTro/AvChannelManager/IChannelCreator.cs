/*
 * Opens a connection that reports to the given listener, and closes it again.
 */
using BrariLin;

namespace TaldeTro.AvChannelManager
{
	public interface IChannelCreator
	{	
		void OpenConnection(IConnectionManagerListener Manager);
		void CloseConnection();
	}
}
