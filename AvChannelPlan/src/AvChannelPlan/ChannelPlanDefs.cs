/*
 * Defines the names and values used to read channel plan XML: element names, the avcp namespace
 * binding, the allowed element texts, and enums that mirror those texts. The static helpers turn
 * element text into enum members and return the enum's unknown member (value 0) when the text
 * matches nothing. GetScpNamespaceManager binds the avcp prefix that NODENAME_CHANNELPLANS
 * carries, so XPath queries built from that name need its manager. GetModulationType and
 * GetModulationTypeID chain, turning a string into ENUM_STD_TYPE and then into a numeric ID.
 */
using System;
using System.Xml;

namespace AvChannelPlan
{
    /// <summary>
    /// Holds only constants, nested enums and static helpers; nothing here keeps state between
    /// calls.
    /// </summary>
    public class ChannelPlanDefs
    {
        /// <summary>
        /// The mutex name is a fixed text, so every party must use this exact string to refer to
        /// the same mutex.
        /// </summary>
        public const string MUTEX_CPEDITOR_RUNNING = "SRTCPERUN";

        public const string NAMESPACE_CHANNELPLANS = "avcp";
        /// <summary>
        /// The prefix is bound to this URI, and namespace matching compares the exact text, so any
        /// change to it changes which elements an avcp-prefixed query selects.
        /// </summary>
        public const string NAMESPACEURL_CHANNELPLANS = "http://www.galvaria.com/standards/schemas/windows/channelplan";

        #region Node and Attribute Name Definitions

        /// <summary>
        /// The only element name carrying a prefix; an XPath query using it fails unless the
        /// namespace manager maps avcp, which GetScpNamespaceManager does.
        /// </summary>
        public const string NODENAME_CHANNELPLANS = NAMESPACE_CHANNELPLANS + ":channelplans";
        public const string NODEATTR_CPLANS_ACTIVEPLAN = "activeplan";

        /// <summary>
        /// The names below carry no prefix and are relative to their parent element, so a query
        /// with one selects children of the current node only.
        /// </summary>
        public const string NODENAME_CHANNELPLAN = "channelplan";
        public const string NODENAME_CHANNELPLANHDR = "cpheader";
        public const string NODENAME_CPHDR_NAME = "name";
        public const string NODENAME_CPHDR_DESCRIPTION = "description";
        public const string NODENAME_CPHDR_AUTHOR = "author";
        public const string NODENAME_CPHDR_COUNTRYCODE = "countrycode";

        /// <summary>
        /// A channel holds a channelheader with number, name, type, test and fwdrev children;
        /// GetChannelType reads the type child.
        /// </summary>
        public const string NODENAME_CHANNEL = "channel";
        public const string NODENAME_CHANNELHDR = "channelheader";
        public const string NODENAME_CHANNEL_NUMBER = "number";
        public const string NODENAME_CHANNEL_NAME = "name";
        public const string NODENAME_CHANNEL_TYPE = "type";
        public const string NODENAME_CHANNEL_TEST = "test";
        public const string NODENAME_CHANNEL_FWDREV = "fwdrev";

