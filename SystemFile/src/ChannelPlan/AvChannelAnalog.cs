namespace SystemFile.ChannelPlan
{
    using System.Text;

    using ObroTo;
    using ObroTo.Attributes;

    using static SystemFile.AvType;

    /// <summary>
    /// Represents Analog channel definition
    /// </summary>
    public class AvChannelAnalog : JalsaFenData
    {
        #region Enums

        /// <summary>
        /// Represents field type of channel definition<br/>
        /// </summary>
        public enum FieldType
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Unknown,

            /// <summary>
            /// Field 1
            /// </summary>
            Field1,

            /// <summary>
            /// Field 2
            /// </summary>
            Field2,

            /// <summary>
            /// Both
            /// </summary>
            Both
        }

        /// <summary>
        /// Represents hum type of channel<br/>
        /// </summary>
        public enum HumType
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Unknown,

            /// <summary>
            /// Video
            /// </summary>
            Video,

            /// <summary>
            /// CW
            /// </summary>
            Cw
        }

        /// <summary>
        /// Represents signal type of channel<br/>
        /// </summary>
        public enum SignalType
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Unknown,

            /// <summary>
            /// Multiburst
            /// </summary>
            Multiburst,

            /// <summary>
            /// GCR
            /// </summary>
            Gcr,

            /// <summary>
            /// Cable sweep
            /// </summary>
            CableSweep,

            /// <summary>
            /// Sinx
            /// </summary>
            Sinx
        }

        /// <summary>
        /// Represents video dwell time<br/>
        /// </summary>
        public enum VideoDwellTimeType
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero,

            /// <summary>
            /// Standard
            /// </summary>
            Standard,

            /// <summary>
            /// Vertical
            /// </summary>
            Vertical,

            /// <summary>
            /// Horizontal
            /// </summary>
            Horizontal
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public AvChannelAnalog()
        {
        }

        /// <summary>
        /// Creates instance with the given encoding type<br/>
        /// </summary>
        /// <param name="enc">encoding type</param>
        public AvChannelAnalog(Encoding enc)
            : base(enc)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets an modulation of analog channel
        /// </summary>
        [CaptionValueList(new string[] { "Unknown", "NTSC", "PAL-B", "PAL-G/H", "PAL-I", "PAL-M", "PAL-N", "SECAM-B", "SECAM-G/H", "SECAM-K/L", "Analog First", "Analog Last" }, new object[] { ModulationType.Unknown, ModulationType.Ntsc, ModulationType.Pal_b, ModulationType.Pal_gh, ModulationType.Pal_i, ModulationType.Pal_m, ModulationType.Pal_n, ModulationType.Secam_b, ModulationType.Secam_gh, ModulationType.Secam_kl, ModulationType.Ntsc, ModulationType.Secam_kl })]
        [Order(0)]
        public ModulationType Modulation
        {
            get
            {
                // Bytes 8-9 hold the modulation as a 16-bit number. The cast does not check the
                // value, so a stored number with no matching ModulationType comes back as a bare
                // numeric enum value rather than failing. The caption list maps "Analog First" to
                // the same value as NTSC and "Analog Last" to the same value as SECAM-K/L, so
                // choosing either stores the same number, and reading it back cannot tell them
                // apart.
                return (ModulationType)DataBlock.GetUInt16(8);
            }

            set
            {
                // Only the low 16 bits of the enum are written, so every ModulationType value must
                // fit in a ushort to round-trip.
                DataBlock.SetUInt16(8, (ushort)value);
            }
        }

        /// <summary>
        /// Gets or sets a visual frequency of analog channel
        /// </summary>
        [Caption("Video Frequency")]
        [Order(2)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        public uint VideoFrequency
        {
            get
            {
                // Bytes 4-7 hold the video frequency in hertz as an unsigned 32-bit number. The
                // HzToMHz and Numeric3 attributes only change how it is shown. For example,
                // 55250000 stored here shows as 55.250 MHz. The uint range caps the value at
                // 4294967295 Hz, about 4294.967 MHz.
                return DataBlock.GetUInt32(4);
            }

            set
            {
                DataBlock.SetUInt32(4, value);
            }
        }

        /// <summary>
        /// Gets or sets a level of video dwell time
        /// </summary>
        [Caption("Video Dwell Time")]
        [CaptionValueList(new string[] { "Zero", "Standard", "Vertical", "Horizontal" }, new object[] { VideoDwellTimeType.Zero, VideoDwellTimeType.Standard, VideoDwellTimeType.Vertical, VideoDwellTimeType.Horizontal })]
        [Order(3)]
        public VideoDwellTimeType VideoDwellTime
        {
            get
            {
                // Bytes 10-11 hold the dwell time level as a 16-bit number. Zero is the default
                // enum value, so an all-zero block reads as VideoDwellTimeType.Zero.
                return (VideoDwellTimeType)DataBlock.GetUInt16(10);
            }

            set
            {
                DataBlock.SetUInt16(10, (ushort)value);
            }
        }

        /// <summary>
        /// Gets or sets separation between a visual and audio
        /// </summary>
        [Caption("V/A 1 Separation")]
        [Order(6)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [Modifier(typeof(double), 1.0, 3.0, 7.0)]
        public uint VA1Separation
        {
            get
            {
                // Bytes 12-15 hold the visual-to-audio 1 separation in hertz, unsigned. For
                // example, 4500000 shows as 4.500 MHz. Since the value is unsigned, the audio
                // carrier is described only by its distance from the video carrier, never by a
                // negative value.
                return DataBlock.GetUInt32(12);
            }

            set
            {
                DataBlock.SetUInt32(12, value);
            }
        }

        /// <summary>
        /// Gets or sets a duration for monitoring
        /// </summary>
        [Caption("Audio 1 Dwell Time")]
        [Order(4)]
        [Unit("Microsecond", "µsec")]
        [Modifier(typeof(ushort), 1, 1, 1000)]
        public ushort Audio1DwellTime
        {
            get
            {
                // Bytes 16-17 hold the dwell time as an unsigned 16-bit count in microseconds, so
                // the largest value that can be stored is 65535 µsec.
                return DataBlock.GetUInt16(16);
            }

            set
            {
                DataBlock.SetUInt16(16, value);
            }
        }

        /// <summary>
        /// Gets or sets separation between a visual and audio
        /// </summary>
        [Caption("V/A 2 Separation")]
        [Order(7)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [Modifier(typeof(double), 1.0, 3.0, 7.0)]
        public uint VA2Separation
        {
            get
            {
                // Bytes 18-21 hold the visual-to-audio 2 separation in the same hertz units as V/A
                // 1.
                return DataBlock.GetUInt32(18);
            }

            set
            {
                DataBlock.SetUInt32(18, value);
            }
        }

        /// <summary>
        /// Gets or sets a duration for monitoring
        /// </summary>
        [Caption("Audio 2 Dwell Time")]
        [Order(5)]
        [Unit("Microsecond", "µsec")]
        [Modifier(typeof(int), 1, 1, 1000)]
        public ushort Audio2DwellTime
        {
            get
            {
                // Bytes 22-23 hold the audio 2 dwell time in the same microsecond units as audio
                // 1.
                return DataBlock.GetUInt16(22);
            }

            set
            {
                DataBlock.SetUInt16(22, value);
            }
        }

        /// <summary>
        /// Gets or sets a bandwidth for monitoring
        /// </summary>
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [Order(1)]
        [HzToMHz]
        [Modifier(typeof(double), 1.0, 0.000001, 10.0)]
        [Unit("Megahertz", "MHz")]
        public uint Bandwidth
        {
            get
            {
                // Bytes 24-27 hold the monitoring bandwidth in hertz. For example, 6000000 shows
                // as 6.000 MHz.
                return DataBlock.GetUInt32(24);
            }

            set
            {
                DataBlock.SetUInt32(24, value);
            }
        }

        /// <summary>
        /// Gets or sets a line for monitoring
        /// </summary>
        [Caption("Gated Line")]
        [Order(2), Group("CSO", "", "CSO"), Modifier(typeof(ushort), 1, 7, 35)]
        public ushort CSOGatedLine
        {
            get
            {
                // Each gated line is an unsigned 16-bit line number. The CSO line uses bytes
                // 28-29, and the CTB, CCN, ICR and DOM lines use the same format at bytes 52, 59,
                // 70 and 96.
                return DataBlock.GetUInt16(28);
            }

            set
            {
                DataBlock.SetUInt16(28, value);
            }
        }

        /// <summary>
        /// Gets or sets a gated field
        /// </summary>
        [Caption("Gated Field")]
        [CaptionValueList(new string[] { "Unknown", "Field 1", "Field 2", "Both" }, new object[] { FieldType.Unknown, FieldType.Field1, FieldType.Field2, FieldType.Both })]
        [Order(1), Group("CSO", "", "CSO")]
        public FieldType CSOGatedField
        {
            get
            {
                // Each gated field is a single byte, unlike the two-byte modulation and dwell
                // time. Any FieldType added later must stay within 0-255. A byte outside the four
                // defined values reads back as an undefined FieldType with no error.
                return (FieldType)DataBlock.GetByte(30);
            }

            set
            {
                DataBlock.SetByte(30, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets an offset tag
        /// </summary>
        [Caption("Offset Flag")]
        [CaptionValueList(new string[] { "No", "Yes" }, new object[] { false, true })]
        [Order(3), Group("CSO", "", "CSO")]
        public bool CSOOffsetFlag
        {
            get
            {
                // Bytes 31, 32, 37, 42 and 47 each hold a single flag byte read through GetBool.
                return DataBlock.GetBool(31);
            }

            set
            {
                DataBlock.SetBool(31, value);
            }
        }

        /// <summary>
        /// Gets or sets tag of frequency of lower offset
        /// </summary>
        [Caption("Frequency Offset Lower 1 Tag")]
        [CaptionValueList(new string[] { "No", "Yes" }, new object[] { false, true })]
        [Group("CSO", "", "CSO")]
        public bool CSOFreqOffsetLower1Tag
        {
            get
            {
                return DataBlock.GetBool(32);
            }

            set
            {
                DataBlock.SetBool(32, value);
            }
        }

        /// <summary>
        /// Gets or sets a lower offset
        /// </summary>
        [Caption("Frequency Offset Lower 1 Value")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Group("CSO", "", "CSO")]
        public int CSOFreqOffsetLower1Value
        {
            get
            {
                // This signed 32-bit offset starts at the odd byte 33, right after the one-byte
                // tag at 32. The block is packed with no alignment padding: each tag and value
                // pair takes exactly five bytes (32-36, 37-41, 42-46, 47-51). Moving one field
                // shifts nothing else, but every position is fixed by the data format, so none can
                // be reordered. The value is signed, so an offset below the carrier is stored as a
                // negative number of hertz. For example, -750000 shows as -0.750 MHz.
                return DataBlock.GetInt32(33);
            }

            set
            {
                DataBlock.SetInt32(33, value);
            }
        }

        /// <summary>
        /// Gets or sets tag of lower frequency offset
        /// </summary>
        [Caption("Frequency Offset Lower 2 Tag")]
        [CaptionValueList(new string[] { "No", "Yes" }, new object[] { false, true })]
        [Group("CSO", "", "CSO")]
        public bool CSOFreqOffsetLower2Tag
        {
            get
            {
                return DataBlock.GetBool(37);
            }

            set
            {
                DataBlock.SetBool(37, value);
            }
        }

        /// <summary>
        /// Gets or sets a lower offset
        /// </summary>
        [Caption("Frequency Offset Lower 2 Value")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Group("CSO", "", "CSO")]
        public int CSOFreqOffsetLower2Value
        {
            get
            {
                return DataBlock.GetInt32(38);
            }

            set
            {
                DataBlock.SetInt32(38, value);
            }
        }

        /// <summary>
        /// Gets or sets tag of upper frequency offset
        /// </summary>
        [Caption("Frequency Offset Upper 1 Tag")]
        [CaptionValueList(new string[] { "No", "Yes" }, new object[] { false, true })]
        [Group("CSO", "", "CSO")]
        public bool CSOFreqOffsetUpper1Tag
        {
            get
            {
                return DataBlock.GetBool(42);
            }

            set
            {
                DataBlock.SetBool(42, value);
            }
        }

        /// <summary>
        /// Gets or sets a upper frequency offset
        /// </summary>
        [Caption("Frequency Offset Upper 1 Value")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Group("CSO", "", "CSO")]
        public int CSOFreqOffsetUpper1Value
        {
            get
            {
                return DataBlock.GetInt32(43);
            }

            set
            {
                DataBlock.SetInt32(43, value);
            }
        }

        /// <summary>
        /// Gets or sets tag of upper frequency offset
        /// </summary>
        [Caption("Frequency Offset Upper 2 Tag")]
        [CaptionValueList(new string[] { "No", "Yes" }, new object[] { false, true })]
        [Group("CSO", "", "CSO")]
        public bool CSOFreqOffsetUpper2Tag
        {
            get
            {
                return DataBlock.GetBool(47);
            }

            set
            {
                DataBlock.SetBool(47, value);
            }
        }

        /// <summary>
        /// Gets or sets a upper frequency offset
        /// </summary>
        [Caption("Frequency Offset Upper 2 Value")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Group("CSO", "", "CSO")]
        public int CSOFreqOffsetUpper2Value
        {
            get
            {
                return DataBlock.GetInt32(48);
            }

            set
            {
                DataBlock.SetInt32(48, value);
            }
        }

        /// <summary>
        /// Gets or sets a line for monitoring
        /// </summary>
        [Caption("Gated Line")]
        [Order(2), Group("CTB", "", "CTB"), Modifier(typeof(ushort), 1, 7, 35)]
        public ushort CTBGatedLine
        {
            get
            {
                return DataBlock.GetUInt16(52);
            }

            set
            {
                DataBlock.SetUInt16(52, value);
            }
        }

        /// <summary>
        /// Gets or sets a gated field
        /// </summary>
        [Caption("Gated Field")]
        [CaptionValueList(new string[] { "Unknown", "Field 1", "Field 2", "Both" }, new object[] { FieldType.Unknown, FieldType.Field1, FieldType.Field2, FieldType.Both })]
        [Order(1), Group("CTB", "", "CTB")]
        public FieldType CTBGatedField
        {
            get
            {
                return (FieldType)DataBlock.GetByte(54);
            }

            set
            {
                DataBlock.SetByte(54, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a frequency offset
        /// </summary>
        [Caption("Frequency Offset")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Unit("Megahertz", "MHz")]
        [Order(3), Group("CTB", "", "CTB")]
        public int CTBFreqOffset
        {
            get
            {
                // Bytes 55-58 hold the CTB offset as signed hertz, directly after the one-byte CTB
                // field at 54.
                return DataBlock.GetInt32(55);
            }

            set
            {
                DataBlock.SetInt32(55, value);
            }
        }

        /// <summary>
        /// Gets or sets a line for monitoring
        /// </summary>
        [Caption("Gated Line")]
        [Order(2), Group("CCN", "", "CCN"), Modifier(typeof(ushort), 1, 7, 35)]
        public ushort CCNGatedLine
        {
            get
            {
                return DataBlock.GetUInt16(59);
            }

            set
            {
                DataBlock.SetUInt16(59, value);
            }
        }

        /// <summary>
        /// Gets or sets a gated field
        /// </summary>
        [Caption("Gated Field")]
        [CaptionValueList(new string[] { "Unknown", "Field 1", "Field 2", "Both" }, new object[] { FieldType.Unknown, FieldType.Field1, FieldType.Field2, FieldType.Both })]
        [Order(1), Group("CCN", "", "CCN")]
        public FieldType CCNGatedField
        {
            get
            {
                return (FieldType)DataBlock.GetByte(61);
            }

            set
            {
                DataBlock.SetByte(61, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a lower frequency offset
        /// </summary>
        [Caption("Frequency Offset Lower")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Order(4), Group("CCN", "", "CCN")]
        public int CCNFreqOffsetLower
        {
            get
            {
                // Bytes 62-65 hold the lower CCN offset. The display Order puts the upper offset
                // before this one, but in the block the lower offset comes first.
                return DataBlock.GetInt32(62);
            }

            set
            {
                DataBlock.SetInt32(62, value);
            }
        }

        /// <summary>
        /// Gets or sets a upper frequency offset
        /// </summary>
        [Caption("Frequency Offset Upper")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Order(3), Group("CCN", "", "CCN")]
        public int CCNFreqOffsetUpper
        {
            get
            {
                return DataBlock.GetInt32(66);
            }

            set
            {
                DataBlock.SetInt32(66, value);
            }
        }

        /// <summary>
        /// Gets or sets a line for monitoring
        /// </summary>
        [Caption("Gated Line")]
        [Order(2), Group("ICR", "", "ICR"), Modifier(typeof(ushort), 1, 7, 35)]
        public ushort ICRLine
        {
            get
            {
                return DataBlock.GetUInt16(70);
            }

            set
            {
                DataBlock.SetUInt16(70, value);
            }
        }

        /// <summary>
        /// Gets or sets a gated field
        /// </summary>
        [Caption("Gated Field")]
        [CaptionValueList(new string[] { "Unknown", "Field 1", "Field 2", "Both" }, new object[] { FieldType.Unknown, FieldType.Field1, FieldType.Field2, FieldType.Both })]
        [Order(1), Group("ICR", "", "ICR")]
        public FieldType ICRField
        {
            get
            {
                return (FieldType)DataBlock.GetByte(72);
            }

            set
            {
                DataBlock.SetByte(72, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a test signal
        /// </summary>
        [Caption("Signal")]
        [CaptionValueList(new string[] { "Unknown", "Multiburst", "GCR", "Cable Sweep", "Sinx" }, new object[] { SignalType.Unknown, SignalType.Multiburst, SignalType.Gcr, SignalType.CableSweep, SignalType.Sinx })]
        [Order(3), Group("ICR", "", "ICR")]
        public SignalType ICRSignal
        {
            get
            {
                // The test signal is one byte. The value 0 reads as SignalType.Unknown.
                return (SignalType)DataBlock.GetByte(73);
            }

            set
            {
                DataBlock.SetByte(73, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a first frequency monitoring
        /// </summary>
        [Caption("Frequency 1")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Group("ICR", "", "ICR")]
        public uint ICRFreq1
        {
            get
            {
                // Bytes 74-93 hold five consecutive unsigned 32-bit frequencies in hertz, at
                // offsets 74, 78, 82, 86 and 90, each four bytes after the last.
                return DataBlock.GetUInt32(74);
            }

            set    
            {
                DataBlock.SetUInt32(74, value);
            }
        }

        /// <summary>
        /// Gets or sets a second frequency monitoring
        /// </summary>
        [Caption("Frequency 2")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Group("ICR", "", "ICR")]
        public uint ICRFreq2
        {
            get
            {
                return DataBlock.GetUInt32(78);
            }

            set
            {
                DataBlock.SetUInt32(78, value);
            }
        }

        /// <summary>
        /// Gets or sets a third frequency monitoring
        /// </summary>
        [Caption("Frequency 3")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Group("ICR", "", "ICR")]
        public uint ICRFreq3
        {
            get
            {
                return DataBlock.GetUInt32(82);
            }

            set
            {
                DataBlock.SetUInt32(82, value);
            }
        }

        /// <summary>
        /// Gets or sets a forth frequency monitoring
        /// </summary>
        [Caption("Frequency 4")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Group("ICR", "", "ICR")]
        public uint ICRFreq4
        {
            get
            {
                return DataBlock.GetUInt32(86);
            }

            set
            {
                DataBlock.SetUInt32(86, value);
            }
        }

        /// <summary>
        /// Gets or sets a fifth frequency monitoring
        /// </summary>
        [Caption("Frequency 5")]
        [Unit("Megahertz", "MHz")]
        [Format(FormatAttribute.DefaultFormats.Numeric3)]
        [HzToMHz]
        [Group("ICR", "", "ICR")]
        public uint ICRFreq5
        {
            get
            {
                return DataBlock.GetUInt32(90);
            }

            set
            {
                DataBlock.SetUInt32(90, value);
            }
        }

        /// <summary>
        /// Gets or sets a type of hum
        /// </summary>
        [Caption("Type")]
        [CaptionValueList(new string[] { "Unknown", "CW", "Video" }, new object[] { HumType.Unknown, HumType.Cw, HumType.Video })]
        [Group("Hum", "", "Hum")]
        public HumType Hum
        {
            get
            {
                // Byte 94 holds the hum type. The caption list pairs each caption with its value
                // explicitly, so the display order (Unknown, CW, Video) does not have to match the
                // enum order (Unknown, Video, Cw).
                return (HumType)DataBlock.GetByte(94);
            }

            set
            {
                DataBlock.SetByte(94, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a frequency of hum
        /// </summary>
        [Caption("Frequency")]
        [Group("Hum", "", "Hum")]
        [Unit("Hertz", "Hz")]
        public byte HumFrequency
        {
            get
            {
                // Byte 95 holds the hum frequency in whole hertz, so only 0-255 Hz can be stored.
                // Values are shown as they are, without conversion to MHz.
                return DataBlock.GetByte(95);
            }

            set
            {
                DataBlock.SetByte(95, value);
            }
        }

        /// <summary>
        /// Gets or sets a line for monitoring
        /// </summary>
        [Caption("Gated Line")]
        [Order(2), Group("DOM", "", "DOM"), Modifier(typeof(ushort), 1, 7, 35)]
        public ushort DOMLine
        {
            get
            {
                return DataBlock.GetUInt16(96);
            }

            set
            {
                DataBlock.SetUInt16(96, value);
            }
        }

        /// <summary>
        /// Gets or sets a gated field
        /// </summary>
        [Caption("Gated Field")]
        [CaptionValueList(new string[] { "Unknown", "Field 1", "Field 2", "Both" }, new object[] { FieldType.Unknown, FieldType.Field1, FieldType.Field2, FieldType.Both })]
        [Order(1), Group("DOM", "", "DOM")]
        public FieldType DOMField
        {
            get
            {
                return (FieldType)DataBlock.GetByte(98);
            }

            set
            {
                DataBlock.SetByte(98, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a test signal
        /// </summary>
        [Caption("Signal")]
        [CaptionValueList(new string[] { "Unknown", "Multiburst", "GCR", "Cable Sweep", "Sinx" }, new object[] { SignalType.Unknown, SignalType.Multiburst, SignalType.Gcr, SignalType.CableSweep, SignalType.Sinx })]
        [Order(3), Group("DOM", "", "DOM")]
        public SignalType DOMSignal
        {
            get
            {
                // Byte 99 is the highest position this class reads or writes, so the data block
                // must be at least 100 bytes long for every property to work. Bytes 0-3 are not
                // touched by this class.
                return (SignalType)DataBlock.GetByte(99);
            }

            set
            {
                DataBlock.SetByte(99, (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets a upper bandwidth for monitoring
        /// </summary>
        [Visible(false)]
        public int BandwidthUpper
        {
            get
            {
                // This value is not backed by the data block. It always reads as 0, and anything
                // assigned is discarded. It is hidden from display through Visible(false).
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a lower bandwidth for monitoring
        /// </summary>
        [Visible(false)]
        public int BandwidthLower
        {
            get
            {
                // Like BandwidthUpper, this always reads 0 and ignores writes. No bytes of the
                // block are reserved for it.
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a noise bandwidth
        /// </summary>
        [Visible(false)]
        public uint CCNVideoNoiseBandwidth
        {
            get
            {
                // This always reads 0 and ignores writes. It has no position in the data block, so
                // setting it does not change what gets stored.
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets block type<br/>
        /// </summary>
        [Visible(false)]
        public override BlockType BlockType
        {
            // The fixed block type identifies this data block as an analog channel definition. It
            // has no setter and does not depend on the block contents.
            get { return BlockType.ChannelAnalog; }
        }
        #endregion

        #region Public override methods

        /// <summary>
        /// Creates new instance of system data
        /// </summary>
        /// <returns>system data</returns>
        public override JalsaFenData CreateNewInstance()
        {
            // The new instance gets this object's TextEncoding, so text in the copy is encoded the
            // same way. The parameterless constructor would not pass an encoding to the base
            // class.
            return new AvChannelAnalog(TextEncoding);
        }
        #endregion
    }
}
