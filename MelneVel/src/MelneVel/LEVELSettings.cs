/*
 * Settings for measurement mode 20, a single-channel level view built on SASettings.
 * ReadSettingsFromChannel turns an AvChannel into a center frequency and span, with a 2000000
 * margin beyond the channel's band edges. Assigning Channel runs that derivation first. Five
 * marker types map to fixed mMarkers slots, and the peak searches scan the 500-point Trace.
 */
using System;
using System.Xml;

using ObroTo;
using ObroTo.Xml;

using MelneVel.Settings;
using MelneVel.SettingsInterfaces;
using SystemFile;
using SystemFile.ChannelPlan;

namespace MelneVel
{
    public class LEVELSettings : SASettings, ISingleChannelSettings, IPeakMarkerSearch
    {
        public LEVELSettings()
        {
        }

        public override short Mode
        {
            get
            {
                return 20;
            }
        }

        public double Frequency
        {
            get
            {
                // Frequency lives in DataBuffer at index 14, so the getter and setter must keep
                // using the same index.
                return DataBuffer.GetDouble(14);
            }

            set { DataBuffer.SetDouble(value,14); }
        }

        public override double CenterFrequency
        {
            get
            {
                // Reads of CenterFrequency always return Frequency, including the value logged at
                // the end of ReadSettingsFromChannel.
                return Frequency;
            }
        }

        public override object GetRawMeasurements()
        {
            return RawMeasurement;
        }

        public override void LoadFromXML(XmlNode SettingsNodeContainer)
        {
            base.LoadFromXML(SettingsNodeContainer);
        }

        public override void WriteToXml(DalraNixWriter writer)
        {
            base.WriteToXml(writer);
        }

        /// <summary>
        /// V1, V2, H1, H2 and Tilt map to slots 0 to 4 and SetMarker uses the same mapping; any
        /// other type returns null here.
        /// </summary>
        public override Marker GetMarker(eMarkerType Marker)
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
                case eMarkerType.Tilt:
                    return mMarkers[4];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Any marker type outside the five mapped ones is ignored and no slot changes.
        /// </summary>
        public override void SetMarker(eMarkerType MarkerType, Marker NewMarker)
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
                case eMarkerType.Tilt:
                    mMarkers[4] = NewMarker;
                    break;
            }
        }

        #region ISingleChannelSettings Members

        /// <summary>
        /// ChannelNumber is another name for VideoChannel, so setting either changes both.
        /// </summary>
        public short ChannelNumber
        {
            get { return VideoChannel; }
            set { VideoChannel = value; }
        }

        public void ReadSettingsFromChannel(AvChannel channel)
        {
            // Each case uses a direct cast, which throws if channel.Channel does not match the
            // declared type.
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
            // This 6000000 default is kept for Other channels, and for analog or digital ones
            // whose object fails the as-cast below.
            Span = 6000000;
            // A channel number that is not a whole number from 0 to 255 resets ChannelNumber to
            // zero, and TraceInfo.Channel may already have been set.
            try
            {
                if (TraceInfo != null)
                    TraceInfo.Channel = channel.Number;
                ChannelNumber = ChannelNumberOf(channel.Number);
            }
            catch { }

            // Virtual SA
            if (channel.Type == AvChannel.ChannelType.Analog)
            {
                AvChannelAnalog _analog = channel.Channel as AvChannelAnalog;
                    if (_analog != null)
                    {
                        // Example: BandwidthLower -1250000 and BandwidthUpper 4750000 give Span
                        // 6750000 - (-3250000) = 10000000, and center VideoFrequency - 3250000 +
                        // 5000000 = VideoFrequency + 1750000, so the window runs from 3250000
                        // below to 6750000 above the video frequency.
                        Span = _analog.BandwidthUpper + 2000000 - (_analog.BandwidthLower - 2000000);
                        CenterFrequency = _analog.VideoFrequency + (_analog.BandwidthLower - 2000000) + (Span / 2);
                    }
                    
                }
            else if (channel.Type == AvChannel.ChannelType.Digital)
            {
                AvChannelDigital _digital = channel.Channel as AvChannelDigital;
                if (_digital != null)
                {
                    // 4000000 adds 2000000 on each side, and the center frequency set in the
                    // switch stays unchanged.
                    Span = _digital.Bandwidth + 4000000;
                }
            }
            LanneTro.WriteLine(String.Format("RSFC: CF : {0}, SP : {1}", CenterFrequency, Span));
        }

        AvChannel mChannel = null;
        public AvChannel Channel
        {
            get
            {
                return mChannel;
            }
            set
            {
                // The derivation runs before storing, so if it throws, mChannel keeps its previous
                // value.
                ReadSettingsFromChannel(value);
                mChannel = value;
            }
        }
        #endregion
        #region IMeasurementSettings Members

        public override object RawMeasurement
        {
            get
            {
                return base.RawMeasurement;
            }
            set
            {
                base.RawMeasurement = value;
            }
        }
        #endregion
        #region IPeakMarkerSearch Members
        /// <summary>
        /// The bound 499 in the peak searches assumes this array holds exactly 500 points.
        /// </summary>
        public short[] Trace = new short[500];

        public override short GetPeakPosition(byte Rank)
        {
            // Rank chooses which of the highest peaks across the whole trace is returned.
            return BaseSettings.GetPeakPosition(0, 499, Rank, PeakDetectPositive, BaseSettings.EPeakSearchMethod.PEAK_SEARCH_HIGHEST, Trace);
        }

        public override short GetLeftPeakPosition(short CurrentPosition)
        {
            // Clamping means a position of 600 searches leftward over 0 to 499.
            return BaseSettings.GetPeakPosition(0, Math.Min(CurrentPosition, (short) 499), 0, PeakDetectPositive, BaseSettings.EPeakSearchMethod.PEAK_SEARCH_NEXT_LEFT, Trace);
        }

        public override short GetRightPeakPosition(short CurrentPosition)
        {
            // Clamping means a position of -5 searches rightward over 0 to 499.
            return BaseSettings.GetPeakPosition(Math.Max(CurrentPosition, (short) 0), 499, 0, PeakDetectPositive, BaseSettings.EPeakSearchMethod.PEAK_SEARCH_NEXT_RIGHT, Trace);
        }
        #endregion
    }

    /// <summary>
    /// Holds shared constants only; it has no instance members.
    /// </summary>
    public class Limits
    {
        /// <summary>
        /// Max Value allowed in a VectorScope Accumulation display
        /// </summary>
        public const float VIDVectorScopeMaxAmplitude = 142.86f;
    }
}
