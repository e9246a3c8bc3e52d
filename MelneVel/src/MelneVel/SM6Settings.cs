/*
 * Extends the carrier settings to six positions, each assigned from a channel, and adds two
 * vertical markers that are saved inside the Status element and read back from it. A channel
 * position is the same index in the stored channels, the carrier records and the measurements. The
 * status-block export puts the center frequency, the current carrier and three fixed shorts before
 * the base carrier layout.
 */
using System;
using System.IO;
using SystemFile.ChannelPlan;
using System.Xml;
using MelneVel.SettingsInterfaces;
using MelneVel.Settings;
using BrariLin;
using ObroTo;
using ObroTo.DataStructures;
using ObroTo.Xml;
using System.Collections;
using System.Collections.Generic;

namespace MelneVel
{
    public class SM6Settings : SM1Settings, IMultipleChannelSettings , IMarkersCollection
    {
        //===========================================================
        #region Data Memebers

        private Marker[] mMarkers = null;
        #endregion

        //===========================================================
        #region Constructors

        public SM6Settings():base()
        {
            // Slot 0 always holds V1 and slot 1 holds V2; both indexers and the XML methods rely
            // on that order.
            mMarkers = new Marker[2];
            mMarkers[0] = new Marker(eMarkerType.V1);
            mMarkers[1] = new Marker(eMarkerType.V2);
        }
        #endregion

        //===========================================================
        #region Calculation relative Properties

        public override byte NumberOfMeasures
        {
            get { return 6; }
        }

        public override short Mode
        {
            get
            {
                return 0x06;
            }
        }

        /// <summary>
        ///  for set/get of raw measurements
        /// </summary>
        protected override int[] lookup
        {
            get
            {
                // Each entry starts a 20-entry stretch at every second index in CorrectDataBuffer;
                // the first covers 53 to 91.
                return new int[] { 53, 122, 195, 266, 337, 408 };
            }
        }

        /// <summary>
        /// Emits Markers with two fixed entries, IDs 1 and 2, in the order that LoadMarkersFromXml
        /// maps back to V1 and V2.
        /// </summary>
        protected override void WriterMarkersToXml(DalraNixWriter writer)
        {
            writer.WriteComment("*** Marker section ***");

            writer.OpenTag("Markers");

            writer.WriteComment("Vertical marker 1");

            writer.OpenTag("Marker",true
                                        , new DalraNixAttribute("ID", 1)
                                        , new DalraNixAttribute("Type","vertical_pos"));

            IMarker marker1 = this[eMarkerType.V1];

            writer.WriteNode("Present", marker1.Enabled);

            writer.WriteNode("Position", marker1.Value);

            writer.CloseTag(); // marker 1


            writer.WriteComment("Vertical marker 2");

            writer.OpenTag("Marker", true
                                        , new DalraNixAttribute("ID", 2)
                                        , new DalraNixAttribute("Type","vertical_pos"));

            IMarker marker2 = this[eMarkerType.V2];

            writer.WriteNode("Present", marker2.Enabled);

            writer.WriteNode("Position", marker2.Value);

            writer.CloseTag(); // marker 2

            writer.CloseTag(); // Markers
        }

        protected override void LoadMarkersFromXml(XmlNode markersNode)
        {
            // Markers is looked up under the Status node that LoadFromXML passes in.
            XmlNode markersNd = DalraNixUtil.SelectSingleNode(markersNode, "Markers");

            IEnumerable markerNodes = DalraNixUtil.SelectNodes(markersNd, "Marker");
            foreach (XmlNode markerNode in markerNodes)
            {
                // An ID of 1, or a missing ID, goes to V1 and every other ID to V2; a repeated ID
                // overwrites the earlier values.
                if (DalraNixUtil.GetNodeAttributeLong(markerNode, "ID", 1) == 1)
                {
                    // The indexer returns the stored marker itself, so setting its fields updates
                    // it without any write-back.
                    IMarker converter = this[eMarkerType.V1];
                    converter.Enabled = DalraNixUtil.GetNodePropertyBool(markerNode, "Present", false);
                    // The cast to byte keeps only the low 8 bits, so 300 becomes 44 in an
                    // unchecked context.
                    converter.Value = (byte)DalraNixUtil.GetNodePropertyInt16(markerNode, "Position", 0);
                }
                else
                {
                    IMarker detector = this[eMarkerType.V2];
                    detector.Enabled = DalraNixUtil.GetNodePropertyBool(markerNode, "Present", false);
                    detector.Value = (byte)DalraNixUtil.GetNodePropertyInt16(markerNode, "Position", 0);
                }
            }
        }