        /// <summary>
        /// Several child names repeat under different parents ("line", "field", "lower", "upper",
        /// "test"), so a value's meaning depends on which parent element it was selected from.
        /// </summary>
        public const string NODENAME_ANALOG = "analog";
        public const string NODENAME_ANALOG_VCFREQ = "videofreq";
        public const string NODENAME_ANALOG_ACFREQ = "audiofreqoff";
        public const string NODENAME_ANALOG_AC2FREQ = "audio2freqoff";
        public const string NODENAME_ANALOG_AC2BW = "audio2bw";
        public const string NODENAME_ANALOG_A2TYPE = "audio2type";
        public const string NODENAME_ANALOG_CHWIDTH = "channelwidth";
        public const string NODENAME_ANALOG_CHWIDTH_LO = "lower";
        public const string NODENAME_ANALOG_CHWIDTH_HI = "upper";
        public const string NODENAME_ANALOG_MODULATION = "modulation";
        public const string NODENAME_ANALOG_SCRAMBLING = "scrambling";
        public const string NODENAME_ANALOG_CCNFOFFSET = "ccnfreqoffset";
        public const string NODENAME_ANALOG_CCNFOFFSET_LO = "lower";
        public const string NODENAME_ANALOG_CCNFOFFSET_HI = "upper";
        public const string NODENAME_ANALOG_VIDEONOISEBW = "videonoisebw";
        public const string NODENAME_ANALOG_CCNGATED = "ccngated";
        /// <summary>
        /// Shares the text "test" with NODENAME_CHANNEL_TEST and NODENAME_ANALOG_DOM_STATE; only
        /// the parent element tells them apart.
        /// </summary>
        public const string NODENAME_ANALOG_CCNGATED_STATE = "test";
        public const string NODENAME_ANALOG_CCNGATED_LINE = "line";
        public const string NODENAME_ANALOG_CCNGATED_FLD = "field";
        public const string NODENAME_ANALOG_CTBFOFFSET = "ctbfreqoffset";
        public const string NODENAME_ANALOG_CTBGATED = "ctbgated";
        public const string NODENAME_ANALOG_CTBGATED_LINE = "line";
        public const string NODENAME_ANALOG_CTBGATED_FLD = "field";
        public const string NODENAME_ANALOG_CSOFOFFSET = "csofreqoffset";
        /// <summary>
        /// The tag child sits beside the four lower/upper offsets; tag texts are meant to be read
        /// as on/off, which IsTrueString accepts.
        /// </summary>
        public const string NODENAME_ANALOG_CSOFOFFSET_TAG = "tag";
        public const string NODENAME_ANALOG_CSOFOFFSET_LO1 = "lower1";
        public const string NODENAME_ANALOG_CSOFOFFSET_LO2 = "lower2";
        public const string NODENAME_ANALOG_CSOFOFFSET_HI1 = "upper1";
        public const string NODENAME_ANALOG_CSOFOFFSET_HI2 = "upper2";
        public const string NODENAME_ANALOG_CSOGATED = "csogated";
        public const string NODENAME_ANALOG_CSOGATED_LINE = "line";
        public const string NODENAME_ANALOG_CSOGATED_FLD = "field";
        public const string NODENAME_ANALOG_HUMSTATE = "humtest";
        public const string NODENAME_ANALOG_HUM = "hum";
        public const string NODENAME_ANALOG_HUMFREQ = "humfreq";
        public const string NODENAME_ANALOG_DOM = "dom";
        public const string NODENAME_ANALOG_DOM_STATE = "test";
        public const string NODENAME_ANALOG_DOM_LINE = "line";
        public const string NODENAME_ANALOG_DOM_FLD = "field";
        public const string NODENAME_ANALOG_DOM_SIGTYPE = "signaltype";
        public const string NODENAME_ANALOG_ICR = "icr";
        public const string NODENAME_ANALOG_ICR_LINE = "line";
        public const string NODENAME_ANALOG_ICR_FLD = "field";
        public const string NODENAME_ANALOG_ICR_SIGTYPE = "signaltype";
        public const string NODENAME_ANALOG_ICRFREQ = "icrfreq";
        /// <summary>
        /// The five tag/freq pairs are numbered 1 to 5 and each tag sits beside the frequency of
        /// the same number.
        /// </summary>
        public const string NODENAME_ANALOG_ICRTAG1 = "tag1";
        public const string NODENAME_ANALOG_ICRFREQ1 = "freq1";
        public const string NODENAME_ANALOG_ICRTAG2 = "tag2";
        public const string NODENAME_ANALOG_ICRFREQ2 = "freq2";
        public const string NODENAME_ANALOG_ICRTAG3 = "tag3";
        public const string NODENAME_ANALOG_ICRFREQ3 = "freq3";
        public const string NODENAME_ANALOG_ICRTAG4 = "tag4";
        public const string NODENAME_ANALOG_ICRFREQ4 = "freq4";
        public const string NODENAME_ANALOG_ICRTAG5 = "tag5";
        public const string NODENAME_ANALOG_ICRFREQ5 = "freq5";
        public const string NODENAME_ANALOG_VDIFFGP = "videodiffgainphase";
        public const string NODENAME_ANALOG_VDIFFGP_LINE = "line";
        public const string NODENAME_ANALOG_VDIFFGP_FLD = "field";
        public const string NODENAME_ANALOG_VDIFFGP_SIGTYPE = "signaltype";
        public const string NODENAME_ANALOG_VIDEOYC = "videoyc";
        public const string NODENAME_ANALOG_VIDEOYC_LINE = "line";
        public const string NODENAME_ANALOG_VIDEOYC_FLD = "field";
        public const string NODENAME_ANALOG_VIDEOYC_SIGTYPE = "signaltype";
        public const string NODENAME_ANALOG_VIDEOSN = "videosn";
        public const string NODENAME_ANALOG_VIDEOSN_LINE = "line";
        public const string NODENAME_ANALOG_VIDEOSN_FIELD = "field";
        public const string NODENAME_ANALOG_VIDEOSN_SIGTYPE = "signaltype";

