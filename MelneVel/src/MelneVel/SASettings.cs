/*
 * Stores one set of measurement settings in a fixed-offset byte buffer (DataBuffer), read and
 * written through typed properties. It also keeps four 500-sample trace records and six marker
 * slots in memory. Settings enter through LoadFromXML and leave through WriteToXml,
 * WriteAT2000StatusUnion and ExporttoXBinFile. Writing Span or ZeroSpanValue recomputes
 * BasebandMode. That mode, with Span, then decides the trace limits rectangle, the raw measurement
 * type and how incoming traces are converted. The V1, V2, H1, H2 and FM markers built in the
 * constructor are given the same buffer offsets that the matching properties use.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MelneVel.Settings;
using MelneVel.SettingsInterfaces;
using ObroTo;
using ObroTo.Storage;
using ObroTo.Xml;
using BrariLin;
using DeviceInfo.AT2000;

namespace MelneVel
{

    /// <summary>
    /// The buffer-backed properties below occupy bytes 8 to 95, which is why
    /// MinimalDataBufferLength is 96: the last field, H2Position, is a short at 94 and ends at 96.
    /// Bytes 62 to 63 and 67 are not used by any property here.
    /// </summary>
    public class SASettings : BaseSettings, IFrequencySettings, IPeakMarkerSearch, IAudioMarkerSettings, IViewSettings, IMarkersCollection, IRawMeasurement, ISAControlSettings
    {
        /// <summary>
        /// These ushort codes belong to the AverageType API, while the buffer byte stores 255 and
        /// 254 for the same two modes. For example, setting AverageType to 65535 stores 255, and
        /// AverageString then reads "peak hold".
        /// </summary>
        public const ushort PEAK_HOLD = UInt16.MaxValue;
        public const ushort MIN_HOLD = UInt16.MaxValue - 1;
        public const ushort NO_AVERAGE = 0;

        /// <summary>
        /// The values are stored as a short at byte 30. WriteToXml writes them as the lower-case
        /// names "log", "am" and "fm", which LoadFromXML accepts back.
        /// </summary>
        public enum ZeroSpanTypes
        {
            Log = 0,
            AM = 1,
            FM = 2,
        }

        /// <summary>
        /// Traces are indexed 0 to 3 in memory, but the XML and binary exports number them 1 to 4
        /// as HardwareTraceNumber.
        /// </summary>
        protected const int MultipleTraceCount = 4;     // Number of traces present in the class

        public enum TriggerTypeValues
        {
            FreeRun = 0,
            LineTrigger = 1,
            VideoTrigger = 2
        }

        /// <summary>
        /// Only OldAverageType produces these values, by bucketing the stored Average byte; they
        /// are never written back to the buffer.
        /// </summary>
        public enum AverageTypes
        {
            NoAverage = 0,
            Average1 = 1,
            Average2 = 2,
            PeakHold = 3
        }

        /// <summary>
        /// These automatic flags and the two central frequency fields are not in the byte buffer.
        /// They persist only through the XML nodes that LoadFromXML and WriteToXml read and write.
        /// </summary>
        protected bool AutoSweepTime = false;
        protected bool AutoHorizontalTime = false;
        protected bool AutoResolutionBandwidth = false;
        protected bool AutoVideoBandwidth = false;

        protected int CentralFrequencyData;
        protected double CentralFrequencyAmplitude;

        readonly BrariLin.BinExportHelper m_Helper = new BrariLin.BinExportHelper();

        /// <summary>
        /// Six slots in a fixed order: V1, V2, H1, H2, FM, Tilt. GetMarker, SetMarker and the
        /// integer indexer all depend on this order.
        /// </summary>
        protected Marker[] mMarkers = null;

        /// <summary>
        /// Created in the constructor and re-created by LoadFromXML, so any trace data held before
        /// a load is discarded.
        /// </summary>
        protected MultipleTraceRecord[] MultipleTraces = null;

        /// <summary>
        /// Backs AudioMarkerActive and lives only in memory; neither the buffer nor the XML carries
        /// it.
        /// </summary>
        bool V1MarkerAudioActive = false;

        /// <summary>
        /// Matches the end of the highest field used here: the H2 position short at offset 94 ends
        /// at byte 96.
        /// </summary>
        protected override int MinimalDataBufferLength
        {
            get { return 96; }
        }

        public short ExternalTemperature // (°C) External temperature.
        {
            get { return DataBuffer.GetShort(8); }
            set { DataBuffer.SetShort(value, 8); }
        }

        /// <summary>
        /// Each override here writes to the base property first and then to the buffer, but the
        /// getter reads only the buffer.
        /// </summary>
        public override short Attenuator  // (dBµV)
        {
            get { return DataBuffer.GetShort(10); }
            set { base.Attenuator = value; DataBuffer.SetShort(value, 10); }
        }

        public override short IFOffset //(dBµV) Offset between video and IF levels.
        {
            get { return DataBuffer.GetShort(12); }
            set { base.IFOffset = value; DataBuffer.SetShort(value, 12); }
        }

        public override double CenterFrequency //(Hz)
        {
            get { return DataBuffer.GetDouble(14); }
            set { base.CenterFrequency = value; DataBuffer.SetDouble(value, 14); }
        }

        /// <summary>
        /// After the span is stored, the baseband mode is recomputed, because any span above zero
        /// forces log mode whatever ZeroSpanValue holds.
        /// </summary>
        public override double Span // (Hz) Span of frequencies displayed.
        {
            get { return DataBuffer.GetDouble(22); }
            set { base.Span = value; DataBuffer.SetDouble(value, 22); AdjustBaseBandMode(); }
        }

        /// <summary>
        /// Builds the marker objects and places them in their slots before the trace records exist.
        /// Bytes such as 76 and 72 for V1 are the same offsets that V1Position and V1MarkerShown
        /// use.
        /// </summary>
        public SASettings()
        {
            mMarkers = new Marker[6];
            BufferMarker V1 = new BufferMarker(eMarkerType.V1, DataBuffer);
            BufferMarker V2 = new BufferMarker(eMarkerType.V2, DataBuffer);
            BufferMarker H1 = new BufferMarker(eMarkerType.H1, DataBuffer);
            BufferMarker H2 = new BufferMarker(eMarkerType.H2, DataBuffer);
            // The lengths match the property types at those offsets: 8 bytes for the double V1 and
            // V2 positions, 2 bytes for the short H1 and H2 positions, and 1 byte for each enabled
            // flag.
            V1.PositionLength = 8;
            V1.PositionPosition = 76;
            V1.EnabledLength = 1;
            V1.EnabledPosition = 72;

            V2.PositionLength = 8;
            V2.PositionPosition = 84;
            V2.EnabledLength = 1;
            V2.EnabledPosition = 73;
            // Byte 65 is also read and written by the IsNoiseMarker property.
            V2.IsNoiseMarkerLength = 1;
            V2.IsNoiseMarkerPosition = 65;

            H1.PositionLength = 2;
            H1.PositionPosition = 92;
            H1.EnabledLength = 1;
            H1.EnabledPosition = 74;

            H2.PositionLength = 2;
            H2.PositionPosition = 94;
            H2.EnabledLength = 1;
            H2.EnabledPosition = 75;

            SetMarker(V1.MarkerType, V1);
            SetMarker(V2.MarkerType, V2);
            SetMarker(H1.MarkerType, H1);
            SetMarker(H2.MarkerType, H2);

            BufferMarker FMMarker = new BufferMarker(eMarkerType.FM, DataBuffer);
            // The FM marker position uses byte 66, the same byte as FMHorizontalMarkerPosition.
            FMMarker.PositionPosition = 66;
            FMMarker.PositionLength = 1;
            SetMarker(FMMarker.MarkerType, FMMarker);
            // The tilt marker gets no buffer offsets; its values come out of the marker itself in
            // WriteAT2000StatusUnion and in the XML.
            SetMarker(eMarkerType.Tilt, new TiltMarker());

            // Gives four empty trace records, each not present, disabled, with average 0, a
            // positive detector and no compensation.
            CreateMultipleTraceRecord();
        }

        /// <summary>
        /// The getter casts the stored short without checking it. A value outside 0 to 2 comes back
        /// as an undefined enum value, which AdjustBaseBandMode then ignores and
        /// GetRawMeasurementsType treats like Log.
        /// </summary>
        public ZeroSpanTypes ZeroSpanValue
        {
            get { return (ZeroSpanTypes)DataBuffer.GetShort(30); }
            set { DataBuffer.SetShort((short)value, 30); AdjustBaseBandMode(); }
        }

        public short VideoChannel
        {
            get { return DataBuffer.GetShort(32); }
            set { DataBuffer.SetShort(value, 32); }
        }

        public short AudioChannel
        {
            get { return DataBuffer.GetShort(34); }
            set { DataBuffer.SetShort(value, 34); }
        }

        public override short SweepTime
        {
            get { return DataBuffer.GetShort(36); }
            set { base.SweepTime = value; DataBuffer.SetShort(value, 36); }
        }

        public override double HorizontalTime
        {
            get { return DataBuffer.GetDouble(38); }
            set { base.HorizontalTime = value; DataBuffer.SetDouble(value, 38); }
        }

        /// <summary>
        /// Stored in Hz. The ISAControlSettings version of this property reads and writes it in
        /// kHz.
        /// </summary>
        public double ResolutionBandwidth
        {
            get { return DataBuffer.GetDouble(46); }
            set { DataBuffer.SetDouble(value, 46); }
        }

        public double VideoBandwidth
        {
            get { return DataBuffer.GetDouble(54); }
            set { DataBuffer.SetDouble(value, 54); }
        }

        /// <summary>
        /// Buckets the raw Average byte. For example, 0 or 1 gives NoAverage, 8 gives Average1, 50
        /// gives Average2, and 100 or more, including 254 (min hold) and 255 (peak hold), gives
        /// PeakHold.
        /// </summary>
        public AverageTypes OldAverageType
        {
            get
            {
                if ((Average == 0) || (Average == 1))
                    return AverageTypes.NoAverage;

                if ((Average > 1) && (Average < 15))
                    return AverageTypes.Average1;

                if ((Average >= 15) && (Average < 100))
                    return AverageTypes.Average2;

                return AverageTypes.PeakHold;
            }
        }

        /// <summary>
        /// The raw average byte at offset 64. The values 255 and 254 are reserved for peak hold and
        /// min hold; other values are counts, with 0 and 1 both meaning no average.
        /// </summary>
        public byte Average
        {
            get { return DataBuffer.GetByte(64); }
            set { DataBuffer.SetByte(value, 64); }
        }

        /// <summary>
        /// This text form is what the XML AverageType node holds, so it has to round-trip. A count
        /// comes back as its decimal digits, for example "8", while 0 and 1 both read as "no
        /// average".
        /// </summary>
        public string AverageString
        {
            get
            {
                switch (Average)
                {
                    case 0:
                    case 1:
                        return "no average";

                    case 255:
                        return "peak hold";

                    case 254:
                        return "min hold";

                    default:
                        return Average.ToString();
                }
            }
            set
            {
                if (value == "no average")
                {
                    Average = 0;
                }
                else if (value == "peak hold")
                {
                    Average = 255;
                }
                else if (value == "min hold")
                {
                    Average = 254;
                }
                else
                {
                    // Any text that is not a valid byte falls back to no average. For example,
                    // "300" overflows Byte.Parse and "abc" fails it, and both leave Average at 0.
                    try
                    {
                        Average = Byte.Parse(value);
                    }
                    catch (Exception)
                    {
                        Average = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the byte codes 254 and 255 into the ushort codes MIN_HOLD and PEAK_HOLD, and
        /// passes other counts through unchanged.
        /// </summary>
        public ushort AverageType
        {
            get
            {
                switch (Average)
                {
                    case 254:
                        return SASettings.MIN_HOLD;

                    case 255:
                        return SASettings.PEAK_HOLD;

                    default:
                        return Average;
                }
            }
            set
            {
                switch (value)
                {
                    case SASettings.PEAK_HOLD:
                        Average = 255;
                        break;

                    case SASettings.MIN_HOLD:
                        Average = 254;
                        break;

                    default:
                        // Any value other than the two hold codes is narrowed to a byte. In C#'s
                        // default unchecked context, a value above 255 keeps only its low 8 bits,
                        // so 300 becomes 44.
                        Average = (byte)value;
                        break;
                }
            }
        }

        public bool IsNoiseMarker
        {
            get { return DataBuffer.GetBool(65); }
            set { DataBuffer.SetBool(value, 65); }
        }

        /// <summary>
        /// Shares byte 66 with the FM marker's position.
        /// </summary>
        public byte FMHorizontalMarkerPosition
        {
            get { return DataBuffer.GetByte(66); }
            set { DataBuffer.SetByte(value, 66); }
        }

        /// <summary>
        /// Unlike the other overrides, this setter only writes the buffer. The value is used as the
        /// size of one vertical division in GetTraceLimitsRectangle.
        /// </summary>
        public override short VerticalScale
        {
            get { return DataBuffer.GetShort(68); }
            set { DataBuffer.SetShort(value, 68); }
        }

        /// <summary>
        /// Also exposed as Volume and persisted in XML as AudioPot.
        /// </summary>
        public byte AudioVolume
        {
            get { return DataBuffer.GetByte(70); }
            set { DataBuffer.SetByte(value, 70); }
        }

        /// <summary>
        /// Stored as a single byte at offset 71; the getter casts it without range checking.
        /// </summary>
        public TriggerTypeValues TriggerType
        {
            get { return (TriggerTypeValues)DataBuffer.GetByte(71); }
            set { DataBuffer.SetByte((byte)value, 71); }
        }

        /// <summary>
        /// Bytes 72 to 75 are the same bytes the four buffer markers use as their enabled flags.
        /// </summary>
        public bool V1MarkerShown
        {
            get { return DataBuffer.GetBool(72); }
            set { DataBuffer.SetBool(value, 72); }
        }

        public bool V2MarkerShown
        {
            get { return DataBuffer.GetBool(73); }
            set { DataBuffer.SetBool(value, 73); }
        }

        public bool H1MarkerShown
        {
            get { return DataBuffer.GetBool(74); }
            set { DataBuffer.SetBool(value, 74); }
        }

        public bool H2MarkerShown
        {
            get { return DataBuffer.GetBool(75); }
            set { DataBuffer.SetBool(value, 75); }
        }

        /// <summary>
        /// Bytes 76 and 84 are the same bytes the V1 and V2 buffer markers use as their positions.
        /// </summary>
        public double V1Position
        {
            get { return DataBuffer.GetDouble(76); }
            set { DataBuffer.SetDouble(value, 76); }
        }

        public double V2Position
        {
            get { return DataBuffer.GetDouble(84); }
            set { DataBuffer.SetDouble(value, 84); }
        }

        public short H1Position
        {
            get { return DataBuffer.GetShort(92); }
            set { DataBuffer.SetShort(value, 92); }
        }

        public short H2Position
        {
            get { return DataBuffer.GetShort(94); }
            set { DataBuffer.SetShort(value, 94); }
        }


        /// <summary>
        /// Replaces the whole array rather than clearing it, so anything still holding an old Trace
        /// array keeps the old data.
        /// </summary>
        private void CreateMultipleTraceRecord()
        {
            MultipleTraces = new MultipleTraceRecord[MultipleTraceCount];
            for (int i = 0; i < MultipleTraceCount; i++)
            {
                MultipleTraces[i] = new MultipleTraceRecord();
                MultipleTraces[i].Present = false;
                MultipleTraces[i].Enabled = false;
                MultipleTraces[i].AverageType = 0x0000;
                MultipleTraces[i].DetectorType = DetectorTypes.Positive;
                MultipleTraces[i].EnabledCompensation = false;
            }
        }

        /// <summary>
        /// One trace slot. Present means it holds data and controls whether the trace is exported.
        /// Enabled, EnabledCompensation, AverageType and DetectorType are the per-trace
        /// configuration written under TracesConfiguration.
        /// </summary>
        protected class MultipleTraceRecord
        {
            public const ushort PEAK_HOLD = UInt16.MaxValue;
            public const ushort MIN_HOLD = UInt16.MaxValue - 1;
            public const ushort NO_AVERAGE = 0;

            public bool Present;
            public bool Enabled;
            public bool EnabledCompensation;
            public ushort AverageType;
            public DetectorTypes DetectorType;

            /// <summary>
            /// Same text scheme as the outer AverageString, but over the full ushort range, so
            /// counts up to 65533 are kept. Here the hold modes are 65535 and 65534 rather than 255
            /// and 254.
            /// </summary>
            public String AverageString
            {
                get
                {
                    switch (AverageType)
                    {
                        case 0:
                        case 1:
                            return "no average";

                        case PEAK_HOLD:
                            return "peak hold";

                        case MIN_HOLD:
                            return "min hold";

                        default:
                            return AverageType.ToString();
                    }
                }
                set
                {
                    switch(value)
                    {
                        case "no average":
                            AverageType = 0x0000;
                            break;            

                        case "min hold":
                            AverageType = MIN_HOLD;
                            break;            

                        case "peak hold":
                            AverageType = PEAK_HOLD;
                            break;

                        default:
                            // Text that is not a valid ushort falls back to 0. For example,
                            // "70000" overflows UInt16.Parse and ends up as no average.
                            try
                            {
                                AverageType = UInt16.Parse(value);
                            }
                            catch(Exception)
                            {
                                AverageType = 0;
                            }
                            break;            
                    }
                }
            }

            /// <summary>
            /// The getter gives the lower-case enum name, for example "positive". The setter
            /// accepts only "positive" and "negative"; any other text, including null, selects
            /// Sample.
            /// </summary>
            public String DetectorString
            {
                get
                {
                    return DetectorType.ToString().ToLower();
                }
                set
                {
                    switch (value)
                    {
                        case "positive":
                            DetectorType = DetectorTypes.Positive;
                            break;

                        case "negative":
                            DetectorType = DetectorTypes.Negative;
                            break;

                        default:    // "sample"
                            DetectorType = DetectorTypes.Sample;
                            break;
                    }
                }
            }
            /// <summary>
            /// 500 samples. ExporttoXBinFile copies exactly 1000 bytes from this array, so any
            /// array assigned here must hold at least 500 shorts or Buffer.BlockCopy throws.
            /// </summary>
            public short[] Trace = new short[500];
        }

        /// <summary>
        /// Checks in priority order. Any positive span selects log mode. With a zero or negative
        /// span, the zero-span type decides. An undefined zero-span value leaves BasebandMode
        /// unchanged.
        /// </summary>
        public void AdjustBaseBandMode()
        {
            if (Span > 0 || ZeroSpanValue == ZeroSpanTypes.Log)
                BasebandMode = eBasebandMode.BB_MODE_LOG;
            else if (ZeroSpanValue == ZeroSpanTypes.AM)
                BasebandMode = eBasebandMode.BB_MODE_AM;
            else if (ZeroSpanValue == ZeroSpanTypes.FM)
                BasebandMode = eBasebandMode.BB_MODE_FM;
        }

        /// <summary>
        /// Always reports mode 0 for this settings type.
        /// </summary>
        public override short Mode
        {
            get { return 0; }
        }

        /// <summary>
        /// Writes a fixed binary record in which field order and the interleaved zero shorts define
        /// the layout. Adding, removing or reordering any write moves every later field. Marker
        /// values come from the marker slots through GetMarker, not from the buffer properties.
        /// </summary>
        public override void WriteAT2000StatusUnion(FileStream fs)
        {
            BinExportHelper h = new BinExportHelper();
            h.File = fs;

            h.WriteShort(VideoChannel);//Video channel
            h.WriteShort(AudioChannel);//Audio channel
            h.WriteDouble(Span);//Span
            h.WriteShort((short)ZeroSpanValue);//Zerospandetectionmode
            h.WriteShort(SweepTime);//sweeptime
            h.WriteShort((short)0);//sifiller
            h.WriteDouble(HorizontalTime);//Deltatime
            h.WriteShort((short)0);//doldurucu
            h.WriteDouble(ResolutionBandwidth);//Spectrometerbandwith
            h.WriteShort((short)0);//doldurucu
            h.WriteDouble(VideoBandwidth);//videofilterbandwith
            h.WriteShort((short)0);//dolduru
            h.WriteShort(VerticalScale);//Tabanoffset
            // GetMarker returns whatever object sits in the slot. After LoadFromXML these may be
            // markers built from XML rather than the buffer-bound ones from the constructor.
            h.WriteDouble(GetMarker(eMarkerType.V1).Position);//V1MarkerLinePosition
            h.WriteDouble(GetMarker(eMarkerType.V2).Position); //V2MarkerLinePosition
            h.WriteShort((short)GetMarker(eMarkerType.H1).Position);//H1MarkerLinePosition
            h.WriteShort((short)GetMarker(eMarkerType.H2).Position);//H2MarkerLinePosition
            // Booleans are written as shorts, 1 for true and 0 for false.
            h.WriteShort(GetMarker(eMarkerType.V1).Enabled ? (short)1 : (short)0);//V1Markeron
            h.WriteShort(GetMarker(eMarkerType.V2).Enabled ? (short)1 : (short)0);//V2Markeron
            h.WriteShort(GetMarker(eMarkerType.H1).Enabled ? (short)1 : (short)0);//H1Markeron
            h.WriteShort(GetMarker(eMarkerType.H2).Enabled ? (short)1 : (short)0);//H2Markeron
            // The byte is widened to a short, so peak hold is written as 255 and min hold as 254,
            // not as the ushort codes.
            h.WriteShort(Average);//Averagetype
            h.WriteShort((short)0);//doldurucu
            h.WriteShort((short)0);//doldurucu
            h.WriteShort((short)0);//doldurucu
            h.WriteShort((short)0);//doldurucu
            h.WriteShort((short)0);//doldurucu
            h.WriteShort(GetMarker(eMarkerType.V2).IsNoiseMarker ? (short)1 : (short)0);//V2_onoise
            h.WriteShort((short)TriggerType);//TriggerMode
            h.WriteByte((byte)15);//I keep attenuator unchanged
            h.SkipSpace(20);
            h.WriteShort((short)GetMarker(eMarkerType.V1).AssociatedTraceNumber);
            h.WriteShort((short)GetMarker(eMarkerType.V2).AssociatedTraceNumber);
            h.WriteShort(GetMarker(eMarkerType.V1).IsPeakSearch ? (short)1 : (short)0);
            h.WriteShort((short)GetMarker(eMarkerType.V1).PeakSearchDetectionMode);
            h.WriteShort(GetMarker(eMarkerType.V1).PeakSearchNumber);
            h.WriteShort((short)GetMarker(eMarkerType.V2).V2TrackingMode);
            h.WriteInt32(GetMarker(eMarkerType.V2).V2TrackingDelta);

            // If the Tilt slot holds no TiltMarker, a fresh TiltMarker is written in its place, so
            // the record keeps the same layout either way.
            TiltMarker TMarker = GetMarker(eMarkerType.Tilt) as TiltMarker;
            if (TMarker == null)
                TMarker = new TiltMarker();

            h.WriteShort((short)TMarker.AssociatedTraceNumber);
            h.WriteUInt32(TMarker.LowFreq);
            h.WriteUInt32(TMarker.HighFreq);
            h.WriteShort(TMarker.LowFreqLevel);
            h.WriteShort(TMarker.Tilt);

            h.FillBalance();
        }

        public override void SetVideoChannelNumber(byte VideoChannelNumber)
        {
            VideoChannel = VideoChannelNumber;
        }

        /// <summary>
        /// With no present trace, the output is just four zero bytes. Otherwise it is a header of
        /// three shorts (0, a block code and the trace count 4) followed by one record for each of
        /// the four slots, present or not.
        /// </summary>
        public override void ExporttoXBinFile(FileStream fs)
        {
            bool AtLeastOneTracePresent = false;

            // The scan stops at the first present trace. Only the presence of some trace matters
            // here, not which one.
            if (MultipleTraces != null)
                for (int i = 0; i < MultipleTraceCount; i++)
                {
                    if (MultipleTraces[i].Present)
                    {
                        AtLeastOneTracePresent = true;
                        break;
                    }
                }

            if (!AtLeastOneTracePresent)
            {
                fs.Write(new byte[4], 0, 4);
            }
            else
            {

                FileWriteHelper h = new FileWriteHelper();

                h.File = fs;
                h.WriteShort(0);
                h.WriteShort(4030); // Block 1
                h.WriteShort(MultipleTraceCount);

                for (int i = 0; i < MultipleTraceCount; i++)
                {
                    h.WriteBool(MultipleTraces[i].Present);
                    h.WriteBool(MultipleTraces[i].Enabled);
                    h.WriteBool(MultipleTraces[i].EnabledCompensation);
                    h.WriteUShort(MultipleTraces[i].AverageType);
                    h.WriteShort((short)MultipleTraces[i].DetectorType);
                    // 500 shorts times 2 bytes gives 1000 bytes. Buffer.BlockCopy copies the raw
                    // bytes in the machine's byte order.
                    byte[] arr = new byte[1000];
                    Buffer.BlockCopy(MultipleTraces[i].Trace, 0, arr, 0, 1000);
                    h.WriteBytes(arr);
                }
            }
        }

        /// <summary>
        /// Returns the plotting window as left, top, width and height. For example, with Attenuator
        /// 20, IFOffset 80, VerticalScale 10, CenterFrequency 100 MHz and Span 20 MHz, the window
        /// is left 90 MHz, top 100, width 20 MHz and height 70.
        /// </summary>
        public override AvRectangleF GetTraceLimitsRectangle()
        {
            // Uses the same condition as AdjustBaseBandMode for log mode, so the spectrum window
            // is used whenever the span is positive.
            if (Span > 0 || ZeroSpanValue == ZeroSpanTypes.Log)
            {
                int MaxAmplitude = (Attenuator + IFOffset);
                int Height = (7 * VerticalScale); // Always 7 divisions
                double Left = CenterFrequency - (Span / 2);
                return new AvRectangleF((float)Left, (float)MaxAmplitude, (float)Span, (float)Height);
            }
            else if (ZeroSpanValue == ZeroSpanTypes.AM)
            {
                // AM zero-span window: 500 points wide, from 150 down through a height of 300. It
                // matches the 150 and -300 rectangle that RawMeasurement scales by VerticalDivider
                // when converting AM traces.
                return new AvRectangleF(0.0f, 150.0f, 500.0f, 300.0f);
            }
            else
            {
                // Any zero-span value other than Log or AM, including undefined ones, gets the FM
                // window: 500 points wide, with top 100 and height 200.
                return new AvRectangleF(0.0f, 100.0f, 500.0f, 200.0f);
            }
        }

        public override System.Drawing.PointF[] GetPointsArray(ushort[] Buffer)
        {
            return null;
        }

        /// <summary>
        /// Returns the trace 0 array itself, not a copy.
        /// </summary>
        public override object GetRawMeasurements()
        {
            return MultipleTraces[0].Trace;
        }

        /// <summary>
        /// A positive span always gives the dBmV spectral type. At zero span the type follows
        /// ZeroSpanValue, and an undefined value falls back to the same TDMA type as Log.
        /// </summary>
        public override BrariLin.AT2500RawMeasurementsType GetRawMeasurementsType()
        {
            if (Span > 0)
                return AT2500RawMeasurementsType.SpectralTracedBmV;

            switch (ZeroSpanValue)
            {
                case ZeroSpanTypes.Log:
                    return AT2500RawMeasurementsType.SpectralTraceTDMA;

                case ZeroSpanTypes.AM:
                    return AT2500RawMeasurementsType.SpectralTraceAM;

                case ZeroSpanTypes.FM:
                    return AT2500RawMeasurementsType.SpectralTraceFM;

                default:
                    return AT2500RawMeasurementsType.SpectralTraceTDMA;
            }
        }

        /// <summary>
        /// Fills the object from a Settings element. The Status child provides the scalar fields,
        /// markers and trace configuration, and the sibling Record element provides trace samples.
        /// The base class loads first, and the trace records are rebuilt before any trace data is
        /// read.
        /// </summary>
        public override void LoadFromXML(XmlNode SettingsNode)
        {
            base.LoadFromXML(SettingsNode);

            XmlNode StatusNode = SettingsNode.GetNodeRef("Status");
            // The audio channel is not read from XML; it is always reset to 0.
            AudioChannel = 0;

            // The trace info channel is only overwritten for a positive channel number.
            VideoChannel = (short)StatusNode.GetNodePropertyLong("ChannelID", 0);
            if (TraceInfo != null && VideoChannel > 0)
                TraceInfo.Channel = VideoChannel.ToString();

            // Matching accepts exactly "AM", "am", "FM" and "fm". Any other spelling, including
            // "Am", and a missing node both give Log. Assigning ZeroSpanValue also recomputes the
            // baseband mode from the Span value held at that moment.
            String Type = StatusNode.GetNodePropertyString("ZeroSpanType", "log");
            switch (Type)
            {
                case "AM":
                case "am":
                    ZeroSpanValue = ZeroSpanTypes.AM;
                    break;

                case "FM":
                case "fm":
                    ZeroSpanValue = ZeroSpanTypes.FM;
                    break;

                case "log":
                default:
                    ZeroSpanValue = ZeroSpanTypes.Log;
                    break;
            }

            SweepTime = (short)StatusNode.GetNodePropertyLong("SweepTime", 30);

            AutoSweepTime = StatusNode.GetNodePropertyBool("AutoSweepTime", false);
            HorizontalTime = StatusNode.GetNodePropertyDouble("HorizontalTime", 1);
            AutoHorizontalTime = StatusNode.GetNodePropertyBool("AutoHorizontalTime", false);
            ResolutionBandwidth = StatusNode.GetNodePropertyDouble("ResolutionBandwidth", 300000);
            AutoResolutionBandwidth = StatusNode.GetNodePropertyBool("AutoResolutionBandwidth", false);
            VideoBandwidth = StatusNode.GetNodePropertyDouble("VideoBandwidth", 100000);
            AutoVideoBandwidth = StatusNode.GetNodePropertyBool("AutoVideoBandwidth", false);
            VerticalScale = (short)StatusNode.GetNodePropertyLong("VerticalScale", 10);
            // Goes through AverageString, so text that cannot be parsed quietly becomes no
            // average.
            AverageString = StatusNode.GetNodePropertyString("AverageType", "no average");
            AudioVolume = (byte)StatusNode.GetNodePropertyLong("AudioPot", 64);

            CentralFrequencyData = StatusNode.GetNodePropertyInt32("CentralFrequencyData", 0);
            CentralFrequencyAmplitude = StatusNode.GetNodePropertyDouble("CentralFrequencyAmplitude", 0);

            // Lower-cased before matching, so both the short forms "line" and "video" and the long
            // forms WriteToXml writes are accepted in any case. Any other text gives free run.
            String TriggerType = StatusNode.GetNodePropertyString("TriggerVideoLine", "free run").ToLower();
            switch (TriggerType)
            {
                case "line":
                case "line trigger":
                    this.TriggerType = TriggerTypeValues.LineTrigger;
                    break;
                case "video":
                case "video trigger":
                    this.TriggerType = TriggerTypeValues.VideoTrigger;
                    break;
                case "free run":
                default:
                    this.TriggerType = TriggerTypeValues.FreeRun;
                    break;
            }

            // Each Marker node replaces the slot for its own type through the indexer. SetMarker
            // throws for a type outside the six slots, and that exception is not caught here.
            XmlNode MarkersNode = StatusNode.GetNodeRef("Markers");
            foreach (XmlNode MarkerNode in DalraNixUtil.SelectNodes(MarkersNode, "Marker"))
            {
                IMarker LoadedMarker = Marker.FromXmlNode(MarkerNode, mMarkers);
                this[LoadedMarker.MarkerType] = LoadedMarker;
            }

            CreateMultipleTraceRecord();

            XmlNode TraceConfigurationNode = StatusNode.GetNodeRef("TracesConfiguration");

            System.Collections.IEnumerable TracesConfigurationEnumerable = DalraNixUtil.SelectNodes(TraceConfigurationNode, "Config");

            foreach (XmlNode ConfigNode in TracesConfigurationEnumerable)
            {
                // A Config node without the attribute reads as Int32.MaxValue and is skipped.
                // Numbers 1 to 4 map to indexes 0 to 3.
                int HardwareTraceNumber = (int)ConfigNode.GetNodeAttributeLong("HardwareTraceNumber", Int32.MaxValue);
                if (HardwareTraceNumber <= MultipleTraceCount)
                {
                    MultipleTraces[HardwareTraceNumber - 1].Enabled = ConfigNode.GetNodePropertyBool("Enable", false);
                    MultipleTraces[HardwareTraceNumber - 1].EnabledCompensation = ConfigNode.GetNodePropertyBool("EnableCompensation", false);
                    MultipleTraces[HardwareTraceNumber - 1].AverageString = ConfigNode.GetNodePropertyString("AverageType", "0");
                    MultipleTraces[HardwareTraceNumber - 1].DetectorString = ConfigNode.GetNodePropertyString("DetectionMode", "sample");
                }
            }

            // Trace samples sit in a Record element that is a sibling of Settings, which matches
            // the layout WriteToXml produces.
            XmlNode RecordNode = SettingsNode.ParentNode.GetNodeRef("Record");

            System.Collections.IEnumerable TracesEnumerable = DalraNixUtil.SelectNodes(RecordNode, "Trace");
            foreach (XmlNode TraceNode in TracesEnumerable)
            {
                try
                {
                    int HardwareTraceNumber = (int)TraceNode.GetNodeAttributeLong("HardwareTraceNumber", Int32.MaxValue);
                    if (HardwareTraceNumber <= MultipleTraceCount)
                    {
                        // A trace is marked present before its data is read, so a Trace node
                        // without DataSize 2 still counts as present, with all-zero samples.
                        MultipleTraces[HardwareTraceNumber - 1].Present = true;
                        if (TraceNode.GetNodeAttributeLong("DataSize", 0) == 2)
                        {
                            int i = 0;
                            // Data nodes fill samples in document order from index 0. A parse
                            // failure or a 501st sample throws, and the catch below leaves the
                            // samples read so far in place.
                            foreach(XmlNode inode in DalraNixUtil.SelectNodes(TraceNode, "Data"))
                            {
                                MultipleTraces[HardwareTraceNumber - 1].Trace[i++] = Int16.Parse(inode.InnerText);
                            }
                        }
					}
				}
                catch (System.Exception) { }
			}

            // Enumerates the configuration again now that Present flags are known, so Enable can
            // default to whether the trace has data. In this pass a missing HardwareTraceNumber
            // means trace 1, and EnableCompensation defaults to true.
            foreach( XmlNode ConfigNode in TracesConfigurationEnumerable)
            {
                try
                {
                    int HardwareTraceNumber = (int)ConfigNode.GetNodeAttributeLong("HardwareTraceNumber", 1);
                    if (HardwareTraceNumber <= MultipleTraceCount)
                    {
                        MultipleTraces[HardwareTraceNumber - 1].Enabled = ConfigNode.GetNodePropertyBool("Enable", MultipleTraces[HardwareTraceNumber - 1].Present);
                        MultipleTraces[HardwareTraceNumber - 1].EnabledCompensation = ConfigNode.GetNodePropertyBool("EnableCompensation", true);
                        MultipleTraces[HardwareTraceNumber - 1].DetectorString = ConfigNode.GetNodePropertyString("DetectionMode", "sample");
                        MultipleTraces[HardwareTraceNumber - 1].AverageString = ConfigNode.GetNodePropertyString("AverageType", "no average");
                    }
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Writes a Settings element holding the base content and a Status element, then a sibling
        /// Record element with the present traces and an inactive Measure node. LoadFromXML expects
        /// this same shape.
        /// </summary>
        public override void WriteToXml(DalraNixWriter writer)
        {
            writer.OpenTag("Settings");

            base.WriteToXml(writer);

            // Status carries fixed SubModeName, SubModeNbr and Version attributes.
            writer.OpenTag("Status", true, new DalraNixAttribute("SubModeName", "none"), new DalraNixAttribute("SubModeNbr", "none"), new DalraNixAttribute("Version", "300"));

            // A channel of zero or less is written as an empty node rather than as a number.
            if (VideoChannel > 0)
                writer.WriteNode("ChannelID", VideoChannel);
            else
                writer.WriteEmptyNode("ChannelID");

            writer.WriteNode("ZeroSpanType", ZeroSpanValue.ToString().ToLower());
            writer.WriteNode("SweepTime", SweepTime);
            writer.WriteNode("AutoSweepTime", AutoSweepTime);
            writer.WriteNode("HorizontalTime", HorizontalTime);
            writer.WriteNode("AutoHorizontalTime", AutoHorizontalTime);
            writer.WriteNode("ResolutionBandwidth", ResolutionBandwidth);
            writer.WriteNode("AutoResolutionBandwidth", AutoResolutionBandwidth);
            writer.WriteNode("VideoBandwidth", VideoBandwidth);
            writer.WriteNode("AutoVideoBandwidth", AutoVideoBandwidth);
            writer.WriteNode("VerticalScale", VerticalScale);
            writer.WriteNode("AverageType", AverageString);
            writer.WriteNode("AudioPot", AudioVolume);

            writer.WriteNode("CentralFrequencyData", CentralFrequencyData);
            writer.WriteNode("CentralFrequencyAmplitude", CentralFrequencyAmplitude);

            string Type = "free run";
            switch (TriggerType)
            {
                case TriggerTypeValues.LineTrigger:
                    Type = "line trigger";
                    break;
                case TriggerTypeValues.VideoTrigger:
                    Type = "video trigger";
                    break;
                case TriggerTypeValues.FreeRun:
                    Type = "free run";
                    break;
            }
            writer.WriteNode("TriggerVideoLine", Type);

            writer.OpenTag("TracesConfiguration");
            // Always 500, matching the fixed sample count each trace record holds.
            writer.WriteNode("BufferSize", 500);

            for (int i = 0; i < MultipleTraceCount; i++)
            {
                // Writes all four configurations with HardwareTraceNumber 1 to 4, whether or not a
                // trace is present.
                writer.OpenTag("Config", true, new DalraNixAttribute("HardwareTraceNumber", i + 1));

                writer.WriteNode("Enable", MultipleTraces[i].Enabled);
                writer.WriteNode("EnableCompensation", MultipleTraces[i].EnabledCompensation);
                writer.WriteNode("AverageType", MultipleTraces[i].AverageString);
                writer.WriteNode("DetectionMode", MultipleTraces[i].DetectorString);

                writer.CloseTag();
            }
            writer.CloseTag();
            
            // Markers are written inside Status, where LoadFromXML looks for them.
            WriterMarkerXml(writer);

            // Closes Status and then Settings, so that Record is written as their sibling.
            writer.CloseTag();
            writer.CloseTag();
            writer.OpenTag("Record");

            WriteMultipleTraceXML(writer);
            
            writer.WriteEmptyNode("Measure", new DalraNixAttribute("Active", 0));
            writer.CloseTag();
        }

        /// <summary>
        /// Writes the slots in the fixed order V1, V2, H1, H2, FM, Tilt and skips any empty slot.
        /// </summary>
        protected void WriterMarkerXml(DalraNixWriter writer)
        {
            writer.WriteComment("*** Marker section ***");
            writer.OpenTag("Markers");

            if (GetMarker(eMarkerType.V1) != null)
                GetMarker(eMarkerType.V1).WriteToXml(writer);
            if (GetMarker(eMarkerType.V2) != null)
                GetMarker(eMarkerType.V2).WriteToXml(writer);
            if (GetMarker(eMarkerType.H1) != null)
                GetMarker(eMarkerType.H1).WriteToXml(writer);
            if (GetMarker(eMarkerType.H2) != null)
                GetMarker(eMarkerType.H2).WriteToXml(writer);
            if (GetMarker(eMarkerType.FM) != null)
                GetMarker(eMarkerType.FM).WriteToXml(writer);
            if (GetMarker(eMarkerType.Tilt) != null)
                GetMarker(eMarkerType.Tilt).WriteToXml(writer);

            writer.CloseTag();
        }

        /// <summary>
        /// Only present traces are written. Each gets the DataSize 2 attribute that LoadFromXML
        /// requires before it will read samples, and then exactly 500 Data nodes.
        /// </summary>
        protected void WriteMultipleTraceXML(DalraNixWriter writer)
        {
            for (int i = 0; i < MultipleTraceCount; i++)
            {
                if (MultipleTraces[i].Present)
                {
                    writer.OpenTag("Trace", true, new DalraNixAttribute("DataSize", 2), new DalraNixAttribute("DataType", "short"), new DalraNixAttribute("HardwareTraceNumber", i + 1));
                    for (int j = 0; j < 500; j++)
                        writer.WriteNode("Data", MultipleTraces[i].Trace[j]);
                    writer.CloseTag();
                }
            }
        }

        #region implements

        /// <summary>
        /// Reads and writes only the in-memory flag, not the buffer.
        /// </summary>
        public bool AudioMarkerActive
        {	
            get { return V1MarkerAudioActive; }
            set { V1MarkerAudioActive = value; }
        }

        /// <summary>
        /// Another name for AudioVolume, so it reads and writes buffer byte 70.
        /// </summary>
        public byte Volume
        {	
            get { return AudioVolume; }
            set { AudioVolume = value; }
        }


        /// <summary>
        /// Passed to every peak search below to choose positive or negative peaks. It is held in
        /// memory only and starts as true.
        /// </summary>
        public virtual bool PeakDetectPositive
        {	
            get { return mPeakDetectPositive; }
            set { mPeakDetectPositive = value; }
        }

        protected bool mPeakDetectPositive = true;

        /// <summary>
        /// Searches the whole of trace 0, indexes 0 to 499, for the peak of the given rank.
        /// </summary>
        public virtual short GetPeakPosition(byte Rank)
        {
            return GetPeakPosition(0, 499, Rank, PeakDetectPositive, EPeakSearchMethod.PEAK_SEARCH_HIGHEST, MultipleTraces[0].Trace);
        }

        /// <summary>
        /// Clamps the upper bound to 499 so that a cursor past the end still searches the whole
        /// trace. For example, 600 searches 0 to 499 next to the left.
        /// </summary>
        public virtual short GetLeftPeakPosition(short CurrentPosition)
        {
            return GetPeakPosition(0, Math.Min(CurrentPosition, (short)499), 0, PeakDetectPositive, EPeakSearchMethod.PEAK_SEARCH_NEXT_LEFT, MultipleTraces[0].Trace);
        }

        /// <summary>
        /// Clamps the lower bound to 0, so a negative cursor such as -5 searches 0 to 499 next to
        /// the right.
        /// </summary>
        public virtual short GetRightPeakPosition(short CurrentPosition)
        {
            return GetPeakPosition(Math.Max(CurrentPosition, (short)0), 499, 0, PeakDetectPositive, EPeakSearchMethod.PEAK_SEARCH_NEXT_RIGHT, MultipleTraces[0].Trace);
        }

        #endregion

        #region IMarkersCollection Members

        /// <summary>
        /// Indexes the slot array directly, so 0 to 5 follow the order V1, V2, H1, H2, FM, Tilt.
        /// Any other number throws IndexOutOfRangeException.
        /// </summary>
        IMarker IMarkersCollection.this[int MarkerNumber]
        {
            get { return mMarkers[MarkerNumber]; }
        }

        /// <summary>
        /// Any type outside the six slots returns null instead of throwing, unlike SetMarker.
        /// </summary>
        public virtual Marker GetMarker(eMarkerType Marker)
        {
            switch (Marker)
            {
                case eMarkerType.V1:
                    return mMarkers[0];

                case eMarkerType.V2:
                    return mMarkers[1];

                case eMarkerType.H1:
                    return mMarkers[2];

                case eMarkerType.H2:
                    return mMarkers[3];

                case eMarkerType.FM:
                    return mMarkers[4];

                case eMarkerType.Tilt:
                    return mMarkers[5];

                default:
                    return null;
            }
        }

        /// <summary>
        /// Overwrites the slot for the given type. An unsupported type throws, so the slot array
        /// cannot grow.
        /// </summary>
        public virtual void SetMarker(eMarkerType MarkerType, Marker NewMarker)
        {
            switch (MarkerType)
            {
                case eMarkerType.V1:
                    mMarkers[0] = NewMarker;
                    break;

                case eMarkerType.V2:
                    mMarkers[1] = NewMarker;
                    break;

                case eMarkerType.H1:
                    mMarkers[2] = NewMarker;
                    break;

                case eMarkerType.H2:
                    mMarkers[3] = NewMarker;
                    break;

                case eMarkerType.FM:
                    mMarkers[4] = NewMarker;
                    break;

                case eMarkerType.Tilt:
                    mMarkers[5] = NewMarker;
                    break;

                default:
                    throw new Exception("Invalid Marker Type");
            }
        }

        /// <summary>
        /// The setter casts to Marker, so assigning an IMarker that is not a Marker throws
        /// InvalidCastException.
        /// </summary>
        public IMarker this[eMarkerType MarkerType] 
        {
            get { return GetMarker(MarkerType); }
            set { SetMarker(MarkerType, (Marker)value); }
        }

        #endregion

        #region IRawMeasurement Members

        /// <summary>
        /// Both getter and setter work on trace 0 only.
        /// </summary>
        public virtual object RawMeasurement
        {
            get
            {
                return MultipleTraces[0].Trace;
            }
            set
            {
                // In log mode the given array is stored by reference, so later changes to the
                // caller's array show up in trace 0. In AM and FM modes the converter's result is
                // stored instead.
                if (value is short[])
                {
                    switch (BasebandMode)
                    {
                        case eBasebandMode.BB_MODE_AM:
                            // The rectangle is the same AM window as GetTraceLimitsRectangle,
                            // scaled by VerticalDivider and with a negative height.
                            MultipleTraces[0].Trace = UnitsConversion.AT2000TraceConverter.GetdBmVFromAmplitude((short[])value, new AvRectangleF(0.0f, 150 * VerticalDivider, 500.0f, -300 * VerticalDivider));
                            break;

                        case eBasebandMode.BB_MODE_FM:
                            MultipleTraces[0].Trace = UnitsConversion.AT2000TraceConverter.GetdBmVFromAmplitude((short[])value, new AvRectangleF(0.0f, 100 * VerticalDivider, 500.0f, -200 * VerticalDivider));
                            break;

                        case eBasebandMode.BB_MODE_LOG:
                        default:
                            MultipleTraces[0].Trace = (short[])value;
                            break;
                    }
                    MultipleTraces[0].Present = true;
                }
                else if (value is ITraceProvider)
                {
                    // Same mode handling as the short[] branch, applied to the array the provider
                    // returns.
                    switch (BasebandMode)
                    {
                        case eBasebandMode.BB_MODE_AM:
                            MultipleTraces[0].Trace = UnitsConversion.AT2000TraceConverter.GetdBmVFromAmplitude(((ITraceProvider)value).GetTrace(), new AvRectangleF(0.0f, 150 * VerticalDivider, 500.0f, -300 * VerticalDivider));
                            break;

                        case eBasebandMode.BB_MODE_FM:
                            MultipleTraces[0].Trace = UnitsConversion.AT2000TraceConverter.GetdBmVFromAmplitude(((ITraceProvider)value).GetTrace(), new AvRectangleF(0.0f, 100 * VerticalDivider, 500.0f, -200 * VerticalDivider));
                            break;

                        case eBasebandMode.BB_MODE_LOG:
                        default:
                            MultipleTraces[0].Trace = ((ITraceProvider)value).GetTrace();
                            break;
                    }
                    MultipleTraces[0].Present = true;
                }
                else
                {
                    // Any other value, including null, only clears the present flag; the old
                    // samples stay in the array.
                    MultipleTraces[0].Present = false;
                }
            }
        }

        #endregion

        #region ISAControlSettings Members

        /// <summary>
        /// The control interface sees only trace 0's detector.
        /// </summary>
        DetectorTypes ISAControlSettings.Detector
        {
            get { return MultipleTraces[0].DetectorType; }
            set { MultipleTraces[0].DetectorType = value; }
        }

        /// <summary>
        /// Exposed in kHz and truncated. For example, 300000 Hz reads as 300 and 1500 Hz reads as
        /// 1. Setting 300 stores 300000 Hz.
        /// </summary>
        int ISAControlSettings.ResolutionBandwidth
        {
            get { return (int)(ResolutionBandwidth / 1000); }
            set { ResolutionBandwidth = value * 1000.0; }
        }

        int ISAControlSettings.VideoBandwidth
        {
            get { return (int)(VideoBandwidth / 1000); }
            set { VideoBandwidth = value * 1000.0; }
        }

        /// <summary>
        /// Writes through the SweepTime override, so the base property and buffer byte 36 both
        /// change.
        /// </summary>
        short ISAControlSettings.SweepTime
        {
            get { return SweepTime; }
            set { SweepTime = value; }
        }

        /// <summary>
        /// These three flags map straight onto the in-memory automatic fields that WriteToXml
        /// persists.
        /// </summary>
        public bool AutomaticVideoBandwidth
        {
            get { return AutoVideoBandwidth; }
            set { AutoVideoBandwidth = value; }
        }

        public bool AutomaticResolutionBandwidth
        {
            get { return AutoResolutionBandwidth; }
            set { AutoResolutionBandwidth = value; }
        }

        public bool AutomaticSweeptime
        {
            get { return AutoSweepTime; }
            set { AutoSweepTime = value; }
        }

        #endregion

    }
}
