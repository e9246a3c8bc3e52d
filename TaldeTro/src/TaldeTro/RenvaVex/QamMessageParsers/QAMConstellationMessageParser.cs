using System.Text;
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;


namespace TaldeTro.RenvaVex.QamMessageParsers
{
    public struct QAMConstellationPoint
    {
        public byte InPhase;
        public byte Quadrature;

        public override string ToString()
        {
            return "I:" + InPhase.ToString() + " - Q:" + Quadrature.ToString();
        }

    }

    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMConstellationMessageParser : QAMTraceMessageParser
    {
        private const int MinDataLen = 46;
        public QAMConstellationMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            return MelneVel.QAMSettings.QAMSubModes.Constellations;
        }

        public ushort ConstellationPointCount
        {
            get { return this.GetUShort(44); }
            set { this.SetUShort(value, 44); }
        }

        public byte[] RawPoints
        {
            get
            {
                byte[] vbReturn = null;
                int iCount = this.ConstellationPointCount;
                int iOffset = MinDataLen;
                // A count of 0 returns null rather than an empty array; a count of 3 reads the 6
                // bytes at offsets 46–51.
                if (iCount > 0)
                {
                    vbReturn = this.GetBytes(iOffset, iCount * 2);

                }
                return vbReturn;
            }
        }


        public QAMConstellationPoint[] Points
        {
            get
            {
                int iCount = this.ConstellationPointCount;
                int iOffset = MinDataLen;
                // Unlike RawPoints, a count of 0 here gives an empty array, not null.
                QAMConstellationPoint[] returnValue = new QAMConstellationPoint[this.ConstellationPointCount];
                for (int i = 0; i < iCount; i++)
                {
                    returnValue[i].InPhase = this.GetByte(iOffset + i * 2);
                    returnValue[i].Quadrature = this.GetByte(iOffset + i * 2 + 1);
                }
                return returnValue;
            }
            set
            {
                // A null value leaves the packet unchanged.
                if (value != null)
                {
                    int iLength = value.Length;

                    // The fixed size is 46 plus 2 bytes per point, so 4 points give 54 bytes.
                    this.SetDataSectionFixedSize(MinDataLen + iLength * 2);

                    for (int i = 0; i < iLength; i++)
                    {
                        SetByte(value[i].InPhase, MinDataLen + i * 2);
                        SetByte(value[i].Quadrature, MinDataLen + i * 2 + 1);
                    }
                }
            }
        }



        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;
            if (QAMMessageParser.IsCompatible(packet, QAMConstellationMessageParser.SubMessageType, QAMConstellationMessageParser.MinDataLen, QAMConstellationMessageParser.IsFixedLength))
            {
                // QAM packet => validate the subtype
                iResult = GetParserDerivationLevel(typeof(QAMConstellationMessageParser));
            }

            return iResult;
        }

        public static QAMSubModes SubMessageType
        {
            get
            {
                return QAMSubModes.Constellations;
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
