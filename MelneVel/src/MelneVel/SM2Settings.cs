/*
 * Extends the one-carrier settings to two carriers, the second used for an analog channel's audio,
 * with its own mode value and raw-measurement indices. Reading a channel fills carrier 0 through
 * SM2-level properties that share carrier 0's buffer offsets. For analog channels it also fills
 * carrier 1 from the video frequency plus the channel's separation.
 */
using System;
using SystemFile.ChannelPlan;
using BrariLin;
using ObroTo;
using ObroTo.DataStructures;
using ObroTo.Xml;

namespace MelneVel
{
    public class SM2Settings : SM1Settings
    {
        //===========================================================
        #region Constructors

        public SM2Settings() : base() { }
        #endregion

        //===========================================================
        #region Calculation relative Properties
        public override byte NumberOfMeasures
        {
	        get { return 2;}
        }
        protected override int[] lookup
        {
            get
            {
                // In CorrectDataBuffer, measure 0 fills indices 147 to 185 and measure 1 fills 314
                // to 352.
                return new int[]{147, 314};
            }
        }

        public override void ReadSettingsFromChannel(AvChannel channel)
        {
            switch (channel.Type)
            {
                case AvChannel.ChannelType.Analog:
                    {
                        // These assignments go to the CenterFrequency setter in the base class,
                        // since the overrides here and in SM1Settings declare only getters.
                        CenterFrequency = ((AvChannelAnalog)channel.Channel).VideoFrequency;
                        break;
                    }
                case AvChannel.ChannelType.Digital:
                    {
                        CenterFrequency = ((AvChannelDigital)channel.Channel).CenterFrequency;
                        break;
                    }
                case AvChannel.ChannelType.Other:
                    {
                        CenterFrequency = ((AvChannelOther)channel.Channel).CenterFrequency;
                        break;
                    }
            }
            try
            {
                if (TraceInfo != null)
                {
                    TraceInfo.Channel = channel.Number;
                }
                // ChannelNumber writes carrier 0's video channel at offset 36, clear of Frequency
                // at 28.
                ChannelNumber = ChannelNumberOf(channel.Number);
            }
            catch
            {
            }

            try
            {
                // Only analog channels set carrier 1; a video frequency of 100 with a separation
                // of 6 gives 106. Its audio channel takes the parsed channel number, and a failure
                // is swallowed, leaving carrier 1 unchanged.
                if (channel.Type == AvChannel.ChannelType.Analog)
                {
                    AvChannelAnalog analog = (AvChannelAnalog)channel.Channel;
                    Carrier_T car = this[1];
                    car.CenterFrequency = analog.VA1Separation + analog.VideoFrequency;
                    car.AudioChannel = ChannelNumberOf(channel.Number);
                    this[1] = car;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        public override short Mode
        {
            get
            {
                return(5);
            }
        }

        #region Properties

        public double Frequency
        {
            get
            {
                // Offset 28 is carrier 0's center frequency, so this property and
                // this[0].CenterFrequency read the same value.
                return DataBuffer.GetDouble(28);
            }
            set
            {
                DataBuffer.SetDouble(value, 28);
            }
        }       

        public override double CenterFrequency
        {
            get
            {
                return  Frequency;
            }
        }

        /// <summary>
        /// This is a short at offset 36, the base video channel field, apart from Frequency.
        /// </summary>
        public short VideoChannel
        {
            get
            {
                return DataBuffer.GetShort(36);
            }
            set
            {
                DataBuffer.SetShort(value, 36);
            }
        }

        /// <summary>
        /// Hides the SM1Settings property instead of overriding it. Calls through a base or
        /// interface reference reach that one, which reads the same offset 36.
        /// </summary>
        public short ChannelNumber
        {
            get
            {
                return VideoChannel;
            }
            set
            {
                VideoChannel = value;
            }
        }

        #endregion
    }

}
