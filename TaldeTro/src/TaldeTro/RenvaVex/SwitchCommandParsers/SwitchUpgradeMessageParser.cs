/*
 * Reads and writes an upgrade status word at data offset 4 of a switch command.
 */
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using BrariLin;

namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public class SwitchUpgradeMessageParser : SwitchCommandParser
    {
        public SwitchUpgradeMessageParser(DrarorenPacket Packet)
            : base(Packet) { }
        /// <summary>
        /// Returning None makes the base constructor skip the sub-command check when decoding and
        /// stamp None on new packets.
        /// </summary>
        protected override SwitchCommandParsers.eSwitchCommandTypes GetSubType()
        {
            return SwitchCommandParsers.eSwitchCommandTypes.None;
        }

        public enum eUpgradeStatus
        {
            Success = 0,
            InvalidSwitchType = 10,
            NoFirmwareFile = 120,
            UpdateUnderWay = 121,
            UpdateError = 122,
            FileTransferError = 252,
            FileCorrupted = 253,
            TransferCancelled = 254,
            Waiting = 255
        }
        public eUpgradeStatus UpgradeStatus
        {
            get
            {
                // Any stored word is cast directly, so values outside eUpgradeStatus come back as
                // unnamed enum values.
                return (eUpgradeStatus)GetUShort(4);
            }
            set
            {
                SetUShort((ushort)value, 4);
            }
        }
    }
}
