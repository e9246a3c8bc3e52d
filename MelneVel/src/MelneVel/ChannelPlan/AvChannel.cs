/*
 * Maps a channel-plan record onto a raw storage Block and exposes its bytes as typed properties
 * carrying display attributes. The channel's own block holds number, name, type, test flag and
 * direction. A separate block holds a description specific to the type, read through
 * SChannelOther, SChannelDigital or SChannelAnalog, and the type byte at offset 30 picks which
 * class is used. LoadFromBlock must run before any block-backed property is touched, because those
 * getters and setters read and write the bound block directly rather than cached fields. Saving
 * appends the channel block and then its description block to a BlockStream, and Clone round-trips
 * through such a stream. Changing the type swaps in a freshly built description filled with
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObroTo;
using ObroTo.Storage;
using ObroTo.Attributes;

namespace MelneVel.ChannelPlan
{
    /// <summary>
    /// La classe represent un modelle de donnee de channel associée a un block Bloc brute AvConnect (ObroTo.Storage.Block) 
    /// </summary>
    public class AvChannel
    {
        #region Constantes
        /// <summary>
        /// Header types tag blocks in a stream. 3 marks the channel record and 4, 5 and 6 mark the
        /// Other, Digital and Analog description blocks that each description appends when saved.
        /// </summary>
        private const int HEADER_TYPE_CHANNEL = 3;
        private const int HEADER_TYPE_CHANNEL_OTHER = 4;
        private const int HEADER_TYPE_CHANNEL_DIGITAL = 5;
        private const int HEADER_TYPE_CHANNEL_ANALOG = 6;

        /// <summary>
        /// Same numbers as the HEADER_TYPE_CHANNEL_OTHER, _DIGITAL and _ANALOG values, so a
        /// channel's type byte and the header type of its description block agree.
        /// </summary>
        private const int CH_TYPE_OTHER = 4;
        private const int CH_TYPE_DIGITAL = 5;
        private const int CH_TYPE_ANALOG = 6;

        private const int CH_FORWARD = 1;
        private const int CH_REVERSE = 2;

        private const int CH_POLARITY_NORMAL = 1;
        private const int CH_POLARITY_REVERSE = 2;
        private const int CH_POLARITY_AUTO = 3;

        /// <summary>
        /// ToDigital writes CH_J83_ANNEXE_NONE (0), which has no member in J83AnnexType, so a
        /// freshly converted digital channel reads J83Annex as an unnamed value until one is
        /// chosen.
        /// </summary>
        private const int CH_J83_ANNEXE_NONE = 0;
        private const int CH_J83_ANNEXE_A = 1;
        private const int CH_J83_ANNEXE_B = 2;
        private const int CH_J83_ANNEXE_C = 3;
        private const int CH_J83_ANNEXE_D = 4;
        private const int CH_J83_ANNEXE_USG = 5;

        private const int CH_OTHER_MODUL_QPSK = 1;
        private const int CH_OTHER_MODUL_QAM16 = 2;
        private const int CH_OTHER_MODUL_QAM32 = 3;
        private const int CH_OTHER_MODUL_FSK = 4;
        private const int CH_OTHER_MODUL_BPSK = 5;
        private const int CH_OTHER_MODUL_CW = 6;
        private const int CH_OTHER_MODUL_VSB_AM = 7;
        private const int CH_OTHER_MODUL_FM = 8;
        private const int CH_OTHER_MODUL_CDMA = 9;

        /// <summary>
        /// Code 0 is the value ToAnalog writes for analog modulation. The analog description keeps
        /// modulation as a raw ushort and does not map it to these names.
        /// </summary>
        private const int CH_ANALOG_MODUL_UNKNOWN = 0;
        private const int CH_ANALOG_MODUL_NTSC_M = 1;
        private const int CH_ANALOG_MODUL_PAL_B = 2;
        private const int CH_ANALOG_MODUL_PAL_GH = 3;
        private const int CH_ANALOG_MODUL_PAL_I = 4;
        private const int CH_ANALOG_MODUL_PAL_M = 5;
        private const int CH_ANALOG_MODUL_PAL_N = 6;
        private const int CH_ANALOG_MODUL_SECAM_B = 7;
        private const int CH_ANALOG_MODUL_SECAM_GH = 8;
        private const int CH_ANALOG_MODUL_SECAM_KL = 9;


        /// <summary>
        /// Same numbers as the DigitalModulation enum. ToDigital writes 0, which matches none of
        /// them.
        /// </summary>
        private const int CH_DIGITAL_MODUL_QAM16 = 1;
        private const int CH_DIGITAL_MODUL_QAM32 = 2;
        private const int CH_DIGITAL_MODUL_QAM64 = 3;
        private const int CH_DIGITAL_MODUL_QAM128 = 4;
        private const int CH_DIGITAL_MODUL_QAM256 = 5;
        private const int CH_DIGITAL_MODUL_QAM8VSG = 6;


        private const int CH_BURST_CONTINOUS = 1;
        private const int CH_BURST_DISCONTINOUS = 2;

        /// <summary>
        /// Codes for the byte behind m_Audio2_Type, which ToAnalog resets to CH_A2TYPE_NONE's value
        /// 0.
        /// </summary>
        private const int CH_A2TYPE_NONE = 0;
        private const int CH_A2TYPE_FM = 1;
        private const int CH_A2TYPE_DIGITAL = 2;

        /// <summary>
        /// Same numbers as SHumMeasure.HumType. ToAnalog writes 0, which matches neither.
        /// </summary>
        private const int CH_ANALOG_HUM_CW = 1;
        private const int CH_ANALOG_HUM_VIDEO = 2;

        /// <summary>
        /// Members carry the same numbers as the header and CH_TYPE_ constants. That is what lets
        /// the Type setter and LoadFromBlock switch on the raw byte through enum casts.
        /// </summary>
        public enum eChannelTypes { Unknown, Other = 4, Digital = 5, Analog = 6 };
        #endregion

        #region Declaration
        /// <summary>
        /// The record every channel field reads and writes. It is null until LoadFromBlock binds a
        /// block of type 3, so reading Number, Type or ToString before that dereferences null and
        /// throws NullReferenceException.
        /// </summary>
        internal Block mBlock = null;
        /// <summary>
        /// Description bound to its own block. It is replaced by LoadFromBlock and by any change of
        /// Type, and it is null for an unrecognised type byte.
        /// </summary>
        private SChannelDesc mChannelDesc = null;
        #endregion

        /// <summary>
        /// Leaves the channel unbound, so LoadFromBlock has to follow before any block-backed
        /// property is used.
        /// </summary>
        public AvChannel()
        {
        }

        #region DataModel
        /// <summary>
        /// Reads and writes the 5 bytes from offset 4, which end where Name starts at offset 9.
        /// </summary>
        [Modifier(typeof(string), "", 1, 4), Order(2), 
        Tip("Channel Number identifies the channel with the maximum of 4 alphanumeric characters."),
        Caption("Channel Number")]
        public string Number
        {
            get
            {
                return mBlock.GetString(4, 5);
            }
            set
            {
                mBlock.SetString(4, value, 5);
            }
        }

        /// <summary>
        /// 21 bytes from offset 9, ending where the Type byte sits at offset 30.
        /// </summary>
        [Order(1), Modifier(typeof(string), "", 0, 20)]
        public string Name
        {
            get
            {
                return mBlock.GetString(9, 21);
            }
            set
            {
                mBlock.SetString(9, value, 21);
            }
        }

        /// <summary>
        /// Raw channel-type byte at offset 30, hidden from display. ChannelType is its typed form
        /// and passes every write through this setter.
        /// </summary>
        [Visible(false)]
        public Byte Type
        {
            get
            {
                return mBlock.GetByte(30);
            }
            set
            {
                // The comparison reads the current byte, so assigning the type already stored
                // keeps the existing description and all its values. A value outside 4, 5 and 6
                // (0, for example) still writes the byte but matches no case, leaving the previous
                // description in place.
                if (Type != value)
                {
                    mBlock.SetByte(30, value);
                    // Each known type builds a new description on its own block.
                    switch (value)
                    {
                        // Bound to a new type-4 block of 23 data bytes in a stream of its own.
                        // Under the header convention noted in ToDigital, that reaches byte 27,
                        // just past the repeat rate at 23..26. The block joins the saved record
                        // only when SaveToBlockStream appends the description.
                        case (Int32)eChannelTypes.Other:
                            mChannelDesc = new SChannelOther();
                            mChannelDesc.LoadFromBlock(new BlockStream((ushort)FileTypes.ChannelPlanFile, (ushort)HEADER_TYPE_CHANNEL, 0).AppendNewBlock((ushort)HEADER_TYPE_CHANNEL_OTHER, 23));
                            break;
                        case (Int32)eChannelTypes.Digital:
                            // Both converters receive the old description but build the result
                            // from defaults alone, so the center frequency and every other field
                            // are reset when the type changes.
                            mChannelDesc = AvChannel.ToDigital (mChannelDesc);
                            break;
                        case (Int32)eChannelTypes.Analog:
                            mChannelDesc = AvChannel.ToAnalog(mChannelDesc );
                            break;
                    }
                }
            }
        }

        [CaptionValueList(new String[] { "Analog", "Digital" , "Other" }, new Object[] { eChannelTypes.Analog, eChannelTypes.Digital , eChannelTypes .Other })]
        [Order(3), RefreshDataRequired (true),
        Column("Type", 100, 2),
        Tip("Channel Type identifies the type of channel, Analog, Digital or Other, and the required measurement configuration information."),
        Caption("Type")]
        public eChannelTypes ChannelType
        {
            get
            {
                // The raw byte is cast without a check. Byte 0 reads as Unknown, and any other
                // undefined byte, such as 3, comes back as an unnamed eChannelTypes value.
                return (eChannelTypes)Type;
            }
            set
            {
                // Setting Unknown writes byte 0, which the Type setter's switch does not handle,
                // so the old description stays.
                Type = (byte)value;
            }
        }

        /// <summary>
        /// Boolean kept at offset 31.
        /// </summary>
        [Order(5)]
        public Boolean Test
        {
            get
            {
                return mBlock.GetBool(31);
            }
            set
            {
                mBlock.SetBool(31, value);
            }
        }

        /// <summary>
        /// Raw byte at offset 32. CH_FORWARD is 1 and CH_REVERSE is 2, and the setter stores any
        /// value as given.
        /// </summary>
        [Order(6)]
        public Byte FwdRev
        {
            get
            {
                return mBlock.GetByte(32);
            }
            set
            {
                mBlock.SetByte(32, value);
            }
        }

        /// <summary>
        /// Assigning here swaps the reference only and leaves the Type byte unchanged. A
        /// description whose class differs from Type is saved under its own header, but
        /// LoadFromBlock later rebuilds whatever class Type selects.
        /// </summary>
        [Order(7), 
        Caption("Channel Description")]
        public SChannelDesc ChannelDesc
        {
            get
            {
                return mChannelDesc;
            }
            set
            {
                mChannelDesc = value;
            }
        }
        #endregion

        #region Save and Load Methods
        /// <summary>
        /// Header type 3 tags the channel record. LoadFromBlock accepts only blocks of this type,
        /// and SaveToBlockStream and Clone create blocks with it.
        /// </summary>
        public static ushort GetBlockType()
        {
            return HEADER_TYPE_CHANNEL;
        }

        public void LoadFromBlock(Block ChannelBlock)
        {
            // A block of any other type is ignored without error, and the previous block and
            // description stay in place.
            if (ChannelBlock.Type == AvChannel.GetBlockType())
            {
                mBlock = ChannelBlock;
                // Cleared before the switch so that a type byte other than 4, 5 or 6 leaves the
                // channel with no description rather than a stale one.
                ChannelDesc = null;
                switch (Type)
                {
                    case (int)eChannelTypes.Other:
                        ChannelDesc = new SChannelOther();
                        break;
                    case (int)eChannelTypes.Digital:
                        ChannelDesc = new SChannelDigital();
                        break;
                    case (int)eChannelTypes.Analog:
                        ChannelDesc = new SChannelAnalog();
                        break;
                }
                // Only the first child is read. When the block has no children, the description
                // object exists but stays unbound, so its block-backed properties cannot be read
                // until its LoadFromBlock is called.
                if (ChannelDesc != null && ChannelBlock.ChildCount > 0)
                {
                    ChannelDesc.LoadFromBlock(ChannelBlock.Childs[0]);
                }
            }
        }

        /// <summary>
        /// Appends a type-3 block sized like mBlock and copies the channel bytes into it. The
        /// description then appends its own typed block to the same stream, so the channel block
        /// always precedes its description. The block returned is the channel's.
        /// </summary>
        public Block SaveToBlockStream(ObroTo.Storage.BlockStream bs)
        {
            Block b = bs.AppendNewBlock(AvChannel.GetBlockType(), mBlock.DataLength);
            mBlock.CopyTo(b);
            if (ChannelDesc != null)
            {
                ChannelDesc.SaveToBlockStream(bs);
            }
            return b;
        }

        /// <summary>
        /// Duplicates a channel by saving it into a fresh stream and loading a new instance from
        /// the result. The source must be bound, since SaveToBlockStream reads its mBlock.
        /// </summary>
        public static AvChannel Clone(AvChannel channelSource)
        {
            AvChannel ch = new AvChannel();
            BlockStream bs = new BlockStream((ushort)FileTypes.ChannelPlanFile, (ushort)HEADER_TYPE_CHANNEL, 0);
            // LoadFromBlock takes the description from Childs[0] of the returned block, so the
            // clone carries a description only if that block lists the description block as a
            // child. Either way, the clone is bound to the block appended to its own stream, not
            // to the source's block.
            ch.LoadFromBlock(channelSource.SaveToBlockStream(bs));
            return ch;
        }
        #endregion

        #region Convert - specific methods

        /// <summary>
        /// Converti un Channel Description en Digital (perte toutes les informations qui ne sont pas standard)
        /// </summary>
        /// <param name="cDesc"></param>
        /// <returns></returns>
        public static SChannelDesc ToDigital (SChannelDesc cDesc)
        {
            // Builds a fresh digital description in a stream of its own. Nothing is read from
            // cDesc, so every field, center frequency included, starts from the defaults set
            // below.
            AvChannel.SChannelDigital channel = new AvChannel.SChannelDigital();
            BlockStream bs = new BlockStream((ushort)FileTypes.ChannelPlanFile, (ushort)HEADER_TYPE_CHANNEL, 0);
            // The new block holds the 16 data bytes of the digital layout, which ends at byte 20
            // with its header, and is typed as the digital child, so it can be saved like a
            // loaded one.
            Block b = bs.AppendNewBlock((ushort)HEADER_TYPE_CHANNEL_DIGITAL, 16);
            // Binding has to come before the assignments, because each setter writes through
            // mBlock and an unbound description would dereference null.
            channel.LoadFromBlock(b);
            channel.CenterFreqMHz = 0;
            channel.m_J83_Annexe = CH_J83_ANNEXE_NONE;
            channel.m_Modulation = 0;
            channel.m_Polarity = CH_POLARITY_NORMAL;
            channel.m_SymbolRate = 0;
            // The modulation 0 written above matches no DigitalModulation member, so Modulation
            // reads back as an unnamed value until the user picks one. Polarity starts as Normal
            // (1).
            channel.m_Width = 1000000;
            return channel;
        }

        /// <summary>
        /// Converti un channel Description en Analog(perte toutes les informations qui ne sont pas standard)
        /// </summary>
        /// <param name="cDesc"></param>
        /// <returns></returns>
        public static SChannelDesc ToAnalog(SChannelDesc cDesc)
        {
            // Builds a fresh analog description in a stream of its own. cDesc is not read here
            // either, and every scalar and nested measurement is reset to a default.
            AvChannel.SChannelAnalog channel = new AvChannel.SChannelAnalog();
            BlockStream bs = new BlockStream((ushort)FileTypes.ChannelPlanFile, (ushort)HEADER_TYPE_CHANNEL, 0);
            // 121 data bytes for the type-6 block. The analog fields and measurement slices run
            // from byte 4 through the SN signal type at byte 121.
            Block b = bs.AppendNewBlock((ushort)HEADER_TYPE_CHANNEL_ANALOG, 121);
            // This call binds the description and also each nested measurement object to its
            // offset, and the assignments below write through those bindings, so it must run
            // first.
            channel.LoadFromBlock(b);
            channel.CenterFreqMHz = 0;
            channel.m_Audio1_Freq = 0;
            channel.m_Audio2_BW = 0;
            channel.m_Audio2_Freq = 0;
            channel.m_Audio2_Type = 0;
            channel.m_Width_Lower = 0;
            channel.m_Width_Upper = 0;
            channel.m_Modulation = 0;
            channel.m_Scrambling = 0; 
            channel.m_Hum.m_Freq = 0;
            channel.m_Hum.m_Type = 0;
            channel.m_CCN.m_Field = 1;
            channel.m_CCN.m_Line = 7;
            // Assigning a new array writes its two zeros to the lower and upper offset slots at
            // bytes 40 and 44. The array itself is not kept.
            channel.m_CCN.m_FreqOffsets = new int[2];
            channel.m_CCN.m_VideoNoiseBW = 0;
            channel.m_CTB.m_Field = 1;
            channel.m_CTB.m_Line = 7;
            channel.m_CTB.m_FreqOffset = 0;
            channel.m_CSO.m_Field = 1;
            channel.m_CSO.m_Line = 7;
            // The four CSO slots are reset one by one because m_FreqOffset holds objects bound to
            // bytes 62, 67, 72 and 77, not stored values.
            channel.m_CSO.m_FreqOffset[0, 0].m_Tag = false;
            channel.m_CSO.m_FreqOffset[0, 0].m_Value = 0;
            channel.m_CSO.m_FreqOffset[0, 1].m_Tag = false;
            channel.m_CSO.m_FreqOffset[0, 1].m_Value = 0;
            channel.m_CSO.m_FreqOffset[1, 0].m_Tag = false;
            channel.m_CSO.m_FreqOffset[1, 0].m_Value = 0;
            channel.m_CSO.m_FreqOffset[1, 1].m_Tag = false;
            channel.m_CSO.m_FreqOffset[1, 1].m_Value = 0;
            channel.m_ICR.m_Field = 1;
            channel.m_ICR.m_Line = 7;
            // Writes five zero frequencies across bytes 86 to 105. As with CCN, the array only
            // carries the values for the writes.
            channel.m_ICR.m_Freq = new uint[5];
            channel.m_ICR.m_SigType = 0;
            channel.m_DOM.m_Field = 1;
            channel.m_DOM.m_Line = 7;
            channel.m_DOM.m_SigType = 0;
            channel.m_VideoDiffGainPhase.m_Field = 1;
            channel.m_VideoDiffGainPhase.m_Line = 7;
            channel.m_VideoDiffGainPhase.m_SigType = 0;
            channel.m_YC.m_Field = 1;
            channel.m_YC.m_Line = 7;
            channel.m_YC.m_SigType = 0;
            channel.m_SN.m_Field = 1;
            channel.m_SN.m_Line = 7;
            channel.m_SN.m_SigType = 0;
            return channel;
        }
        #endregion

        #region Structure de donnee de la description du channel
        /// <summary>
        /// Structure de donnee de la description du channel
        /// </summary>
        public abstract class SChannelDesc
        {
            /// <summary>
            /// Bound description block. The center frequency shared by all subclasses sits at bytes
            /// 4 to 7 of it.
            /// </summary>
            internal Block mBlock = null;

            /// <summary>
            /// Each subclass appends a block of its own header type (4, 5 or 6) sized like its
            /// bound block and copies the bytes across. AvChannel.SaveToBlockStream calls this to
            /// write the description right after the channel record.
            /// </summary>
            public abstract void SaveToBlockStream(BlockStream bs);

            #region Data Model

            /// <summary>
            /// Raw center frequency as a UInt32. CenterFreqMHz divides it by 1e6 to get megahertz,
            /// so it holds hertz. Subclasses override it only to attach their own display
            /// attributes.
            /// </summary>
            [Visible(false)]
            public virtual UInt32 m_CenterFreq
            {
                get
                {
                    return mBlock.GetUInt32(4);
                }
                set
                {
                    mBlock.SetUInt32(4, value);
                }
            }

            /// <summary>
            /// Float view over m_CenterFreq. Reading 55250000 gives 55.25, and setting 55.25 stores
            /// 55.25 × 1e6 = 55250000.
            /// </summary>
            [Unit("Megahertz", "MHz"), Modifier(typeof(Double), 1.0, 1.0, 1500.0)]
            [Order(1)]
            [Caption("Center Frequency"), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
            public float CenterFreqMHz
            {
                get
                {
                    return (float)(m_CenterFreq / 1e6);
                }
                set
                {
                    m_CenterFreq = (UInt32)(value * 1e6f);
                }
            }

            #endregion

            #region Load & Save Method
            /// <summary>
            /// Binds rather than copies. Later setters write straight into the given block, so the
            /// caller's block and this description share state.
            /// </summary>
            public virtual void LoadFromBlock(Block block)
            {
                mBlock = block;
            }

            /// <summary>
            /// Writes this description's values into another block at the same offsets. The values
            /// are read from the bound block, so it must already be bound. Overrides call the base
            /// first and then add their own fields.
            /// </summary>
            protected virtual void SaveToBlock(Block block)
            {
                block.SetUInt32(4, m_CenterFreq);
            }
            #endregion
        }

        /// <summary>
        /// Description of an Other channel. After the center frequency come width at 8..11,
        /// modulation at 12..13, symbol rate at 14..17, burst at 18, TDMA length at 19..22 and
        /// repeat rate at 23..26.
        /// </summary>
        public class SChannelOther : SChannelDesc
        {
            #region Data Model

            /// <summary>
            /// Overridden only to give the shared center frequency this class's captions and units.
            /// </summary>
            [HzToMHz, Caption("Center Frequency"), Unit("Megahertz", "MHz"), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
            public override UInt32 m_CenterFreq
            {
                get
                {
                    return base.m_CenterFreq;
                }
                set
                {
                    base.m_CenterFreq = value;
                }
            }

            [HzToMHz, Caption("Bandwidth"), Unit("Megahertz", "MHz"), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
            public UInt32 m_Width
            {
                get
                {
                    return mBlock.GetUInt32(8);
                }
                set
                {
                    mBlock.SetUInt32(8, value);
                }
            }

            /// <summary>
            /// Stored as the raw UInt16 with no mapping to a named list, unlike the digital
            /// description's Modulation.
            /// </summary>
            [Caption("Modulation")]
            public UInt16 m_Modulation
            {
                get
                {
                    return mBlock.GetUInt16(12);
                }
                set
                {
                    mBlock.SetUInt16(12, value);
                }
            }

            [Caption("Symbole Rate"), Unit("Symbol/Second", "S/s")]
            public UInt32 m_SymbolRate
            {
                get
                {
                    return mBlock.GetUInt32(14);
                }
                set
                {
                    mBlock.SetUInt32(14, value);
                }
            }

            /// <summary>
            /// Raw byte. The class defines CH_BURST_CONTINOUS as 1 and CH_BURST_DISCONTINOUS as 2,
            /// and the setter stores any byte.
            /// </summary>
            [Caption("Burst")]
            public Byte m_Burst
            {
                get
                {
                    return mBlock.GetByte(18);
                }
                set
                {
                    mBlock.SetByte(18, value);
                }
            }

            /// <summary>
            /// The TDMA length starts at offset 19 directly after the 1-byte burst, so the 4-byte
            /// fields from here on are not aligned.
            /// </summary>
            [Caption("TDMA Length")]
            public UInt32 m_TDM_Lenght
            {
                get
                {
                    return mBlock.GetUInt32(19);
                }
                set
                {
                    mBlock.SetUInt32(19, value);
                }
            }

            [Caption("Repeat Rate")]
            public UInt32 m_TDM_RepeatRate
            {
                get
                {
                    return mBlock.GetUInt32(23);
                }
                set
                {
                    mBlock.SetUInt32(23, value);
                }
            }
            #endregion

            #region Load ans save methods
            /// <summary>
            /// Mirrors the layout above field for field after the base has written the center
            /// frequency.
            /// </summary>
            protected override void SaveToBlock(Block block)
            {
                base.SaveToBlock(block);
                block.SetUInt32(8, m_Width);
                block.SetUInt16(12, m_Modulation);
                block.SetUInt32(14, m_SymbolRate);
                block.SetByte(18, m_Burst);
                block.SetUInt32(19, m_TDM_Lenght);
                block.SetUInt32(23, m_TDM_RepeatRate);
            }
            #endregion

            #region Save method specific
            /// <summary>
            /// Saves by appending a type-4 block of the same data length and copying the bound
            /// bytes across, not by calling SaveToBlock.
            /// </summary>
            public override void SaveToBlockStream(BlockStream bs)
            {
                Block b = bs.AppendNewBlock((ushort)HEADER_TYPE_CHANNEL_OTHER, mBlock.DataLength);
                mBlock.CopyTo(b);
            }
            #endregion
        }

        /// <summary>
        /// Description of a digital channel. After the center frequency come width at 8..11,
        /// modulation at 12..13, symbol rate at 14..17, polarity at 18 and J83 annex at 19.
        /// </summary>
        public class SChannelDigital : SChannelDesc
        {
            /// <summary>
            /// Numeric values match the CH_DIGITAL_MODUL_, CH_POLARITY_ and CH_J83_ANNEXE_
            /// constants, so the typed properties below and the raw bytes agree.
            /// </summary>
            public enum DigitalModulation{QAM_16=1, QAM_32=2, QAM_64=3, QAM_128=4, QAM_256=5, QAM_8VSG=6};
            public enum PolarityType{Normal=1, Reverse=2, Auto=3};
            public enum J83AnnexType{A=1, B=2, C=3, D=4, USG=5};

            #region Data Model

            [HzToMHz, Caption("Center Frequency"), Unit("Megahertz", "MHz"), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
            public override UInt32 m_CenterFreq
            {
                get
                {
                    return base.m_CenterFreq;
                }
                set
                {
                    base.m_CenterFreq = value;
                }
            }

            [HzToMHz, Caption("Bandwidth"), Unit("Megahertz", "MHz"), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
            public UInt32 m_Width
            {
                get
                {
                    return mBlock.GetUInt32(8);
                }
                set
                {
                    mBlock.SetUInt32(8, value);
                }
            }

            /// <summary>
            /// Raw store behind Modulation, hidden from display. The typed property casts both ways
            /// with no range check.
            /// </summary>
            [Visible(false)]
            public UInt16 m_Modulation
            {
                get
                {
                    return mBlock.GetUInt16(12);
                }
                set
                {
                    mBlock.SetUInt16(12, value);
                }
            }

            /// <summary>
            /// A cast of the raw UInt16, so a stored 3 reads as QAM_64. The label shown for
            /// QAM_8VSG is "8VSB".
            /// </summary>
            [CaptionValueList(new String[] { "16", "32", "64", "128", "256", "8VSB"}, new Object[] { DigitalModulation.QAM_16, DigitalModulation.QAM_32, DigitalModulation.QAM_64, DigitalModulation.QAM_128, DigitalModulation.QAM_256, DigitalModulation.QAM_8VSG })]
            [Caption("QAM")]
            public DigitalModulation Modulation
            {
                get
                {
                    return (DigitalModulation)m_Modulation;
                }
                set
                {
                    m_Modulation = (ushort)value;
                }
            }

            [Caption("Symbole Rate"), Unit("Symbol/Second", "S/s")]
            public UInt32 m_SymbolRate
            {
                get
                {
                    return mBlock.GetUInt32(14);
                }
                set
                {
                    mBlock.SetUInt32(14, value);
                }
            }

            /// <summary>
            /// Raw polarity byte behind Polarity. ToDigital sets it to CH_POLARITY_NORMAL.
            /// </summary>
            [Visible(false)]
            public Byte m_Polarity
            {
                get
                {
                    return mBlock.GetByte(18);
                }
                set
                {
                    mBlock.SetByte(18, value);
                }
            }

            /// <summary>
            /// Typed view of byte 18: 1 is Normal, 2 Reverse and 3 Auto.
            /// </summary>
            [CaptionValueList(new String[] { "Normal", "Reverse", "Auto" }, new Object[] { PolarityType.Normal, PolarityType.Reverse, PolarityType.Auto })]
            public PolarityType Polarity
            {
                get
                {
                    return (PolarityType)m_Polarity;
                }
                set
                {
                    m_Polarity = (byte)value;
                }
            }

            [Visible(false)]
            public Byte m_J83_Annexe
            {
                get
                {
                    return mBlock.GetByte(19);
                }
                set
                {
                    mBlock.SetByte(19, value);
                }
            }

            /// <summary>
            /// Typed view of byte 19. The list offers A to USG only, so the 0 that ToDigital writes
            /// has no label.
            /// </summary>
            [CaptionValueList(new String[] { "A", "B", "C", "D", "USG" }, new Object[] { J83AnnexType.A, J83AnnexType.B, J83AnnexType.C, J83AnnexType.D, J83AnnexType.USG })]
            [Caption("J83 Annex")]
            public J83AnnexType J83Annex
            {
                get
                {
                    return (J83AnnexType)m_J83_Annexe;
                }
                set
                {
                    m_J83_Annexe = (byte)value;
                }
            }
            #endregion

            #region Load ans Save Methods
            /// <summary>
            /// Writes the digital layout into another block, reading each value from the bound
            /// block.
            /// </summary>
            protected override void SaveToBlock(Block block)
            {
                base.SaveToBlock(block);
                block.SetUInt32(8, m_Width);
                block.SetUInt16(12, m_Modulation);
                block.SetUInt32(14, m_SymbolRate);
                block.SetByte(18, m_Polarity);
                block.SetByte(19, m_J83_Annexe);
            }
            #endregion

            #region Save Method Specific
            /// <summary>
            /// Saves as a type-5 block copied from the bound bytes.
            /// </summary>
            public override void SaveToBlockStream(BlockStream bs)
            {
                Block b = bs.AppendNewBlock((ushort)HEADER_TYPE_CHANNEL_DIGITAL, mBlock.DataLength);
                mBlock.CopyTo(b);
            }
            #endregion
        }

        /// <summary>
        /// Analog description. Its scalar fields fill bytes 8 to 31. From byte 32 on, nested
        /// measurement objects each own a fixed slice of the same block, bound by LoadFromBlock and
        /// written out by SaveToBlock at the same offsets.
        /// </summary>
        public class SChannelAnalog : SChannelDesc
        {
            public enum ModulationType{NTSC=0, PAL=1, Audio=2};
            public enum VideoDwellTimeType{Zero=0, Standard=1, Vertical=2, Horizontal=3};

            #region Class SFramePos
            /// <summary>
            /// Common prefix of every frame-position measurement: a 3-byte slice with a line number
            /// at position..position+1 and a field byte at position+2. Subclasses place their own
            /// data from position+3.
            /// </summary>
            public class SFramePos
            {
                /// <summary>
                /// Block and start offset shared with the owning analog description. Only
                /// LoadFromBlock sets them, so an instance cannot be read before that call.
                /// </summary>
                protected Block mBlock;
                protected int mPosition;

                [Order(1), Caption("Line"), Modifier(typeof(UInt16), 1, 7, 35)]
                public virtual UInt16 m_Line
                {
                    get
                    {
                        return mBlock.GetUInt16(mPosition);
                    }
                    set
                    {
                        mBlock.SetUInt16(mPosition, value);
                    }
                }

                [Order(2), Caption("Field"), Modifier(typeof(byte), 1, 1, 2)]
                public virtual byte m_Field
                {
                    get
                    {
                        return mBlock.GetByte(mPosition + 2);
                    }
                    set
                    {
                        mBlock.SetByte(mPosition + 2, value);
                    }
                }

                #region Load and Save
                /// <summary>
                /// Binds this object to a slice of the owner's block at the fixed position the
                /// owner passes. Subclasses with child objects extend this to bind those too.
                /// </summary>
                public virtual void LoadFromBlock(Block block, int position)
                {
                    mBlock = block;
                    mPosition = position;
                }

                /// <summary>
                /// Copies line and field into another block at the given position, reading them
                /// from the bound slice.
                /// </summary>
                public virtual void SaveToBlock(Block block, int position)
                {
                    block.SetUInt16(position, m_Line);
                    block.SetByte(position + 2, m_Field);
                }
                #endregion
            }
            #endregion

            #region Class TagValue (for offset CSO)
            /// <summary>
            /// One CSO offset slot of 5 bytes: an on/off flag at position and a signed 32-bit value
            /// at position+1.
            /// </summary>
            public class STagValue
            {
                protected Block mBlock;
                protected int mPosition;

                [Order(0), CaptionValueList(new string[]{"On", "Off"}, new Object[]{true, false})]
                public bool m_Tag
                {
                    get
                    {
                        return mBlock.GetBool(mPosition);
                    }
                    set
                    {
                        mBlock.SetBool(mPosition, value);
                    }
                }

                /// <summary>
                /// Signed, so an offset may be negative. It is kept as the raw Int32 four bytes
                /// after the flag.
                /// </summary>
                [Order(1), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit), Unit("Megahertz", "MHz"), KHzToMHz(), Modifier(typeof(Double), 1.0, -9999.0, 9999.0)]
                public Int32 m_Value
                {
                    get
                    {
                        return mBlock.GetInt32(mPosition + 1);
                    }
                    set
                    {
                        mBlock.SetInt32(mPosition + 1, value);
                    }
                }

                #region Load and Save"
                public virtual void LoadFromBlock(Block block, int position)
                {
                    mBlock = block;
                    mPosition = position;
                }

                public virtual void SaveToBlock(Block block, int position)
                {
                    block.SetBool(position, m_Tag);
                    block.SetInt32(position + 1, m_Value);
                }
                #endregion
            }
            #endregion

            #region Class SHMEasure
            /// <summary>
            /// Hum slice of 5 bytes: a type byte at position and a frequency UInt32 at position+1.
            /// It does not derive from SFramePos, so it carries no line or field.
            /// </summary>
            public class SHumMeasure
            {
                public enum HumType{CW=1, VIDEO=2};	

                protected Block mBlock;
                protected int mPosition;

                /// <summary>
                /// Raw type byte behind Type. 1 is CW and 2 VIDEO, and ToAnalog writes 0, which
                /// matches neither.
                /// </summary>
                [Visible(false)]
                public byte m_Type
                {
                    get
                    {
                        return mBlock.GetByte(mPosition);
                    }
                    set
                    {
                        mBlock.SetByte(mPosition, value);
                    }
                }

                [Caption("Type")]
                [CaptionValueList(new String[] { "CW", "VIDEO" }, new Object[] { HumType.CW, HumType.VIDEO })]
                public HumType Type
                {
                    get
                    {
                        return (HumType)m_Type;
                    }
                    set
                    {
                        m_Type = (byte)value;
                    }
                }

                [Caption("Frequency"), Unit("Hertz", "Hz")]
                public uint m_Freq
                {
                    get
                    {
                        return mBlock.GetUInt32(mPosition + 1);
                    }
                    set
                    {
                        mBlock.SetUInt32(mPosition + 1, value);
                    }
                }

                #region Load and Save
                public virtual void LoadFromBlock(Block block, int position)
                {
                    mBlock = block;
                    mPosition = position;
                }

                /// <summary>
                /// Writes the type and frequency read from the bound slice. Unlike the other
                /// slices' SaveToBlock, this one is not virtual.
                /// </summary>
                public void SaveToBlock(Block block, int position)
                {
                    block.SetByte(position, m_Type);
                    block.SetUInt32(position + 1, m_Freq);
                }
                #endregion
            }
            #endregion

            #region Class SCCNMeasure
            /// <summary>
            /// Carrier-to-noise slice of 15 bytes, bound at position 37: line and field, then the
            /// lower offset at +3, the upper offset at +7 and the video noise bandwidth at +11.
            /// </summary>
            public class SCCNMeasure : SFramePos
            {
                #region Data Model

                /// <summary>
                /// The line and field overrides only change captions. Storage stays in the base
                /// slice.
                /// </summary>
                [Caption("Gated Line"), Modifier(typeof(UInt16), 1, 7, 35), Order(1)]
                public override ushort m_Line
                {
                    get
                    {
                        return base.m_Line;
                    }
                    set
                    {
                        base.m_Line = value;
                    }
                }

                [Caption("Gated Field"), Modifier(typeof(byte), 1, 1, 2), Order(2)]
                public override byte m_Field
                {
                    get
                    {
                        return base.m_Field;
                    }
                    set
                    {
                        base.m_Field = value;
                    }
                }

                /// <summary>
                /// Each read builds a new two-element array, so changing an element of the returned
                /// array writes nothing. Assign a whole array to store values.
                /// </summary>
                [Caption("Offset Frequency")]
                [CaptionArray(new string[]{"[0]Lower", "[1]Upper"})]
                [Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
                [Unit("Megahertz", "MHz"), KHzToMHz()]
                [Modifier(typeof(Double), 1.0, -9999.0, 9999.0)]
                public Int32[] m_FreqOffsets
                {
                    get
                    {
                        // Reads the fixed bytes 40 and 44. These are position+3 and position+7 for
                        // the position 37 the analog description uses, so binding at any other
                        // position would make this getter and the setter address different bytes.
                        Int32[] Values = new Int32[2];
                        Values[0] = mBlock.GetInt32(40);
                        Values[1] = mBlock.GetInt32(44);
                        return Values;
                    }
                    // Needs at least two elements, since a shorter array throws
                    // IndexOutOfRangeException. Any elements beyond the second are ignored.
                    set
                    {
                        mBlock.SetInt32(mPosition + 3, value[0]); // Lower
                        mBlock.SetInt32(mPosition + 7, value[1]); // Upper
                    }
                }

                /// <summary>
                /// Unsigned bandwidth at position+11..+14, the last four bytes of the slice.
                /// </summary>
                public uint m_VideoNoiseBW
                {
                    get
                    {
                        return mBlock.GetUInt32(mPosition + 11);
                    }
                    set
                    {
                        mBlock.SetUInt32(mPosition + 11, value);
                    }
                }
                #endregion

                #region Save Method
                /// <summary>
                /// Takes the offsets through the getter, so they come from bytes 40 and 44 of the
                /// bound block before being written at position+3 and +7.
                /// </summary>
                public override void SaveToBlock(Block block, int position)
                {
                    base.SaveToBlock(block, position);
                    Int32[] Values = m_FreqOffsets;

                    block.SetInt32(position + 3, Values[0]); // Lower
                    block.SetInt32(position + 7, Values[1]); // Upper
                    block.SetUInt32(position + 11, m_VideoNoiseBW);
                }
                #endregion
            }
            #endregion

            #region Class CTB Measure
            /// <summary>
            /// Triple-beat slice of 7 bytes, bound at position 52: line, field and an unsigned
            /// frequency offset at +3.
            /// </summary>
            public class SCTBMeasure : SFramePos
            {
                #region Data Model

                [Caption("Gated Line"), Modifier(typeof(UInt16), 1, 7, 35), Order(1)]
                public override ushort m_Line
                {
                    get
                    {
                        return base.m_Line;
                    }
                    set
                    {
                        base.m_Line = value;
                    }
                }

                [Caption("Gated Field"), Modifier(typeof(byte), 1, 1, 2), Order(2)]
                public override byte m_Field
                {
                    get
                    {
                        return base.m_Field;
                    }
                    set
                    {
                        base.m_Field = value;
                    }
                }

                [Caption("Offset Frequency")]
                [KHzToMHz()]
                [Modifier(typeof(Double), 1.0, -9999.0, 9999.0)]
                [Unit("Megahertz", "MHz")]
                [Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit), Order(3)]
                public uint m_FreqOffset
                {
                    get
                    {
                        return mBlock.GetUInt32(mPosition + 3);
                    }
                    set
                    {
                        mBlock.SetUInt32(mPosition + 3, value);
                    }
                }
                #endregion

                #region Save Method
                public override void SaveToBlock(Block block, int position)
                {
                    base.SaveToBlock(block, position);
                    block.SetUInt32(position + 3, m_FreqOffset);
                }
                #endregion
            }
            #endregion

            #region Class CSO Measure
            /// <summary>
            /// Second-order slice of 23 bytes, bound at position 59: line and field, then four
            /// 5-byte STagValue slots at +3, +8, +13 and +18. The first index is lower or upper,
            /// the second is first or second.
            /// </summary>
            public class SCSOMeasure : SFramePos
            {
                #region Data Model

                [Caption("Quiet Line"), Modifier(typeof(UInt16), 1, 7, 35), Order(1)]
                public override ushort m_Line
                {
                    get
                    {
                        return base.m_Line;
                    }
                    set
                    {
                        base.m_Line = value;
                    }
                }

                [Caption("Quiet Line Field"), Modifier(typeof(byte), 1, 1, 2), Order(2)]
                public override byte m_Field
                {
                    get
                    {
                        return base.m_Field;
                    }
                    set
                    {
                        base.m_Field = value;
                    }
                }

                /// <summary>
                /// The four slot objects created by the constructor. m_FreqOffset hands out this
                /// array itself, so assigning a new array replaces the objects that LoadFromBlock
                /// binds and SaveToBlock reads.
                /// </summary>
                public STagValue[,] mm_FreqOffset;
                [Caption("Offset Frequency")]
                [CaptionArray(new string[] {"[0,0]0:Lower 1 Offset" , 
                                            "[0,0]1:Lower 1 Frequency"   ,
                                            "[0,1]0:Lower 2 Offset"  ,
                                            "[0,1]1:Lower 2 Frequency"  ,
                                            "[1,0]0:Upper 1 Offset" ,
                                            "[1,0]1:Upper 1 Frequency"   ,
                                            "[1,1]0:Upper 2 Offset"  ,
                                            "[1,1]1:Upper 2 Frequency"  })]
                [Order(3)]
                public STagValue[,] m_FreqOffset
                {
                    get
                    {
                        return mm_FreqOffset;
                    }
                    set
                    {
                        mm_FreqOffset = value;
                    }
                }
                #endregion

                #region Load Method

                /// <summary>
                /// Binds the base slice, then each slot 5 bytes after the previous one. A slot left
                /// null in a replacement array would throw here.
                /// </summary>
                public override void LoadFromBlock(Block block, int position)
                {
                    base.LoadFromBlock(block, position);
                    m_FreqOffset[0, 0].LoadFromBlock(block, position + 3);
                    m_FreqOffset[0, 1].LoadFromBlock(block, position + 8);
                    m_FreqOffset[1, 0].LoadFromBlock(block, position + 13);
                    m_FreqOffset[1, 1].LoadFromBlock(block, position + 18);
                }
                #endregion

                #region Save Method
                public override void SaveToBlock(Block block, int position)
                {
                    base.SaveToBlock(block, position);
                    m_FreqOffset[0, 0].SaveToBlock(block, position + 3);
                    m_FreqOffset[0, 1].SaveToBlock(block, position + 8);
                    m_FreqOffset[1, 0].SaveToBlock(block, position + 13);
                    m_FreqOffset[1, 1].SaveToBlock(block, position + 18);
                }
                #endregion

                /// <summary>
                /// Creating all four slots up front lets the analog description bind them in
                /// LoadFromBlock with no further setup.
                /// </summary>
                public SCSOMeasure()
                    : base()
                {
                    mm_FreqOffset = new STagValue[2, 2] { { new STagValue() , new STagValue() }, 
                                                          { new STagValue() , new STagValue() }};
                }
            }
            #endregion

            #region Class SICR Measure
            /// <summary>
            /// ICR slice of 24 bytes, bound at position 82: line, field, a signal type at +3 and
            /// five UInt32 frequencies at +4, +8, +12, +16 and +20.
            /// </summary>
            public class SICRMeasure : SFramePos
            {
                #region Data Model

                [Caption("Line"), Modifier(typeof(UInt16), 1, 7, 35), Order(1)]
                public override ushort m_Line
                {
                    get
                    {
                        return base.m_Line;
                    }
                    set
                    {
                        base.m_Line = value;
                    }
                }

                [Caption("Field"), Modifier(typeof(byte), 1, 1, 2), Order(2)]
                public override byte m_Field
                {
                    get
                    {
                        return base.m_Field;
                    }
                    set
                    {
                        base.m_Field = value;
                    }
                }

                [Caption("Signal Type")]
                public Byte m_SigType
                {
                    get
                    {
                        return mBlock.GetByte(mPosition + 3);
                    }
                    set
                    {
                        mBlock.SetByte(mPosition + 3, value);
                    }
                }

                /// <summary>
                /// As with the CCN offsets, each read returns a new array and the setter writes
                /// elements 0 to 4 back, so it needs at least five elements.
                /// </summary>
                [CaptionArray(new string[]{"[0]Frequency 1", 
                                           "[1]Frequency 2",
                                           "[2]Frequency 3",
                                           "[3]Frequency 4",
                                           "[4]Frequency 5"})]
                [Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
                [Unit("Megahertz", "MHz"), KHzToMHz()]
                [Modifier(typeof(Double), 1.0, 0.0, 6000.0), Caption("Frequency")]
                public UInt32[] m_Freq
                {
                    get
                    {
                        uint[] Values = new uint[5];
                        Values[0] = mBlock.GetUInt32(mPosition + 4);
                        Values[1] = mBlock.GetUInt32(mPosition + 8);
                        Values[2] = mBlock.GetUInt32(mPosition + 12);
                        Values[3] = mBlock.GetUInt32(mPosition + 16);
                        Values[4] = mBlock.GetUInt32(mPosition + 20);
                        return Values;
                    }
                    set
                    {
                        mBlock.SetUInt32(mPosition + 4, value[0]);
                        mBlock.SetUInt32(mPosition + 8, value[1]);
                        mBlock.SetUInt32(mPosition + 12, value[2]);
                        mBlock.SetUInt32(mPosition + 16, value[3]);
                        mBlock.SetUInt32(mPosition + 20, value[4]);
                    }
                }
                #endregion

                #region Save Method
                public override void SaveToBlock(Block block, int position)
                {
                    base.SaveToBlock(block, position);
                    block.SetByte(position + 3, m_SigType);
                    uint[] Values = m_Freq;
                    block.SetUInt32(position + 4, Values[0]);
                    block.SetUInt32(position + 8, Values[1]);
                    block.SetUInt32(position + 12, Values[2]);
                    block.SetUInt32(position + 16, Values[3]);
                    block.SetUInt32(position + 20, Values[4]);
                }
                #endregion
            }
            #endregion

            #region Class SStdMeasure
            /// <summary>
            /// Slice of 4 bytes: line, field and a signal-type byte at +3. The analog description
            /// binds four of these, at 106, 110, 114 and 118.
            /// </summary>
            public class SStdMeasure : SFramePos
            {
                #region Data Model

                [Caption("Signal Type")]
                public Byte m_SigType
                {
                    get
                    {
                        return mBlock.GetByte(mPosition + 3);
                    }
                    set
                    {
                        mBlock.SetByte(mPosition + 3, value);
                    }
                }
                #endregion

                #region Save Method
                public override void SaveToBlock(Block block, int position)
                {
                    base.SaveToBlock(block, position);
                    block.SetByte(position + 3, m_SigType);
                }
                #endregion
            }
            #endregion

            #region Data Model
            /// <summary>
            /// Overridden to caption the shared center frequency as the video frequency of an
            /// analog channel.
            /// </summary>
            [Order(1), Format(FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit)]
            [Unit("Megahertz", "MHz"), HzToMHz()]
            [Caption("Video Frequency")]
            public override UInt32 m_CenterFreq
            {
                get
                {
                    return base.m_CenterFreq;
                }
                set
                {
                    base.m_CenterFreq = value;
                }
            }

            /// <summary>
            /// The audio 1 and audio 2 frequencies, the audio 2 bandwidth and the audio 2 type fill
            /// bytes 8 to 20 as raw values. No unit conversion is applied in code.
            /// </summary>
            [Order(2)]
            public UInt32 m_Audio1_Freq
            {
                get
                {
                    return mBlock.GetUInt32(8);
                }
                set
                {
                    mBlock.SetUInt32(8, value);
                }
            }

            [Order(3)]
            public UInt32 m_Audio2_Freq
            {
                get
                {
                    return mBlock.GetUInt32(12);
                }
                set
                {
                    mBlock.SetUInt32(12, value);
                }
            }

            [Order(4)]
            public UInt32 m_Audio2_BW
            {
                get
                {
                    return mBlock.GetUInt32(16);
                }
                set
                {
                    mBlock.SetUInt32(16, value);
                }
            }

            [Order(5)]
            public byte m_Audio2_Type
            {
                get
                {
                    return mBlock.GetByte(20);
                }
                set
                {
                    mBlock.SetByte(20, value);
                }
            }

            /// <summary>
            /// Signed widths, the lower at 21..24 and the upper at 25..28, unlike the unsigned
            /// width of the Other and digital descriptions.
            /// </summary>
            [Order(7)]
            public Int32 m_Width_Lower
            {
                get
                {
                    return mBlock.GetInt32(21);
                }
                set
                {
                    mBlock.SetInt32(21, value);
                }
            }

            [Order(8)]
            public Int32 m_Width_Upper
            {
                get
                {
                    return mBlock.GetInt32(25);
                }
                set
                {
                    mBlock.SetInt32(25, value);
                }
            }

            /// <summary>
            /// Raw ushort at bytes 29..30. Neither the CH_ANALOG_MODUL_ codes nor ModulationType is
            /// applied to it here.
            /// </summary>
            [Order(9)]
            [Caption("Modulation")]
            public ushort m_Modulation
            {
                get
                {
                    return mBlock.GetUInt16(29);
                }
                set
                {
                    mBlock.SetUInt16(29, value);
                }
            }

            [Order(10), Caption("Scrambling")]
            public byte m_Scrambling
            {
                get
                {
                    return mBlock.GetByte(31);
                }
                set
                {
                    mBlock.SetByte(31, value);
                }
            }

            /// <summary>
            /// Each nested measurement is created with the description and bound later by
            /// LoadFromBlock. A replacement assigned through one of the setters below stays unbound
            /// until LoadFromBlock runs again.
            /// </summary>
            private SHumMeasure mm_Hum = new SHumMeasure();
            [Caption("Hum")]
            public SHumMeasure m_Hum
            {
                get
                {
                    return mm_Hum;
                }
                set
                {
                    mm_Hum = value;
                }
            }

            private SCCNMeasure mm_CCN = new SCCNMeasure();
            [Caption("Carrier to Composite Noise")]
            public SCCNMeasure m_CCN
            {
                get
                {
                    return mm_CCN;
                }
                set
                {
                    mm_CCN = value;
                }
            }

            private SCTBMeasure mm_CTB = new SCTBMeasure();
            [Caption("Composite Triple Beat")]
            public SCTBMeasure m_CTB
            {
                get
                {
                    return mm_CTB ;
                }
                set
                {
                    mm_CTB = value;
                }
            }

            private SCSOMeasure mm_CSO = new SCSOMeasure();
            [Caption("Composite Second Order")]
            public SCSOMeasure m_CSO
            {
                get
                {
                    return mm_CSO;
                }
                set
                {
                    mm_CSO = value;
                }
            }

            private SICRMeasure mm_ICR = new SICRMeasure();
            [Caption("ICR")]
            public SICRMeasure m_ICR
            {
                get
                {
                    return mm_ICR ;
                }
                set
                {
                    mm_ICR = value;
                }
            }

            private SStdMeasure mm_DOM = new SStdMeasure();
            [Caption("DOM")]
            public SStdMeasure m_DOM
            {
                get
                {
                    return mm_DOM ;
                }
                set
                {
                    mm_DOM = value;
                }
            }

            private SStdMeasure mm_VideoDiffGainPhase = new SStdMeasure();
            [Caption("Video Difference Gain/Phase")]
            public SStdMeasure m_VideoDiffGainPhase
            {
                get
                {
                    return mm_VideoDiffGainPhase ;
                }
                set
                {
                    mm_VideoDiffGainPhase = value;
                }
            }

            private SStdMeasure mm_YC = new SStdMeasure();
            [Caption("YC")]
            public SStdMeasure m_YC
            {
                get
                {
                    return mm_YC;
                }
                set
                {
                    mm_YC = value;
                }
            }

            private SStdMeasure mm_SN = new SStdMeasure();
            [Caption("Signal to Noise")]
            public SStdMeasure m_SN
            {
                get
                {
                    return mm_SN;
                }
                set
                {
                    mm_SN = value;
                }
            }
            #endregion

            #region Load and Save methods
            /// <summary>
            /// Binds the description, then each measurement to its slice: hum 32, CCN 37, CTB 52,
            /// CSO 59, ICR 82, DOM 106, video gain/phase 110, YC 114 and SN 118. Each start is the
            /// previous start plus that slice's size (CSO 59 + 23 = ICR 82), so resizing one slice
            /// shifts every slice after it.
            /// </summary>
            public override void LoadFromBlock(Block block)
            {
                base.LoadFromBlock(block);
                m_Hum.LoadFromBlock(block, 32);
                m_CCN.LoadFromBlock(block, 37);
                m_CTB.LoadFromBlock(block, 52);
                m_CSO.LoadFromBlock(block, 59);
                m_ICR.LoadFromBlock(block, 82);
                m_DOM.LoadFromBlock(block, 106);
                m_VideoDiffGainPhase.LoadFromBlock(block, 110);
                m_YC.LoadFromBlock(block, 114);
                m_SN.LoadFromBlock(block, 118);
            }

            /// <summary>
            /// Writes the same layout into another block in byte order, first the scalars and then
            /// each measurement slice at the positions LoadFromBlock used.
            /// </summary>
            protected override void SaveToBlock(Block block)
            {
                base.SaveToBlock(block);
                block.SetUInt32(8, m_Audio1_Freq);
                block.SetUInt32(12, m_Audio2_Freq);
                block.SetUInt32(16, m_Audio2_BW);
                block.SetByte(20, m_Audio2_Type);
                block.SetInt32(21, m_Width_Lower);
                block.SetInt32(25, m_Width_Upper);
                block.SetUInt16(29, m_Modulation);
                block.SetByte(31, m_Scrambling);
                m_Hum.SaveToBlock(block, 32);
                m_CCN.SaveToBlock(block, 37);
                m_CTB.SaveToBlock(block, 52);
                m_CSO.SaveToBlock(block, 59);
                m_ICR.SaveToBlock(block, 82);
                m_DOM.SaveToBlock(block, 106);
                m_VideoDiffGainPhase.SaveToBlock(block, 110);
                m_YC.SaveToBlock(block, 114);
                m_SN.SaveToBlock(block, 118);
            }
            #endregion

            #region Save Method Specific
            /// <summary>
            /// Saves as a type-6 block copied from the bound bytes.
            /// </summary>
            public override void SaveToBlockStream(BlockStream bs)
            {
                Block b = bs.AppendNewBlock((ushort)HEADER_TYPE_CHANNEL_ANALOG, mBlock.DataLength);
                mBlock.CopyTo(b);
            }
            #endregion
        }

        #endregion

        #region Others Methods
        /// <summary>
        /// Returns the channel number read from the block, so a bound block is required.
        /// </summary>
        public override string ToString()
        {
            return Number;
        }
        #endregion
    }
}