        /// <summary>
        /// The digital and other sections reuse the names centerfreq, channelwidth, modulation and
        /// symbolrate, so the section element must be chosen before selecting these.
        /// </summary>
        public const string NODENAME_DIGITAL = "digital";
        public const string NODENAME_DIGITAL_CFREQ = "centerfreq";
        public const string NODENAME_DIGITAL_CHANNELWIDTH = "channelwidth";
        public const string NODENAME_DIGITAL_MODULATION = "modulation";
        public const string NODENAME_DIGITAL_SYMBOLRATE = "symbolrate";
        public const string NODENAME_DIGITAL_PTYPE = "polaritytype";
        public const string NODENAME_DIGITAL_J83ANNEX = "j83annex";

        public const string NODENAME_OTHER = "other";
        public const string NODENAME_OTHER_CFREQ = "centerfreq";
        public const string NODENAME_OTHER_CHANNELWIDTH = "channelwidth";
        public const string NODENAME_OTHER_MODULATION = "modulation";
        public const string NODENAME_OTHER_SYMBOLRATE = "symbolrate";
        /// <summary>
        /// The text of this element is expected to be one of the ENUM_OTHER_BURST_* values.
        /// </summary>
        public const string NODENAME_OTHER_BURST = "burst";
        public const string NODENAME_OTHER_TDMA = "tdma";
        public const string NODENAME_OTHER_TDMA_LENGTH = "length";
        public const string NODENAME_OTHER_TDMA_RPTRATE = "repeatrate";
        #endregion

        #region Enumeration Definitions

        /// <summary>
        /// Mirrors ENUM_CHANNEL_TYPE_ANALOG, _DIGITAL and _OTHER; unknown = 0 is both the default
        /// value and GetChannelType's result for unmatched or missing input.
        /// </summary>
        public enum ENUM_CHANNEL_TYPE
        {
            unknown = 0,
            analog, 
            digital,
            other
        };

        /// <summary>
        /// No string constants are defined for these members, so no helper here produces them from
        /// text.
        /// </summary>
        public enum ENUM_CHANNEL_FWDREF
        {
            Unknown = 0,
            fwd,
            rev
        };

        /// <summary>
        /// The digital and other modulation lists share "qam16" and "qam32", so the same text is
        /// valid under both sections and only the parent decides which list applies.
        /// </summary>
        public const string ENUM_DIGITAL_MODTYPE_QAM16 = "qam16";            // 16-level QAM
        public const string ENUM_DIGITAL_MODTYPE_QAM32 = "qam32";            // 32-level QAM
        public const string ENUM_DIGITAL_MODTYPE_QAM64 = "qam64";            // 64-level QAM
        public const string ENUM_DIGITAL_MODTYPE_QAM128 = "qam128";           // 128-level QAM
        public const string ENUM_DIGITAL_MODTYPE_QAM256 = "qam256";           // 256-level QAM

        public const string ENUM_OTHER_MODTYPE_QPSK = "qpsk";      // 4-level QPSK
        public const string ENUM_OTHER_MODTYPE_QAM16 = "qam16";        // 16-level QAM
        public const string ENUM_OTHER_MODTYPE_QAM32 = "qam32";        // 32-level QAM
        public const string ENUM_OTHER_MODTYPE_FSK = "fsk";      // 2-level FSK
        public const string ENUM_OTHER_MODTYPE_BPSK = "bpsk";           // 2-level BPSK
        public const string ENUM_OTHER_MODTYPE_CW = "cw";           // CW for uplink
        public const string ENUM_OTHER_MODTYPE_VSB_AM = "vsb-am";       // VSB-AM
        public const string ENUM_OTHER_MODTYPE_FM = "fm";     // Frequency Modulation
        public const string ENUM_OTHER_MODTYPE_CDMA = "cdma";        // IS-95 CDMA

