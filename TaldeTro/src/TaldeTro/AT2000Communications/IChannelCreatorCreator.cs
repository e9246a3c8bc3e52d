/*
 * Internal factory contract whose single method returns an IChannelCreator.
 */
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvChannelManager;
using BrariLin;
namespace TaldeTro.AT2000Communications
{
    internal interface IChannelCreatorCreator
    {
        IChannelCreator CreateChannel();
    }
}
