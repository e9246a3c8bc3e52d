/*
 * Holds the video mode's settings, measurement results and trace. LoadFromXML fills them from a
 * settings node and from its sibling Header and Record nodes; they are then exported as CSV, as a
 * TSD data string and as raw trace data. LoadFromXML reads the status values first, because
 * GetTraceLimitsRectangle depends on SubMode, SyncType and the zoom fields, and its rectangle
 * builds the converter that turns trace samples into points. At most one of three arrays is
 * filled: min/max points, a zoom trace or polar vector points. The CSV trace export,
 * GetRawMeasurements and GetRawMeasurementsType all choose among these arrays by the same SubMode
 * and zoom tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using ObroTo;
using ObroTo.Xml;
using SystemFile.ChannelPlan;
using MelneVel;
using BrariLin;
using MelneVel.AvTSDExport;
using ObroTo.Math;
using ObroTo.DataStructures;
using MelneVel.SettingsInterfaces;
using ObroTo.BufferParser;
using System.IO;

namespace MelneVel
{
    /// <summary>
    /// CSV export is offered for this mode, and the TSD members are served from the loaded status
    /// and measurement fields.
    /// </summary>
    public class VIDSettings: IBaseSettings, IBinExportBase, ITSDWriter, IBaseSettingsCSVExporter
    {

        #region structures    
        /// <summary>
        /// Within this class AverageTypes means this nested enum, which adds UserAverage and
        /// MinHold; its six values line up one to one with the six AvgLookup strings.
        /// </summary>
        public enum AverageTypes
        {
            NoAverage = 0,
            Average1 = 1,
            Average2 = 2,
            PeakHold = 3,
            UserAverage = 4,
            MinHold = 5
        }
        /// <summary>
        /// Its five values line up with the five FilterLookup strings; Unknown is the fallback
        /// argument when the FilterType text is looked up.
        /// </summary>
        public enum FilterTypes
        {
            Unknown,
            No_filter,
            Luminance,
            Noise,
            Chrominance
        }
        /// <summary>
        /// The CSV export indexes SyncLookup with this enum, so the order must match that array;
        /// GetMaxX widens the unzoomed trace by 65 for each step from e1H to e3H.
        /// </summary>
        public enum SyncTypes
        {
            Unknown,
            e1H,
            e2H,
            e3H
        }
        /// <summary>
        /// The CSV export casts this enum to an index into TestSignalLookup; there are seven values
        /// for seven strings, so any new value needs a matching string at the same position.
        /// </summary>
        public enum TestSignals
        {
            Unknown,
            ntc7,
            CompositeTX,
            FullLine5Steps,
            FullLine10Steps,
            FullLineRamp,
            SineSquaredPulseAndBar
        }
        /// <summary>
        /// Decides which trace array LoadFromXML fills, and every trace-related getter branches on
        /// it.
        /// </summary>
        enum SubModes
        {
            WaveForm,
            VectorScope
        }

        #endregion

        #region new members for 1.3 version

        /// <summary>
        /// buffer management part
        /// </summary>
        private BufferParser mBuffer = new BufferParser(new byte[500]);
        /// <summary>
        /// Returns the Data of the current parser; setting it wraps the given array in a new
        /// BufferParser, replacing the initial 500-byte one.
        /// </summary>
        public byte[] DataBuffer
        {
            get
            {
                return mBuffer.Data;
            }
            set
            {
                mBuffer = new BufferParser(value);
            }
        }

        /// <summary>
        /// Fills both marker pairs so HMarkers and VMarkers hold objects even when LoadFromXML
        /// finds no Marker node for an ID.
        /// </summary>
        public VIDSettings()
        {
            HMarkers[0] = new HorizontalMarkers();
            HMarkers[1] = new HorizontalMarkers();
            VMarkers[0] = new VerticalMarkers();
            VMarkers[1] = new VerticalMarkers();
        }

        #region correct video trace buffer
        public void CorrectDataBuffer(ushort[] Buffer)
        {
          
        }
        #endregion
        #region mode level translation
        /// <summary>
        /// reads data from xml file to populate object
        /// </summary>
        public void LoadFromXML(XmlNode SettingsNode)
        {
            XmlNode GlobalStatusNode = SettingsNode.GetNodeRef("GlobalStatus");
            mCenterFrequency = GlobalStatusNode.GetNodePropertyDouble("CentralFrequency", 0);
            Attenuator = (short)GlobalStatusNode.GetNodePropertyInt("Attenuator", 30);
            XmlNode StatusNode = SettingsNode.GetNodeRef("Status");
            // The channel reaches TraceInfo only if TraceInfo was set before loading and the ID is
            // positive; a ChannelID of 0 leaves TraceInfo's channel as it was.
            ChannelNumber = (short)StatusNode.GetNodePropertyInt("ChannelID", 0);
            if (m_TraceInfo != null && ChannelNumber > 0)
            {
                m_TraceInfo.Channel = ChannelNumber.ToString();
            }
            // If reading SubModeNbr throws, the mode falls back to WaveForm. A readable number is
            // cast unchecked, so a value other than 0 or 1 is kept and later sends the trace load
            // into the vector branch.
            try
            {
                SubMode = (SubModes)StatusNode.GetNodeAttributeLong("SubModeNbr", 0);
            }
            catch (Exception)
            {
                SubMode = SubModes.WaveForm;
            }      
            VerticalScale = (short)StatusNode.GetNodePropertyInt("VerticalScale", 20);
            ReferencePosition = (short)StatusNode.GetNodePropertyInt("ReferencePosition", 0);
            VectorGain = StatusNode.GetNodePropertyDouble("VectorGain", 1);
            VectorRotate = StatusNode.GetNodePropertyDouble("VectorRotate", 0);
            ShowGrid = StatusNode.GetNodePropertyBool("ShowGrid", true);
            FieldNumber = StatusNode.GetNodePropertyInt("FieldNbr", 1);
            LineNumber = StatusNode.GetNodePropertyInt("LineNbr", 12);
            // Text-valued properties are turned into enum values through the lookup arrays, with
            // Unknown or NoAverage as the fallback argument.
            SyncType = (SyncTypes)StatusNode.GetNodePropertyStringLookup("SynchronisationType", SyncLookup, (long)SyncTypes.Unknown);
            AverageType = (AverageTypes)StatusNode.GetNodePropertyStringLookup("AverageType", AvgLookup, (long)AverageTypes.NoAverage);
            AveragingLength = StatusNode.GetNodePropertyInt("AveragingLength", 1);
            FilterType = (FilterTypes)StatusNode.GetNodePropertyStringLookup("FilterType", FilterLookup, (long)FilterTypes.Unknown);
            // The zoom flag and start must be read before the converter is built, since
            // GetTraceLimitsRectangle uses them.
            WindowsStartX10Flag = StatusNode.GetNodePropertyBool("WindowsStartX10Flag", false);
            WindowsStartX10 = StatusNode.GetNodePropertyInt("WindowsStartX10", 0);
            // Built only after SubMode, SyncType and the zoom fields are set, because its
            // rectangle is computed from them; moving it earlier would scale markers and trace
            // with default limits.
            UnitsConversion.AT2000TraceConverter Converter = new UnitsConversion.AT2000TraceConverter(this.GetTraceLimitsRectangle());
            XmlNode MarkersNode = StatusNode.GetNodeRef("Markers");
            // Each Marker node is dispatched on its Type attribute: a node without one counts as
            // vertical_pos, and any other type is skipped.
            System.Collections.IEnumerable enumerable = DalraNixUtil.SelectNodes(MarkersNode, "Marker");
            foreach (XmlNode MarkerNode in enumerable)
            {
                switch (MarkerNode.GetNodeAttributeString("Type", "vertical_pos"))
                {
                    case "vertical_pos":
                        {
                            // Only IDs 1 and 2 are kept, at index 0 and 1; other IDs are ignored,
                            // and a missing ID counts as 1.
                            int i = (int)MarkerNode.GetNodeAttributeLong("ID", 1);
                            if (i == 1 || i == 2)
                            {
                                int j = i - 1;
                                VMarkers[j] = new VerticalMarkers();
                                // Vertical marker positions are stored as converted X values,
                                // while horizontal ones keep the raw Position number.
                                VMarkers[j].Position = Converter.GetXFromIndex((ushort)MarkerNode.GetNodePropertyInt("Position", 0));
                                VMarkers[j].Present = MarkerNode.GetNodePropertyBool("Present", false);
                                VMarkers[j].Amplitude = MarkerNode.GetNodePropertyDouble("Amplitude", 0.0);
                            }

                            break;
                        }
                    case "horizontal_pos":
                        {
                            // Same ID rule as the vertical case; a fresh object replaces the one
                            // from the constructor only for IDs found here.
                            int i = (int)MarkerNode.GetNodeAttributeLong("ID", 1);
                            if (i == 1 || i == 2)
                            {
                                int j = i - 1;
                                HMarkers[j] = new HorizontalMarkers();
                                HMarkers[j].Position = (short)MarkerNode.GetNodePropertyInt("Position", 0);
                                HMarkers[j].Present = MarkerNode.GetNodePropertyBool("Present", false);
                            }

                            break;
                        }
                }
            }
            TestSignal = (TestSignals)StatusNode.GetNodePropertyStringLookup("TestSignal", TestSignalLookup, (long)TestSignals.Unknown);


            // Header and Record are siblings of the settings node, so they are reached through
            // ParentNode.
            XmlNode HeaderNode = SettingsNode.ParentNode.GetNodeRef("Header");

            // With a DocVersion up to 105 (also the fallback value passed), the two flags are read
            // crosswise: the Chroma property sets DiffGainPhaseActive, and the DiffGainPhase
            // property sets ChromaActive.
            int VersionNumber = (int)HeaderNode.GetNodeAttributeLong("DocVersion", 105);
            if (VersionNumber <= 105)
            {
                this.DiffGainPhaseActive = StatusNode.GetNodePropertyBool("Chroma", false);
                this.ChromaActive = StatusNode.GetNodePropertyBool("DiffGainPhase", false);
            }
            else
            {
                this.ChromaActive = StatusNode.GetNodePropertyBool("Chroma", false);
                this.DiffGainPhaseActive = StatusNode.GetNodePropertyBool("DiffGainPhase", false);
            }
            this.DepthOfModulationActive = StatusNode.GetNodePropertyBool("DepthOfModulation", false);
            this.ModulationLinearityActive = StatusNode.GetNodePropertyBool("ModulationLinearity", false);
            this.SignalToNoiseActive = StatusNode.GetNodePropertyBool("SignalToNoise", false);


            XmlNode RecordNode = SettingsNode.ParentNode.GetNodeRef("Record");

            XmlNode MeasureNode = RecordNode.GetNodeRef("Measure");
            MeasureActive = MeasureNode.GetNodeAttributeBool("Active", false);
            DiffGain = MeasureNode.GetNodePropertyInt("DiffGain", 0);
            DiffPhase = MeasureNode.GetNodePropertyInt("DiffPhase", 0);
            // Gain is stored as an integer in hundredths, so 350 becomes 3.5.
            Gain = (double)MeasureNode.GetNodePropertyInt("Gain", 0) / 100;
            Delay = MeasureNode.GetNodePropertyInt("Delay", 0);
            DepthOfModulation = MeasureNode.GetNodePropertyInt("DepthOfModulation", 0);
            ModulationLinearity = MeasureNode.GetNodePropertyInt("ModulationLinearity", 0);
            SignalToNoise = MeasureNode.GetNodePropertyInt("SignalToNoise", 0);


            // All three trace arrays are cleared first, so a reload never keeps data from an
            // earlier submode.
            HiLoPoints = null;
            VectorPoints = null;
            ZoomTrace = null;            


            XmlNode TraceNode = RecordNode.GetNodeRef("Trace");
         
            // Zoomed waveform: one PointF per Data node, taken from its inner text, and only when
            // DataSize is 2.
            if (SubMode == SubModes.WaveForm && WindowsStartX10Flag)            
            {
                try
                {                    
                    // Any other DataSize leaves ZoomTrace null.
                    if (TraceNode.GetNodeAttributeLong("DataSize", 0) == 2)
                    {
                        System.Collections.IEnumerable Datas = DalraNixUtil.SelectNodes(TraceNode, "Data");
                        // Counting the non-null nodes sizes the array before a second pass over
                        // the same node list.
                        int NbrData = 0;
                        foreach (XmlNode DataNode in Datas)
                            if (DataNode != null)
                                NbrData++;

                        if (NbrData > 0)
                        {
                            ZoomTrace = new PointF[NbrData];
                            int i = 0;

                            foreach (XmlNode DataNode in Datas)
                            {
                                // A Data node whose text does not parse as ushort is skipped
                                // without advancing i, so later values move up and the unused
                                // slots at the end stay at 0,0.
                                try
                                {
                                    // X comes from the sample index and Y from the converted
                                    // amplitude, both through the converter built from the zoom
                                    // rectangle.
                                    ZoomTrace[i].X = Converter.GetXFromIndex((ushort)i);
                                    ZoomTrace[i].Y = Converter.GetYFromAmplitude(ushort.Parse(DataNode.InnerText));
                                    i++;
                                }
                                catch (Exception) { }

                            }
                        }
                    }
                }
                catch (Exception) { }
            }
            else if (SubMode == SubModes.WaveForm)
            {
                // Plain waveform: each Data node carries Min and Max properties, giving one
                // HiLoPoint per node at the X of its index.
                try
                {
                    // Only DataSize 2 is read here; any exception inside leaves HiLoPoints with
                    // the points built so far.
                    if (TraceNode.GetNodeAttributeLong("DataSize", 0) == 2)
                    {
                        System.Collections.IEnumerable Datas = DalraNixUtil.SelectNodes(TraceNode, "Data");
                        int NbrData = 0;
                        foreach (XmlNode DataNode in Datas)
                            if (DataNode != null)
                                NbrData++;

                        if (NbrData > 0)
                        {
                            HiLoPoints = new HiLoPoint[NbrData];
                            int i = 0;

                            foreach (XmlNode DataNode in Datas)
                            {
                                HiLoPoints[i] = new HiLoPoint();
                                HiLoPoints[i].X = Converter.GetXFromIndex((ushort)i);
                                HiLoPoints[i].Min = Converter.GetYFromAmplitude((ushort)DataNode.GetNodePropertyInt("Min", 0));
                                HiLoPoints[i].Max = Converter.GetYFromAmplitude((ushort)DataNode.GetNodePropertyInt("Max", 0));
                                i++;
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
            else
            {
                // Vector scope needs DataSize 4; any other value leaves VectorPoints null.
                try
                {                    
                    if (TraceNode.GetNodeAttributeLong("DataSize", 0) == 4)
                    {
                        System.Collections.IEnumerable Datas = DalraNixUtil.SelectNodes(TraceNode, "Data");
                        int NbrData = 0;
                        foreach (XmlNode DataNode in Datas)
                            if (DataNode != null)
                                NbrData++;
                        // Data nodes alternate amplitude and angle, so the count is halved: 6
                        // nodes give 3 points.
                        NbrData /= 2;
                        VectorPoints = new PolarCoordinates[NbrData];

                        int j = 0;

                        foreach (XmlNode DataNode in Datas)
                        {
                            // Even positions fill the amplitude and odd ones the angle of point
                            // j/2. With an odd node count, such as 5, the last amplitude has no
                            // slot, and the exception ends the loop through the outer catch,
                            // keeping the pairs already stored.
                            if (j % 2 == 0)
                            {
                                VectorPoints[j / 2].Amplitude = float.Parse(DataNode.InnerText);
                                if (VectorPoints[j / 2].Amplitude > 142.86f)
                                    VectorPoints[j / 2].Amplitude = 0;
                            }
                            else
                            {
                                VectorPoints[j / 2].Angle = new Angle(float.Parse(DataNode.InnerText));
                            }
                            j++;
                        }
                    }                    
                }
                catch (Exception) { }
            }
        }
        #endregion
        
        #region IBaseSettings interface functions

        ///
        /// mode number
        /// 
        public short Mode
        {
            get { return 17; }
        }

        public void SetVideoChannelNumber(byte VideoChannelNumber)
        {
            // Widens the byte into the short field read by the CSV export; TraceInfo is not
            // updated here.
            ChannelNumber = VideoChannelNumber;
        }
        #endregion

        #region IBinExportBase Members
        /// <summary>
        /// every intelligible mode class must indicate wether it NEEDS to export to a binary file V1 format
        /// </summary>
        public bool CanExportToBinFile()
        {
            return false;
        }
        /// <summary>
        /// every intelligible mode class must indicate wether it NEEDS to export to a binary file qam format
        /// </summary>
        public bool CanExportToQAMBinFile()
        {
            return false;
        }
        /// <summary>
        /// activate export qam binary file  (usefull for qam mode only  w  don t know about any mode using status extension)
        /// </summary>
        public void WriteQAMMeasures(FileStream fs)
        {
        }
        /// <summary>
        /// Convert an AT2000 Status union into an T Model start extension (structure to be defined)
        /// </summary>
        public void WriteAT2000StatusUnion(FileStream fs)
        {
        }

        /// <summary>
        /// export normal and qam binary file
        /// </summary>
        public void ExporttoXBinFile(FileStream fs)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// low level attenuation coupling with external if any
        /// </summary>
        public short Attenuation
        {
            // Returns the attenuator read from GlobalStatus.
            get { return Attenuator; }
        }
        /// <summary>
        /// mode dependant
        /// </summary>
        public short IFOffset
        {
            get { return 0; }
        }
        /// <summary>
        /// center frequency as double in hz
        /// </summary>
        public double CenterFrequency
        {
            // Stored in Hz; the CSV export converts it to MHz.
            get { return mCenterFrequency; }
        }
        #endregion
        #endregion

        #region TSD Writer Members

        /// <summary>
        /// Must be set before Identifier, Time or ChannelName are used, since those read through it
        /// without a null check. It must also be set before LoadFromXML if the channel number
        /// should reach it.
        /// </summary>
        public BrariLin.ITraceInfo TraceInfo
        {
            set 
            {
                m_TraceInfo = value;
            }
            get 
            {
                return m_TraceInfo;
            }
        }

        public void WriteToTSD(TSDWriterClass wc, byte PassNumber)
        {
            // Each of the three values is sent as text, or as -999 when its flag is off: Delay
            // follows ChromaActive, while DiffGain and DiffPhase follow DiffGainPhaseActive.
            wc.WriteDataString((ITSDWriter)this, PassNumber,
                ChromaActive ? Delay.ToString() : "-999",
                DiffGainPhaseActive ? DiffGain.ToString() : "-999",
                DiffGainPhaseActive ? DiffPhase.ToString() : "-999"
                );
        }

        public string Identifier
        {
            get
            {
                return m_TraceInfo.Identifier;
            }
            set
            {
                m_TraceInfo.Identifier = value;
            }
        }

        public string GetTestId(byte PassNumber)
        {
            // Only pass 1 has a test id; every other pass gets null.
            if (PassNumber == 1)
                return "COLOR";
            else
                return null;
        }

        public DateTime Time
        {
            get { return m_TraceInfo.Time; }
        }

        public string ChannelName
        {
            get { return m_TraceInfo.Channel; }
        }

        public double Frequency
        {
            // Same value as CenterFrequency, in Hz.
            get { return this.CenterFrequency; }
        }

        #endregion
        #region new attributes for 1.3 version
        /// <summary>
        /// Null until the TraceInfo setter runs.
        /// </summary>
        BrariLin.ITraceInfo m_TraceInfo = null;
        
        public bool ShowGrid;    
        public int FieldNumber, LineNumber;


        public SyncTypes SyncType;

        public AverageTypes AverageType;
        public int AveragingLength;

        public FilterTypes FilterType;

        public bool WindowsStartX10Flag;
        public int WindowsStartX10;

        public TestSignals TestSignal;
         

        /// <summary>
        /// Two markers each, index 0 for ID 1 and index 1 for ID 2.
        /// </summary>
        public HorizontalMarkers[] HMarkers = new HorizontalMarkers[2];
        public VerticalMarkers[] VMarkers = new VerticalMarkers[2];

        public class HorizontalMarkers
        {
           public bool Present;
           public float Position;
        }
        /// <summary>
        /// Adds the amplitude read from the Marker node; horizontal markers have none.
        /// </summary>
        public class VerticalMarkers : HorizontalMarkers
        {
            public double Amplitude;
        }
        /// <summary>
        /// Written by LoadFromXML and SetVideoChannelNumber, and read by the CSV export.
        /// </summary>
        private short ChannelNumber;

        private short Attenuator;
        private double mCenterFrequency;

        public short VerticalScale;
        public short ReferencePosition;
        public double VectorGain;
        public double VectorRotate;

        /// <summary>
        /// Text values for TestSignals in enum order; the CSV export indexes it with the enum
        /// value, so entries and enum must stay aligned.
        /// </summary>
        public string[] TestSignalLookup = new string[] { "unknown","ntc-7", "composite tx (tek)", "full line 5 steps", "full line 10 steps", "full line ramp", "sine squared pulse and bar" };

        /// <summary>
        /// Same rule for SyncTypes: one string per enum value in the same order. AvgLookup and
        /// FilterLookup follow AverageTypes and FilterTypes the same way.
        /// </summary>
        public string[] SyncLookup = new string[] { "Unknown", "1H", "2H", "3H"  };
        public string[] AvgLookup = new string[] { "no average", "average1", "average2", "peak hold", "user average", "min hold" };
        public string[] FilterLookup = new string[] { "unknown", "no_filter", "luminance_filter", "noise_filter", "chrominance_filter" };

        /// <summary>
        /// Stays WaveForm until LoadFromXML sets it.
        /// </summary>
        private SubModes SubMode;


        /// <summary>
        /// The Active flags say which measurements were enabled; MeasureActive comes from the
        /// Measure node's Active attribute and gates the whole measurement block of the CSV export.
        /// </summary>
        public bool ChromaActive, DiffGainPhaseActive, DepthOfModulationActive,ModulationLinearityActive, SignalToNoiseActive, MeasureActive;

        /// <summary>
        /// Integer results from the Measure node; Gain is the only one scaled, divided by 100.
        /// </summary>
        public int DiffGain, DiffPhase, Delay,DepthOfModulation,ModulationLinearity, SignalToNoise;
        public double Gain;

        #region trace values analyzing
        /// <summary>
        /// After LoadFromXML at most one of these holds data, chosen by SubMode and
        /// WindowsStartX10Flag; the others are null.
        /// </summary>
        private HiLoPoint[] HiLoPoints;
        private PointF[] ZoomTrace;
        private PolarCoordinates[] VectorPoints;

        #region ITSDWriter Members


        
        public bool CanExportToCSVFile()
        {
            return true;
        }
        public void ExportSettingsCSVFile(StreamWriter sw)
        {
            // StringParamInt writes a quoted name and value; StringParamDouble adds a quoted unit
            // as a third field.
            string StringParamInt = "\"{0}\",\"{1}\"";
            string StringParamDouble = "\"{0}\",\"{1}\",\"{2}\"";
            sw.WriteLine(String.Format(StringParamInt, "Mode", "Video"));
            // SubMode, AverageType and FilterType print as enum names, while synchronization and
            // test signal use the lookup strings.
            sw.WriteLine(String.Format(StringParamInt, "SubMode", SubMode));
            sw.WriteLine(String.Format(StringParamInt, "ChannelNumber", ChannelNumber));
            sw.WriteLine(String.Format(StringParamInt, "Field Number", FieldNumber));
            sw.WriteLine(String.Format(StringParamInt, "Line Number", LineNumber));
            sw.WriteLine(String.Format(StringParamDouble, "Attenuator", Attenuator, "dB"));
            // Hz to MHz: 55250000 prints as 55.25.
            sw.WriteLine(String.Format(StringParamDouble, "CenterFrequency", mCenterFrequency/1000000, "Mhz"));
            sw.WriteLine(String.Format(StringParamDouble, "VerticalScale", VerticalScale, "IRE/Step"));
            sw.WriteLine(String.Format(StringParamDouble, "Reference Position", ReferencePosition, "IRE"));
            // The #.## format keeps up to two decimals and drops a zero value entirely: 1.256
            // gives 1.26, while 0 gives an empty field.
            sw.WriteLine(String.Format(StringParamDouble, "Vector Gain", VectorGain.ToString("#.##"), "Factor"));
            sw.WriteLine(String.Format(StringParamDouble, "Vector Rotate", VectorRotate.ToString("#.##"), "Degrees"));

            // SyncType e2H has value 2 and prints as 2H.
            sw.WriteLine(String.Format(StringParamInt, "Synchronization", SyncLookup[(int)SyncType]));
            sw.WriteLine(String.Format(StringParamInt, "Average Type", AverageType));
            sw.WriteLine(String.Format(StringParamInt, "Average Length", AveragingLength));
            sw.WriteLine(String.Format(StringParamInt, "Filter Type", FilterType));

            sw.WriteLine(String.Format(StringParamInt, "Zoom Active", WindowsStartX10Flag ? "true" : "false"));
            sw.WriteLine(String.Format(StringParamInt, "Zoom Delay", WindowsStartX10));
            sw.WriteLine(String.Format(StringParamInt, "Test Signal", TestSignalLookup[(int)TestSignal]));
            sw.WriteLine(String.Format(StringParamInt, "Measurement Done", MeasureActive ? "true" : "false"));
            // Measurement lines are written only when a measurement was done, and each group only
            // when its own flag is set.
            if (MeasureActive)
            {
                if (ChromaActive == true)
                {
                    sw.WriteLine(String.Format(StringParamDouble, "Y/C Gain", Gain, "dB"));
                    sw.WriteLine(String.Format(StringParamDouble, "Y/C Delay", Delay, "ns"));
                }
                if (DiffGainPhaseActive == true)
                {
                    sw.WriteLine(String.Format(StringParamDouble, "Diff. Gain", DiffGain, "%"));
                    sw.WriteLine(String.Format(StringParamDouble, "Diff. Phase", DiffPhase, "Degrees"));
                }
                if (DepthOfModulationActive == true)
                    sw.WriteLine(String.Format(StringParamDouble, "Depth of Modulation", DepthOfModulation, "%"));
                if (ModulationLinearityActive == true)
                    sw.WriteLine(String.Format(StringParamDouble, "Modulation Linearity", ModulationLinearity, "IRE"));
                if (SignalToNoiseActive == true)
                    sw.WriteLine(String.Format(StringParamDouble, "Video Signal to noise", SignalToNoise, "dB"));
            }
        }
        /// <summary>
        /// Maps amplitudes linearly, 1024 units spanning 180 IRE, with the top at 120 +
        /// ReferencePosition. With ReferencePosition 0, amplitude 0 gives -60, 512 gives 30 and
        /// 1024 gives 120.
        /// </summary>
        public double GetIREFromAmplitude(ushort Amplitude)
        {
            double TopLevelIRE = (double)(120 + ReferencePosition); //niveau le plus blanc ou on peut aller 
            double ReferenceIRE = 180.0; //niveau le plus noir
            double IreShift = TopLevelIRE - ReferenceIRE; //ecart entre les deux niveaux
            double TraceRatio = Amplitude / 1024.0; //conversion en ratio de la trace
            double IREValue = TraceRatio * ReferenceIRE + IreShift;
            return IREValue;
        }
        public void ExportTraceToCSVFile(StreamWriter sw)
        {
            // Chooses the array by the same SubMode and zoom tests used when loading. That array
            // must have been filled by LoadFromXML, since reading Length on null throws.
            if (this.SubMode == SubModes.VectorScope)
            {
                sw.WriteLine("\"Amplitude\",\"Angle\"");
                for (int N = 0; N < VectorPoints.Length; N++)
                {
                    sw.WriteLine("\"{0}\",\"{1}\"", VectorPoints[N].Amplitude, VectorPoints[N].Angle.Degrees);
                }
            }
            else
            {
                if (this.WindowsStartX10Flag)
                {
                    sw.WriteLine("\"Position\",\"Amplitude\"");
                    for (int N = 0; N < ZoomTrace.Length; N++)
                    {
                        // Position keeps up to two decimals and amplitude one.
                        sw.WriteLine("\"{0}\",\"{1}\"", ZoomTrace[N].X.ToString("##.##"), ZoomTrace[N].Y.ToString("##.#"));
                    }
                }
                else
                {
                    sw.WriteLine("\"Position\",\"Min\",\"Max\"");
                    for (int N = 0; N < HiLoPoints.Length; N++)
                    {
                        sw.WriteLine("\"{0}\",\"{1}\",\"{2}\"", HiLoPoints[N].X.ToString("##.##"), HiLoPoints[N].Min.ToString("##.#"), HiLoPoints[N].Max.ToString("##.#"));
                    }
                }
            }
        }

        /// <summary>
        /// Width of the unzoomed waveform: 65 for 1H, 130 for 2H, 195 for 3H, and 65 for Unknown.
        /// </summary>
        private int GetMaxX()
        {
            switch (SyncType)
            {
                case SyncTypes.e1H:
                    return 65;
                case SyncTypes.e2H:
                    return 130;
                case SyncTypes.e3H:
                    return 195;
                default:
                    return 65;
            }
        }

        /// <summary>
        /// Supplies the converter in LoadFromXML, so it is only meaningful once SubMode, SyncType
        /// and the zoom fields are set; the vector scope gets a default rectangle.
        /// </summary>
        public AvRectangleF GetTraceLimitsRectangle()
        {
            switch (SubMode)
            {
                case SubModes.VectorScope:
                    return new AvRectangleF();
                default:
                    if (this.WindowsStartX10Flag)
                    {
                        // The start uses integer division, so WindowsStartX10 = 250 gives 2, and
                        // the first and third arguments become 2 and 8.5.
                        return new AvRectangleF((float)(WindowsStartX10 / 100), 120.0f, (float)(6.5 + WindowsStartX10 / 100), -180.0f);                        
                    }
                    else
                    {
                        // Unzoomed, the first and third arguments run from 0 to GetMaxX, so 3H
                        // gives 0 and 195.
                        return new AvRectangleF(0, 120.0f, (float)GetMaxX(), -180.0f);
                    }
            }
        }
        /// <summary>
        /// Returns the array filled for the current submode. GetRawMeasurementsType follows the
        /// same branches, so callers can read the object with the matching type.
        /// </summary>
        public object GetRawMeasurements()
        {
            switch (SubMode)
            {
                case SubModes.VectorScope:
                    return this.VectorPoints;
                case SubModes.WaveForm:
                    if (WindowsStartX10Flag)
                    {
                        return this.ZoomTrace;
                    }
                    else
                    {
                        return this.HiLoPoints;
                    }
                default:
                    return null;
            }
        }
        public AT2500RawMeasurementsType GetRawMeasurementsType()
        {
            switch (SubMode)
            {
                case SubModes.VectorScope:
                    return AT2500RawMeasurementsType.VideoVectorScope;
                case SubModes.WaveForm:
                    if (WindowsStartX10Flag)
                    {
                        // A zoomed waveform is reported with the SpectralTraceTDMA tag alongside
                        // the PointF array.
                        return AT2500RawMeasurementsType.SpectralTraceTDMA;
                    }
                    else
                    {
                        return AT2500RawMeasurementsType.VideoWaveForm;
                    }
                default:
                    // Any other SubModes value falls back to VideoWaveForm.
                    return AT2500RawMeasurementsType.VideoWaveForm;
            }
        }
        #endregion
        #endregion

        public void WriteToXml(DalraNixWriter writer)
        {
        }
        #endregion
    }



}
