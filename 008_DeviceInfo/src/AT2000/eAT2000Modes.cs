using System.Collections.Generic;

namespace DeviceInfo.AT2000
{
    /// <summary>
    /// List of operating modes for an AT2000 device.
    /// </summary>
    public enum eAT2000Modes : byte
    {
        /// <summary>
        /// Installation / Alignment mode
        /// </summary>
        ISA,
        /// <summary>
        /// Status Scan
        /// </summary>
        SS,
        /// <summary>
        /// Basic process mode
        /// </summary>
        BAS,
        /// <summary>
        /// Digital channel power
        /// </summary>
        DCP,
        /// <summary>
        /// Spectrum Analysis / Mode 1
        /// </summary>
        SM1,
        /// <summary>
        /// Multi channel test / Mode 2
        /// </summary>
        SM2,
        /// <summary>
        /// Carrier to noise test / Mode 6
        /// </summary>
        SM6,
        /// <summary>
        /// Multi channel carrier to noise test / Mode n
        /// </summary>
        SMn,
        /// <summary>
        /// Hum test
        /// </summary>
        HUM,
        /// <summary>
        /// Return mode / Ingress
        /// </summary>
        NI,
        /// <summary>
        /// Forward
        /// </summary>
        FR,
        /// <summary>
        /// MuliDwell mode
        /// </summary>
        DM,
        /// <summary>
        /// Digital CATV monitoring mode
        /// </summary>
        Monitoring = 13,
        /// <summary>
        /// TDMA measurement module
        /// </summary>
        TDMA,
        /// <summary>
        /// Quadrature amplitude modulation measurement module
        /// </summary>
        QAM,
        /// <summary>
        /// Reserved for ingress monitoring
        /// </summary>
        IngressMonitoring_RESERVED,
        /// <summary>
        /// Video measurement module
        /// </summary>
        Video,
        /// <summary>
        /// Digital plant QAM monitoring
        /// </summary>
        QAM_Monitoring,
        /// <summary>
        /// Analog CATV plant monitoring
        /// </summary>
        CATV_Monitoring,
        /// <summary>
        /// Level measurements of AT1800 compatible DVB-C signals.
        /// </summary>
        AT1800Level,
        /// <summary>
        /// RSA MPEG or MPEG with stateview.
        /// </summary>
        RSA = 100, // Max 255
        /// <summary>
        /// FCSW
        /// </summary>
        FCSW,
        /// <summary>
        /// RCSW
        /// </summary>
        RCSW,
        /// <summary>
        /// TKG
        /// </summary>
        TKG,
        /// <summary>
        /// CM
        /// </summary>
        CM,
        /// <summary>
        /// VOIP
        /// </summary>
        VOIP,
        /// <summary>
        /// RSAR
        /// </summary>
        RSAR,
        /// <summary>
        /// OPM
        /// </summary>
        OPM,
        /// <summary>
        /// Unknown operating mode.
        /// </summary>
        Unknown = 255,
    }
}
