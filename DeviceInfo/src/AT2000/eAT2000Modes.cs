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
        /// Modes of other instruments that the settings replies may name; no settings class reads
        /// them. The numbers are this project's own.
        /// </summary>
        eREM,
        eHDTV,
        eOFF,
        eMicrowave,
        eCellular,
        /// <summary>
        /// Combined monitoring, reported by alarms that name no single mode.
        /// </summary>
        AT2000_Combo,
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

        // Other names the code uses for the modes above.
        // Trace files (BrariLin.AT2000Trace):
        SpecAnalyzer = ISA,
        Sweep = SS,
        Balance = BAS,
        ChannelPower = DCP,
        FreqCounter = SM1,
        TVChannel = SM2,
        Multicarrier = SM6,
        TestSuite = SMn,
        HumMeasurement = HUM,
        DistMeasurement = NI,
        FrequencyResponse = FR,
        DepthOfModulation = DM,
        AutoLevelSet = AT1800Level,
        // Settings replies (TaldeTro parsers, ATRemoteEndObjectModel):
        AT2000 = ISA,
        eSASpectrum = ISA,
        eDCP = DCP,
        eSM1 = SM1,
        eSM2 = SM2,
        eSM6 = SM6,
        AT2020 = SMn,
        AT2000_Hum = HUM,
        eHUM = HUM,
        eModeNI = NI,
        eNI = NI,
        Free_Run = FR,
        eFR = FR,
        eDM = DM,
        eAT2000Q8900WMode = TDMA,
        eTDMA = TDMA,
        AT2002 = QAM,
        eQAM = QAM,
        AT2000_Undefined = Unknown,
        // Alarms (TaldeTro monitoring parsers):
        NoDevice = Unknown,
        AT2000_None = Unknown,
        // Settings converter (AvCommunicationLogicLayer):
        PassThru = ISA,
        DCD = DCP,
        SMC = SM1,
        SMR = SM2,
        SMT = SM6,
        FQRG = FR,
    }
}