        /// <summary>
        /// Texts for the burst element of an other channel.
        /// </summary>
        public const string ENUM_OTHER_BURST_BURST = "burst";     // Burst
        public const string ENUM_OTHER_BURST_CONTINUOUS = "continuous";        // Continuous

        /// <summary>
        /// GetChannelType compares against these with exact, case-sensitive matching, so "Analog"
        /// maps to unknown.
        /// </summary>
        public const string ENUM_CHANNEL_TYPE_ANALOG = "analog";
        public const string ENUM_CHANNEL_TYPE_DIGITAL = "digital";
        public const string ENUM_CHANNEL_TYPE_OTHER = "other";

        /// <summary>
        /// Mirrors the ENUM_FIELD_TYPE_* strings below; GetFieldType does the mapping.
        /// </summary>
        public enum ENUM_FIELD_TYPE
        {
            unknown = 0,
            field1,
            field2,
            both
        };

        public const string ENUM_FIELD_TYPE_FIELD1 = "field1";
        public const string ENUM_FIELD_TYPE_FIELD2 = "field2";
        public const string ENUM_FIELD_TYPE_FIELDBOTH = "both";

        /// <summary>
        /// The DOM list shares "multiburst" with this ICR list and "ntc7"/"compositetx" with the
        /// video list, so one text can parse under several helpers.
        /// </summary>
        public const string ENUM_ICR_SIGTYPE_MULTIBURST = "multiburst";
        public const string ENUM_ICR_SIGTYPE_GCR = "gcr";
        public const string ENUM_ICR_SIGTYPE_CABLESWEEP = "cablesweep";

        public const string ENUM_DOM_SIGTYPE_MULTIBURST = "multiburst";
        public const string ENUM_DOM_SIGTYPE_NTC7 = "ntc7";
        public const string ENUM_DOM_SIGTYPE_COMPTX = "compositetx";

        public const string ENUM_VIDEO_SIGTYPE_NTC7 = "ntc7";
        public const string ENUM_VIDEO_SIGTYPE_COMPTX = "compositetx";
        public const string ENUM_VIDEO_SIGTYPE_FLINE5ST = "fullline5steps";
        public const string ENUM_VIDEO_SIGTYPE_FLINE10ST = "fullline10steps";
        public const string ENUM_VIDEO_SIGTYPE_FLINERAMP = "fulllineramp";
        public const string ENUM_VIDEO_SIGTYPE_SINXXPBAR = "sinesquaredpulsebar";

        /// <summary>
        /// ENUM_AUDIO2_TYPE, ENUM_SCRAMBLING_TYPE and ENUM_HUM_TYPE each have matching string
        /// constants but no parsing helper in this class.
        /// </summary>
        public enum ENUM_AUDIO2_TYPE
        {
            unknown = 0,
            none,
            fm,
            digital
        };

        public const string ENUM_AUDIO2_TYPE_NONE = "none";
        public const string ENUM_AUDIO2_TYPE_FM = "fm";
        public const string ENUM_AUDIO2_TYPE_DIGITAL = "digital";
        
        public enum ENUM_SCRAMBLING_TYPE
        {
            unknown = 0,
            h,
            v,
            none
        };

        public const string ENUM_SCRAMBLING_TYPE_H = "h";
        public const string ENUM_SCRAMBLING_TYPE_V = "v";
        public const string ENUM_SCRAMBLING_TYPE_NONE = "none";
        
        public enum ENUM_HUM_TYPE
        {
            unknown = 0,
            video,
            cw
        };

        public const string ENUM_HUM_TYPE_VIDEO = "video";
        public const string ENUM_HUM_TYPE_CW = "cw";
        
        public enum ENUM_ICR_SIGTYPE
        {
            unknown = 0,
            multiburst,
            gcr,
            cablesweep
        };
        
        public enum ENUM_DOM_SIGTYPE
        {
            unknown = 0,
            multiburst,
            ntc7,
            compositetx
        };
        
