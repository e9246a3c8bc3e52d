using System;

namespace ObroTo.Storage
{
	/// <summary>
	/// Block file types, by the magic number in the first two bytes of the file.
	/// ChannelPlanFile (8553) is the type whose header carries a revision field (BlockStream);
	/// the system file is 5632. The other numbers are this project's own.
	/// </summary>
	public enum FileTypes : ushort
	{
		Unknown = 0,
		JalsaFen5632 = 5632,
		ChannelPlanFile = 8553,
		HardwareConfigFile = 8554,
		AlarmStoreFile = 8555,
		PerformanceMonitoringFile = 8556,
		IngressMonitoringFile = 8557,
		DataLoggingFile = 8558,
		YabataMonitoringFile = PerformanceMonitoringFile,
		YabataMonitoringIngressFile = IngressMonitoringFile
	}

	/// <summary>
	/// How a block holds its data: plain properties, child blocks, or both.
	/// </summary>
	public enum BlockMorphologies
	{
		Normal,
		Container,
		Composite
	}

	/// <summary>
	/// Block types of the hardware configuration file that hold child blocks.
	/// </summary>
	public enum HardwareConfigFileBlocks : ushort
	{
		OperatingBand = 0x1,
		Tetra = 0x2
	}

	/// <summary>
	/// Block types of the monitoring parameter files that hold child blocks.
	/// </summary>
	public enum MonitoringParametersBlocks : ushort
	{
		ChannelsPerformance = 0x1,
		ChannelsIngress = 0x2,
		Sector = 0x4,
		MonitoringCombination = 0x5,
		MonitoringClassIngress = 0x7,
		MonitoringClassPerformance = 0x8,
		Class = 0x9
	}

	/// <summary>
	/// Block types of the data logging file that hold child blocks.
	/// </summary>
	public enum DataLoggingFileBlocks : ushort
	{
		Channel = 0x1,
		General = 0x2
	}

	/// <summary>
	/// A block file or stream that can't be read or written as asked.
	/// </summary>
	public class StorageException : Exception
	{
		public StorageException()
			: base()
		{
		}

		public StorageException(string message)
			: base(message)
		{
		}

		public StorageException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
