/*
 * Exposes a trace information object as read-only properties. Their Order, Caption and Format
 * attributes drive the columns, captions and formatted values that ReportingDataset builds from
 * it. Each getter reads the wrapped object at call time, so values reflect its current state and
 * nothing is cached.
 */
using System;
using BrariLin;
using ObroTo;
using ObroTo.Attributes;
using UnitsConversion;
using System.ComponentModel;
using System.Windows.Forms;

namespace ModesBLL
{
	/// <summary>
	/// IPropertiesBLL understanding of trace information
	/// </summary>
	public class TraceInformationBLL : IPropertiesBLL
	{

		/// <summary>
		/// Never replaced after construction; a null one makes every getter throw.
		/// </summary>
		private ITraceInfo mInfo;
		public TraceInformationBLL(ITraceInfo traceInfo)
		{
			this.mInfo = traceInfo;
		}

		[OrderAttribute(1)]
		[DescriptionAttribute("")]
		[CaptionAttribute("Trace Identifier")]
		public String Identifier
		{
			get { return this.mInfo.Identifier; }
		}

		[OrderAttribute(2)]
		[CaptionAttribute("Comment")]
		[DescriptionAttribute("")]
		public String Comment
		{
			get { return this.mInfo.Comment; }
		}

		[OrderAttribute(3)]
		[CaptionAttribute("Acquisition time")]
		[DescriptionAttribute("")]
		[FormatAttribute(FormatAttribute.DefaultFormats.ExtendedDateTime)]
		public DateTime AcquisitionTime
		{
			get { return this.mInfo.Time; }
		}

		[OrderAttribute(5)]
		[CaptionAttribute("File name")]
		[DescriptionAttribute("")]
		public String FileName
		{
			// Strips the folder part, so a stored name of logs\run1.dat is reported as run1.dat.
			get { return System.IO.Path.GetFileName( this.mInfo.FileName ); }
		}

		[OrderAttribute(6)]
		[CaptionAttribute("Mode name")]
		[DescriptionAttribute("")]
		public String ModeName
		{
			get { return this.mInfo.ModeName; }
		}

		[OrderAttribute(7)]
		[DescriptionAttribute("")]
		[CaptionAttribute("Ext. temp.")]
		[UnitsAttribute(ObroTo.Units.DefaultUnits.Milli)]
		public Int32 ExternalTemperature
		{
			get { return this.mInfo.ExternalTemperature; }
		}

		[OrderAttribute(8)]
		[CaptionAttribute("User")]
		[DescriptionAttribute("")]
		public String UserName
		{
			get { return this.mInfo.UserName; }
		}

		[OrderAttribute(9)]
		[DescriptionAttribute("")]
		[CaptionAttribute("Company")]
		public String CompanyName
		{
			get { return this.mInfo.CompanyName; }
		}

		[OrderAttribute(10)]
		[DescriptionAttribute("")]
		[CaptionAttribute("Serial number")]
		public String SerialNumber
		{
			get { return this.mInfo.SerialNumber; }
		}

		[OrderAttribute(11)]
		[CaptionAttribute("Firmware version")]
		[DescriptionAttribute("")]
		public String FirmwareVersion
		{
			get { return this.mInfo.FirmwareVersion; }
		}

		[OrderAttribute(12)]
		[DescriptionAttribute("")]
		[CaptionAttribute("Calibration date")]
		[FormatAttribute(FormatAttribute.DefaultFormats.ShortDateTime)]
		public DateTime CalibrationDate
		{
			get { return this.mInfo.CalibrationDate; }
		}

		#region IPropertiesBLL
		/// <summary>
		/// Has no display of its own, so hooking does nothing.
		/// </summary>
		void IPropertiesBLL.HookToControl(Control parent)
		{
			//Not hookable
		}

		/// <summary>
		/// Empty because the getters read live values.
		/// </summary>
		void IPropertiesBLL.Refresh()
		{
		}

		/// <summary>
		/// Always true, which ReportingDataset stores in this table's Show column.
		/// </summary>
		bool IPropertiesBLL.ShouldBeShown
		{
			get { return true; }
		}
		#endregion IPropertiesBLL

	}
}
