/*
 * Reads and writes the equalizer trace of a QAM packet. Data offset 44 holds a pre-tap count byte
 * and offset 45 a post-tap count byte. From offset 46 come the pre-taps and then the post-taps,
 * each tap four bytes: a signed 16-bit amplitude and a signed 16-bit angle. Because both lists
 * share one region, the post-tap offset depends on PreTapCount, and each setter resizes the data
 * section to fit. The PreTaps setter saves the post-taps, rewrites the pre-taps, then writes the
 * post-taps back after them.
 */
using System;
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;


namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// One equalizer tap in its packet layout: amplitude then angle, two bytes each.
    /// </summary>
    public struct QAMEqualizerTap
    {
        public Int16 Amplitude;
        public Int16 Angle;

        public override string ToString()
        {
            return "Amp:" + Amplitude.ToString() + " - Angle:" + Angle.ToString();
        }
    }


    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMEqualizerMessageParser : QAMTraceMessageParser
    {
        public const int MinDataLen = 46;

        public QAMEqualizerMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            return MelneVel.QAMSettings.QAMSubModes.Equalizer;
        }

        public byte PreTapCount
        {
            get { return this.GetByte(44); }
            set { this.SetByte(value, 44); }
        }

        public byte PostTapCount
        {
            get { return this.GetByte(45); }
            set { this.SetByte(value, 45); }
        }

        public QAMEqualizerTap[] PreTaps
        {
            get
            {
                byte iCount = this.PreTapCount;
                QAMEqualizerTap[] returnValue = new QAMEqualizerTap[iCount];
                // Each tap takes 4 bytes, so tap 2 is read at offsets 46 + 8 = 54 and 56.
                int iElementSize = 4;
                int iOffset = MinDataLen;
                for (int i = 0; i < iCount; i++)
                {
                    returnValue[i].Amplitude = GetShort(iOffset + (i * iElementSize));
                    returnValue[i].Angle = GetShort(iOffset + 2 + (i * iElementSize));
                }
                return returnValue;
            }
            set
            {
                if (value != null)
                {
                    // A count above 255 does not fit the one-byte count field, so it throws before
                    // anything in the packet changes.
                    if (value.Length > byte.MaxValue)
                    {
                        throw new System.ApplicationException("Max 255 tap allowed");
                    }
                    // The post-taps must be read before PreTapCount changes, because their offset
                    // is computed from it; read afterwards, they would come from the wrong place.
                    QAMEqualizerTap[] post = this.PostTaps;
                    this.PreTapCount = (byte)value.Length;
                    int iOffset = MinDataLen;
                    int iElementSize = 4;

                    // For example, 3 pre-taps and 2 post-taps give 46 + 12 + 8 = 66 bytes.
                    this.SetDataSectionFixedSize(MinDataLen + value.Length * iElementSize + post.Length * iElementSize);

                    for (int i = 0; i < value.Length; i++)
                    {
                        SetShort(value[i].Amplitude, (i * iElementSize) + iOffset);
                        SetShort(value[i].Angle, (i * iElementSize) + iOffset + 2);
                    }
                    // Writing the saved post-taps back places them directly after the new
                    // pre-taps, at 46 + 4 × the new pre-tap count.
                    this.PostTaps = post;
                }
            }
        }

        public QAMEqualizerTap[] PostTaps
        {
            get
            {
                byte iCount = this.PostTapCount;
                QAMEqualizerTap[] returnValue = new QAMEqualizerTap[iCount];
                int iElementSize = 4;
                // Post-taps start right after the pre-taps; with 3 pre-taps they begin at 46 + 12
                // = 58.
                int iOffset = MinDataLen + (this.PreTapCount * iElementSize);
                for (int i = 0; i < iCount; i++)
                {
                    returnValue[i].Amplitude = GetShort(iOffset + (i * iElementSize));
                    returnValue[i].Angle = GetShort(iOffset + 2 + (i * iElementSize));
                }
                return returnValue;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length > byte.MaxValue)
                    {
                        throw new System.ApplicationException("Max 255 tap allowed");
                    }
                    // The check above guarantees the byte cast keeps the full count.
                    byte iCount = (byte)value.Length;
                    this.PostTapCount = iCount;
                    int iElementSize = 4;
                    int iOffset = MinDataLen + (PreTapCount * iElementSize);
                    // The new size ends exactly after the last post-tap, using the current
                    // PreTapCount for the start.
                    this.SetDataSectionFixedSize(iOffset + iElementSize * iCount);

                    for (int i = 0; i < iCount; i++)
                    {
                        SetShort(value[i].Amplitude, iOffset + (i * iElementSize));
                        SetShort(value[i].Angle, iOffset + 2 + (i * iElementSize));
                    }
                }
            }
        }


        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;
            // Goes through the trace check with the equalizer's own sub mode and length.
            if (QAMTraceMessageParser.IsCompatible(packet, QAMEqualizerMessageParser.SubMessageType, QAMEqualizerMessageParser.MinDataLen, QAMEqualizerMessageParser.IsFixedLength))
            {
                // QAM packet => validate the subtype
                iResult = GetParserDerivationLevel(typeof(QAMEqualizerMessageParser));
            }

            return iResult;
        }

        public static QAMSubModes SubMessageType
        {
            get
            {
                return QAMSubModes.Equalizer;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return false;
            }
        }
    }
}