        public enum ENUM_VIDEO_SIGTYPE
        {
            unknown = 0,
            ntc7,
            compositetx,
            fullline5steps,
            fullline10steps,
            fulllineramp,
            sinesquaredpulsebar
        };

        /// <summary>
        /// Members are in the same order as the ID_STD_TYPE_* constants, so each member's numeric
        /// value equals its ID, e.g. pal_i is 4 and ID_STD_TYPE_PAL_I is 4.
        /// </summary>
        public enum ENUM_STD_TYPE
        {
            unknown = 0,
            ntsc_m,
            pal_b,
            pal_gh,
            pal_i,
            pal_m,
            pal_n,
            secam_b,
            secam_gh,
                secam_kl
        };

        public const string ENUM_STD_TYPE_NTSC_M = "ntsc-m";
        public const string ENUM_STD_TYPE_PAL_B = "pal-b";
        /// <summary>
        /// The slash is part of the value; GetModulationType needs exactly "pal-g/h", not "pal-gh".
        /// </summary>
        public const string ENUM_STD_TYPE_PAL_GH = "pal-g/h";
        public const string ENUM_STD_TYPE_PAL_I = "pal-i";
        public const string ENUM_STD_TYPE_PAL_M = "pal-m";
        public const string ENUM_STD_TYPE_PAL_N = "pal-n";
        public const string ENUM_STD_TYPE_SECAM_B = "secam-b";
        public const string ENUM_STD_TYPE_SECAM_GH = "secam-g/h";
        public const string ENUM_STD_TYPE_SECAM_KL = "secam-k/l";

        /// <summary>
        /// IDs 0 to 9; GetModulationTypeID returns these, with 0 for unknown or any value outside
        /// the enum.
        /// </summary>
        public const uint ID_STD_TYPE_UNKNOWN = 0;
        public const uint ID_STD_TYPE_NTSC_M = 1;
        public const uint ID_STD_TYPE_PAL_B = 2;
        public const uint ID_STD_TYPE_PAL_GH = 3;
        public const uint ID_STD_TYPE_PAL_I = 4;
        public const uint ID_STD_TYPE_PAL_M = 5;
        public const uint ID_STD_TYPE_PAL_N = 6;
        public const uint ID_STD_TYPE_SECAM_B = 7;
        public const uint ID_STD_TYPE_SECAM_GH = 8;
        public const uint ID_STD_TYPE_SECAM_KL = 9;

        #endregion

        /// <summary>
        /// IsTrueString accepts "on" as true; "off" is false only because it is none of the
        /// accepted texts.
        /// </summary>
        public const string ENUM_TAG_VALUE_ON = "on";
        public const string ENUM_TAG_VALUE_OFF = "off";

        #region Methods - Utility
        /// <summary>
        /// Precondition: a non-null channel must have a channelheader child that holds a type
        /// child; only a null channel node itself is turned into unknown.
        /// </summary>
        public static ENUM_CHANNEL_TYPE GetChannelType(XmlNode nodeChannel, XmlNamespaceManager nsmgrCPlans)
        {
            if (nodeChannel == null)
                return ENUM_CHANNEL_TYPE.unknown;
            
            // Both lookups are relative to the passed channel, so the header and type must be
            // direct children and not nodes found elsewhere in the document.
            XmlNode nodeChannelHdr = nodeChannel.SelectSingleNode(NODENAME_CHANNELHDR, nsmgrCPlans);

            XmlNode nodeChType = nodeChannelHdr.SelectSingleNode(NODENAME_CHANNEL_TYPE, nsmgrCPlans);
            // Unlike the field and signal-type helpers, this match does not trim or lowercase, so
            // " analog" with a space falls through to unknown.
            switch (nodeChType.InnerText)
            {
                case ENUM_CHANNEL_TYPE_ANALOG:
                    return ENUM_CHANNEL_TYPE.analog;
                case ENUM_CHANNEL_TYPE_DIGITAL:
                    return ENUM_CHANNEL_TYPE.digital;
                case ENUM_CHANNEL_TYPE_OTHER:
                    return ENUM_CHANNEL_TYPE.other;
            }
            // Reached for any text not in the three cases, including an empty type element.
            return ENUM_CHANNEL_TYPE.unknown;
        }

