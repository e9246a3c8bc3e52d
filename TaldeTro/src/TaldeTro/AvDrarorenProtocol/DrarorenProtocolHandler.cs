using TaldeTro.AvPacketManager;
using TaldeTro.AvChannelManager;

namespace TaldeTro.AvDrarorenProtocol
{
	public class DrarorenProtocolHandler : IProtocol
	{
		#region Constructor
		public DrarorenProtocolHandler()
		{}
		#endregion // Constructor

        #region IProtocol interface
        /// <summary>
        /// Parsing is delegated entirely to DrarorenPacket, so this handler adds no framing rules of
        /// its own.
        /// </summary>
        public IPacket ParseNextPacket(IMultipleBuffer buffer)
        {
            return DrarorenPacket.ParseNextPacket(buffer);
        }
		#endregion // IProtocol interface
	}
}
