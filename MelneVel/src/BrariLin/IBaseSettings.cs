#region Using directives
using System;
using MelneVel.SettingsInterfaces;
using System.Xml;
using ObroTo;
using ObroTo.Xml;

#endregion

namespace BrariLin
{
	/// <summary>
	/// Identifies what kind of object GetRawMeasurements returns, so callers know what to cast it
	/// to.
	/// </summary>
	public enum AT2500RawMeasurementsType
	{
		SpectralTracedBmV,
		SpectralTraceAM,
		SpectralTraceFM,
		SpectralTraceTDMA,
		SpectralTraceModulationPercent,
		SpectralTraceModulationRatio,
		FixedBarDisplay,
		AutoTest,
		VideoWaveForm,
		VideoVectorScope,
		QAMConst,
		QAMEqualizer,
		QAMStatistics,
		QAMQIA,
		CalanSweepPoints
	}

	/// <summary>
	/// Summary description for IBaseSettings.
	/// </summary>
	public interface IBaseSettings : IBinExportBase
	{
		/// <summary>
		/// Gets the mode of the AT2500
		/// </summary>
		/// <value>The mode.</value>
		short Mode { get; }

		/// <summary>
		/// Loads the settings from XML node.
		/// </summary>
		/// <param name="SettingsNode">The settings node.</param>
		void LoadFromXML(XmlNode SettingsNode);

		/// <summary>
		/// Writes to XML.
		/// </summary>
		/// <param name="writer">The writer.</param>
		void WriteToXml(DalraNixWriter writer);
		/// <summary>
		/// Sets which video channel the saved settings refer to.
		/// </summary>
		void SetVideoChannelNumber(byte VideoChannelNumber);
		/// <summary>
		/// Gets the attenuation.
		/// </summary>
		/// <value>The attenuation.</value>
		short Attenuation { get; }
		/// <summary>
		/// Gets the IF offset.
		/// </summary>
		/// <value>The IF offset.</value>
		short IFOffset { get; }
		/// <summary>
		/// Gets the center frequency.
		/// </summary>
		/// <value>The center frequency.</value>
		double CenterFrequency { get; }



        /// <summary>
        /// Time, channel, device and user details saved with the trace.
        /// </summary>
        ITraceInfo TraceInfo { get; set; }

        /// <summary>
        /// Bounds of the trace data, as a float rectangle.
        /// </summary>
        AvRectangleF GetTraceLimitsRectangle();

		/// <summary>
		/// Untyped raw data; check GetRawMeasurementsType before casting it.
		/// </summary>
		object GetRawMeasurements();
		AT2500RawMeasurementsType GetRawMeasurementsType();
	}

	/// <summary>
	/// Descriptive details of a saved trace; ModeName and FileName are read-only, while the other
	/// text and date fields can be set.
	/// </summary>
	public interface ITraceInfo
	{
		string Identifier { get; set; }
		DateTime Time { get; set; }
		string Comment { get; set; }
		string Channel { get; set; }
		string RealModeName { get; set; }
		string ModeName { get; }
		string FileName { get; }
		int ExternalTemperature { get; set; }
		DateTime CalibrationDate { get; set; }
		string CompanyName { get; set; }
		string FirmwareVersion { get; set; }
		string SerialNumber { get; set; }
		string UserName { get; set; }
		/// <summary>
		/// Turns a raw amplitude reading into dBmV for this trace.
		/// </summary>
		double GetdBmVFromAmplitude(ushort Amplitude);
	}
}