        /// <summary>
        /// Maps one of the ENUM_STD_TYPE_* strings to its enum member with exact, case-sensitive
        /// matching; null and unmatched text both give unknown.
        /// </summary>
        public static ENUM_STD_TYPE GetModulationType(string modulationName)
        {
            ENUM_STD_TYPE  modType = ENUM_STD_TYPE.unknown;

            if (modulationName != null)
            {
                // Example: "secam-k/l" gives secam_kl, while "SECAM-K/L" or "secam-kl" stays
                // unknown.
                switch (modulationName)
                {
                    case ENUM_STD_TYPE_NTSC_M:
                        modType = ENUM_STD_TYPE.ntsc_m;
                        break;
                    case ENUM_STD_TYPE_PAL_B:
                        modType = ENUM_STD_TYPE.pal_b;
                        break;
                    case ENUM_STD_TYPE_PAL_GH:
                        modType = ENUM_STD_TYPE.pal_gh;
                        break;
                    case ENUM_STD_TYPE_PAL_I:
                        modType = ENUM_STD_TYPE.pal_i;
                        break;
                    case ENUM_STD_TYPE_PAL_M:
                        modType = ENUM_STD_TYPE.pal_m;
                        break;
                    case ENUM_STD_TYPE_PAL_N:
                        modType = ENUM_STD_TYPE.pal_n;
                        break;
                    case ENUM_STD_TYPE_SECAM_B:
                        modType = ENUM_STD_TYPE.secam_b;
                        break;
                    case ENUM_STD_TYPE_SECAM_GH:
                        modType = ENUM_STD_TYPE.secam_gh;
                        break;
                    case ENUM_STD_TYPE_SECAM_KL:
                        modType = ENUM_STD_TYPE.secam_kl;
                        break;
                } // end switch on modulation strings
            }

            return modType;
        }

        /// <summary>
        /// Paired with GetModulationType: GetModulationTypeID(GetModulationType("pal-b")) yields 2
        /// and an unmatched string yields 0.
        /// </summary>
        public static uint GetModulationTypeID(ENUM_STD_TYPE modType)
        {
            uint typeID;

            switch (modType)
            {
                case ENUM_STD_TYPE.ntsc_m:
                    typeID = ID_STD_TYPE_NTSC_M;
                    break;
                case ENUM_STD_TYPE.pal_b:
                    typeID = ID_STD_TYPE_PAL_B;
                    break;
                case ENUM_STD_TYPE.pal_gh:
                    typeID = ID_STD_TYPE_PAL_GH;
                    break;
                case ENUM_STD_TYPE.pal_i:
                    typeID = ID_STD_TYPE_PAL_I;
                    break;
                case ENUM_STD_TYPE.pal_m:
                    typeID = ID_STD_TYPE_PAL_M;
                    break;
                case ENUM_STD_TYPE.pal_n:
                    typeID = ID_STD_TYPE_PAL_N;
                    break;
                case ENUM_STD_TYPE.secam_b:
                    typeID = ID_STD_TYPE_SECAM_B;
                    break;
                case ENUM_STD_TYPE.secam_gh:
                    typeID = ID_STD_TYPE_SECAM_GH;
                    break;
                case ENUM_STD_TYPE.secam_kl:
                    typeID = ID_STD_TYPE_SECAM_KL;
                    break;

                // Covers ENUM_STD_TYPE.unknown and any integer cast to the enum outside 1 to 9, so
                // the result is always one of the ID_STD_TYPE_* values.
                default:
                    typeID = ID_STD_TYPE_UNKNOWN;
                    break;
            }

            return typeID;
        }

        //
        // Utility functions to extract state from the an XML element for a channel
        //
        public static ENUM_FIELD_TYPE GetFieldType(string typeValue)
        {
            // Trims and lowercases before matching, so " Field2 " gives field2; typeValue must be
            // non-null because Trim is called on it, and ToLower uses the current culture.
            switch (typeValue.Trim().ToLower())
            {
                case ENUM_FIELD_TYPE_FIELD1:
                    return ENUM_FIELD_TYPE.field1;

                case ENUM_FIELD_TYPE_FIELD2:
                    return ENUM_FIELD_TYPE.field2;

                case ENUM_FIELD_TYPE_FIELDBOTH:
                    return ENUM_FIELD_TYPE.both;
            }

            // Reached for any text other than field1, field2 or both after normalizing, including
            // an empty string.
            return ENUM_FIELD_TYPE.unknown;
        }

