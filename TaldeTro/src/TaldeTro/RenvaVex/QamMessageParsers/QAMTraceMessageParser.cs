/*
 * Decodes the fixed measurement fields shared by QAM trace replies and is the base for the
 * constellation, equalizer and diagnostic parsers, which place their own data from byte 44 on.
 * Every property reads or writes a fixed offset through the inherited accessors, so the layout
 * lives only in these numbers. GetSubMode returns eAll, so this class accepts any sub mode in byte
 * 2 and subclasses narrow it. The one-argument IsCompatible checks type and length only and
 * returns this class's derivation level; the four-argument overload forwards to the QAM base
 * check, which also compares byte 2.
 */
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMTraceMessageParser : QAMMessageParser
    {

        /// <summary>
        /// Stored as a raw byte at offset 3, and any byte value outside these three casts through
        /// unchanged.
        /// </summary>
        public enum QamPolarity
        {
            Automatic = 0,
            Normal = 1,
            Reverse = 2
        }

        /// <summary>
        /// Fixed trace fields end with the three lock flags at 40..42; 44 bytes is the minimum.
        /// </summary>
        private const int MinDataLen = 44;
        /// <summary>
        /// On an empty packet the base constructor sizes the data to 44 bytes and writes eAll into
        /// byte 2.
        /// </summary>
        public QAMTraceMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            // Returns eAll so the constructor accepts any sub mode; derived parsers narrow it.
            return MelneVel.QAMSettings.QAMSubModes.eAll;
        }

        public QamPolarity Polarity
        {
            get { return (QamPolarity)this.GetByte(3); }
            set { this.SetByte((byte)value, 3); }
        }

        /// <summary>
        /// Two bytes at 4..5, which is why RealSymbolRate starts at 6.
        /// </summary>
        public ushort OptimalAttenuation
        {
            get { return this.GetUShort(4); }
            set { this.SetUShort(value, 4); }
        }

        /// <summary>
        /// Four-byte fields follow one another: 6, 10, 14, then two-byte fields at 18, 20 and 22
        /// and four-byte counters from 24 to 36.
        /// </summary>
        public uint RealSymbolRate
        {
            get { return this.GetUint32(6); }
            set { this.SetUint32(value, 6); }
        }


        /// <summary>
        /// Four-byte float at 10..13; BitErrorRatePost follows at 14..17.
        /// </summary>
        public float BitErrorRatePre
        {
            get { return this.GetFloat(10); }
            set { this.SetFloat(value, 10); }
        }

        public float BitErrorRatePost
        {
            get { return this.GetFloat(14); }
            set { this.SetFloat(value, 14); }
        }

        public ushort ModulationErrorRatio
        {
            get { return this.GetUShort(18); }
            set { this.SetUShort(value, 18); }
        }

        public ushort EstimatedNoiseMargin
        {
            get { return this.GetUShort(20); }
            set { this.SetUShort(value, 20); }
        }

        public ushort ErrorVectorMagnitude
        {
            get { return this.GetUShort(22); }
            set { this.SetUShort(value, 22); }
        }

        /// <summary>
        /// The counters sit at 24, 28, 32 and 36, each four bytes, so the last one ends at byte 39,
        /// just before the lock flags.
        /// </summary>
        public uint ErrorSecond
        {
            get { return this.GetUint32(24); }
            set { this.SetUint32(value, 24); }
        }

        public uint SevereErrorSecond
        {
            get { return this.GetUint32(28); }
            set { this.SetUint32(value, 28); }
        }

        public uint FrameLossSecond
        {
            get { return this.GetUint32(32); }
            set { this.SetUint32(value, 32); }
        }

        public uint UnavailableSecond
        {
            get { return this.GetUint32(36); }
            set { this.SetUint32(value, 36); }
        }


        /// <summary>
        /// Each lock flag takes one byte at 40, 41 or 42; no property here reads byte 43, though it
        /// lies inside the 44-byte minimum.
        /// </summary>
        public bool SymbolLock
        {
            get { return this.GetBool(40); }
            set { this.SetBool(value, 40); }
        }

        public bool FrameErrorCountLock
        {
            get { return this.GetBool(41); }
            set { this.SetBool(value, 41); }
        }

        public bool StreamLock
        {
            get { return this.GetBool(42); }
            set { this.SetBool(value, 42); }
        }

        /// <summary>
        /// Byte 2 is never read, so any QAM packet that meets the length rule gets this score,
        /// including packets a subclass would also accept.
        /// </summary>
        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;
            if (DrarorenMessageParser.IsCompatible(packet, QAMMessageParser.MessageType, MinDataLen, IsFixedLength))
            {
                iResult = GetParserDerivationLevel(typeof(QAMTraceMessageParser));
            }

            return iResult;
        }

        /// <summary>
        /// It has the same signature as QAMMessageParser's overload and hides it;
        /// QAMEqualizerMessageParser reaches the base check through this class's name.
        /// </summary>
        public static bool IsCompatible(AvDrarorenProtocol.DrarorenPacket packet, QAMSubModes QAMMode, int minDataLen, bool IsFixedLen)
        {
            // The packet must have the caller's sub mode, minimum length and fixed-length rule,
            // which is the QAM base check.
            return QAMMessageParser.IsCompatible(packet, QAMMode, minDataLen, IsFixedLen);
        }

        /// <summary>
        /// False, so the length check treats 44 as a minimum, leaving room for subclass data after
        /// the fixed fields.
        /// </summary>
        public static bool IsFixedLength
        {
            get
            {
                return false;
            }
        }
    }
}
