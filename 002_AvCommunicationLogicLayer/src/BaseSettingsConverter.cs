using ATRemoteEndObjectModel;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers;
using BrariLin;
using DeviceInfo.AT2000;

namespace AvCommunicationLogicLayer
{
    public class BaseSettingsConverter
    {
        public BaseSettingsConverter()
        {
        }

        /// <summary>
        /// Returns null for a mode with no case here.
        /// </summary>
        public static IBaseSettings GetBaseSettingsFromParser(SetSettingsCommandParser parser)
        {
            IBaseSettings settings = null;
            switch (parser.AT2000Mode)
            {
                case eAT2000Modes.PassThru:
                    // The "as" cast gives null when the parser type does not match the mode, so
                    // reading Settings then throws a NullReferenceException.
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

                // SMC, SMR and SMT share one parser type, so only AT2000Mode tells these settings
                // apart.
                case eAT2000Modes.SMC:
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

                default:
                    break;
            }

            return settings;
        }
    }
}
