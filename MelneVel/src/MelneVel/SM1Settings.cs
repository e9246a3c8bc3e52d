/*
 * Keeps the settings of a one-carrier measurement mode in a shared DataBuffer at fixed offsets,
 * next to per-measure ChannelMeasurement and AvChannel arrays. It moves them between that buffer,
 * settings XML and an AT2000 binary status block. Carriers pass through the int indexer, which
 * copies buffer fields into a new Carrier_T, so every change must be assigned back. LoadFromXML
 * fills the carriers from the Status element before it derives the measurements from the sibling
 * Record element, and WriteToXml emits those two elements in the same layout. Subclasses raise
 * NumberOfMeasures and override lookup, Mode and the marker hooks to reuse this flow for more
 * carriers.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SystemFile.ChannelPlan;
using DeviceInfo.AT2000;
using BrariLin;
using ObroTo;
using ObroTo.DataStructures;
using ObroTo.Xml;
using MelneVel.SettingsInterfaces;



namespace MelneVel
{
    public class SM1Settings : 
                    BaseSettings,
                    ISingleChannelSettings,
                    IRawMeasurement
    {
        //===========================================================
        #region Data Members

        private BinExportHelper m_Helper = new BinExportHelper();

        /// <summary>
        /// One measurement per carrier, index-aligned with the carrier indexer. Slots stay null
        /// until LoadFromXML or RawMeasurement fills them, and CorrectDataBuffer,
        /// WriteAT2000StatusUnion and WriteToXml dereference each slot up to NumberOfMeasures.
        /// </summary>
        protected  ChannelMeasurement[] mChannelMeasurements = null;

        /// <summary>
        /// Channel per carrier position, filled here by the Channel setter and in SM6Settings by
        /// SetChannel. WriteToXml reads Number from each slot up to NumberOfMeasures, so all of
        /// them must be set first.
        /// </summary>
        protected AvChannel[] mChannels = null;

        private ITraceInfo m_TraceInfo = null;

        #endregion

        //===========================================================
        #region Constructors

        public SM1Settings():base()
        {
            // NumberOfMeasures is virtual and dispatches to the most derived override even during
            // construction, so SM2Settings gets arrays of 2 and SM6Settings arrays of 6; every
            // element starts null.
            mChannelMeasurements = new ChannelMeasurement[NumberOfMeasures];

            mChannels = new AvChannel[NumberOfMeasures];
        }

        #endregion

        //===========================================================
        #region Properties

        protected override int  MinimalDataBufferLength
        {
	        // Offset 40 is one past carrier 0's audio channel at 38-39, so this length holds the
	        // fixed header plus exactly one 14-wide carrier record.
	        get { return 40;}
        }


        public short ExternalTemperature
        {
            get
            {
                return DataBuffer.GetShort(8);
            }

            set
            {
                DataBuffer.SetShort(value,8);
            }
        }

        public override short Attenuator
        {
            get
            {
                return DataBuffer.GetShort(10);
            }

            set
            {
                DataBuffer.SetShort(value, 10);
            }
        }

        public override short IFOffset
        {
            get
            {
                return DataBuffer.GetShort(12);
            }
            set
            {
                DataBuffer.SetShort(value, 12);
            }
        }

        public byte CurrentCarrier
        {
            get
            {
                return DataBuffer.GetByte(22);
            }
            set
            {
                DataBuffer.SetByte(value, 22);
            }
        }

        public byte NumberOfCarriers
        {
            get
            {
                return DataBuffer.GetByte(23);
            }
            set
            {
                DataBuffer.SetByte(value, 23);
            }
        }

        public override short VerticalScale
        {
            get
            {
                return DataBuffer.GetShort(24);
            }
            set
            {
                DataBuffer.SetShort(value, 24);
            }
        }

        /// <summary>
        /// Each carrier is a 14-wide record starting at offset 26: type at +0, active flag at +1,
        /// 8-wide center frequency at +2, video channel at +10 and audio channel at +12. For i = 1
        /// these are offsets 40, 41, 42, 50 and 52.
        /// </summary>
        public Carrier_T this[int i]
        {
            get
            {
                // The getter builds a new object on every call, so editing the result leaves the
                // buffer unchanged until it is assigned back through the setter.
                Carrier_T c = new Carrier_T();

                c.Type = (Carrier_T.eMeasureType)(DataBuffer.GetByte(26 + i * 14));
                
                c.Active = DataBuffer.GetBool(27 + i * 14);

                c.CenterFrequency = DataBuffer.GetDouble(28 + i * 14);

                c.VideoChannel = DataBuffer.GetShort(36 + i * 14);
                c.AudioChannel = DataBuffer.GetShort(38 + i * 14);

                return c;
            }
            set
            {
                DataBuffer.SetByte((byte)(value.Type), 26 + i*14);
                DataBuffer.SetBool(value.Active, 27 + i*14); 
                DataBuffer.SetDouble(value.CenterFrequency, 28 + i*14);
                DataBuffer.SetShort(value.VideoChannel, 36 + i * 14);
                DataBuffer.SetShort(value.AudioChannel, 38 + i * 14);
            }
        }

        /// <summary>
        /// Detached copy of one carrier record; its plain fields have no link to the buffer.
        /// </summary>
        public class Carrier_T
        {
            public enum eMeasureType
            {
                Frequency = 0x00,
                VideoChannel=0x01,
                AudioChannel = 0x02
            }

            public eMeasureType Type;

            /// <summary>
            /// Write-only shortcut that maps a channel type onto Type. Analog channels are measured
            /// by video channel, and digital, other and unknown ones by frequency; any value not
            /// listed leaves Type unchanged.
            /// </summary>
            public SystemFile.ChannelPlan.AvChannel.ChannelType ChannelType
            {
                set
                {
                    switch (value)
                    {
                        case AvChannel.ChannelType.Analog:
                            {
                                Type = eMeasureType.VideoChannel;
                                break;
                            }
                        case AvChannel.ChannelType.Unknown:
                        case AvChannel.ChannelType.Digital:
                        case AvChannel.ChannelType.Other:
                            {
                                Type = eMeasureType.Frequency;
                                break;
                            }
                    }
                }
            }

            public bool Active;

            public double CenterFrequency;

            public short VideoChannel;

            public short AudioChannel;
        }

        /// <summary>
        /// Carrier count; it sizes both per-carrier arrays and bounds the loops in every load and
        /// export method.
        /// </summary>
        public virtual byte NumberOfMeasures
        {
	        get { return 1;}
        }

        /// <summary>
        ///  for set/get of raw measurements
        /// </summary>
        protected virtual int[] lookup
        {
            get
            {
                // Start index, in the ushort buffer passed to CorrectDataBuffer, for each measure;
                // one entry per NumberOfMeasures.
                return new int[] { 230 };
            }
        }

        #endregion

        //===========================================================
        #region Overrides

        public override short Mode
        {
            get
            {
                return 0x04;
            }
        }

        /// <summary>
        /// Fills a 20-slot stretch per measure with that measure's level, at every second index
        /// from lookup[i] to lookup[i] + 38; for SM1 that is indices 230, 232 up to 268. The level
        /// is cast to ushort, so -5 is stored as 65531. Buffer must be at least lookup[i] + 39
        /// long, and each measurement slot must be set.
        /// </summary>
        public override void CorrectDataBuffer(ushort[] Buffer)
        {
            
            // NOTE! It is important to overwrite all data for this settings type!
            for (int i = 0; i < this.NumberOfMeasures; i++)
            {
                ushort usLevelIncDmV = (ushort)mChannelMeasurements[i].LevelIncDmV;
                for (int iIndexMax = lookup[i]; iIndexMax < (lookup[i] + 40); iIndexMax += 2)
                {
                    Buffer[iIndexMax] = usLevelIncDmV;
                }
            }
        }


        /// <summary>
        /// Writes the block in a fixed order: two zero shorts and the vertical scale, then for each
        /// carrier its active flag, center frequency, video and audio channels, measured frequency
        /// and level, and finally a closing byte and the padding from FillBalance.
        /// </summary>
        public override void WriteAT2000StatusUnion(FileStream fs)
        {
            // Each export writes through a fresh helper bound to fs, not the m_Helper field.
            BinExportHelper helper = new BinExportHelper();

            helper.File = fs;

            helper.WriteShort((short)0); //CTTS Attenuation
            helper.WriteShort((short)0); //CTTS Absolute Level

            helper.WriteShort(VerticalScale);

            // Stores the carrier count at offset 23 as a side effect, so the buffer agrees with
            // the number of records written below.
            NumberOfCarriers = NumberOfMeasures;

            for (int i = 0; i < this.NumberOfMeasures; i++)
            {
                Carrier_T car = this[i];

                helper.WriteShort((car.Active) ? (short)1 : (short)0);

                // Casting the double frequency to uint drops any fraction, so 471250000.7 becomes
                // 471250000.
                helper.WriteUInt32((uint)car.CenterFrequency);

                helper.WriteShort(car.VideoChannel);

                helper.WriteShort(car.AudioChannel);

                helper.WriteUInt32(mChannelMeasurements[i].Frequency);

                helper.WriteShort(mChannelMeasurements[i].LevelIncDmV);
            }

            helper.WriteByte(0x0f); //Exp10 Exp1

            helper.FillBalance();
        }

        public override double CenterFrequency
        {
            get
            {
                // Only carrier 0 counts; the other carriers never affect this value.
                Carrier_T car = this[0];

                return car.CenterFrequency;
            }
        }

        public override object GetRawMeasurements()
        {
            // Returns the live array, not a copy, so a caller that changes its elements changes
            // this object's measurements.
            return mChannelMeasurements;
        }

        public override AT2500RawMeasurementsType GetRawMeasurementsType()
        {
            return AT2500RawMeasurementsType.FixedBarDisplay;
        }

        public override void LoadFromXML(XmlNode SettingsNode)
        {
            base.LoadFromXML(SettingsNode);

            XmlNode StatusNode = DalraNixUtil.GetNodeRef(SettingsNode, "Status");
            // Falls back to 30 when the node has no VerticalScale.
            VerticalScale = (short)DalraNixUtil.GetNodePropertyLong(StatusNode, "VerticalScale", 30);

            IEnumerable CarrierNodes = DalraNixUtil.SelectNodes(StatusNode, "Carrier");
            int i = 0;
            // Only the first NumberOfMeasures Carrier nodes are used and later ones are skipped,
            // while carriers without a node keep their buffer values. At the end, i is the number
            // of carriers loaded.
            foreach (XmlNode CarrierNode in CarrierNodes)
            {
                if (i < NumberOfMeasures)
                {
                    Carrier_T car = this[i];

                    car.Active = (DalraNixUtil.GetNodePropertyLong(CarrierNode, "IsActive", 1) != 0);

                    long l_CenterFrequency_Hz = DalraNixUtil.GetNodePropertyLong(CarrierNode, "CentralFrequency", 0);

                    car.CenterFrequency = l_CenterFrequency_Hz;

                    // ChannelID feeds both the audio and the video channel, and Type is forced to
                    // Frequency whatever the channel's kind.
                    car.AudioChannel = (short)DalraNixUtil.GetNodePropertyLong(CarrierNode, "ChannelID", 0);

                    car.VideoChannel = (short)DalraNixUtil.GetNodePropertyLong(CarrierNode, "ChannelID", 0);

                    car.Type = Carrier_T.eMeasureType.Frequency;
                

                    this[i] = car;

                    ++i;
                }
            }

            //Markers:
            if ((m_TraceInfo != null) && (i > 0))
            {
                // Runs only when a trace info is attached and at least one carrier was read; a
                // zero or negative channel leaves the trace channel as it was.
                if (this[0].VideoChannel > 0)
                {
                    m_TraceInfo.Channel = this[0].VideoChannel.ToString();
                }    
            }

            // Hook for subclasses; it receives the Status node, so markers are expected among its
            // children.
            LoadMarkersFromXml(StatusNode);

            // Record is looked up next to Settings under the same parent, which matches the
            // sibling layout that WriteToXml produces.
            XmlNode RecordNode = DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Record");

            {
                XmlNode MeasureNode = DalraNixUtil.GetNodeRef(RecordNode, "Measure");

                IEnumerable CarrierNodesMeasure = DalraNixUtil.SelectNodes(MeasureNode, "Carrier");

                int j = 0;

                foreach (XmlNode CarrierNode in CarrierNodesMeasure)
                {
                    if (j < NumberOfMeasures)
                    {
                        // Each slot gets a new measurement whose name and frequency come from the
                        // carrier just loaded, not from Record, so a written Frequency node is
                        // never read back; only Amplitude is read, defaulting to 0. Slots past the
                        // last Carrier node keep their previous contents.
                        this.mChannelMeasurements[j] = new ChannelMeasurement();

                        this.mChannelMeasurements[j].Name = this[j].VideoChannel.ToString();
                        this.mChannelMeasurements[j].Frequency = (uint)this[j].CenterFrequency;

                        this.mChannelMeasurements[j].LevelIncDmV =
                            (short)DalraNixUtil.GetNodePropertyLong(CarrierNode, "Amplitude", 0);

                        ++j;
                    }
                }

            }
        }

        /// <summary>
        /// Writes the Markers section on the settings xml.
        /// </summary>
        /// <remarks>
        /// This implementation does not write any markers to xml.
        /// </remarks>
        protected virtual void WriterMarkersToXml(DalraNixWriter writer) {}

        /// <summary>
        /// Loads the data of the Markers section from settings xml.
        /// </summary>
        /// <remarks>
        /// This implementation does nothing.
        /// </remarks>
        protected virtual void LoadMarkersFromXml(XmlNode markersNode) { }

        /// <summary>
        /// Writes Settings (base fields, then Status with carriers and markers) and closes it
        /// before opening Record, so the two come out as siblings, as LoadFromXML expects.
        /// </summary>
        public override void WriteToXml(DalraNixWriter writer)
        {
            writer.OpenTag("Settings");

            base.WriteToXml(writer);

            writer.OpenTag("Status"
                                , true
                                , new DalraNixAttribute("SubModeName", "none")
                                , new DalraNixAttribute("SubModeNbr", "none")
                                , new DalraNixAttribute("Version", "300"));

            writer.WriteNode("VerticalScale", VerticalScale);

            for (int i = 0; i < NumberOfMeasures; i++)
            {
                // Carrier IDs are 1-based on output, but LoadFromXML ignores them and goes by node
                // order.
                writer.OpenTag("Carrier", true, new DalraNixAttribute("ID", i + 1));
                writer.WriteNode("IsActive", this[i].Active ? 1 : 0);
                // The int cast drops the fraction. ChannelID below comes from the stored
                // AvChannel, which must be set for every position.
                writer.WriteNode("CentralFrequency", (int)this[i].CenterFrequency);
                writer.WriteNode("ChannelID", mChannels[i].Number);
                writer.CloseTag();
            }

            // Markers go inside Status after the carriers, which is where LoadMarkersFromXml looks
            // for them.
            this.WriterMarkersToXml(writer);

            writer.CloseTag(); // status

            writer.CloseTag(); // settings

            writer.OpenTag("Record");

            writer.WriteEmptyNode("Trace");

            writer.OpenTag("Measure"
                                , true
                                , new DalraNixAttribute("Active", 1));

            for (int i = 0; i < NumberOfMeasures; i++)
            {
                writer.OpenTag("Carrier", true, new DalraNixAttribute("ID", i + 1));
                writer.WriteNode("Amplitude", mChannelMeasurements[i].LevelIncDmV);
                writer.WriteNode("Frequency", mChannelMeasurements[i].Frequency);
                writer.CloseTag();
            }

            writer.CloseTag();  // measure

            writer.CloseTag();  // record
        }


        #endregion

        //===========================================================
        #region ISingleChannelSettings members

        public short ChannelNumber
        {
            get
            {
                // Carrier 0's video channel. The setter reads, changes and writes back the whole
                // record so that its other fields survive.
                return this[0].VideoChannel;
            }
            set
            {
                Carrier_T car = this[0];

                car.VideoChannel = value;

                this[0] = car;
            }
        }


        public virtual void ReadSettingsFromChannel(AvChannel channel)
        {
            // Analog channels set carrier 0 from their video frequency, and digital and other
            // channels from their center frequency; an unknown type leaves the frequency as it
            // was.
            Carrier_T car = this[0];
            switch (channel.Type)
            {
                case AvChannel.ChannelType.Analog:
                    {
                        car.CenterFrequency = ((AvChannelAnalog)channel.Channel).VideoFrequency;
                        break;
                    }
                case AvChannel.ChannelType.Digital:
                    {
                        car.CenterFrequency = ((AvChannelDigital)channel.Channel).CenterFrequency;
                        break;
                    }
                case AvChannel.ChannelType.Other:
                    {
                        car.CenterFrequency = ((AvChannelOther)channel.Channel).CenterFrequency;
                        break;
                    }
            }
            // Stored before the try, so the new frequency is kept even if the channel-number step
            // fails.
            this[0] = car;
            // Any exception here, including one from a null TraceInfo, is swallowed and leaves the
            // earlier video channel in place.
            try
            {
                TraceInfo.Channel = channel.Number;
                // Non-numeric values or values above 255 reset the video channel to zero, and the
                // trace channel is already set by then.
                car.VideoChannel = ChannelNumberOf(channel.Number);
                this[0] = car;

            }
            catch (Exception)
            { }

        }

        public AvChannel Channel
        {
            get
            {
                return mChannels[0];
            }
            // Settings are read from the channel before it is stored. A failed cast in
            // ReadSettingsFromChannel, raised outside its try, leaves the old channel in place.
            set
            {
                    this.ReadSettingsFromChannel(value);

                    this.mChannels[0] = value; 

            }
        }

        #endregion

        //===========================================================
        #region IRawMeasurement Memebers

        public object RawMeasurement
        {
            get { return mChannelMeasurements; }
            // An array is kept by reference and a provider is asked for its array; any other
            // value, null included, is ignored and the current measurements stay.
            set
            {
                if (value is ChannelMeasurement[])
                {
                    mChannelMeasurements = value as ChannelMeasurement[];
                }
                else if (value is IChannelMeasurementProvider)
                {
                    IChannelMeasurementProvider provider = value as IChannelMeasurementProvider;

                    mChannelMeasurements = provider.GetChannelMeasurements();
                }
            }
        }
 
        #endregion
    }
}
