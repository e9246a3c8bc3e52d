/*
 * Round-trips two mode settings through a SetSettings command parser. Each settings object becomes
 * a parser built on a fresh DrarorenPacket, is prepared for sending, and is turned back into
 * settings. The test checks that the subtype, the AT2000 mode and the one value set all survive
 * the trip.
 */
using AvCommunicationLogicLayer;
using DeviceInfo.AT2000;
using MelneVel;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using Xunit;

namespace Tests
{
    public class AvCommunicationLogicLayerTests
    {
        [Fact]
        public void SettingsMadeIntoASetSettingsCommandComeBackFromIt()
        {
            var hum = new HUMSettings { Frequency = 55.25 };
            var sm2 = new SM2Settings { ExternalTemperature = 23 };

            SetSettingsCommandParser humParser = BaseSettingsConverter.CreateParserFromSettings(hum, new DrarorenPacket());
            SetSettingsCommandParser sm2Parser = BaseSettingsConverter.CreateParserFromSettings(sm2, new DrarorenPacket());
            humParser.PrepareForSending(10, 1);
            sm2Parser.PrepareForSending(10, 1);

            Assert.Equal(eGeneralMessageTypes.SetSettings, humParser.SubType);
            Assert.Equal(eAT2000Modes.HUM, humParser.AT2000Mode);
            Assert.Equal(55.25, ((HUMSettings)BaseSettingsConverter.GetBaseSettingsFromParser(humParser)).Frequency);
            Assert.Equal(eAT2000Modes.SM2, sm2Parser.AT2000Mode);
            // The cast to SM1Settings passes only if the settings rebuilt from the SM2 parser are
            // SM1Settings or a type derived from it; otherwise it throws.
            Assert.Equal(23, ((SM1Settings)BaseSettingsConverter.GetBaseSettingsFromParser(sm2Parser)).ExternalTemperature);
        }
    }
}
