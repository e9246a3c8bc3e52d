/*
 * Converts between SetSettings command parsers and the settings objects for each mode that they
 * carry. GetBaseSettingsFromParser picks a parser subtype from the parser's AT2000Mode and returns
 * its Settings as IBaseSettings. CreateParserFromSettings goes the other way: it tests the runtime
 * type of the settings and builds the matching parser around a packet. Both methods are static,
 * keep no state, and return null when no case matches.
 */
using ATRemoteEndObjectModel;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers;
using BrariLin;
using DeviceInfo.AT2000;
using MelneVel;
using TaldeTro.AvDrarorenProtocol;

namespace AvCommunicationLogicLayer
{
    public class BaseSettingsConverter
    {
        /// <summary>
        /// The constructor does nothing, and both methods are static, so no instance is needed to
        /// use them.
        /// </summary>
        public BaseSettingsConverter()
        {
        }

        public static IBaseSettings GetBaseSettingsFromParser(SetSettingsCommandParser parser)
        {
            IBaseSettings settings = null;
            // The switch uses the mode property, not the parser's type. The parser's runtime type
            // must match its mode, or the as-cast below yields null and reading Settings throws a
            // NullReferenceException.
            switch (parser.AT2000Mode)
            {
                case eAT2000Modes.PassThru:
                    settings = (parser as SASettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.DCD:
                    settings = (parser as DCPSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.DM:
                    settings = (parser as DMSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.FQRG:
                    settings = (parser as FRSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.HUM:
                    settings = (parser as HUMSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.NI:
                    settings = (parser as NISettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.QAM:
                    settings = (parser as QAMSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.SMC:
                    // SMC, SMR and SMT all go through the one SMx parser, so all three modes
                    // return its Settings.
                    settings = (parser as SMxSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.SMR:
                    settings = (parser as SMxSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.SMT:
                    settings = (parser as SMxSettingsMessageParser).Settings;
                    break;

                case eAT2000Modes.TDMA:
                    settings = (parser as TDMASettingsMessageParser).Settings;
                    break;

                // Any other mode leaves settings null, so callers must handle a null result.
                default:
                    break;
            }

            return settings;
        }

        /// <summary>
        /// The reverse of GetBaseSettingsFromParser: wraps the settings in the parser of their type,
        /// as a SetSettings command on the given packet. Returns null for settings with no case here.
        /// </summary>
        public static SetSettingsCommandParser CreateParserFromSettings(IBaseSettings settings, DrarorenPacket packet)
        {
            SetSettingsCommandParser parser = null;

            // Types are tested in order and the first match wins. A null settings argument matches
            // none of them and yields null.
            if (settings is SASettings)
                parser = new SASettingsMessageParser(packet, (SASettings)settings);
            else if (settings is DCPSettings)
                parser = new DCPSettingsMessageParser(packet, (DCPSettings)settings);
            else if (settings is DMSettings)
                parser = new DMSettingsMessageParser(packet, (DMSettings)settings);
            else if (settings is FRSettings)
                parser = new FRSettingsMessageParser(packet, (FRSettings)settings);
            else if (settings is HUMSettings)
                parser = new HUMSettingsMessageParser(packet, (HUMSettings)settings);
            else if (settings is NISettings)
                parser = new NISettingsMessageParser(packet, (NISettings)settings);
            else if (settings is QAMSettings)
                parser = new QAMSettingsMessageParser(packet, (QAMSettings)settings);
            // SM1, SM2 and SM6 settings (SMC, SMR and SMT) share one parser, which takes the mode
            // from the settings.
            else if (settings is SM1Settings)
                parser = new SMxSettingsMessageParser(packet, (SM1Settings)settings);
            else if (settings is TDMASettings)
                parser = new TDMASettingsMessageParser(packet, (TDMASettings)settings);

            return parser;
        }
    }
}