        public static ENUM_ICR_SIGTYPE GetIcrSigType(string typeValue)
        {
            // Same normalizing as GetFieldType: " GCR" gives gcr; null input is not allowed.
            switch (typeValue.Trim().ToLower())
            {
                case ENUM_ICR_SIGTYPE_MULTIBURST:
                    return ENUM_ICR_SIGTYPE.multiburst;

                case ENUM_ICR_SIGTYPE_GCR:
                    return ENUM_ICR_SIGTYPE.gcr;

                case ENUM_ICR_SIGTYPE_CABLESWEEP:
                    return ENUM_ICR_SIGTYPE.cablesweep;
            }

            return ENUM_ICR_SIGTYPE.unknown;
        }

        public static ENUM_DOM_SIGTYPE GetDomSigType(string typeValue)
        {
            // "multiburst" here gives the DOM member, even though the same text also parses under
            // GetIcrSigType; the caller picks the helper by element.
            switch (typeValue.Trim().ToLower())
            {
                case ENUM_DOM_SIGTYPE_MULTIBURST:
                    return ENUM_DOM_SIGTYPE.multiburst;

                case ENUM_DOM_SIGTYPE_NTC7:
                    return ENUM_DOM_SIGTYPE.ntc7;

                case ENUM_DOM_SIGTYPE_COMPTX:
                    return ENUM_DOM_SIGTYPE.compositetx;
            }

            return ENUM_DOM_SIGTYPE.unknown;
        }

        public static ENUM_VIDEO_SIGTYPE GetVideoSigType(string typeValue)
        {
            // Accepts the six video texts after trimming and lowercasing; "NTC7" gives ntc7, and
            // text such as "fullline5step" without the final s gives unknown.
            switch (typeValue.Trim().ToLower())
            {
                case ENUM_VIDEO_SIGTYPE_NTC7:
                    return ENUM_VIDEO_SIGTYPE.ntc7;

                case ENUM_VIDEO_SIGTYPE_COMPTX:
                    return ENUM_VIDEO_SIGTYPE.compositetx;

                case ENUM_VIDEO_SIGTYPE_FLINE5ST:
                    return ENUM_VIDEO_SIGTYPE.fullline5steps;

                case ENUM_VIDEO_SIGTYPE_FLINE10ST:
                    return ENUM_VIDEO_SIGTYPE.fullline10steps;

                case ENUM_VIDEO_SIGTYPE_FLINERAMP:
                    return ENUM_VIDEO_SIGTYPE.fulllineramp;

                case ENUM_VIDEO_SIGTYPE_SINXXPBAR:
                    return ENUM_VIDEO_SIGTYPE.sinesquaredpulsebar;
            }

            return ENUM_VIDEO_SIGTYPE.unknown;
        }

        /// <summary>
        /// Truth test for flag texts: after lowercasing and trimming, only "yes", "1", "on" or
        /// "true" count as true, so "YES " is true and "no", "0", "off" or "" are false.
        /// </summary>
        public static bool IsTrueString(string val)
        {
            // Calls ToLower on val directly, so val must be non-null.
            string lower = val.ToLower().Trim();
            return (lower == "yes" || lower == "1" || lower == ENUM_TAG_VALUE_ON || lower == "true");
        }

        /// <summary>
        /// Builds the namespace manager that queries against this document must pass so the avcp
        /// prefix resolves.
        /// </summary>
        public static XmlNamespaceManager GetScpNamespaceManager(XmlDocument xmlCPFile)
        {
            // Made on the document's own NameTable, so the manager shares the document's name
            // table when XPath compares names.
            XmlNamespaceManager xmlnsmgr = new XmlNamespaceManager(xmlCPFile.NameTable);
            // After this, "avcp:channelplans" selects the channelplans element in the
            // NAMESPACEURL_CHANNELPLANS namespace; the unprefixed names are unaffected.
            xmlnsmgr.AddNamespace(NAMESPACE_CHANNELPLANS, NAMESPACEURL_CHANNELPLANS);
            return xmlnsmgr;
        }
        #endregion
    }
}
