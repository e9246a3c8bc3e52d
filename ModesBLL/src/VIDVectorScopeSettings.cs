/*
 * Exposes a vector-scope measurement's settings as property-grid items, with the attributes
 * supplying order, category, caption, units and format. Every value is read live from the
 * VIDSettings held by the owning VIDVectorScopeBLL, so nothing is cached here. Gain and Rotation
 * are the only writable items. Each of their setters first pushes the new value to the BLL's trace
 * converter and then stores it in the settings, so the display and the saved settings stay in
 * step.
 */
using MelneVel;
using ObroTo.Attributes;
using ObroTo.Units;
using BrariLin;
using QuareLix.WindowlessControls;
using QuareLix.WindowlessControls.Markers;
using QuareLix.WindowlessControls.Trace;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using UnitsConversion;

namespace ModesBLL
{
	public class VIDVectorScopeSettings:IPropertiesBLL
	{
		private VIDVectorScopeBLL mBll = null;
		/// <summary>
		/// Null until HookToControl supplies a control; Refresh does nothing before then.
		/// </summary>
		private Control mParent = null;

		public VIDVectorScopeSettings(VIDVectorScopeBLL bll)
		{
			mBll=bll;
		}

		#region IPropertiesBLL Members
		void IPropertiesBLL.Refresh()
		{
			if(mParent!=null)
			{
				mParent.Refresh();
			}
		}

		void IPropertiesBLL.HookToControl(Control parent)
		{
			mParent = parent;
		}

		bool IPropertiesBLL.ShouldBeShown
		{
			get{ return true;}
		}
		#endregion

		/// <summary>
		/// The cast runs on each read, so the BLL's settings must be a VIDSettings or every getter
		/// throws InvalidCastException.
		/// </summary>
		private VIDSettings Settings
		{
			get {return (VIDSettings)mBll.Settings;}
		}


		[Order(0)]
		[Units(DefaultUnits.dBm)]
		[CategoryOrder(0)]
		[Category("General")]
		[Description("")]
		public short Attenuator
		{
			get{ return Settings.Attenuation;}
		}
		[Order(1)]
        [Caption("Frequency")]
		[Units(DefaultUnits.MHz)]
		[CategoryOrder(0)]
		[Category("General")]
		[Description("")]
		public double CenterFrequency
		{
			// Divides by 1e6 to match the MHz units, so a stored 615000000 shows as 615.
			get{ return Settings.CenterFrequency/1e6;}
		}

		[Order(2)]
		[CategoryOrder(0)]
		[Category("General")]
		[Description("")]
		public string Channel
		{
			get{return Settings.ChannelName;}
		}

		[Order(3)]
		[CategoryOrder(0)]
        [Caption("Field Number")]
		[Category("General")]
		[Description("")]
		public int FieldNumber
		{
			get{ return Settings.FieldNumber;}
		}

		[Order(4)]
		[CategoryOrder(0)]
		[Caption("Line Number")]
		[Category("General")]
		[Description("")]
		public int LineNumber
		{
			get{return Settings.LineNumber;}
		}

		[Order(5)]
		[CategoryOrder(0)]
		[Caption("Filter Type")]
		[Category("General")]
		[Description("")]
		public string FilterType
		{
			// The enum's integer value is the index into FilterLookup, so the lookup needs an
			// entry for every FilterType value.
			get{return Settings.FilterLookup[(int)Settings.FilterType];}
		}

		[Order(6)]
		[CategoryOrder(1)]
		[Format("0.00")]
		[Category("Gain - Phase")]
		[Description("")]
		public double Gain
		{
			get{return (float)Settings.VectorGain;}
			set
			{
				// An equal value is skipped, so assigning the current gain touches neither the
				// converter nor the settings.
				if(Gain!=value)
				{
					mBll.mTraceConverter.Amplification = (float)value;
					Settings.VectorGain = value;
				}
			}
		}

		[Order(7)]
		[CategoryOrder(1)]
		[Units(DefaultUnits.Degrees)]
		[Format("0.00")]
		[Category("Gain - Phase")]
		[Description("")]
		public double Rotation
		{
			get{return (float)Settings.VectorRotate;}
			set
			{
				// Same pattern as Gain: the converter receives the new angle before the settings
				// store it.
				if(Rotation!=value)
				{
					mBll.mTraceConverter.RotationOffset = new ObroTo.Math.Angle((float)value);
					Settings.VectorRotate = value;
				}
			}
		}
	}
}
