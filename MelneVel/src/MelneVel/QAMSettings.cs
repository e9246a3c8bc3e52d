/*
 * Holds the QAM test settings and the last recorded QAM measurements, and moves them between an
 * XML document, two binary export records and channel-plan entries. Scalar settings live in the
 * inherited DataBuffer at the byte offsets listed in eData, summary measures sit in private
 * fields, and the trace itself sits in one shared byte array, m_QamData, whose record size depends
 * on SubMode. The nested EqualizerData_T, ConstellationData_T and StatisticsData_T types keep no
 * data of their own: each element they hand out computes an offset into that array on every
 * access, so only the view matching the current SubMode reads it correctly. LoadFromXML sets
 * SubMode and sizes the array before filling it, and WriteToXml, WriteAT2000StatusUnion and
 * WriteQAMMeasures then read the same state back out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Xml;
using ObroTo;
using ObroTo.Xml;
using MelneVel.Settings;
using BrariLin;
using SystemFile;
using SystemFile.ChannelPlan;
using MelneVel.SettingsInterfaces;

namespace MelneVel
{
    /// <summary>
    /// Paramètres de l'application QAM
    /// </summary>
    public class QAMSettings : BaseSettings, ISingleChannelSettings, IMarkersCollection
    {
        #region Internal declarations

        // Correspondance entre le choix du test effectué et le nom correspondant (identique à V4.0A)
        private string[] SubModesName = new string[] { "Constellation", "Statistic", "Equalizing", "Diagnostic" };

        /// <summary>
        /// Text form of each EqualizerViewMode, indexed by the enum value: WriteToXml writes
        /// EqualizerViewModeLookup[(byte)EqualizerSubMode] and LoadFromXML looks the text up in the
        /// same table, so the order here must follow the enum, e.g. GroupDelay = 4 pairs with the
        /// last entry.
        /// </summary>
        private string[] EqualizerViewModeLookup = new string[] {   "unknown", // 0
                                                                    "tap", // 1
                                                                    "all", // 2
                                                                    "enlarged frequency response", // 3
                                                                    "enlarged group delay" }; // 4

        /// <summary>
        /// Text for each QAMPolarities value in enum order; Polarity 1, Reverse, is saved as the
        /// second entry and read back through the same table.
        /// </summary>
        private string[] QAMPolaritiesLookup = new string[] { "normal", "reverse", "automatic" };

        BrariLin.BinExportHelper m_Helper = new BinExportHelper();

        // Variables non mappées à des propriétés exposées

        private bool MpegASIOutput = false;

        /// <summary>
        /// NSE
        /// </summary>
        private int EqualizerState = 0;

        /// <summary>
        /// Eight zoom path entries, saved as ZoomPath elements with ID 0 to 7. Slots 0 and 1 also
        /// mirror FirstLevelZoomQuadrant and SecondLevelZoomQuadrant, whose accessors copy the
        /// DataBuffer byte into them on every get or set.
        /// </summary>
        private int[] ZoomPath = new int[8];

        /// <summary>
        /// Raw trace storage shared by all three nested views. PrepareDataForQAM replaces it with a
        /// zero-filled array of ElementSize times the item count; Tap, Point and Measure read and
        /// write it through BitConverter in the machine's byte order, and WriteQAMMeasures copies
        /// it out as is.
        /// </summary>
        private byte[] m_QamData = null;
        /// <summary>
        /// Number of records in m_QamData, not bytes. Both enumerators stop at this count and the
        /// constellation and statistics indexers return null outside 0 to m_nLength - 1; for the
        /// equalizer it equals the pre-tap count plus the post-tap count.
        /// </summary>
        private int m_nLength = 0;

        /// <summary>
        /// Nombre de points pour le NSE
        /// </summary>
        internal byte m_nPreTaps = 8;
        /// <summary>
        /// Nombre de post-taps pour le NSE
        /// </summary>
        internal byte m_nPostTaps = 24;
        /// <summary>
        /// SymbolLock mesurée.
        /// </summary>
        public  bool SymbolLock = false;
        /// <summary>
        /// FECLock mesuré.
        /// </summary>
        public  bool FECLock = false;
        /// <summary>
        /// Verrouillage détecté
        /// </summary>
        public  bool MpegLock = false;

        // Valeurs de réception globales
        /// <summary>
        /// Taux d'erreur avant décodage FEC
        /// </summary>
        private float BERPre = 0;
        /// <summary>
        /// TEB après décodage FEC
        /// </summary>
        private float BERPost = 0;
        /// <summary>
        /// Summary measures read from the Record/Measure node by LoadFromXML and written back there
        /// by WriteToXml; WriteQAMMeasures also puts them in its trailing block. The per-record
        /// statistics inside m_QamData are kept apart from these.
        /// </summary>
        private short mer = 0;
        private short enm = 0;
        private short evm = 0;
        private uint es = 0;
        private uint ses = 0;
        private uint sdp = 0;
        private uint sut = 0;
        private uint ElapsedSeconds = 0;
        private float BerPreAverage = 0;
        private float BerPostAverage = 0;

        /// <summary>
        /// Measured symbol rate, taken from the RSymbolRate node of Record/Measure.
        /// IdealSymbolRate, the target value, is a different number held in DataBuffer; both binary
        /// writers emit this measured one.
        /// </summary>
        private uint RealSymbolRate = 0;
        /// <summary>
        /// Module détecté
        /// </summary>
        private byte Module = 0;

        #endregion

        #region Variables exposées

        /// <summary>
        /// Temps écoulé pour la mesure
        /// </summary>
        public uint ElapsedTime = 0;

        /// <summary>
        /// Profondeur du FIFO
        /// </summary>
        public ushort FIFOLength = 8096;
        /// <summary>
        /// Définition des marqueurs pour les courbes de Group Delay
        /// </summary>
        public Marker[] GroupDelayMarkers = new Marker[4];
        /// <summary>
        /// Définition des marqueurs pour les courbes de Frequency Response
        /// </summary>
        public Marker[] FrequencyResponseMarkers = new Marker[4];
        /// <summary>
        /// Données pour l'equalizer
        /// </summary>
        public EqualizerData_T Equalizer_PreTaps = null;
        /// <summary>
        /// Données pour l'equalizer
        /// </summary>
        public EqualizerData_T Equalizer_PostTaps = null;
        /// <summary>
        /// Sous mode equalizer
        /// </summary>
        public EqualizerViewMode EqualizerSubMode = EqualizerViewMode.All;

        /// <summary>
        /// Group delay scale parameter.
        /// Specify the maximum level of the vertical scale.
        /// Defaul is 10ns/div
        /// </summary>
        public ushort GroupDelayVerticalScale = 10;

        /// <summary>
        /// Group delay reference offset parameter.
        /// Specify the minimum level of the vertical scale
        /// Default is 0 ns
        /// </summary>
        public short GroupDelayVerticalOffset = 0;

        #region Regroupement des données QAM par SubMode
		/// <summary>
		/// Données de constellation
		/// </summary>
		public ConstellationData_T Constellation_Points = null;
		/// <summary>
		/// Données de statistique
		/// </summary>
		public StatisticsData_T Statistics_Measures = null;

		#endregion
		#endregion EndOf_Variables_exposées

		#region Paramètres QAM

		/// <summary>
		/// Text for each QamStandards value, in enum order; the seven entries pair with the seven
		/// enum members, so QamStandard 2, J83_Annex_B, is saved as the third string.
		/// </summary>
		private string[] Standards = new string[] { "no fec decoding",
                                                    "j83 annexe a",
                                                    "j83 annexe b",
                                                    "j83 annexe c",
                                                    "no fec decoding 6 mhz",
                                                    "no fec decoding 8 mhz",
                                                    "upstream qam16" };

        /// <summary>
        /// Ten entries in the order of QamModulations; WriteToXml indexes this table with
        /// (byte)Modulation, so Modulation must stay below 10 for the save to succeed.
        /// </summary>
        private string[] Modulations = new string[] { "qpsk",
                                                      "qam16",
                                                      "qam32",
                                                      "qam64", 
                                                      "qam128", 
                                                      "qam256", 
                                                      "fsk", 
                                                      "bpsk", 
                                                      "vsb8", 
                                                      "vsb16" };

        /// <summary>
        /// Table indexed by the Module byte; LoadFromXML passes index 2 as the default for
        /// HardwareModule, and WriteToXml indexes the table with Module directly, so Module must
        /// stay in 0 to 2.
        /// </summary>
        private string[] Modules = new string[] {"Unknown", "telsey", "draroren" };

        /// <summary>
        /// Text for ConstellationFilterTypes in enum order, e.g. Cyclic = 1 is saved as the second
        /// entry.
        /// </summary>
        private string[] FiltersLookup = new string[] { "continuous", 
                                                        "cyclic", 
                                                        "time filter" };

        /// <summary>
        /// Text for the EqualizerState field, which holds an index into this table; LoadFromXML
        /// defaults it to 0 and WriteToXml writes EqualizerStateLookup[EqualizerState], so the
        /// field must stay in 0 to 3.
        /// </summary>
        private string[] EqualizerStateLookup = new string[] { "off", 
                                                               "unfreeze", 
                                                               "freeze", 
                                                               "special" };
	#endregion
        #region Internal constructor

        /// <summary>
        /// Creates the three views over m_QamData with this instance as their parent, so they
        /// follow any later reallocation of the array. It then fills all four slots of both marker
        /// arrays with fresh markers, V1, V2, H1 and H2 at slots 0 to 3, so GetMarker and the
        /// status writer find a marker in each slot until SetMarker replaces one.
        /// </summary>
        public QAMSettings()
        {
            Equalizer_PreTaps = new EqualizerData_T(this, true);
            Equalizer_PostTaps = new EqualizerData_T(this, false);
            
            Constellation_Points = new ConstellationData_T(this);
            Statistics_Measures = new StatisticsData_T(this);

            FrontEndOutput = eFrontEndOutput.OUTPUT_LOGAMP;

            // Initialisation des marqueurs par défaut
            SetMarker(eMarkerType.V1, EqualizerViewMode.GroupDelay, new Marker(eMarkerType.V1));
            SetMarker(eMarkerType.V2, EqualizerViewMode.GroupDelay, new Marker(eMarkerType.V2));
            SetMarker(eMarkerType.H1, EqualizerViewMode.GroupDelay, new Marker(eMarkerType.H1));
            SetMarker(eMarkerType.H2, EqualizerViewMode.GroupDelay, new Marker(eMarkerType.H2));
            SetMarker(eMarkerType.V1, EqualizerViewMode.FrequencyResponse, new Marker(eMarkerType.V1));
            SetMarker(eMarkerType.V2, EqualizerViewMode.FrequencyResponse, new Marker(eMarkerType.V2));
            SetMarker(eMarkerType.H1, EqualizerViewMode.FrequencyResponse, new Marker(eMarkerType.H1));
            SetMarker(eMarkerType.H2, EqualizerViewMode.FrequencyResponse, new Marker(eMarkerType.H2));
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Initialisation des données
        /// </summary>
        /// <param name="NumberOfItem"></param>
        /// <param name="DataSubMode"></param>
        /// <returns></returns>
        private bool PrepareDataForQAM(int NumberOfItem, QAMSubModes DataSubMode)
        {
            // SubMode is set first because ElementSize is derived from it; with Statistics the
            // records are 54 bytes, so 10 items allocate 540 bytes.
            SubMode = DataSubMode;
            // For Diagnostic and every sub mode other than 0 to 2, ElementSize is 0: nothing is
            // allocated, m_QamData and m_nLength keep their old values, and false is returned.
            if (ElementSize > 0)
            {
                m_QamData = new byte[ElementSize * NumberOfItem];
                m_nLength = NumberOfItem;
                return true;
            }
            return false;
        }
        #endregion

        #region Obligatory Interface implementation
        /// <summary>
        /// The tap counts fix the equalizer layout in m_QamData: pre-taps first, then post-taps,
        /// four bytes each.
        /// </summary>
        public byte NbPreTaps { get { return m_nPreTaps; } }
        public byte NbPostTaps { get { return m_nPostTaps; } }
        #region BaseSettings Members

        protected override int MinimalDataBufferLength
        {
            get
            {
                return 56;
            }
        }

        public override short Mode
        {
            get
            {
                return 15;
            }
        }

        /// <summary>
        /// Writes the QAM status record to fs at its current position through a fresh
        /// BinExportHelper. The order and width of the writes form the record layout, so inserting,
        /// removing or resizing one write shifts every later field. The equalizer marker block is
        /// written only in the Equalizer sub mode; FillBalance is then called in every sub mode.
        /// </summary>
        public override void WriteAT2000StatusUnion(FileStream fs)
        {
            // fs must be open; the assertion is checked only in debug builds.
            Debug.Assert(fs != null);
            BinExportHelper Helper = new BinExportHelper();
            Helper.File = fs;
            Helper.WriteShort((short)204);
            Helper.SkipSpace(16);
            // The mode byte is written as the literal 15, the same value the Mode property
            // returns.
            Helper.WriteByte((byte)15);
            Helper.WriteBool(StartStatistics);
            Helper.WriteByte(0);
            Helper.WriteByte(Module);
            Helper.WriteShort(Attenuation);
            Helper.WriteUShort((ushort)ChannelNumber);
            Helper.WriteByte((byte)SubMode);
            Helper.WriteByte((byte)Modulation);
            Helper.WriteByte((byte)Polarity);
            Helper.WriteBool(NoiseNearNoiseCorrection);
            Helper.WriteByte((byte)QamStandard);
            Helper.WriteUInt32(RealSymbolRate);
            Helper.WriteUShort((ushort)LengthOfStatistics);
            Helper.WriteByte((byte)SESThreshold);
            Helper.WriteBool(SymbolLock);
            Helper.WriteBool(FECLock);
            Helper.WriteBool(MpegLock);
            Helper.WriteBool(UseChannelPlan);
            // The status record carries ElapsedTime, while WriteQAMMeasures carries the separate
            // ElapsedSeconds value.
            Helper.WriteUInt32(ElapsedTime);
            Helper.WriteBool(DisplayGrid);
            Helper.WriteBool(DisplayTemplate);
            Helper.WriteUShort(FIFOLength);
            Helper.WriteByte((byte)FilterType);
            Helper.WriteByte(ZoomLevel);
            // Reading the two zoom quadrant properties here also copies their DataBuffer bytes
            // into ZoomPath[0] and ZoomPath[1].
            Helper.WriteByte(FirstLevelZoomQuadrant);
            Helper.WriteByte(SecondLevelZoomQuadrant);
            Helper.SkipSpace(6);
            Helper.WriteUInt32(IdealSymbolRate);
            Helper.WriteUShort(MERThreshold);
            Helper.WriteFloat(BERPreThreshold);
            Helper.WriteFloat(BERPostThreshold);
            Helper.WriteUInt32((uint)1); // with new bin file.

            // Marker block layout: the view mode as a 32-bit value, the group delay scale and
            // offset, then four groups of two markers in the order group delay vertical, group
            // delay horizontal, frequency response vertical, frequency response horizontal, each
            // marker as a flag followed by a 4-byte value.
            if (SubMode == QAMSubModes.Equalizer)
            {
                Helper.WriteUInt32((uint)EqualizerSubMode);
                Helper.WriteUShort(GroupDelayVerticalScale);
                Helper.WriteShort(GroupDelayVerticalOffset);
                Marker mark = null;
                // Vertical markers go out as 32-bit integers. A missing marker is written as a
                // false flag and a zero so the block keeps the same size whatever markers exist.
                for (int i = 0; i < 2; i++)
                {
                    if ((mark = GetMarker(GroupDelayMarkers, MarkerOrientation.Vertical, i)) != null)
                    {
                        Helper.WriteBool(mark.Enabled);
                        Helper.WriteUInt32((uint)mark.Position);
                    }
                    else
                    {
                        Helper.WriteBool(false);
                        Helper.WriteUInt32(0);
                    }
                }
                // Horizontal group delay markers keep fractional positions by going out as floats.
                for (int i = 0; i < 2; i++)
                {
                    if ((mark = GetMarker(GroupDelayMarkers, MarkerOrientation.Horizontal, i)) != null)
                    {
                        Helper.WriteBool(mark.Enabled);
                        Helper.WriteFloat((float)mark.Position);
                    }
                    else
                    {
                        Helper.WriteBool(false);
                        Helper.WriteFloat(0);
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    if ((mark = GetMarker(FrequencyResponseMarkers, MarkerOrientation.Vertical, i)) != null)
                    {
                        Helper.WriteBool(mark.Enabled);
                        Helper.WriteUInt32((uint)mark.Position);
                    }
                    else
                    {
                        Helper.WriteBool(false);
                        Helper.WriteUInt32(0);
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    if ((mark = GetMarker(FrequencyResponseMarkers, MarkerOrientation.Horizontal, i)) != null)
                    {
                        Helper.WriteBool(mark.Enabled);
                        // Positions with a magnitude above 1000 are divided by 1000 before
                        // writing, e.g. 3000 goes out as 3 and -3000 as -3, while 800 goes out as
                        // 800; exactly 1000 is not divided.
                        if (Math.Abs(mark.Position) > 1000)
                        {
                            // valeur en Hz                            
                            Helper.WriteFloat((float)(mark.Position / 1000));
                        }
                        else
                        {
                            // valeur en kHz
                            Helper.WriteFloat((float)mark.Position);
                        }
                    }
                    else
                    {
                        Helper.WriteBool(false);
                        Helper.WriteFloat(0);
                    }
                }
                // A fixed 32-bit word ends the marker block after the eight markers.
                Helper.WriteUInt32((uint)123456789);
            }
            Helper.FillBalance();
        }
       
        /// <summary>
        /// Returns the iIndex-th marker, counting from 0, among the entries of Markers whose
        /// Orientation matches, in array order. The post-increment compares the count before adding
        /// one: with slots V1, V2, H1, H2, Horizontal and index 1 skip H1 at count 0 and return H2
        /// at count 1. A null array or too few matching markers gives null, which the status writer
        /// turns into a disabled zero entry.
        /// </summary>
        private Marker GetMarker(Marker[] Markers, MarkerOrientation orientation, int iIndex)
        {
            Marker mark = null;
            int idx = 0;
            if (Markers != null)
            {
                foreach (Marker m in Markers)
                {
                    if (m.Orientation == orientation)
                    {
                        if (idx++ == iIndex)
                        {
                            mark = m;
                            break;
                        }
                    }
                }
            }            
            return mark;
        }

        #endregion

        #region ISingleChannelSettings Members

        /// <summary>
        /// Stores the number in the channel byte of DataBuffer at offset 30; no frequency is
        /// derived from it here.
        /// </summary>
        public override void SetVideoChannelNumber(byte VideoChannelNumber)
        {
            // Set channel number
            ChannelNumber = VideoChannelNumber;
        }

        /// <summary>
        /// Alias of Frequency, so the base class and ReadSettingsFromChannel both reach the double
        /// stored at DataBuffer offset 22.
        /// </summary>
        public override double CenterFrequency
        {
            get
            {
                return Frequency;
            }
            set
            {
                Frequency = value;
            }
        }

        #endregion

        /// <summary>
        /// The generic bin export is refused for this mode; the class reports the QAM bin export
        /// instead, whose data is written by WriteQAMMeasures.
        /// </summary>
        public override bool CanExportToBinFile()
        {
            return false;
        }

        public override bool CanExportToQAMBinFile()
        {
            return true;
        }

        /// <summary>
        /// Writes the trace record from position 0: a zero short, the record count m_nLength, the
        /// record size ElementSize, the raw bytes of m_QamData, then the summary block. The raw
        /// part is count times size, e.g. 10 statistics records give 10 * 54 = 540 bytes.
        /// m_nLength, ElementSize and m_QamData therefore have to describe the same buffer, which
        /// holds when SubMode has not changed since PrepareDataForQAM ran.
        /// </summary>
        public override void WriteQAMMeasures(FileStream fs)
        {
            BinExportHelper Helper = new BinExportHelper();
            Helper.TargetPosition = 0;
            Helper.File = fs;
            Helper.WriteShort(0);
            Helper.WriteShort((short)m_nLength);
            Helper.WriteShort(ElementSize);
            Helper.WriteBytes(m_QamData);
            Helper.WriteByte((byte)SubMode);
            Helper.WriteByte((byte)Polarity);
            Helper.WriteShort(Attenuation);
            Helper.WriteUInt32(RealSymbolRate);
            Helper.WriteFloat(BERPre);
            Helper.WriteFloat(BERPost);
            Helper.WriteShort(mer);
            Helper.WriteShort(enm);
            Helper.WriteShort(evm);
            Helper.WriteUInt32(es);
            Helper.WriteUInt32(ses);
            Helper.WriteUInt32(sdp);
            Helper.WriteUInt32(sut);
            Helper.WriteBool(SymbolLock);
            Helper.WriteBool(FECLock);
            Helper.WriteBool(MpegLock);
            // One byte is left between the three lock flags and ElapsedSeconds.
            Helper.SkipSpace(1);
            Helper.WriteUInt32(ElapsedSeconds);
            Helper.WriteFloat(BerPreAverage);
            Helper.WriteFloat(BerPostAverage);
            Helper.FillBalance();
        }

        /// <summary>
        /// Bytes per record in m_QamData for the current SubMode. The 4 for constellations and
        /// equalizer matches Point and Tap, two shorts each, and the 54 for statistics matches
        /// Measure, whose last field, BerPostAvg, spans bytes 50 to 53. Any other sub mode has no
        /// record layout and yields 0.
        /// </summary>
        internal short ElementSize
        {
            get
            {
                switch (SubMode)
                {
                    case QAMSubModes.Constellations:
                        return 4;
                    case QAMSubModes.Equalizer:
                        return 4;
                    case QAMSubModes.Statistics:
                        return 54;
                    case QAMSubModes.Diagnostic:
                    default:
                        return 0;
                }                
            }
        }


        /// <summary>
        /// Diagnostic and every sub mode outside the three with a trace layout report QAMQIA.
        /// </summary>
        public override AT2500RawMeasurementsType GetRawMeasurementsType()
        {
            switch (SubMode)
            {
                case QAMSubModes.Constellations:
                    return AT2500RawMeasurementsType.QAMConst;
                case QAMSubModes.Equalizer:
                    return AT2500RawMeasurementsType.QAMEqualizer;
                case QAMSubModes.Statistics:
                    return AT2500RawMeasurementsType.QAMStatistics;
                case QAMSubModes.Diagnostic:
                default:
                    return AT2500RawMeasurementsType.QAMQIA;
            }
        }

        #region XML Management
        /// <summary>
        /// Load the XML data
        /// </summary>
        /// <param name="SettingsNode"></param>
        public override void LoadFromXML(XmlNode SettingsNode)
        {
            // Reads in this order: general parameters, Status settings, markers, the trace of the
            // loaded sub mode, then the summary measures. The order matters: SubMode must be set
            // before the trace switch picks a layout, the tap counts before the equalizer buffer
            // is sized, and Attenuator before statistics records copy it.
            base.LoadFromXML(SettingsNode);

            // Reading general parameters.
            XmlNode GlobalStatus = DalraNixUtil.GetNodeRef(SettingsNode, "GlobalStatus");
            Frequency = DalraNixUtil.GetNodePropertyDouble(GlobalStatus, "CentralFrequency", 0);
            // 30 is passed as the default attenuation.
            Attenuator = (short)DalraNixUtil.GetNodePropertyLong(GlobalStatus, "Attenuator", 30L);

            // Reading state.
            XmlNode Status = DalraNixUtil.GetNodeRef(SettingsNode, "Status");
            // SubModeNbr is an attribute of Status, written by WriteToXml after clamping to 0 to
            // 3. The number read here is cast to QAMSubModes without a range check, and it also
            // selects the trace layout below.
            SubMode = (QAMSubModes)DalraNixUtil.GetNodeAttributeLong(Status, "SubModeNbr", (long)QAMSubModes.Constellations);


            // Reading channel configuration.
            long wChannel = DalraNixUtil.GetNodePropertyLong(Status, "ChannelID", 0L);
            // The same ChannelID is narrowed two ways: ChannelNumber keeps only the low byte while
            // TraceInfo gets the text of the short, so 300 stores 44 in ChannelNumber but reports
            // "300" as the trace channel. A zero or negative value leaves TraceInfo.Channel
            // unchanged.
            ChannelNumber = (byte)wChannel;
            short chnb = (short)wChannel;
            if (TraceInfo != null && chnb > 0)
                TraceInfo.Channel = chnb.ToString();

            // Réception des points NSE et des modes d'utilisations
            m_nPreTaps = (byte)DalraNixUtil.GetNodePropertyInt(Status, "FFEEqualizerLenght", 8);
            // Together with the pre-tap count just above, this sizes the equalizer trace read
            // below. The default passed here is 16, whereas the field starts at 24, so a file
            // without DFEEqualizerLenght yields 16 post-taps.
            m_nPostTaps = (byte)DalraNixUtil.GetNodePropertyInt(Status, "DFEEqualizerLenght", 16);
            // EqualizerState keeps the table index, which WriteToXml uses to write the text back.
            EqualizerState = (int)DalraNixUtil.GetNodePropertyStringLookup(Status, "EqualizerState", EqualizerStateLookup, 0);
            MpegASIOutput = DalraNixUtil.GetNodePropertyBool(Status, "MpegASIOutput", false);
            Module = (byte)DalraNixUtil.GetNodePropertyStringLookup(Status, "HardwareModule",
                                                                    Modules, 2);

            // Reading modulation.
            Modulation = (QamModulations)DalraNixUtil.GetNodePropertyStringLookup(Status, "ModulationType",
                                                                                Modulations, (int)QamModulations.QAM64);
            // Text lookups map the stored string to its index in the table beside it, with the
            // enum value given as default; this pairs with WriteToXml, which writes table[value].
            Polarity = (QAMPolarities)DalraNixUtil.GetNodePropertyStringLookup(Status, "IQPolarity",
                                                                                QAMPolaritiesLookup, (int)QAMPolarities.Normal);

            // Equivalent to DJR Enhanced Activation.
            NoiseNearNoiseCorrection = DalraNixUtil.GetNodePropertyBool(Status, "EnableCompensation", true);

            QamStandard = (QamStandards)DalraNixUtil.GetNodePropertyStringLookup(Status, "StandardUsed",
                                                                                Standards, (int)QamStandards.NoFECDecoding);

            // The statistics period and SES threshold are read as int and stored as uint in
            // DataBuffer.
            LengthOfStatistics = (uint)DalraNixUtil.GetNodePropertyInt(Status, "UserPeriod", 0);
            SESThreshold = (uint)DalraNixUtil.GetNodePropertyInt(Status, "SESThreshold", 0);
            UseChannelPlan = DalraNixUtil.GetNodePropertyBool(Status, "ChannelPlanUsed", false);

            // Display constellation.
            DisplayGrid = DalraNixUtil.GetNodePropertyBool(Status, "ShowGrid", false);
            DisplayTemplate = DalraNixUtil.GetNodePropertyBool(Status, "ShowTemplate", false);
            // A file without SymbolFIFONbr sets FIFOLength to 0, replacing the 8096 the field
            // starts with.
            FIFOLength = (ushort)DalraNixUtil.GetNodePropertyInt(Status, "SymbolFIFONbr", 0);
            FilterType = (ConstellationFilterTypes) DalraNixUtil.GetNodePropertyStringLookup(Status, "DisplayConstellationType",
                                                                                FiltersLookup, (int)ConstellationFilterTypes.Continuous);

            ZoomLevel = (byte)DalraNixUtil.GetNodePropertyInt(Status, "ZoomLevel", 0);
            // ne pas lire la valeur.tlm à cause de bug à l'origine de bugs
            foreach (XmlNode n in DalraNixUtil.SelectNodes(Status, "ZoomPath"))
            {
                // Only IDs 0 to 7 have a slot; higher IDs are skipped, and a value that fails to
                // parse stores 0 in its slot.
                int iIndex = (int)DalraNixUtil.GetNodeAttributeLong(n, "ID", 0);
                if (iIndex < 8)
                    try
                    {
                        ZoomPath[iIndex] = int.Parse(n.Value);
                    }
                    catch
                    {
                        ZoomPath[iIndex] = 0;
                    }
            }
         
            // Reading thresholds.
            // global
            {
                // Only these four thresholds sit inside the QAMThreshold child; the view type and
                // group delay values that follow are read from Status itself, which is where
                // WriteToXml puts them.
                XmlNode QAMThreshold = DalraNixUtil.SelectSingleNode(Status, "QAMThreshold");
                IdealSymbolRate = (uint)DalraNixUtil.GetNodePropertyInt(QAMThreshold, "SymbolRate", 0);
                MERThreshold = (ushort)DalraNixUtil.GetNodePropertyInt(QAMThreshold, "MER", 0);
                BERPostThreshold = (float)DalraNixUtil.GetNodePropertyDouble(QAMThreshold, "BER_POST", 0);
                BERPreThreshold = (float)DalraNixUtil.GetNodePropertyDouble(QAMThreshold, "BER_PRE", 0);

                EqualizerSubMode = (EqualizerViewMode)DalraNixUtil.GetNodePropertyStringLookup(Status, "EqualizerViewType", EqualizerViewModeLookup, (int)EqualizerViewMode.All);

                // The scale passed as default here, 10, matches the field initializer.
                GroupDelayVerticalScale = (ushort)DalraNixUtil.GetNodePropertyLong(Status, "GroupDelayScaling", 10);
                GroupDelayVerticalOffset = (short)DalraNixUtil.GetNodePropertyLong(Status, "GroupDelayReferenceLevel", 0);

                // Lecture des marqueurs
                foreach (string MarkerName in new string[] { "GroupDelay", "FrequencyResponse" })
                {
                    XmlNode n = null;
                    IEnumerable en = null;
                    Marker mark = null;
                    // Markers live under Status/Markers/GroupDelay and
                    // Status/Markers/FrequencyResponse; a missing group leaves the constructor's
                    // markers in place. Each parsed marker goes to the slot its own MarkerType
                    // selects, so a file listing the same type twice keeps the last one, and a
                    // type outside V1 to H2 is dropped by SetMarker.
                    if ((n = DalraNixUtil.GetNodeRef(Status, "Markers/" + MarkerName, null, false)) != null)
                    {
                        if ((en = DalraNixUtil.SelectNodes(n, "Marker")) != null)
                        {
                            foreach (XmlNode mrk in en)
                            {
                                mark = null;                                
                                switch (MarkerName)
                                {
                                    case "GroupDelay":
                                        if ((mark = Marker.FromXmlNode(mrk, GroupDelayMarkers)) != null)
                                            SetMarker(mark.MarkerType, EqualizerViewMode.GroupDelay, mark);
                                        break;
                                    case "FrequencyResponse":
                                        if ((mark = Marker.FromXmlNode(mrk, FrequencyResponseMarkers)) != null)
                                            SetMarker(mark.MarkerType, EqualizerViewMode.FrequencyResponse, mark);
                                        break;
                                }
                            }
                        }
                    }
                }
              

                // Trace
                XmlNode Record = DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Record");
                // Record is a sibling of the settings node, reached through
                // SettingsNode.ParentNode; WriteToXml closes Settings before opening Record, so
                // the two sides agree. Its Trace child holds the per-sub-mode data.
                XmlNode Trace = DalraNixUtil.GetNodeRef(Record, "Trace");

                // Only the three sub modes with a record layout load a trace; for Diagnostic or
                // any other value, m_QamData and m_nLength keep what they held.
                switch (SubMode)
                {
                    case QAMSubModes.Constellations:
                        // Chargement des données de constellation
                        IEnumerable Datas = DalraNixUtil.SelectNodes(Trace, "Data");
                        // The Data nodes are counted first so the buffer can be allocated at 4
                        // bytes per point before any point is written; 100 nodes give 400 bytes.
                        int iLen = 0;
                        foreach (object o in Datas) if (o != null) iLen++;
                        PrepareDataForQAM(iLen, QAMSubModes.Constellations);
                        // One Point object is reused: setting its Position moves its offset, so
                        // node k is written at bytes 4k and 4k + 2. With no Data nodes the indexer
                        // returns null here, but the loop body then never runs.
                        ConstellationData_T.Point pnt = Constellation_Points[0];
                        int jj = 0;
                        foreach (XmlNode cnode in Datas)
                        {
                            pnt.Position = (uint)jj++;
                            pnt.I = (short)DalraNixUtil.GetNodePropertyInt(cnode, "IConst", 0);
                            pnt.Q = (short)DalraNixUtil.GetNodePropertyInt(cnode, "QConst", 0);
                        }
                        break;
                    // The buffer holds pre-taps then post-taps, 4 bytes each, so with 8 and 16
                    // taps it is 96 bytes and post-tap 0 starts at byte 32.
                    case QAMSubModes.Equalizer:
                        // Chargement des données NSE
                        PrepareDataForQAM(m_nPreTaps + m_nPostTaps, QAMSubModes.Equalizer);


                        XmlNode PreTap = DalraNixUtil.GetNodeRef(Trace, "PreTap");
                        IEnumerable PreTaps = DalraNixUtil.SelectNodes(PreTap, "Equalizer");
                        // b2 counts every Equalizer node, but only the first m_nPreTaps are
                        // stored; extra nodes are read past and ignored.
                        byte b2 = 0;
                        foreach (XmlNode n in PreTaps)
                        {
                            if (b2 < m_nPreTaps)
                            {
                                Equalizer_PreTaps[b2].Amplitude = (short)DalraNixUtil.GetNodePropertyInt(n, "Ampli", 0);
                                Equalizer_PreTaps[b2].Angle = (short)DalraNixUtil.GetNodePropertyInt(n, "Angle", 0);
                                // When Ampli and Angle both read as 0, the node is read again
                                // under Real and Imag, with the zeros kept as defaults. WriteToXml
                                // saves taps only under Real and Imag, so a file it wrote is
                                // reloaded through this branch.
                                if (Equalizer_PreTaps[b2].Amplitude == 0 && Equalizer_PreTaps[b2].Angle == 0)
                                {
                                    // DiagTV version ?
                                    Equalizer_PreTaps[b2].Amplitude = (short)DalraNixUtil.GetNodePropertyInt(n, "Real", Equalizer_PreTaps[b2].Amplitude);
                                    Equalizer_PreTaps[b2].Angle = (short)DalraNixUtil.GetNodePropertyInt(n, "Imag", Equalizer_PreTaps[b2].Angle);
                                }
                            }
                            b2++;
                        }

                        XmlNode PostTap = DalraNixUtil.GetNodeRef(Trace, "PostTap");
                        IEnumerable PostTaps = DalraNixUtil.SelectNodes(PostTap, "Equalizer");
                         // The counter restarts so post-taps are indexed from 0; Tap adds the
                         // pre-tap count when it computes the offset.
                         b2 = 0;
                        foreach (XmlNode n in PostTaps)
                        {
                            if (b2 < m_nPostTaps)
                            {
                                Equalizer_PostTaps[b2].Amplitude = (short)DalraNixUtil.GetNodePropertyInt(n, "Ampli", 0);
                                Equalizer_PostTaps[b2].Angle = (short)DalraNixUtil.GetNodePropertyInt(n, "Angle", 0);
                                // Same Real/Imag fallback as for the pre-taps.
                                if (Equalizer_PostTaps[b2].Amplitude == 0 && Equalizer_PostTaps[b2].Angle == 0)
                                {
                                    // DiagTV version ?
                                    Equalizer_PostTaps[b2].Amplitude = (short)DalraNixUtil.GetNodePropertyInt(n, "Real", Equalizer_PostTaps[b2].Amplitude);
                                    Equalizer_PostTaps[b2].Angle = (short)DalraNixUtil.GetNodePropertyInt(n, "Imag", Equalizer_PostTaps[b2].Angle);
                                }
                            }
                            b2++;
                        }
                        break;
                    case QAMSubModes.Statistics:
                        // Stat nodes are counted to size the buffer at 54 bytes per record.
                        // Statistics_Measures.m_Parent is this same instance, so the call is
                        // PrepareDataForQAM on this.
                        IEnumerable Stats = DalraNixUtil.SelectNodes(Trace, "Stat");
                        iLen = 0;
                        foreach (object o in Stats) if (o != null) iLen++;
                        Statistics_Measures.m_Parent.PrepareDataForQAM(iLen, QAMSubModes.Statistics);
                        // One Measure is reused with Position advanced per node. Each record gets
                        // SubMode 1 and the Attenuator read at the top of this method; Polarity,
                        // RSymbolRate, ENM and EVM are not read and stay 0 in the fresh array.
                        StatisticsData_T.Measure mes = Statistics_Measures[0];
                        int h = 0;
                        // les résultats
                        foreach (XmlNode meas in Stats)
                        {
                            if (meas != null)
                            {
                                try
                                {
                                    // h advances at the start of the try, so when a later read
                                    // throws, the message goes to LanneTro, the next node takes
                                    // the next record, and the fields of this record not yet
                                    // written stay 0.
                                    mes.Position = (uint)h++;
                                    mes.Attenuator = Attenuator;
                                    mes.SubMode = 1;
                                    mes.BerPre = (float)DalraNixUtil.GetNodePropertyDouble(meas, "BER_PRE", 0);
                                    mes.BerPost = (float)DalraNixUtil.GetNodePropertyDouble(meas, "BER_POST", 0);
                                    mes.MER = (ushort)DalraNixUtil.GetNodePropertyInt(meas, "MER", 0);
                                    mes.ES = (uint)DalraNixUtil.GetNodePropertyInt(meas, "Es", 0);
                                    mes.SES = (uint)DalraNixUtil.GetNodePropertyInt(meas, "Ses", 0);
                                    mes.SDP = (uint)DalraNixUtil.GetNodePropertyInt(meas, "Fls", 0);
                                    mes.SUT = (uint)DalraNixUtil.GetNodePropertyInt(meas, "UnAv", 0);
                                    mes.Second = (uint)DalraNixUtil.GetNodePropertyInt(meas, "EllapsedSecond", 0);
                                    mes.SymbolLock = DalraNixUtil.GetNodePropertyBool(meas, "SymbolLock", false);
                                    mes.FecLock = DalraNixUtil.GetNodePropertyBool(meas, "FECLock", false);
                                    mes.MPEGLock = DalraNixUtil.GetNodePropertyBool(meas, "StreamLock", false);
                                    mes.BerPreAvg = (float)DalraNixUtil.GetNodePropertyDouble(meas, "QAMBerPreAvg", 0);
                                    mes.BerPostAvg = (float)DalraNixUtil.GetNodePropertyDouble(meas, "QAMBerPostAvg", 0);
                                }
                                catch (Exception ex)
                                {
                                    LanneTro.WriteLine(ex.Message);
                                }
                            }
                        }
                        break;
                }

                // Reading measures.
                XmlNode Measure = DalraNixUtil.GetNodeRef(Record, "Measure");
                // Summary measures come from Record/Measure, the node WriteToXml writes with
                // Active = 1; they go to the private fields and lock flags, not to the trace
                // buffer.
                SymbolLock = DalraNixUtil.GetNodePropertyBool(Measure, "SymbolLock", false);
                FECLock = DalraNixUtil.GetNodePropertyBool(Measure, "FECLock", false);
                MpegLock = DalraNixUtil.GetNodePropertyBool(Measure, "StreamLock", false);
                RealSymbolRate = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "RSymbolRate", 0);

                // ElapsedTime and ElapsedSeconds are separate nodes; the status record writes the
                // first and the measures record the second.
                ElapsedTime = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "ElapsedTime", 0);
                ElapsedSeconds = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "EllapsedSecond", 0);
                BerPreAverage = (float)DalraNixUtil.GetNodePropertyDouble(Measure, "QAMBerPreAvg", 0);
                BerPostAverage = (float)DalraNixUtil.GetNodePropertyDouble(Measure, "QAMBerPostAvg", 0);
                mer = (short)DalraNixUtil.GetNodePropertyInt(Measure, "MER", 0);
                BERPre = (float)DalraNixUtil.GetNodePropertyDouble(Measure, "BER_PRE", 0);
                BERPost = (float)DalraNixUtil.GetNodePropertyDouble(Measure, "BER_POST", 0);
                enm = (short)DalraNixUtil.GetNodePropertyInt(Measure, "Enm", 0);
                evm = (short)DalraNixUtil.GetNodePropertyInt(Measure, "Evm", 0);
                es = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "Es", 0);
                ses = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "Ses", 0);
                sdp = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "Fls", 0);
                sut = (uint)DalraNixUtil.GetNodePropertyInt(Measure, "UnAv", 0);
            }
        }
        /// <summary>
        /// Write the settings in XML format
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteToXml(DalraNixWriter writer)
        {
            // Writes general parameters.
            base.WriteToXml(writer);

            // Writes Settings with its Status child, then Record holding Trace and Measure, the
            // shape LoadFromXML reads back. Each enum goes out as text from its lookup table, so
            // every enum value must lie within its table.
            writer.OpenTag("Settings");

            // Clamps the sub mode to the last named one, so SubMode 15 is saved as 3, Diagnostic,
            // and reloads as Diagnostic; the Trace switch further down still uses the real
            // SubMode.
            byte SubMode_Cur = Math.Min((byte)SubMode, (byte)(SubModesName.Length - 1));
            writer.OpenTag("Status", true,
                           new DalraNixAttribute("SubModeName", SubModesName[SubMode_Cur]),
                           new DalraNixAttribute("SubModeNbr", (int)SubMode_Cur),
                           new DalraNixAttribute("Version", "400")
                               );

            // Channel number

            if (ChannelNumber > 0)
                writer.WriteNode("ChannelID", ChannelNumber);
            else
                writer.WriteEmptyNode("ChannelID");

            // Tap counts are saved in Status so that a reload sizes the equalizer buffer before
            // reading the taps.
            writer.WriteNode("FFEEqualizerLenght", m_nPreTaps);
            writer.WriteNode("DFEEqualizerLenght", m_nPostTaps);
            // EqualizerState and Module index their tables directly, so values outside 0 to 3 and
            // 0 to 2 cannot be saved.
            writer.WriteNode("EqualizerState", EqualizerStateLookup[EqualizerState]);
            writer.WriteNode("MpegASIOutput", MpegASIOutput);
            writer.WriteNode("HardwareModule", Modules[Module]);

            // Modulation           
            writer.WriteComment(" Module parameters  ");
            writer.WriteNode("ModulationType", Modulations[(byte)Modulation]);
            writer.WriteNode("IQPolarity", QAMPolaritiesLookup[(byte)Polarity]);

            // Normalization ?
            writer.WriteNode("EnableCompensation", NoiseNearNoiseCorrection);

            writer.WriteNode("StandardUsed", Standards[(byte)QamStandard]);
            writer.WriteNode("UserPeriod", LengthOfStatistics);
            writer.WriteNode("SESThreshold", SESThreshold);

            writer.WriteComment(" General section  ");

            writer.WriteNode("ChannelPlanUsed", UseChannelPlan);
            // Normalization is always written as disabled with no file selected; LoadFromXML does
            // not read it back.
            writer.WriteEmptyNode("Normalization",
                new DalraNixAttribute("Enable", false),
                new DalraNixAttribute("FileSelected", false));

            // Display Constellation.           
            writer.WriteComment(" Constellation section  ");
            writer.WriteNode("ShowGrid", DisplayGrid);
            writer.WriteNode("ShowTemplate", DisplayTemplate);
            writer.WriteNode("SymbolFIFONbr", (int)FIFOLength);
            
            writer.WriteComment(" Display type in constellation's mode section  ");
            writer.WriteNode("DisplayConstellationType", FiltersLookup[(byte)FilterType]);
            writer.WriteNode("ZoomLevel", ZoomLevel);
            // ne sauvegarde pas la valeur.tlm à cause de bug à l'origine de bugs
            for (int i = 0; i < 8; i++)
            {
                // All eight ZoomPath slots are written, each as a ZoomPath element carrying its
                // index as ID, the form the load loop expects; slots 0 and 1 hold the quadrants as
                // last read or set through their properties.
                writer.OpenTag("ZoomPath", false, new DalraNixAttribute("ID", i));
                writer.WriteValue(ZoomPath[i]);
                writer.CloseTag();
            }
           
            // Thresholds.
            writer.WriteComment(" Threshold statistic for the current modulation  ");
            // Only the four thresholds go inside QAMThreshold, matching where LoadFromXML looks
            // for them.
            writer.OpenTag("QAMThreshold");
            writer.WriteNode("SymbolRate", IdealSymbolRate);
            writer.WriteNode("MER", (int)MERThreshold);
            writer.WriteNode("BER_PRE", (double)BERPreThreshold);
            writer.WriteNode("BER_POST", (double)BERPostThreshold);
            writer.CloseTag("QAMThreshold");

            // The view type and group delay values are written after QAMThreshold closes, directly
            // under Status.
            writer.WriteNode("EqualizerViewType", EqualizerViewModeLookup[(byte)EqualizerSubMode]);
            writer.WriteNode("GroupDelayReferenceLevel", GroupDelayVerticalOffset);
            writer.WriteNode("GroupDelayScaling", (int)GroupDelayVerticalScale);


            // Markers ...
            writer.WriteComment(" *** Marker section ***  ");
            // Frequency response markers are written before group delay ones, each array in slot
            // order V1, V2, H1, H2; LoadFromXML finds both groups by name, so their order does not
            // matter on reload.
            writer.OpenTag("Markers");
            writer.OpenTag("FrequencyResponse");
            foreach (Marker m in FrequencyResponseMarkers)
                m.WriteToXml(writer);
            writer.CloseTag();
            writer.OpenTag("GroupDelay");
            foreach (Marker m in GroupDelayMarkers)
                m.WriteToXml(writer);
            writer.CloseTag();

            writer.CloseTag("Markers");

            // Close status tag
            writer.CloseTag("Status");
            // Close settings tag
            writer.CloseTag("Settings");

            // Get trace file data into a different structure depending on state.
            // Modified to have Format as V4.0A
            writer.OpenTag("Record");
            // Only the data of the current SubMode is written; for a sub mode without a layout
            // Trace stays empty.
            writer.OpenTag("Trace");

            switch (SubMode)
            {
                case QAMSubModes.Constellations:
                    // Constellation.
                    foreach (ConstellationData_T.Point pnt in Constellation_Points)
                    {
                        writer.OpenTag("Data", true);
                        writer.WriteNode("IConst", pnt.I);
                        writer.WriteNode("QConst", pnt.Q);
                        writer.CloseTag();
                    }
                    break;
                case QAMSubModes.Equalizer:
                    // Equalizer.
                    writer.OpenTag("PreTap", true, new DalraNixAttribute("NbrOfElement", (int)m_nPreTaps));
                    // Writes exactly m_nPreTaps taps under Real and Imag, preceded by an
                    // NbrOfElement count. Each value is written in its own try, so an exception
                    // while reading one leaves that node out but the Equalizer element is still
                    // closed.
                    for (byte bCurrent = 0; bCurrent < m_nPreTaps; bCurrent++)
                    {
                        writer.OpenTag("Equalizer");
                        try
                        {
                            writer.WriteNode("Real", Equalizer_PreTaps[bCurrent].Amplitude);
                        }
                        catch { }
                        try
                        {
                            writer.WriteNode("Imag", Equalizer_PreTaps[bCurrent].Angle);
                        }
                        catch { }
                        writer.CloseTag();
                    }
                    writer.CloseTag();

                    writer.OpenTag("PostTap", true,
                        new DalraNixAttribute("NbrOfElement", (int)m_nPostTaps));
                    // Post-taps are read from the buffer after the pre-taps, at the offsets Tap
                    // computes.
                    for (byte bCurrent = 0; bCurrent < m_nPostTaps; bCurrent++)
                    {
                        writer.OpenTag("Equalizer");
                        try
                        {
                            writer.WriteNode("Real", Equalizer_PostTaps[bCurrent].Amplitude);
                        }
                        catch { }
                        try
                        {
                            writer.WriteNode("Imag", Equalizer_PostTaps[bCurrent].Angle);
                        }
                        catch { }
                        writer.CloseTag();
                    }
                    writer.CloseTag();
                    break;
                case QAMSubModes.Statistics:
                    // Stats
                    foreach (StatisticsData_T.Measure meas in Statistics_Measures)
                    {
                        // Each record is saved as a Stat element. The record's Attenuator,
                        // Polarity, RSymbolRate, ENM and EVM are not written; on reload Attenuator
                        // is filled from the settings and SubMode is set to 1.
                        writer.OpenTag("Stat");
                        writer.WriteNode("BER_PRE", (double)meas.BerPre);
                        writer.WriteNode("BER_POST", (double)meas.BerPost);
                        writer.WriteNode("QAMBerPreAvg", (double)meas.BerPreAvg);
                        writer.WriteNode("QAMBerPostAvg", (double)meas.BerPostAvg);
                        writer.WriteNode("MER", (int)meas.MER);
                        writer.WriteNode("Es", meas.ES);
                        writer.WriteNode("Ses", meas.SES);
                        writer.WriteNode("Fls", meas.SDP);
                        writer.WriteNode("UnAv", meas.SUT);
                        writer.WriteNode("EllapsedSecond", meas.Second);
                        writer.WriteNode("SymbolLock", meas.SymbolLock);
                        writer.WriteNode("FECLock", meas.FecLock);
                        writer.WriteNode("StreamLock", meas.MPEGLock);
                        writer.CloseTag();
                    }
                    break;

                default:
                    // Record status.
                    break;
            }
            writer.CloseTag("Trace");
            // Summary measures follow the trace under Record, each under the name LoadFromXML
            // reads.
            writer.OpenTag("Measure", true, new DalraNixAttribute("Active", 1));

            // General measure.
            writer.WriteComment("Module status section");
            writer.WriteNode("SymbolLock", SymbolLock);
            writer.WriteNode("FECLock", FECLock);
            writer.WriteNode("StreamLock", MpegLock);
            writer.WriteNode("RSymbolRate", RealSymbolRate);

            writer.WriteNode("ElapsedTime", ElapsedTime);
            writer.WriteNode("EllapsedSecond", ElapsedSeconds);
            writer.WriteNode("QAMBerPreAvg", (double)BerPreAverage);
            writer.WriteNode("QAMBerPostAvg", (double)BerPostAverage);
            writer.WriteNode("MER", mer);
            writer.WriteNode("BER_PRE", (double)BERPre);
            writer.WriteNode("BER_POST", (double)BERPost);
            writer.WriteNode("Enm", enm);
            writer.WriteNode("Evm", evm);
            writer.WriteNode("Es", es);
            writer.WriteNode("Ses", ses);
            writer.WriteNode("Fls", sdp);
            writer.WriteNode("UnAv", sut);
            writer.CloseTag("Measure");

            writer.CloseTag("Record");
        }

        #region IMarkersCollection Members

        /// <summary>
        /// The integer indexer of IMarkersCollection always returns null here; markers are reached
        /// by type through this[eMarkerType] and GetMarker.
        /// </summary>
        IMarker IMarkersCollection.this[int MarkerNumber]
        {
            get { return null; }
        }

        /// <summary>
        /// Maps V1, V2, H1, H2 to slots 0 to 3 of the array chosen by eqmode, e.g. H1 in GroupDelay
        /// returns GroupDelayMarkers[2]. Any other marker type, or any view mode other than
        /// FrequencyResponse and GroupDelay, gives null.
        /// </summary>
        public Marker GetMarker(eMarkerType Marker, EqualizerViewMode eqmode)
        {
            byte bPosition = 0;
            switch (Marker)
            {
                case eMarkerType.V1: bPosition = 0; break;
                case eMarkerType.V2: bPosition = 1; break;
                case eMarkerType.H1: bPosition = 2; break;
                case eMarkerType.H2: bPosition = 3; break;
                default:
                    return null;
            }
            if (eqmode == EqualizerViewMode.FrequencyResponse)
                return FrequencyResponseMarkers[bPosition];
            else if (eqmode == EqualizerViewMode.GroupDelay)
                return GroupDelayMarkers[bPosition];
            return null;
        }

        /// <summary>
        /// Stores Value in the slot GetMarker reads, replacing what was there; an unknown marker
        /// type or view mode stores nothing. Value is stored as given, null included.
        /// </summary>
        public void SetMarker(eMarkerType Marker, EqualizerViewMode eqmode, Marker Value)
        {
            byte bPosition = 0;
            switch (Marker)
            {
                case eMarkerType.V1: bPosition = 0; break;
                case eMarkerType.V2: bPosition = 1; break;
                case eMarkerType.H1: bPosition = 2; break;
                case eMarkerType.H2: bPosition = 3; break;
                default:
                    return;
            }
            if (eqmode == EqualizerViewMode.FrequencyResponse)
                FrequencyResponseMarkers[bPosition] = Value;
            else if (eqmode == EqualizerViewMode.GroupDelay)
                GroupDelayMarkers[bPosition] = Value;
        }
        
        /// <summary>
        /// Gives access only in the Equalizer sub mode while the view is frequency response or
        /// group delay, and uses EqualizerSubMode to pick the array. In every other state get
        /// returns null and set does nothing; set also ignores a value that is not a Marker.
        /// </summary>
        public IMarker this[eMarkerType Marker]
        {
            get
            {
                if (SubMode == QAMSubModes.Equalizer)
                {
                    if (EqualizerSubMode == EqualizerViewMode.FrequencyResponse ||
                        EqualizerSubMode == EqualizerViewMode.GroupDelay)
                    {
                        return GetMarker(Marker, EqualizerSubMode);
                    }
                }
                return null;
            }
            set
            {
                if (SubMode == QAMSubModes.Equalizer)
                {
                    if (EqualizerSubMode == EqualizerViewMode.FrequencyResponse ||
                        EqualizerSubMode == EqualizerViewMode.GroupDelay)
                    {
                        if (value is Marker)
                            SetMarker(Marker, EqualizerSubMode, value as Marker);
                    }
                }
            }
        }

        #endregion

        #region EqualizerData_T - Nested Type
        /// <summary>
        /// View over the equalizer part of m_QamData, one instance for pre-taps and one for
        /// post-taps. The indexer hands out a new Tap on each call and checks no bounds; the Tap
        /// computes its offset from the parent's current tap counts each time it is used.
        /// </summary>
        public class EqualizerData_T
        {
            internal QAMSettings m_Parent = null;
            internal bool m_bPreTap = false;

            public class Tap
            {
                internal QAMSettings m_Parent = null;
                private byte m_nPosition = 0;
                private bool m_bPreTap = false;
                internal Tap(QAMSettings Parent, byte Position, bool PreTap)
                {
                    m_nPosition = Position;
                    m_Parent = Parent;
                    m_bPreTap = PreTap;
                }

                /// <summary>
                /// Offset of a tap: Position * 4 for a pre-tap, (m_nPreTaps + Position) * 4 for a
                /// post-tap, e.g. post-tap 3 with 8 pre-taps starts at byte 44.
                /// </summary>
                private short GetStartPosition()
                {
                    short StartPosition = 0;
                    byte nValue = m_nPosition;
                    if (!m_bPreTap)
                        nValue += m_Parent.m_nPreTaps;
                    StartPosition += (short)(nValue * 4);
                    return StartPosition;
                }

                /// <summary>
                /// Two bytes at the tap's offset, with Angle taking the next two; both go through
                /// BitConverter in the machine's byte order, the same bytes WriteQAMMeasures copies
                /// out.
                /// </summary>
                public short Amplitude
                {
                    get
                    {
                        return BitConverter.ToInt16(m_Parent.m_QamData, GetStartPosition());
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition(), 2);
                    }
                }

                public short Angle
                {
                    get
                    {
                        return BitConverter.ToInt16(m_Parent.m_QamData, GetStartPosition() + 2);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 2, 2);
                    }
                }
            }

            internal EqualizerData_T(QAMSettings Parent, bool PreTap)
            {
                m_Parent = Parent;
                m_bPreTap = PreTap;
            }
            /// <summary>
            /// Each access builds a new Tap bound to this parent and side; since a Tap reads
            /// m_Parent.m_QamData on every use, one kept across a reload works on the new array.
            /// </summary>
            public Tap this[byte Position]
            {
                get { return new QAMSettings.EqualizerData_T.Tap(m_Parent, Position, m_bPreTap); }
            }
        }
        #endregion
        #region ConstellationData_T - Nested Type
        /// <summary>
        /// Enumerable view over m_QamData as I/Q points of 4 bytes each. Enumeration and the
        /// indexer both use m_nLength, so the view gives meaningful points only while m_QamData was
        /// last prepared for constellations.
        /// </summary>
        public class ConstellationData_T : IEnumerable
        {
            internal QAMSettings m_Parent = null;
            internal ConstellationData_T(QAMSettings Parent)
            {
                m_Parent = Parent;
            }
            #region IEnumerable Members
            public IEnumerator GetEnumerator()
            {
                return new ConstEnumerator(this);
            }

            /// <summary>
            /// Starts before the first point; MoveNext advances and reports true while the index is
            /// below m_nLength, so a buffer of 3 points yields indexes 0, 1 and 2. Current builds a
            /// fresh Point on each read and gives null before the first MoveNext or after the last,
            /// as the indexer does out of range.
            /// </summary>
            public class ConstEnumerator : IEnumerator
            {
                private ConstellationData_T mParent = null;
                private int nCurrent = -1;
                public ConstEnumerator(ConstellationData_T Parent)
                {
                    mParent = Parent;
                }
                #region IEnumerator Members

                public void Reset()
                {
                    nCurrent = -1;
                }

                public object Current
                {
                    get
                    {
                        return mParent[nCurrent];
                    }
                }

                public bool MoveNext()
                {
                    nCurrent++;
                    return (nCurrent < mParent.m_Parent.m_nLength);
                }

                #endregion
            }
            #endregion
            public class Point
            {
                internal QAMSettings m_Parent = null;
                private uint m_nPosition = 0;
                internal uint Position
                {
                    get { return m_nPosition; }
                    set { m_nPosition = value; }
                }

                internal Point(QAMSettings Parent, uint Position)
                {
                    m_nPosition = Position;
                    m_Parent = Parent;
                }

                private int GetStartPosition()
                {
                    return (int)m_nPosition * 4;
                }
                public short I
                {
                    get
                    {
                        return BitConverter.ToInt16(m_Parent.m_QamData, GetStartPosition());
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition(), 2);
                    }
                }
                /// <summary>
                /// Get information on the constellation.
                /// </summary>
                public short Q
                {
                    get
                    {
                        return BitConverter.ToInt16(m_Parent.m_QamData, GetStartPosition() + 2);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 2, 2);
                    }
                }
            }

            /// <summary>
            /// Out-of-range positions, including negatives, give null rather than a Point.
            /// </summary>
            public Point this[int Position]
            {
                get
                {
                    if (Position >= 0 && Position < m_Parent.m_nLength)
                        return new QAMSettings.ConstellationData_T.Point(m_Parent, (uint)Position);
                    else
                        return null;
                }
            }
        }
        #endregion
        #region StatisticsData_T - Nested Type
        /// <summary>
        /// Enumerable view over m_QamData as 54-byte statistics records; like the constellation
        /// view, it counts m_nLength records and reads correctly only after a statistics load.
        /// </summary>
        public class StatisticsData_T : IEnumerable
        {
            internal QAMSettings m_Parent = null;
            internal StatisticsData_T(QAMSettings Parent)
            {
                m_Parent = Parent;
            }

            public Measure this[int Position]
            {
                get
                {
                    if (Position >= 0 && Position < m_Parent.m_nLength)
                        return new QAMSettings.StatisticsData_T.Measure(m_Parent, (uint)Position);
                    else
                        return null;
                }
            }

            #region IEnumerable Members

            public IEnumerator GetEnumerator()
            {
                return new StatEnumerator(this);
            }

            /// <summary>
            /// Same walk as ConstEnumerator: indexes 0 to m_nLength - 1, with a new Measure built
            /// on each read of Current.
            /// </summary>
            public class StatEnumerator : IEnumerator
            {
                private StatisticsData_T mParent = null;
                private int nCurrent = -1;
                public StatEnumerator(StatisticsData_T Parent)
                {
                    mParent = Parent;
                }
                #region IEnumerator Members

                public void Reset()
                {
                    nCurrent = -1;
                }

                public object Current
                {
                    get 
                    { 
                        return mParent[nCurrent];
                    }
                }

                public bool MoveNext()
                {
                    nCurrent ++;
                    return (nCurrent < mParent.m_Parent.m_nLength);
                }

                #endregion
            }
            #endregion
            /// <summary>
            /// Handle on one 54-byte record at Position * 54. Layout in bytes: 0 SubMode, 1
            /// Polarity, 2 Attenuator, 4 RSymbolRate, 8 BerPre, 12 BerPost, 16 MER, 18 ENM, 20 EVM,
            /// 22 ES, 26 SES, 30 SDP, 34 SUT, 38 to 40 the three lock flags, 42 Second, 46
            /// BerPreAvg, 50 BerPostAvg; byte 41 has no accessor. Record 2 therefore starts at 108
            /// and its BerPost sits at 120.
            /// </summary>
            public class Measure
            {
                internal QAMSettings m_Parent = null;
                private uint m_nPosition = 0;
                internal uint Position
                {
                    get { return m_nPosition; }
                    set { m_nPosition = value; }
                }
                internal Measure(QAMSettings Parent, uint Position)
                {
                    m_nPosition = Position;
                    m_Parent = Parent;
                }

                private int GetStartPosition()
                {
                    return (int)m_nPosition * 54;
                }
                public byte SubMode
                {
                    get
                    {
                        return m_Parent.m_QamData[GetStartPosition()];
                    }
                    set
                    {
                        m_Parent.m_QamData[GetStartPosition()] = value;
                    }
                }
                public byte Polarity
                {
                    get
                    {
                        return m_Parent.m_QamData[GetStartPosition() + 1];
                    }
                    set
                    {
                        m_Parent.m_QamData[GetStartPosition() + 1] = value;
                    }
                }
                public short Attenuator
                {
                    get
                    {
                        return BitConverter.ToInt16(m_Parent.m_QamData, GetStartPosition() + 2);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 2, 2);
                    }
                }
                public uint RSymbolRate
                {
                    get
                    {
                        return BitConverter.ToUInt32(m_Parent.m_QamData, GetStartPosition() + 4);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 4, 4);
                    }
                }
                public float BerPre
                {
                    get
                    {
                        return BitConverter.ToSingle(m_Parent.m_QamData, GetStartPosition() + 8);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 8, 4);
                    }
                }
                public float BerPost
                {
                    get
                    {
                        return BitConverter.ToSingle(m_Parent.m_QamData, GetStartPosition() + 12);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 12, 4);
                    }
                }
                public ushort MER
                {
                    get
                    {
                        return BitConverter.ToUInt16(m_Parent.m_QamData, GetStartPosition() + 16);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 16, 2);
                    }
                }
                public ushort ENM
                {
                    get
                    {
                        return BitConverter.ToUInt16(m_Parent.m_QamData, GetStartPosition() + 18);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 18, 2);
                    }
                }
                public ushort EVM
                {
                    get
                    {
                        return BitConverter.ToUInt16(m_Parent.m_QamData, GetStartPosition() + 20);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 20, 2);
                    }
                }
                public uint ES
                {
                    get
                    {
                        return BitConverter.ToUInt32(m_Parent.m_QamData, GetStartPosition() + 22);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 22, 4);
                    }
                }
                public uint SES
                {
                    get
                    {
                        return BitConverter.ToUInt32(m_Parent.m_QamData, GetStartPosition() + 26);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 26, 4);
                    }
                }
                public uint SDP
                {
                    get
                    {
                        return BitConverter.ToUInt32(m_Parent.m_QamData, GetStartPosition() + 30);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 30, 4);
                    }
                }
                public uint SUT
                {
                    get
                    {
                        return BitConverter.ToUInt32(m_Parent.m_QamData, GetStartPosition() + 34);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 34, 4);
                    }
                }
                /// <summary>
                /// Lock flags take one byte each, written as 1 or 0; any nonzero byte reads back as
                /// true.
                /// </summary>
                public bool SymbolLock
                {
                    get
                    {
                        return (m_Parent.m_QamData[GetStartPosition() + 38] != 0);
                    }
                    set
                    {
                        m_Parent.m_QamData[GetStartPosition() + 38] = value ? (byte)1 : (byte)0;
                    }
                }
                public bool FecLock
                {
                    get
                    {
                        return (m_Parent.m_QamData[GetStartPosition() + 39] != 0);
                    }
                    set
                    {
                        m_Parent.m_QamData[GetStartPosition() + 39] = value ? (byte)1 : (byte)0;
                    }
                }
                public bool MPEGLock
                {
                    get
                    {
                        return (m_Parent.m_QamData[GetStartPosition() + 40] != 0);
                    }
                    set
                    {
                        m_Parent.m_QamData[GetStartPosition() + 40] = value ? (byte)1 : (byte)0;
                    }
                }
                public uint Second
                {
                    get
                    {
                        return BitConverter.ToUInt32(m_Parent.m_QamData, GetStartPosition() + 42);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 42, 4);
                    }
                }
                public float BerPreAvg
                {
                    get
                    {
                        return BitConverter.ToSingle(m_Parent.m_QamData, GetStartPosition() + 46);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 46, 4);
                    }
                }
                public float BerPostAvg
                {
                    get
                    {
                        return BitConverter.ToSingle(m_Parent.m_QamData, GetStartPosition() + 50);
                    }
                    set
                    {
                        byte[] Data = BitConverter.GetBytes(value);
                        Buffer.BlockCopy(Data, 0, m_Parent.m_QamData, GetStartPosition() + 50, 4);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Sous mode du test QAM
        /// </summary>
        public enum QAMSubModes
        {
            /// <summary>
            /// Mode constellation
            /// </summary>
            Constellations = 0,
            /// <summary>
            /// Mode statistique
            /// </summary>
            Statistics = 1,
            /// <summary>
            /// Mode équalization
            /// </summary>
            Equalizer = 2,
            /// <summary>
            /// Mode diagnostique
            /// </summary>
            Diagnostic = 3,
            /// <summary>
            /// Mode raccourci pour la définition des paramètres d'un équalizer
            /// </summary>
            SetEqualizerSettings = 10,
            /// <summary>
            /// Mode raccourci pour la définition des paramètres de lecture d'un équalizer
            /// </summary>
            GetEqualizerSettings = 11,
            /// <summary>
            /// Mode raccourci pour la définition des paramètres d'un fichier de normalisation
            /// </summary>
            SetNormalizationFile = 12,
            /// <summary>
            /// Mode raccourci pour la définition des paramètres de lecture d'un fichier de normalisation
            /// </summary>
            GetNormalizationFile = 13,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown = 14,
            /// <summary>
            /// Trace after the equalizer (the TaldeTro QAM trace parsers); the number is this
            /// project's own.
            /// </summary>
            ePostEqualizer = 15,
            /// <summary>
            /// Command starting the diagnostic process (QAMStartDiagCommandParser); the number is
            /// this project's own.
            /// </summary>
            StartDiagProcess = 16,
            /// <summary>
            /// Any sub mode: a QAM parser that takes every sub mode (QAMMessageParser).
            /// </summary>
            eAll = 255,
        };
        /// <summary>
        /// Mode de modulation QAM
        /// </summary>
        public enum QamModulations
        {
            /// <summary>
            /// Values 0 to 9 follow the order of the Modulations table and are stored as one byte
            /// in DataBuffer.
            /// </summary>
            QPSK4,
            QAM16,
            QAM32,
            QAM64,
            QAM128,
            QAM256,
            FSK,
            BPSK,
            VSB8,
            VSB16
        };

        /// <summary>
        /// Mode Equalizer View
        /// </summary>
        public enum EqualizerViewMode
        {
            /// <summary>
            /// Values 0 to 4 index EqualizerViewModeLookup; WriteAT2000StatusUnion writes the value
            /// as a 32-bit number.
            /// </summary>
            Unknown,
            Tap,
            All,
            FrequencyResponse,
            GroupDelay
        }


        /// <summary>
        /// Mode de standard FEC
        /// </summary>
        public enum QamStandards
        {
            /// <summary>
            /// Values 0 to 6 follow the Standards table; ReadSettingsFromChannel sets only the
            /// first four.
            /// </summary>
            NoFECDecoding,
            J83_Annex_A,
            J83_Annex_B,
            J83_Annex_C,
            NoFECDecoding6MHz,
            NoFECDecoding8MHz,
			Upstream_QAM16
		}

        /// <summary>
        /// Polarités disponibles
        /// </summary>
        public enum QAMPolarities
        {
            Normal = 0,
            Reverse = 1,
            Automatic = 2 // Don't use
        }

        /// <summary>
        /// Modes de filtre de représentation de la constellation
        /// </summary>
        public enum ConstellationFilterTypes
        {
            Continuous = 0, // FIFO continuous recording
            Cyclic = 1, // Series of signals
            Time = 2 // time displaying
        }

        #region Properties declaration

        /// <summary>
        /// The properties below keep no fields: each reads or writes DataBuffer at its eData
        /// offset, so a setter changes the bytes that the base class's DataBuffer holds.
        /// </summary>
        public byte Version
        {
            set { DataBuffer.SetByte(value, (int)eData.Version); }
            get { return DataBuffer.GetByte((int)eData.Version); }
        }
        public QAMSettings.QamStandards QamStandard
        {
            set { DataBuffer.SetByte((byte)value, (int)eData.QamStandard); }
            get { return (QAMSettings.QamStandards)DataBuffer.GetByte((int)eData.QamStandard); }
        }

        public QAMSettings.QamModulations Modulation
        {
            set { DataBuffer.SetByte((byte)value, (int)eData.Modulation); }
            get { return (QAMSettings.QamModulations)DataBuffer.GetByte((int)eData.Modulation); }
        }
        public QAMSettings.QAMPolarities Polarity
        {
            set { DataBuffer.SetByte((byte)value, (int)eData.Polarity); }
            get { return (QAMSettings.QAMPolarities)DataBuffer.GetByte((int)eData.Polarity); }
        }
        public ushort MERThreshold
        {
            set { DataBuffer.SetUShort(value, (int)eData.MERThreshold); }
            get { return DataBuffer.GetUShort((int)eData.MERThreshold); }
        }
        public float BERPreThreshold
        {
            set { DataBuffer.SetFloat(value, (int)eData.BERPreThreshold); }
            get { return DataBuffer.GetFloat((int)eData.BERPreThreshold); }
        }
        public float BERPostThreshold
        {
            set { DataBuffer.SetFloat(value, (int)eData.BERPostThreshold); }
            get { return DataBuffer.GetFloat((int)eData.BERPostThreshold); }
        }
        /// <summary>
        /// Set the requested attenuation value in 1/100th of dB
        /// </summary>
        public override short Attenuator
        {
            set { DataBuffer.SetShort(value, (int)eData.Attenuator); }
            get { return DataBuffer.GetShort((int)eData.Attenuator); }
        }

        /// <summary>
        /// An eight-byte double at offset 22, so it spans bytes 22 to 29 and ChannelNumber starts
        /// at 30.
        /// </summary>
        public double Frequency
        {
            get
            {
                return DataBuffer.GetDouble((int)eData.Frequency);
            }
            set
            {
                DataBuffer.SetDouble(value, (int)eData.Frequency);
            }
        }
        /// <summary>
        /// Set the channel number.
        /// </summary>
        public byte ChannelNumber
        {
            set { DataBuffer.SetByte(value, (int)eData.ChannelNumber); }
            get { return DataBuffer.GetByte((int)eData.ChannelNumber); }
        }

        public bool UseChannelPlan
        {
            set { DataBuffer.SetBool(value, (int)eData.UseChannelPlan); }
            get { return DataBuffer.GetBool((int)eData.UseChannelPlan); }
        }

        /// <summary>
        /// Correction du bruit par rapport au bruit.
        /// </summary>
        public bool NoiseNearNoiseCorrection
        {
            set { DataBuffer.SetBool(value, (int)eData.NoiseNearNoiseCorrection); }
            get { return DataBuffer.GetBool((int)eData.NoiseNearNoiseCorrection); }
        }

        /// <summary>
        /// Débit symbole idéal
        /// </summary>
        public uint IdealSymbolRate
        {
            set { DataBuffer.SetUint32(value, (int)eData.IdealSymbolRate); }
            get { return DataBuffer.GetUint32((int)eData.IdealSymbolRate); }
        }
        public uint SESThreshold
        {
            set { DataBuffer.SetUint32(value, (int)eData.SESThreshold); }
            get { return DataBuffer.GetUint32((int)eData.SESThreshold); }
        }
        /// <summary>
        /// Return the subMode: constellation, stats, equalizer, diagnostic.
        /// </summary>
        public QAMSubModes SubMode
        {
            // Stored as one byte at offset 42; setting it changes ElementSize and the raw
            // measurement type, but does not reallocate m_QamData.
            set { DataBuffer.SetByte((byte)value, (int)eData.SubMode); }
            get { return (QAMSubModes)DataBuffer.GetByte((int)eData.SubMode); }
        }


        public bool DisplayGrid
        {
            set { DataBuffer.SetBool(value, (int)eData.DisplayGrid); }
            get { return DataBuffer.GetBool((int)eData.DisplayGrid); }
        }

        public bool DisplayTemplate
        {
            set { DataBuffer.SetBool(value, (int)eData.DisplayTemplate); }
            get { return DataBuffer.GetBool((int)eData.DisplayTemplate); }
        }

        public byte InterleaveI
        {
            set { DataBuffer.SetByte(value, (int)eData.InterleaveI); }
            get { return DataBuffer.GetByte((int)eData.InterleaveI); }
        }

        public byte InterleaveJ
        {
            set { DataBuffer.SetByte(value, (int)eData.InterleaveJ); }
            get { return DataBuffer.GetByte((int)eData.InterleaveJ); }
        }

        public QAMSettings.ConstellationFilterTypes FilterType
        {
            set { DataBuffer.SetByte((byte)value, (int)eData.FilterType); }
            get { return (QAMSettings.ConstellationFilterTypes)DataBuffer.GetByte((int)eData.FilterType); }
        }

        public uint LengthOfStatistics
        {
            set { DataBuffer.SetUint32(value, (int)eData.LengthOfStatistics); }
            get { return DataBuffer.GetUint32((int)eData.LengthOfStatistics); }
        }

        public bool StartStatistics
        {
            set { DataBuffer.SetBool(value, (int)eData.StartStatistics); }
            get { return DataBuffer.GetBool((int)eData.StartStatistics); }
        }

        public byte ZoomLevel
        {
            set { DataBuffer.SetByte(value, (int)eData.ZoomLevel); }
            get { return DataBuffer.GetByte((int)eData.ZoomLevel); }
        }

        public byte FirstLevelZoomQuadrant
        {
            // Both get and set copy the byte into ZoomPath[0], so any read refreshes that slot
            // from DataBuffer and replaces a value LoadFromXML parsed into ZoomPath[0].
            set { ZoomPath[0] = value; DataBuffer.SetByte(value, (int)eData.FirstLevelZoomQuadrant); }
            get { ZoomPath[0] = DataBuffer.GetByte((int)eData.FirstLevelZoomQuadrant); return DataBuffer.GetByte((int)eData.FirstLevelZoomQuadrant); }
        }

        public byte SecondLevelZoomQuadrant
        {
            // Same mirroring as the first quadrant, into ZoomPath[1].
            set { ZoomPath[1] = value; DataBuffer.SetByte(value, (int)eData.SecondLevelZoomQuadrant); }
            get { ZoomPath[1] = DataBuffer.GetByte((int)eData.SecondLevelZoomQuadrant); return DataBuffer.GetByte((int)eData.SecondLevelZoomQuadrant); }
        }

        public int HighFilterValue
        {
            set { DataBuffer.SetInt32(value, (int)eData.HighFilterValue); }
            get { return DataBuffer.GetInt32((int)eData.HighFilterValue); }
        }

        public int LowFilterValue
        {
            set { DataBuffer.SetInt32(value, (int)eData.LowFilterValue); }
            get { return DataBuffer.GetInt32((int)eData.LowFilterValue); }
        }
        #endregion

        #region enumerations
        /// <summary>
        /// Byte offsets of the settings fields inside DataBuffer; the width of each follows from
        /// its accessor, e.g. MERThreshold at 10 takes two bytes, the BER thresholds four each and
        /// Frequency eight. Offset 33 is used by no property. Changing an offset moves that field
        /// within DataBuffer.
        /// </summary>
        private enum eData
        {
            /// <summary>
            /// Version
            /// </summary>
            Version = 6,
            QamStandard = 7,
            Modulation = 8,
            Polarity = 9,
            MERThreshold = 10,
            /// <summary>
            /// Threshold for representation of the BER before decoding FEC
            /// </summary>
            BERPreThreshold = 12,
            /// <summary>
            /// A threshold for the representation of the BER after FEC decoding
            /// </summary>
            BERPostThreshold = 16,
            Attenuator = 20,

            Frequency = 22,

            ChannelNumber = 30,

            UseChannelPlan = 31,
            NoiseNearNoiseCorrection = 32,

            IdealSymbolRate = 34,
            SESThreshold = 38,

            SubMode = 42,

            DisplayGrid = 43,

            DisplayTemplate = 44,

            InterleaveI = 45,

            InterleaveJ = 46,

            FilterType = 47,

            LengthOfStatistics = 48,

            StartStatistics = 52,

            ZoomLevel = 53,

            FirstLevelZoomQuadrant = 54,

            SecondLevelZoomQuadrant = 55,

            HighFilterValue = 56,

            LowFilterValue = 60,
        }
        #endregion
        #endregion
        #endregion

        #region Implementation of ISingleChannelSettings
        /// <summary>
        /// Read th QAM settings from the selected Channel
        /// </summary>
        /// <param name="channel"></param>
        public void ReadSettingsFromChannel(AvChannel channel)
        {
            // Copies a channel-plan entry into the settings: the frequency for the analog, digital
            // and other types, then the channel number, and for digital channels the modulation,
            // ideal symbol rate, polarity and FEC standard. An analog channel supplies its video
            // frequency as the center frequency; a type without a case leaves the frequency
            // unchanged.
            switch (channel.Type)
            {
                case AvChannel.ChannelType.Analog:
                    CenterFrequency = ((AvChannelAnalog)channel.Channel).VideoFrequency;
                    break;
                case AvChannel.ChannelType.Digital:
                    CenterFrequency = ((AvChannelDigital)channel.Channel).CenterFrequency;
                    break;
                case AvChannel.ChannelType.Other:
                    CenterFrequency = ((AvChannelOther)channel.Channel).CenterFrequency;
                    break;
            }
            try
            {
                // The trace channel is set before parsing. A number that is not numeric, or above
                // 255, resets ChannelNumber to zero but has still reached TraceInfo.
                if (TraceInfo != null)
                    TraceInfo.Channel = channel.Number;
                ChannelNumber = ChannelNumberOf(channel.Number);
            }
            catch
            {
            }

            // Only digital channels carry modulation parameters; analog and other channels leave
            // them as they were.
            if (channel.Type == AvChannel.ChannelType.Digital)
            {
                AvChannelDigital Digital = (AvChannelDigital)channel.Channel;
                if (Digital != null)
                {
                    try
                    {
                        // Modulation types without a case leave Modulation unchanged, and an
                        // exception from this mapping is swallowed so the symbol rate, polarity
                        // and standard below are still applied.
                        switch (Digital.Modulation)
                        {
                            case AvType.ModulationType.Qpsk: // QPSK
                                Modulation = QamModulations.QPSK4;
                                break;
                            case AvType.ModulationType.Qam16: // QAM16
                                Modulation = QamModulations.QAM16;

                                break;
                            case AvType.ModulationType.Qam32: // QAM32
                                Modulation = QamModulations.QAM32;
                                break;
                            case AvType.ModulationType.Qam64: // QAM64
                                Modulation = QamModulations.QAM64;
                                break;
                            case AvType.ModulationType.Qam128: // DVB C Constellations128QAM
                                Modulation = QamModulations.QAM128;
                                break;
                            case AvType.ModulationType.Qam256: // QAM256
                                Modulation = QamModulations.QAM256;
                                break;
                            case AvType.ModulationType.Fsk: // FSK
                                Modulation = QamModulations.FSK;
                                break;
                            case AvType.ModulationType.Bpsk: // BPSK
                                Modulation = QamModulations.BPSK;
                                break;
                            case AvType.ModulationType.Qam8Vsb: // VSB 8
                                Modulation = QamModulations.VSB8;
                                break;
                            case AvType.ModulationType.Qam16Vsb: // VSB 16
                                Modulation = QamModulations.VSB16;
                                break;
                        }
                        
                        
                    }
                    catch (Exception)
                    {
                    }
                    // The channel's symbol rate becomes the ideal rate, not the measured
                    // RealSymbolRate.
                    IdealSymbolRate = Digital.SymboleRate;
                    switch (Digital.Polarity)
                    {
                        case AvChannelDigital.PolarityType.Normal:
                            Polarity = QAMSettings.QAMPolarities.Normal;
                            break;
                        case AvChannelDigital.PolarityType.Reverse:
                            Polarity = QAMSettings.QAMPolarities.Reverse;
                            break;
                        case AvChannelDigital.PolarityType.Auto:
                            Polarity = QAMSettings.QAMPolarities.Automatic;
                            break;
                    }
                    // J83 Annex D has no QamStandards member and leaves QamStandard unchanged, as
                    // does any type without a case.
                    switch (Digital.J83Annex)
                    {
                        case AvType.J83AnnexType.None:
                            QamStandard = QamStandards.NoFECDecoding;
                            break;
                        case AvType.J83AnnexType.A: // J83AnnexA                                            
                            QamStandard = QamStandards.J83_Annex_A;
                            break;
                        case AvType.J83AnnexType.B: // J83AnnexB
                            QamStandard = QamStandards.J83_Annex_B;
                            break;
                        case AvType.J83AnnexType.C: // J83AnnexC
                            QamStandard = QamStandards.J83_Annex_C;
                            break;
                        case AvType.J83AnnexType.D: // J83AnnexD
                            break;
                    }
                }
            }
        }

        private AvChannel mChannel = null;
        public AvChannel Channel
        {
            get
            {
                return mChannel;
            }
            // Applies the channel to the settings before storing it, so if ReadSettingsFromChannel
            // throws, Channel keeps its previous value; the getter only returns the stored channel
            // and reads no settings.
            set
            {
                ReadSettingsFromChannel(value);
                mChannel = value;
            }
        }
        #endregion
    }
}