        public override void WriteAT2000StatusUnion(FileStream fs)
        {
            BinExportHelper helper = new BinExportHelper();

            helper.File = fs;

            // The center frequency here is carrier 0's, taken from SM1Settings.
            helper.WriteDouble(this.CenterFrequency);

            helper.WriteShort((short)0x0000);			// CTTS Attenuation
            helper.WriteShort((short)0x0000); 			// CTTS Absolute Level

            helper.WriteShort(this.VerticalScale);				//in Amp

            helper.WriteShort((short)this.CurrentCarrier);				//Curr. Carrier (in stroy.BEGIN= 0)
            helper.WriteShort((short)0x0000);				// Offset from left low end and marker No.1 (in storybook 0x64)
            helper.WriteShort((short)0x0001);				// Offset between read out of calibration table and displayed spectrum
            helper.WriteShort((short)0x0000);				// bit: 0-1 tilt marker; 2-3 id mark; 4-5 id del

            // The carrier loop below matches the one in SM1Settings; only the prefix above
            // differs.
            NumberOfCarriers = NumberOfMeasures;

            for (int i = 0; i < this.NumberOfMeasures; i++)
            {
                Carrier_T car = this[i];

                helper.WriteShort((car.Active) ? (short)1 : (short)0);

                helper.WriteUInt32((uint)car.CenterFrequency);

                helper.WriteShort(car.VideoChannel);

                helper.WriteShort(car.AudioChannel);

                helper.WriteUInt32(mChannelMeasurements[i].Frequency);

                helper.WriteShort(mChannelMeasurements[i].LevelIncDmV);
            }

            helper.WriteByte(0x0f); //Exp10 Exp1

            helper.FillBalance();
        }

        #endregion

        //===========================================================
        #region properties and Functions of Interface IMultipleChannelSettings

        public void SetChannel(AvChannel channel, short ChannelPosition)
        {
            // ChannelPosition must be 0 to 5; any other index throws here before the carrier
            // record is touched. Position 2, for instance, uses record offsets 54 to 67.
            mChannels[ChannelPosition] = channel;

            Carrier_T carrier = this[ChannelPosition];

            carrier.Active = true;

            switch (channel.Type)
            {
                case AvChannel.ChannelType.Analog:
                    {
                        carrier.CenterFrequency = ((AvChannelAnalog)channel.Channel).VideoFrequency;
                        break;
                    }
                case AvChannel.ChannelType.Digital:
                    {
                        carrier.CenterFrequency = ((AvChannelDigital)channel.Channel).CenterFrequency;
                        break;
                    }
                case AvChannel.ChannelType.Other:
                    {
                        carrier.CenterFrequency = ((AvChannelOther)channel.Channel).CenterFrequency;
                        break;
                    }
            }
            // Analog channels are then measured by video channel, and other types by frequency.
            carrier.ChannelType = channel.Type;
            

            try
            {
                // A non-numeric number, or one outside the short range, resets the video channel
                // to zero.
                short number;
                carrier.VideoChannel = short.TryParse(channel.Number, out number) ? number : (short)0;
            }
            catch (Exception)
            { }

            // The audio channel is cleared and the carrier marked active, whatever was stored
            // before.
            carrier.AudioChannel = 0;

            // Nothing reaches the buffer until this write-back.
            this[ChannelPosition] = carrier;

           
        }

        public AvChannel GetChannel(short ChannelPosition)
        {
            // Null for a position that was never set.
            return this.mChannels[ChannelPosition];
        }

        AvChannel IMultipleChannelSettings.this[short ChannelPosition]
        {
            get
            {
                return GetChannel(ChannelPosition);
            }
            set
            {
                SetChannel(value,ChannelPosition);
            }
        }
        #endregion

        //===========================================================
        #region properties and Functions of Interface IMarkersCollection

        IMarker IMarkersCollection.this[int MarkerNumber]
        {
            // 0 is V1 and 1 is V2; any other number throws.
            get { return mMarkers[MarkerNumber]; }
        }

        public IMarker this[eMarkerType MarkerType]
        {
            get
            {
                if (MarkerType == eMarkerType.V1) return mMarkers[0];
                else return mMarkers[1];
            }
            set
            {
                // Any type other than V1 maps to slot 1. Only Marker instances are kept, and any
                // other IMarker implementation is stored as null.
                if (MarkerType == eMarkerType.V1) mMarkers[0] = value as Marker;
                else mMarkers[1] = value as Marker;
            }
        }

        #endregion
    }
}
